namespace SelfHeal
{
    /// <summary>
    /// Self healing update status.
    /// </summary>
    public enum StatusTag
    {
        /// <summary>
        /// Current self-healing update task is undefined.
        /// </summary>
        Undefined,
        /// <summary>
        /// Current self-healing updating task is inprogress.
        /// </summary>
        InProgress,
        /// <summary>
        /// Current self-healing updating task is completed.
        /// </summary>
        Completed,
        /// <summary>
        /// Current self-healing updating task is canceled.
        /// </summary>
        Canceled,
        /// <summary>
        /// Current self-healing updating task has error.
        /// </summary>
        Error,
        /// <summary>
        /// Current self-healing updating task has time-out.
        /// </summary>
        Timeout
    }
}

namespace SelfHeal
{
    /// <summary>
    /// Represents the priority of a patch.
    /// </summary>
    public enum Priority
    {
        /// <summary>
        /// Represents a patch that has no priority.
        /// </summary>
        None,

        /// <summary>
        /// Represents a normal situation where urgent action is not needed.
        /// </summary>
        Normal,

        /// <summary>
        /// Represents a critical situation where urgent action is needed.
        /// </summary>
        Critical
    }
}

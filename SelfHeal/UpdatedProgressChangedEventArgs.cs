using System;

namespace SelfHeal
{
    /// <summary>
    /// Provides data for the ProgressChanged event.
    /// </summary>
    public class UpdatedProgressChangedEventArgs : System.EventArgs
    {
        /// <summary>
        /// Percentage that has been finished.
        /// </summary>
        private int _progressPercentage;

        /// <summary>
        /// The current downloading patch.
        /// </summary>
        private Patch _updatePatch;

        /// <summary>
        /// Initialize the instance of the UpdatedProgressChangedEventArgs class.
        /// </summary>
        public UpdatedProgressChangedEventArgs(Patch updatePatch, int progressPercentage)
        {
            // The patch is stored by reference, so changes made to it after the event is raised
            // show up in handlers.
            this._updatePatch = updatePatch;
            // The value is not clamped, so handlers that feed it to a progress bar should guard
            // against values below 0 or above 100.
            this._progressPercentage = progressPercentage;
        }

        /// <summary>
        /// The percentage of completion .
        /// </summary>
        public int ProgressPercentage
        {
            get
            {
                return this._progressPercentage;
            }
        }

        /// <summary>
        /// The downloading patch information so far.
        /// </summary>
        public Patch UpdatePatch
        {
            get
            {
                return this._updatePatch;
            }
        }
    }
}

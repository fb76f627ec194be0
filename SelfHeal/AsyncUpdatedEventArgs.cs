using System;

namespace SelfHeal
{
    /// <summary>
    /// Provides data for the UpdateAsyncCompleted event.
    /// </summary>
    public class AsyncUpdatedEventArgs : System.EventArgs
    {
        /// <summary>
        /// the number of patches that successfully finished.
        /// </summary>
        private int _successNumber;

        /// <summary>
        /// The number of patches that failed to finish.
        /// </summary>
        private int _failedNumber;

        /// <summary>
        /// The self-healing updating status of the system.
        /// </summary>
        private StatusTag _status;

        /// <summary>
        /// The updated patches information for the system.
        /// </summary>
        private Patch[] _installedPatchesList;

        /// <summary>
        /// Initialize the instance of the AsyncUpdatedEventArgs class.
        /// </summary>
        public AsyncUpdatedEventArgs(int successNum, int failedNum, StatusTag status, Patch[] installedPatchesList)
        {
            // Nothing here checks that the counts are non-negative or that their sum matches the
            // number of patches in the list.
            this._successNumber = successNum;
            this._failedNumber = failedNum;
            this._status = status;
            // The array reference is kept as passed and handed out by the getter, so changes made
            // by the caller or by handlers to its elements show up in every later read.
            this._installedPatchesList = installedPatchesList;
        }

        /// <summary>
        /// The number of patches that successfully finished.
        /// </summary>
        public int SuccessNum
        {
            get
            {
                return this._successNumber;
            }
        }

        /// <summary>
        /// The number of patches that failed to finish.
        /// </summary>
        public int FailedNum
        {
            get
            {
                return this._failedNumber;
            }
        }

        /// <summary>
        /// The self-healing updating status of the system.
        /// </summary>
        public StatusTag UpdateStatus
        {
            get
            {
                // Undefined is the default value of StatusTag, so a status that was never set
                // reads as Undefined.
                return this._status;
            }
        }

        /// <summary>
        /// The updated patches information for the system.
        /// </summary>
        public Patch[] InstalledPatchesList
        {
            get
            {
                return this._installedPatchesList;
            }
        }
    }
}

/*
 * Runs patch installation on a BackgroundWorker and records the outcome in a status field that
 * PatchUpdater reads. DoWork attaches the shared log listener to Trace and hands the worker and
 * its event args to PatchInstaller.InstallUpdates. Progress reports are copied into
 * PatchInstaller.UpdatePercent, and completion sets the status to Cancelled, Error or Completed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;

namespace VU5Update
{
    public class PatchBackgroundWorker : IDisposable
    {
        /// <summary>
        /// Replaced on each new start, so only the latest worker can be cancelled or disposed.
        /// </summary>
        private BackgroundWorker bw;
        private PatchUpdateLog log = PatchUpdateLog.Instance;
        /// <summary>
        /// Written by the start method and the completion handler, and read through CurrentStatus.
        /// </summary>
        PatchUpdater.Status status;

        public PatchUpdater.Status CurrentStatus
        {
            get
            {
                return status;
            }
        }

        public void Dispose()
        {
            if (bw != null)
            {
                bw.Dispose();
            }
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// A call while an installation is still running leaves it running; otherwise a new worker
        /// is built with fresh handlers. Status becomes InProgress only when RunWorkerAsync is
        /// about to run.
        /// </summary>
        public void StartUpdatesInstallation()
        {
            if (bw != null && bw.IsBusy)
            {
                return;
            }
            // Cleared so that an earlier Completed or Error is not reported for the new run.
            status = PatchUpdater.Status.Undefined;
            try
            {
                CreateBackgroundworker();
                // A newly built worker is never busy, so this branch always starts it.
                if (!bw.IsBusy)
                {
                    status = PatchUpdater.Status.InProgress;
                    bw.RunWorkerAsync();
                }
            }
            catch (Exception e)
            {
                status = PatchUpdater.Status.Error;
                log.LogText(@"PatchUpdater.StartUpdatesInstallation " + e.Message);
            }
        }

        private void CreateBackgroundworker()
        {
            bw = new BackgroundWorker();
            bw.WorkerReportsProgress = true;
            bw.WorkerSupportsCancellation = true;
            bw.DoWork += new DoWorkEventHandler(bw_DoWork);
            bw.ProgressChanged += new ProgressChangedEventHandler(bw_ProgressChanged);
            bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bw_RunWorkerCompleted);
        }

        private void bw_DoWork(object sender, DoWorkEventArgs e)
        {
            // The listener is attached only for this run, so Trace output during installation
            // reaches the log file. The finally block removes it even if installation throws.
            Trace.Listeners.Add(log.LogTextListener);
            try
            {
                log.LogText(@"***** Start Patch Updates Install ******");
                int ret = PatchInstaller.InstallUpdates(sender, e);
                log.LogText(@"***** End Patch Updates Install (" + ret + @") ******");
                Trace.Flush();
            }
            finally
            {
                Trace.Listeners.Remove(log.LogTextListener);
            }
        }

        private void bw_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Lets PatchUpdater.UpdatesPercent read progress without touching the worker.
            PatchInstaller.UpdatePercent = e.ProgressPercentage;
        }

        private void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Cancellation is checked before the error. An exception thrown inside DoWork arrives
            // here as e.Error instead of being raised, and becomes Error.
            if (e.Cancelled)
            {
                status = PatchUpdater.Status.Cancelled;
            }
            else if (e.Error != null)
            {
                status = PatchUpdater.Status.Error;
            }
                
            else
            {
                status = PatchUpdater.Status.Completed;
            }
        }

        public void CancelUpdatesInstallation()
        {
            // CancelAsync only sets CancellationPending; the run ends early only if the DoWork
            // code checks that flag.
            if (bw != null && bw.WorkerSupportsCancellation)
            {
                bw.CancelAsync();
            }
        }
    }
}

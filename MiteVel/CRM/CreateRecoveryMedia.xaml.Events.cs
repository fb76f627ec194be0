/*
 * Handles the wizard window's events and moves it between steps. When the window first renders it
 * shows a wait window, subscribes to the service's create events and runs InitializeForDVD on a
 * background thread. The init-finished callbacks (OnInitializeFinishedCallBack,
 * createUFDMedia_InitializeFinishedEvent) later close the wait window and set _bInitialFinish,
 * which OnClosing needs before the window may close. btnNext_Click and btnBack_Click map the
 * current StepId to a new one, then call DisplayWizardStep and enableButtons. On StartCreateCRD,
 * Next starts a burn instead: it unsubscribes from events, shows BurningRecoveryDisc modally and
 * closes the wizard. Unloaded restores the autoplay setting and tears down the service instances.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Threading;
using Microsoft.Win32;
using Microsoft.WindowsAPICodePack.Dialogs;
using ValreRen;
using VCUtility;
using MediaState = ValreRen.MediaState;

namespace MiteVel.CRM
{
    /// <summary>
    /// Interaction logic for CreateRecoveryMedia.xaml
    /// </summary>
    public partial class CreateRecoveryMedia : Window, IDisposable
    {
        #region Events Handlers
        /// <summary>
        /// Runs on ContentRendered rather than in the constructor because WPF will not set a
        /// window's Owner to a window that has never been shown, and ShowWaitWindow makes this
        /// window the wait window's owner.
        /// </summary>
        private void ucCreateRecovery_ContentRendered(object sender, EventArgs e)
        {
            // The wait window stays open until an init-finished callback, or the failure path
            // below, calls CloseWaitWindow.
            this.ShowWaitWindow();

            //Subscribe to Events
            VCAgentInstance.CRMAPIInstance.SubscribeToVCIEventsForCreate();

            try
            {
                // Runs on a background thread so the UI thread stays free for the callbacks that
                // Invoke onto it. A failed call brings no init-finished callback, so the thread
                // itself closes the wait window and lets the wizard close.
                Thread thread = new Thread(() =>
                {
                    try
                    {
                        //Initialize API for writing recover images.
                        VCAgentInstance.CRMAPIInstance.InitializeForDVD();
                    }
                    catch (Exception ex)
                    {
                        // LogException, CloseWaitWindow and the flag go through Dispatcher.Invoke
                        // because the wait window belongs to the UI thread. Setting
                        // _bInitialFinish here is what lets OnClosing accept a later close
                        // request.
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            this.LogException(ex);
                            this.CloseWaitWindow();
                            this._bInitialFinish = true;
                        }));
                    }
                });
                // A background thread does not keep the process running, so closing the
                // application is not held up by a service call that never returns.
                thread.IsBackground = true;
                thread.Start();
                }
            catch ( Exception ex )
            {
                // Only failures in creating or starting the thread land here; a failure inside
                // InitializeForDVD is handled by the thread's own catch.
                this.LogException(ex);
            }
        }

        /// <summary>
        /// Teardown runs in this order: revert autoplay, unsubscribe both event sets, uninitialize
        /// the disc side and then the flash-drive side, then CleanUpForVC. All steps share one try,
        /// so the first step that throws skips the rest, and the empty catch keeps the exception
        /// out of the Unloaded event.
        /// </summary>
        private void ucCreateRecovery_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // false means revert: the DisableAutoplay value captured in the constructor is
                // written back, or deleted when it was absent (-1).
                this.DisableAutoplayRevert(false, ref this._autoplaySetting);
                //Unsubscribe from Events
                VCAgentInstance.CRMAPIInstance.UnsubscribeFromVCIEventsForCreate();
                VCAgentInstance.CRMAPIInstance.UnsubscribeFromUFDMediaEventsForCreate();

                //Dispose
                VCAgentInstance.CRMAPIInstance.UnInitializeForDVD();
                VCAgentInstance.CRMAPIInstance.UnInitializeForUFD();
                VCAgentInstance.CRMAPIInstance.CleanUpForVC();
            }
            catch { }
        }

        /// <summary>
        /// Opens the same help as btnHelp from the link the constructor builds inside
        /// tbNotEnoughFreeSpace. It needs Application.Current.Properties["helpMap"] to be set,
        /// since ToString on a missing entry throws a NullReferenceException.
        /// </summary>
        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            VCComm.LaunchHelp(Application.Current.Properties["helpMap"].ToString());
        }

        /// <summary>
        /// Closes the wizard; during the initialization OnClosing defers the close to its end.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            VCComm.LaunchHelp(Application.Current.Properties["helpMap"].ToString());
        }
        #region RecoveryImage

        /// <summary>
        /// Maps each step to its predecessor; Intro has no case and stays put. From StartCreateCRD
        /// the USB path goes back to SelectUSBDrive. The optical path goes to PreviousOpticalCRD
        /// only when the selected media needs more than one disc and burn dates were found. So a
        /// three-disc set with one recorded date returns there, while a single-disc set returns to
        /// SelectOpticalDrive.
        /// </summary>
        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            StepId newId = this.stepId;
                
            switch (this.stepId)
            {
                case StepId.SelectMedia:	
                    newId = StepId.Intro;
                    break;
                case StepId.PreviousOpticalCRD:	
                    newId = StepId.SelectOpticalDrive;
                    break;
                case StepId.SelectOpticalDrive:
                case StepId.SelectUSBDrive:
                    // Leaving a drive-selection step restores the autoplay value captured at
                    // construction before going back to SelectMedia or Intro.
                    this.DisableAutoplayRevert(false, ref this._autoplaySetting);
                    VerifySelectDriveBackStep(ref newId);
                    break;
                case StepId.StartCreateCRD:

                    if (this.opticalMedia)
                    {
                        // CurrentMedia returns null only on StartCreateCRD, when the selected
                        // drive's media type has no listMedia entry, for example after the disc
                        // was swapped. The drive step is the target then.
                        if (this.CurrentMedia == null)
                        {
                            newId = StepId.SelectOpticalDrive;
                        }
                        else
                        {
                            newId = this.CurrentMedia.discCount > 1 && this.listBurnDates.Count > 0 ? StepId.PreviousOpticalCRD : StepId.SelectOpticalDrive;
                        }
                    }
                    else
                    {
                        newId = StepId.SelectUSBDrive;
                    }
                    break;

                default:	break;
            }			

            // An unchanged id means there was no predecessor, so nothing is redrawn.
            if (newId != this.stepId)
            {
                this.DisplayWizardStep(newId);
                this.enableButtons();
            }
        }
        /// <summary>
        /// Returns true after telling the user the feature is unavailable in audit mode, as
        /// reported by AuditMode.InAudit, so Intro's Next stays put.
        /// </summary>
        private bool IsAuditingMode()
        {
            if (VCUtility.AuditMode.InAudit())
            {
                TaskDialogWrapper.Show(this, CAPTION, this.VCComm.ReadResourceValue("VAIOResource", "FeatureNotSupportedInAuditMessage"),
                        string.Empty, TaskDialogStandardButtons.Ok, TaskDialogStandardIcon.None);

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Burns only when the selected drive still holds blank DVD or dual-layer media, checked
        /// again here because media callbacks can change the item after Next was enabled. Otherwise
        /// nothing happens and the wizard stays on the step. lbOpticalDrive must have a selection,
        /// since index -1 makes the collection indexer throw.
        /// </summary>
        private void BurnOpticalDisc()
        {
            DriveDataItem item = this.CollectionDrive[this.lbOpticalDrive.SelectedIndex];

            if (this.IsMediaTypeAllowed(item.MediaType) &&
                item.MediaStateId == MediaState.Blank)
            {
                // IsChecked is a nullable bool; null (indeterminate) counts as no verification.
                bool verify = false;

                if (this.cbVerify.IsChecked != null)
                {
                    verify = this.cbVerify.IsChecked.Value;
                }

                //Unsubscribe from Events
                VCAgentInstance.CRMAPIInstance.UnsubscribeFromVCIEventsForCreate();
                // Both event sets are dropped before the burn dialog opens, so the wizard's lists
                // and buttons stop reacting to service events during the burn. The wizard closes
                // afterwards and does not resubscribe.
                VCAgentInstance.CRMAPIInstance.UnsubscribeFromUFDMediaEventsForCreate();
                // The typed null picks the disc overload of the BurningRecoveryDisc constructor;
                // collectionDisc carries which discs of the set to write.
                BurningRecoveryDisc burning = new BurningRecoveryDisc((CreateRecoveryDiscs)null, this.collectionDisc, item.MediaType, verify, this.lbOpticalDrive.SelectedIndex);
                burning.Owner = this;
                // ShowDialog blocks here until the burn window closes; the wizard then closes
                // itself.
                burning.ShowDialog();
                Thread.Sleep(500);
                this.Close();

            }
        }

        /// <summary>
        /// Unlike the disc path, there is no recheck here. The drive's usability and write
        /// protection were checked by enableButtons and VerifyUSBSelectedItem before StartCreateCRD
        /// was reached.
        /// </summary>
        private void BurnUSBFlash()
        {
            USBDriveDataItem item = this.USBCollectionDrive[this.lbUSBDrive.SelectedIndex];

            bool verify = false;

            if (this.cbVerify.IsChecked != null)
            {
                verify = this.cbVerify.IsChecked.Value;
            }

            //Unsubscribe from Events
            VCAgentInstance.CRMAPIInstance.UnsubscribeFromVCIEventsForCreate();
            VCAgentInstance.CRMAPIInstance.UnsubscribeFromUFDMediaEventsForCreate();
            // Tells the service which flash drive to write before the burn window starts.
            VCAgentInstance.CRMAPIInstance.SetDriveIndex(this.lbUSBDrive.SelectedIndex);
            // The typed null selects the flash-drive overload; the same index just given to
            // SetDriveIndex is passed here.
            BurningRecoveryDisc burning = new BurningRecoveryDisc((CCreateUFDMedia)null, verify, this.lbUSBDrive.SelectedIndex);
            burning.Owner = this;
            burning.ShowDialog();
            this.Close();
        }

        /// <summary>
        /// AC power is required for either media. The flags come from discState and usbState, which
        /// the service's power callbacks keep current. Without power only a warning is shown and
        /// the wizard stays on StartCreateCRD.
        /// </summary>
        private void StartBurningProcess()
        {
            if (this.opticalMedia && discState.acPowerOn)
            {
                this.BurnOpticalDisc();
            }
            else if (!this.opticalMedia && usbState.acPowerOn)
            {
                this.BurnUSBFlash();
            }
            else
            {
                TaskDialogWrapper.Show(this, CAPTION, string.Empty, this.VCComm.ReadResourceValue("VAIOResource", "ACPowerDisconnected"),
                    TaskDialogStandardButtons.Ok, TaskDialogStandardIcon.Warning);
            }
        }

        #endregion RecoveryImage

        #region SelectMedia
        /// <summary>
        /// Chooses where Next leads from Intro. If the disc and the flash drive are both available,
        /// or only the flash drive is, it goes to SelectMedia, where enableButtons disables the
        /// unavailable button. If only the disc is available, the chooser is skipped and
        /// SelectOpticalRecoveryOption goes straight to drive selection. If neither is available, a
        /// warning is shown and newId stays Intro.
        /// </summary>
        private void VerifyIntroStep(ref StepId newId)
        {
            if(this.VCIEnabled) //DVD Burn Available.
            {
                if (this.UFDEnabled)
                {
                    newId = StepId.SelectMedia;
                }
                else
                {
                    this.SelectOpticalRecoveryOption(ref newId);
                }
            }
            else //DVD Burn N/A
            {
                if (this.UFDEnabled)
                {
                    newId = StepId.SelectMedia;
                }
                else //Both are Not Initialized message.
                {
                    TaskDialogWrapper.Show(this, CAPTION,
                            this.VCComm.ReadResourceValue("VAIOResource", "NoRecordersPresentMsg"),
                            this.VCComm.ReadResourceValue("VAIOResource", "NoOpticalDriveFound"),
                            TaskDialogStandardButtons.Ok, TaskDialogStandardIcon.Warning);

                }
            }
        }

        /// <summary>
        /// The outcome depends only on UFDEnabled: SelectMedia when the flash-drive option exists,
        /// otherwise Intro. Both VCIEnabled branches give the same answer.
        /// </summary>
        private void VerifySelectDriveBackStep(ref StepId newId)
        {
            if(this.VCIEnabled) //DVD Burn Available.
            {
                if (this.UFDEnabled)
                {
                    newId = StepId.SelectMedia;
                }
                else
                {
                    newId = StepId.Intro;
                }
            }
            else //DVD Burn N/A
            {
                if (this.UFDEnabled)
                {
                    newId = StepId.SelectMedia;
                }
                else 
                {
                    newId = StepId.Intro;
                }
            }
        }

        /// <summary>
        /// Computes the next step from the current one; a branch may leave newId unchanged when a
        /// dialog is cancelled or a check fails. StartCreateCRD has no case, so newId equals stepId
        /// there and the burn starts below.
        /// </summary>
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            StepId newId = this.stepId;

            switch (this.stepId)
            {
                case StepId.Intro:
                    // In audit mode the message is shown and the wizard stays on Intro.
                    if (!this.IsAuditingMode())
                        this.VerifyIntroStep(ref newId);
                    break;

                case StepId.PreviousOpticalCRD:

                    // With Create All checked, every disc is marked selected before moving on;
                    // otherwise the user's checkboxes stand.
                    this.VerifyCRDUserSelection();
                    newId = StepId.StartCreateCRD;
                    break;

                case StepId.SelectOpticalDrive:

                    // Fills listBurnDates and discState.selectedMedia for the selected drive; the
                    // checks below and CreateFullCRDSet read them.
                    this.GetMediaAndDriveSelection();
                    if (this.listBurnDates.Count > 0) // a disc has been created before
                    {
                        // A one-disc set that was already burned asks before burning again; Cancel
                        // keeps the wizard on SelectOpticalDrive.
                        if (this.CurrentMedia.discCount == 1) //single disc media
                        {
                            TaskDialogResult result = TaskDialogWrapper.Show(this, CAPTION, this.VCComm.ReadResourceValue("VAIOResource", "ClickOKToCreateRecoveryMedia"),
                                this.VCComm.ReadResourceValue("VAIOResource", "RecoveryMediaAlreadyCreated"), TaskDialogStandardButtons.Ok | TaskDialogStandardButtons.Cancel, TaskDialogStandardIcon.Warning);
                            if (result == TaskDialogResult.Ok)
                            {
                                this.CreateFullCRDSet();
                                newId = StepId.StartCreateCRD;
                            }
                        }
                        else //multiple-disc media
                        {
                            // A multi-disc set with burn history lists which discs exist, so the
                            // user can pick the missing ones.
                            this.SetPreviousOpticalCRD();
                            newId = StepId.PreviousOpticalCRD;
                        }

                    }
                    else // no disc created before
                    {
                        // With no history, every disc of the set is marked for creation.
                        this.CreateFullCRDSet();
                        newId = StepId.StartCreateCRD;
                    }
                    break;

                case StepId.SelectUSBDrive:

                    // VerifyUSBSelectedItem may loop through write-protection dialogs; false keeps
                    // the wizard on SelectUSBDrive.
                    if (this.VerifyUSBSelectedItem())
                    {
                        newId = StepId.StartCreateCRD;
                    }
                    break;
            }

            // Equal ids mean either a step that did not advance or the final step; only
            // StartCreateCRD starts the burn.
            if (newId != this.stepId) //New Step.
            {
                this.DisplayWizardStep(newId);
            }
            else if (this.stepId == StepId.StartCreateCRD) //Burn.
            {
                this.StartBurningProcess();
            }

            // Runs after either branch so Next and Back match the step now shown.
            this.enableButtons();
        }
            #endregion SelectMedia
        #region SelectOpticalDrive

        #region  ListBox Changed
        /// <summary>
        /// Reports the chosen recorder to the service. For a selection made by the user while the
        /// drive or start panel is visible, it remembers the item and asks the service whether the
        /// hard disk has room. A reselection made by DiscListChanged consumes _bDiscListUpdated
        /// instead and leaves state at UnknownState, so grdHDSpace collapses. Index -1, as after
        /// the list is cleared, skips everything except enableButtons.
        /// </summary>
        private void lbOpticalDrive_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            HDDState state = HDDState.UnknownState;
            double freeSpace;

            DriveDataItem item = this.lbOpticalDrive.SelectedItem as DriveDataItem;

            if (lbOpticalDrive.SelectedIndex != -1)
            {
                VCAgentInstance.CRMAPIInstance.SetDiscDriverIndex( lbOpticalDrive.SelectedIndex );

                if (item != null)
                {
                    if (this.spSelectOpticalDrive.Visibility == Visibility.Visible ||
                        this.spStartCRD.Visibility == Visibility.Visible)
                    {
                        if (!this._bDiscListUpdated)
                        {
                            this.discSelectedItem = lbOpticalDrive.SelectedItem as DriveDataItem;
                            // freeSpace is discarded; only the returned HDDState decides whether
                            // grdHDSpace is shown.
                            state = (HDDState)VCAgentInstance.CRMAPIInstance.JundgeIsEnoughHDDSpace( out freeSpace, lbOpticalDrive.SelectedIndex );
                        }
                        else
                        {
                            this._bDiscListUpdated = false;
                        }
                    }
                }

                if (state == HDDState.EnoughSpace)
                {
                    this.grdHDSpace.Visibility = Visibility.Visible;
                }
                else
                {
                    this.grdHDSpace.Visibility = Visibility.Collapsed;
                }
            }

            // Passing true makes enableButtons(bool) treat disk space as sufficient. Next then
            // depends only on selection, media state and media type, and the service is not
            // queried again.
            this.enableButtons(true);
        }
        #endregion  ListBox Changed

        /// <summary>
        /// A user selection clears usbLockedItem, so VerifyUSBSelectedItem starts a fresh
        /// write-protection check, and stores the item for UpdateUSBDriveList to reselect later. A
        /// reselection made by SetUSBListSelectedItem consumes _bUSBListUpdated instead. A null
        /// item, as when the list is cleared, leaves usbSelectedItem as it was.
        /// </summary>
        private void lbUSBDrive_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            USBDriveDataItem item = this.lbUSBDrive.SelectedItem as USBDriveDataItem;

            if (item != null)
            {
                if (this.spSelectUSBDrive.Visibility == Visibility.Visible ||
                    this.spStartCRD.Visibility == Visibility.Visible)
                {
                    if (!this._bUSBListUpdated)
                    {
                        this.usbLockedItem = null;
                        this.usbSelectedItem = item;
                    }
                    else
                    {
                        this._bUSBListUpdated = false;
                    }
                }
            }

            this.enableButtons();
        }


        #region Checkbox Checked;Unchecked Func
        /// <summary>
        /// The radio buttons and disc checkboxes only matter on PreviousOpticalCRD, where Next
        /// needs either Create All or at least one selected disc.
        /// </summary>
        private void rbCreateAll_Checked(object sender, RoutedEventArgs e)
        {
            this.enableButtons();
        }

        private void rbCreateSelect_Checked(object sender, RoutedEventArgs e)
        {
            this.enableButtons();
        }

        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            this.enableButtons();
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            this.enableButtons();
        }
        #endregion
        #endregion SelectOpticalDrive

        #region SelectMedia
        /// <summary>
        /// Marks the optical path, then builds the media and drive lists. On failure
        /// SetSelectOpticalDrive has already warned the user, the wizard closes and stepId is left
        /// unchanged.
        /// </summary>
        private void SelectOpticalRecoveryOption(ref StepId stepId)
        {
            this.opticalMedia = true;

            if (this.SetSelectOpticalDrive())
            {
                VCComm.DisableAutoplay(true, ref this._preValue);
                // stepId is written through the reference, so a caller passing this.stepId sees
                // the change at once.
                stepId = StepId.SelectOpticalDrive;
            }
            else
            {
                this.Close();
            }
        }

        /// <summary>
        /// Offers the flash-drive path. When value "1" of the USB set holds a date, a flash drive
        /// was written before and the user must confirm. Cancel returns with stepId untouched, so
        /// btnUSB_Click stays on SelectMedia. Otherwise the USB list is rebuilt and the step
        /// becomes SelectUSBDrive.
        /// </summary>
        private void SelectUSBFlashOption(ref StepId stepId)
        {
            if (this.IsUSBFlashCreated())
            {
                TaskDialogResult result = TaskDialogWrapper.Show(this, CAPTION,
                        this.VCComm.ReadResourceValue("VAIOResource", "ClickOKToCreateRecoveryMedia"),
                        this.VCComm.ReadResourceValue("VAIOResource", "RecoveryMediaAlreadyCreated"),
                        TaskDialogStandardButtons.Ok | TaskDialogStandardButtons.Cancel, TaskDialogStandardIcon.Warning);

                if (result == TaskDialogResult.Cancel)
                {
                    return; 
                }
            }

            this.opticalMedia = false;
            this.SetUSBDriveList();
            stepId = StepId.SelectUSBDrive;
        }


        /// <summary>
        /// stepId is passed by reference, so SelectOpticalRecoveryOption updates the field itself.
        /// enableButtons then computes Next for the new step before DisplayWizardStep shows its
        /// panel.
        /// </summary>
        private void btnOptical_Click(object sender, RoutedEventArgs e)
        {
            InitState state = discState.vciInitState;
            // Requires the Success state, as VCIEnabled does.
            if (state == InitState.Success)
            {
                this.SelectOpticalRecoveryOption(ref this.stepId);
                // The option closes the wizard when no recorder can be selected.
                if (this.stepId == StepId.SelectOpticalDrive)
                {
                    enableButtons();
                    this.DisplayWizardStep(StepId.SelectOpticalDrive);
                }
            }
            else
            {
                TaskDialogWrapper.Show(this, CAPTION, this.VCComm.ReadResourceValue("VAIOResource", "NoRecordersPresentMsg"),
                                this.VCComm.ReadResourceValue("VAIOResource", "NoOpticalDriveFound"), TaskDialogStandardButtons.Ok, TaskDialogStandardIcon.Warning);
            }
        }

        /// <summary>
        /// Same pattern as btnOptical_Click but without an init check; btnUSB is only enabled when
        /// UFDEnabled is true.
        /// </summary>
        private void btnUSB_Click(object sender, RoutedEventArgs e)
        {
            this.SelectUSBFlashOption(ref this.stepId);
            if (this.stepId == StepId.SelectUSBDrive)
            {
                enableButtons();
                this.DisplayWizardStep(StepId.SelectUSBDrive);
            }
        }
        #endregion SelectMedia


        /// <summary>
        /// Stores back in Application.Current.Properties whatever AccFunctions.renderWithSoftware
        /// returns for this window and the stored option. Errors are ignored so loading continues.
        /// </summary>
        private void ucCreateRecovery_Loaded( object sender, RoutedEventArgs e )
	    {
            try
            {
                AccFunctions acc = new AccFunctions();
                Application.Current.Properties["renderSWOption"] = acc.renderWithSoftware(this, Application.Current.Properties["renderSWOption"]);
            }
            catch (Exception)
            { }
	    }
        #endregion Event Handlers    
    }
}

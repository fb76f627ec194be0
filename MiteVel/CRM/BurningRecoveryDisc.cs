using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using ValreRen;
using VCUtility;

namespace MiteVel.CRM
{
    /// <summary>
    /// The writing step of the recovery media wizard, through the agent's recovery service: it
    /// burns the selected discs of the set one after another on the chosen recorder, asking for a
    /// blank disc before each next one, or writes the chosen USB drive. Progress and results come
    /// from the service's callbacks, which CRMCallBack hands on. Each medium written is recorded
    /// with its date under the product key, where the wizard reads it back.
    /// </summary>
    public class BurningRecoveryDisc : Window
    {
        private readonly bool _verify;
        private readonly bool _usb;

        /// <summary>
        /// The recorder, or the USB drive.
        /// </summary>
        private readonly int _index;

        /// <summary>
        /// The set under the product key that the written media's dates go to.
        /// </summary>
        private readonly string _set;

        /// <summary>
        /// The indexes in the set of the discs to burn, in order; _current is the one in work.
        /// </summary>
        private readonly List<int> _discs = new List<int>();
        private int _current;
        private bool _waitingForMedium;
        private bool _writing;

        /// <summary>
        /// The texts (resource keys) of the service's writing steps, of discs and of USB drives by
        /// the step's name; a step without one shows none.
        /// </summary>
        private static readonly Dictionary<string, string> _stepTexts = new Dictionary<string, string>
        {
            { "ValidatingMedia", "DetectingMediaChange" }, { "InitializingHardware", "Initializing" }, { "CalibratingPower", "Initializing" },
            { "FormattingMedia", "FormattingMedia" }, { "Formatting", "FormattingMedia" },
            { "CreatingImage", "WritingData" }, { "WritingImageToDisk", "WritingData" }, { "WrittingData", "WritingData" },
            { "BootConfiguring", "WritingData" }, { "Copyingfiles", "WritingData" }, { "WritingBootFiles", "WritingData" },
            { "Finalization", "Finalizing" }, { "VerifyData", "Verifying" }, { "VerifyingFinalization", "Verifying" }, { "Verifying", "Verifying" },
            { "Completed", "ReadyToUse" }
        };

        private readonly VCCommonFunc _vcComm = VCCommonFunc.Instance;
        private readonly TextBlock _status = new TextBlock { TextWrapping = TextWrapping.Wrap };
        private readonly TextBlock _action = new TextBlock();
        private readonly ProgressBar _progress = new ProgressBar { Height = 20, Maximum = 100 };
        private readonly Button _ok = new Button { HorizontalAlignment = HorizontalAlignment.Right, MinWidth = 80, IsEnabled = false };

        /// <summary>
        /// Burns the selected discs of the set; the recovery object of the service stays in the
        /// agent.
        /// </summary>
        public BurningRecoveryDisc(CreateRecoveryDiscs recoveryDiscs, ObservableCollection<CreateRecoveryMedia.DiscDataItem> collectionDisc, MediaType mediaType, bool verify, int recorder)
            : this(verify, recorder, mediaType == MediaType.DVDRomDualLayer ? CreateRecoveryMedia.DVDDL_SET : CreateRecoveryMedia.DVD_SET)
        {
            for (int i = 0; i < collectionDisc.Count; i++)
            {
                if (collectionDisc[i].IsSelected)
                {
                    _discs.Add(i);
                }
            }
        }

        /// <summary>
        /// Writes the USB drive that the wizard has told the service.
        /// </summary>
        public BurningRecoveryDisc(CCreateUFDMedia ufdMedia, bool verify, int driveIndex)
            : this(verify, driveIndex, CreateRecoveryMedia.USB_SET)
        {
            _usb = true;
        }

        private BurningRecoveryDisc(bool verify, int index, string set)
        {
            _verify = verify;
            _index = index;
            _set = set;
            _ok.Content = _vcComm.ReadResourceValue("VAIOButtonResource", "OK");
            _ok.Click += delegate { Close(); };
            StackPanel panel = new StackPanel { Margin = new Thickness(16), Width = 400 };
            panel.Children.Add(_status);
            panel.Children.Add(_action);
            panel.Children.Add(_progress);
            panel.Children.Add(_ok);
            Content = panel;
            SizeToContent = SizeToContent.Height;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ShowInTaskbar = false;
        }

        /// <summary>
        /// Takes the service's writing callbacks and starts the first medium.
        /// </summary>
        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);
            Title = Owner != null ? Owner.Title : string.Empty;
            CRMCallBack._currentBurningRecoveryDisc = this;
            if (_usb)
            {
                VCAgentInstance.CRMAPIInstance.SubscribeToUFDMediaEventsForBurn();
                VCAgentInstance.CRMAPIInstance.JudgeDoUFDVerification(_verify);
                _writing = true;
                VCAgentInstance.CRMAPIInstance.CreateForUFD(_index);
            }
            else
            {
                VCAgentInstance.CRMAPIInstance.SubscribeToVCIEventsForBurn();
                VCAgentInstance.CRMAPIInstance.SetVerify(_verify);
                VCAgentInstance.CRMAPIInstance.SelectedRecorderForDVD(_index);
                BurnCurrentDisc();
            }
        }

        /// <summary>
        /// The window stays while a medium is written.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            e.Cancel = _writing;
            base.OnClosing(e);
        }

        protected override void OnClosed(EventArgs e)
        {
            if (_usb)
            {
                VCAgentInstance.CRMAPIInstance.UnsubscribeFromUFDMediaEventsForBurn();
            }
            else
            {
                VCAgentInstance.CRMAPIInstance.UnsubscribeFromVCIEventsForBurn();
            }
            base.OnClosed(e);
        }

        private void BurnCurrentDisc()
        {
            _waitingForMedium = false;
            _writing = true;
            _progress.Value = 0;
            _status.Text = string.Format(_vcComm.ReadResourceValue("VAIOResource", "WritingDiscNum"), _discs[_current] + 1);
            VCAgentInstance.CRMAPIInstance.BurnDisc(_discs[_current]);
        }

        /// <summary>
        /// Stores the date of the medium written, as value "n" of the set (n counting from 1).
        /// </summary>
        private void RecordDate(int number)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(KeyUtilities.CommonInfor.ProductRegistryKey + @"\" + _set))
            {
                key.SetValue(number.ToString(), DateTime.Now.ToString(CultureInfo.CurrentCulture));
            }
        }

        /// <summary>
        /// Ends the writing with the text of the result; the window can then be closed.
        /// </summary>
        private void Finish(string text)
        {
            _writing = false;
            _status.Text = text;
            _ok.IsEnabled = true;
        }

        private string StepText(string step)
        {
            string key;
            return _stepTexts.TryGetValue(step, out key) ? _vcComm.ReadResourceValue("VAIOResource", key) : string.Empty;
        }

        private void Run(Action action)
        {
            Dispatcher.BeginInvoke(action);
        }

        public void OnPropertyChangedCallBack(string propertyname, double percent, bool bIsACPowerOn)
        {
            Run(delegate
            {
                _progress.Value = percent;
                createUFDMedia_PowerChangedEvent(bIsACPowerOn);
            });
        }

        public void OnWriteStatusChangedCallBack(CRMAgentService.WriteAction wa)
        {
            Run(delegate { _action.Text = StepText(wa.ToString()); });
        }

        /// <summary>
        /// A disc written is recorded; the next selected disc is asked for, or the set is done. A
        /// failure ends the writing with the service's error.
        /// </summary>
        public void OnDiscFinishedCallBack(CRMAgentService.VRCErrorCodes errorCode, CRMAgentService.DiscStatus status)
        {
            Run(delegate
            {
                if (status != CRMAgentService.DiscStatus.Succeeded)
                {
                    Finish(string.Format(_vcComm.ReadResourceValue("VAIOResource", "RecoveryMediaNotCreated"), status + " " + errorCode));
                    return;
                }
                RecordDate(_discs[_current] + 1);
                _current++;
                if (_current < _discs.Count)
                {
                    _writing = false;
                    _waitingForMedium = true;
                    _status.Text = string.Format(_vcComm.ReadResourceValue("VAIOResource", "InsertBlankDiscNum"), _discs[_current] + 1);
                }
                else
                {
                    Finish(_vcComm.ReadResourceValue("VAIOResource", "RecoveryMediaSetCreated"));
                }
            });
        }

        /// <summary>
        /// The wizard's window blocks the shutdown while a disc is burned.
        /// </summary>
        public void OnShutdownBlockCallBack(bool bShutdownBlock)
        {
            ((CreateRecoveryMedia)Owner).OnShutdownBlockCallBack(bShutdownBlock);
        }

        /// <summary>
        /// A blank disc in the recorder, while the next disc is asked for, is burned.
        /// </summary>
        public void OnMediaStateChangeCallBack(CRMAgentService.MediaState newstate, int recorder)
        {
            Run(delegate
            {
                if (_waitingForMedium && recorder == _index && newstate == CRMAgentService.MediaState.Blank)
                {
                    BurnCurrentDisc();
                }
            });
        }

        /// <summary>
        /// The engine itself refuses a next disc of another type than the first.
        /// </summary>
        public void OnMediaTypeChangeCallBack(CRMAgentService.MediaType newtype, int recorder)
        {
        }

        public void createUFDMedia_PowerChangedEvent(bool bIsACPowerOn)
        {
            Run(delegate { _action.Text = bIsACPowerOn ? _action.Text : _vcComm.ReadResourceValue("VAIOResource", "ACPowerDisconnected"); });
        }

        /// <summary>
        /// The service ejects the drive when the writing succeeded.
        /// </summary>
        public void createUFDMedia_UFDFinishedEvent(CRMAgentService.UFDFinishedResultValue resultValue, CRMAgentService.UFDFinishedStatus status, int success)
        {
            Run(delegate
            {
                if (status == CRMAgentService.UFDFinishedStatus.Succeeded)
                {
                    RecordDate(1);
                    Finish(_vcComm.ReadResourceValue("VAIOResource", "RecoveryMediaSetCreated"));
                }
                else
                {
                    Finish(string.Format(_vcComm.ReadResourceValue("VAIOResource", "RecoveryMediaNotCreated"), resultValue));
                }
            });
        }

        public void createUFDMedia_UFDWriteStatusEvent(CRMAgentService.UFDWriteAction action)
        {
            Run(delegate { _action.Text = StepText(action.ToString()); });
        }

        public void createUFDMedia_UpdateProgressEvent(int iprogress)
        {
            Run(delegate { _progress.Value = iprogress; });
        }
    }
}

/*
 * Builds a list with one entry per member of SettingEnum, each holding the value the settings
 * service returns for it, and binds that list to SettingList. OK writes every entry's value back
 * to the service, then closes. Cancel closes without writing anything, so edits made in the window
 * are dropped.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using VCUtility;
using VCsystray.VCSettingMgrService;

namespace MiteVel
{
    /// <summary>
    /// The options window: shows the user's settings the settings service keeps and saves them.
    /// </summary>
    public partial class PELVOVANOptions : Window
    {
        /// <summary>
        /// One setting as the window shows it.
        /// </summary>
        public class Setting
        {
            public SettingEnum Key { get; set; }
            public string Name { get; set; }
            public uint Value { get; set; }
        }

        private readonly List<Setting> _settings = new List<Setting>();

        public PELVOVANOptions()
        {
            InitializeComponent();
            btnSave.Content = VCCommonFunc.Instance.ReadResourceValue("VAIOButtonResource", "OK");
            btnCancel.Content = VCCommonFunc.Instance.ReadResourceValue("VAIOButtonResource", "Cancel");
            // Reading every member of SettingEnum means a member added to the enum shows up here
            // with no other change. Each entry's Name is the member's name.
            foreach (SettingEnum key in Enum.GetValues(typeof(SettingEnum)))
            {
                uint value;
                VCAgentInstance.SettingMgrInstance.GetUserSettingValue(out value, key);
                _settings.Add(new Setting { Key = key, Name = key.ToString(), Value = value });
            }
            SettingList.ItemsSource = _settings;
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Every setting is written back, changed or not, in the order the enum lists them.
            foreach (Setting setting in _settings)
            {
                VCAgentInstance.SettingMgrInstance.SetUserSettingValue(setting.Key, setting.Value);
            }
            Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}

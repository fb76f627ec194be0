using System;
using System.Windows.Forms;
using VCUtility;

namespace MiteVel.VCOneClick
{
    /// <summary>
    /// Asks whether to run the one-click check now; the user may let it run automatically from
    /// now on, which is stored through the settings service.
    /// </summary>
    internal class FormReminder : Form
    {
        /// <summary>
        /// 1 when the user chose to run the check.
        /// </summary>
        public int result;

        private readonly CheckBox _always = new CheckBox();

        public FormReminder()
        {
            VCCommonFunc vccf = VCCommonFunc.Instance;
            Text = "VCOneClick";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new System.Drawing.Size(360, 130);
            Label question = new Label { Text = vccf.ReadResourceValue(VCCommonData.PELVOVANResource, "OCCReminder"), Location = new System.Drawing.Point(12, 12), Size = new System.Drawing.Size(336, 40) };
            _always.Text = vccf.ReadResourceValue(VCCommonData.PELVOVANResource, "OCCAutoRun");
            _always.Location = new System.Drawing.Point(12, 56);
            _always.AutoSize = true;
            Button run = new Button { Text = vccf.ReadResourceValue(VCCommonData.PELVOVANResource, "OCCRunNow"), Location = new System.Drawing.Point(160, 92), DialogResult = DialogResult.OK };
            Button later = new Button { Text = vccf.ReadResourceValue(VCCommonData.PELVOVANResource, "OCCLater"), Location = new System.Drawing.Point(260, 92), DialogResult = DialogResult.Cancel };
            run.Click += delegate { result = 1; };
            Controls.AddRange(new Control[] { question, _always, run, later });
            AcceptButton = run;
            CancelButton = later;
            FormClosed += delegate
            {
                // The automatic run is kept only with a run.
                if (result == 1 && _always.Checked)
                {
                    VCAgentInstance.SettingMgrInstance.SetAutoRunOCC("1");
                }
            };
        }
    }
}

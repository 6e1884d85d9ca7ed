/*
 * Confirmation dialog for turning off autopilot, with a checkbox for also turning off automated
 * actions. The checkbox starts from, and writes straight back to, the user's
 * TurnOffAutomationWithAutopilot setting.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Controls;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Utils.Gui;
using Bridarix.Utils;

namespace RentaZo.Project.ServerProject
{
    public partial class TurnOffAutopilotAndAutomationForm : Form
    {
        public TurnOffAutopilotAndAutomationForm()
        {
            InitializeComponent();

            // At design time the constructor stops here, skipping localization and the user
            // settings read.
            if (DesignHelper.IsDesigning())
                return;

            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

            this.cbTurnOffAutomation.Checked = UserApplicationData.Instance.TurnOffAutomationWithAutopilot;
        }

        public bool TurnOffAutomation
        {
            get { return cbTurnOffAutomation.Checked; }
        }

        private void cbTurnOffAutomation_CheckedChanged(object sender, EventArgs e)
        {
            // Saved on every change, so the choice persists whether the dialog ends with Yes or
            // No.
            UserApplicationData.Instance.TurnOffAutomationWithAutopilot = cbTurnOffAutomation.Checked;
        }
    }
}

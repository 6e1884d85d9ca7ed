using System;
using System.Drawing;
using System.Windows.Forms;
using RentaZo.Common;

namespace RentaZo.Project.Dialogs
{
    /// <summary>
    /// Asks what to do with a resource of a backup that already exists on this computer (in no part; written from
    /// its caller, LogicAndData/RestoreFromBackupController, which reads the answer from ResultOfDialog): skip it or
    /// overwrite it, once or for all the rest, or cancel the restore. Closing the dialog counts as cancel.
    /// </summary>
    public class ResourceRestoreChoicesForm : Form
    {
        public enum ResourceRestoreChoice
        {
            Skip,
            Overwrite,
            SkipAll,
            OverwriteAll,
            Cancel
        }

        public ResourceRestoreChoice ResultOfDialog { get; private set; } = ResourceRestoreChoice.Cancel;

        public ResourceRestoreChoicesForm(string nameOfTheResource, string typeOfTheResource)
        {
            Text = RentaZoResourceManager.Instance.GetString("ResourceRestoreChoicesForm.Caption");
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            ClientSize = new Size(520, 130);

            var lblMessage = new Label
            {
                Name = "lblMessage",
                Location = new Point(12, 12),
                Size = new Size(496, 60),
                Text = string.Format(RentaZoResourceManager.Instance.GetString("ResourceRestoreChoicesForm.Message"), typeOfTheResource, nameOfTheResource)
            };
            Controls.Add(lblMessage);

            int left = 12;
            foreach (ResourceRestoreChoice choice in Enum.GetValues(typeof(ResourceRestoreChoice)))
            {
                var choiceMade = choice;
                var button = new Button
                {
                    Name = "btn" + choice,
                    Location = new Point(left, 90),
                    Size = new Size(92, 26),
                    Text = RentaZoResourceManager.Instance.GetString("ResourceRestoreChoicesForm." + choice)
                };
                button.Click += (s, e) =>
                {
                    ResultOfDialog = choiceMade;
                    DialogResult = choiceMade == ResourceRestoreChoice.Cancel ? DialogResult.Cancel : DialogResult.OK;
                };
                Controls.Add(button);
                if (choice == ResourceRestoreChoice.Cancel)
                    CancelButton = button;
                left += 100;
            }
        }
    }
}

// The dialog that names a new AutoCorrect list (in no part of the first commit), written from AutoCorrectSettingsForm:
// it is given the target language and, on OK, hands back the list's name (a list of one language is stored as
// "name#language", which AutoCorrectListInfo splits again).
using System;
using System.Drawing;
using System.Windows.Forms;

namespace RentaZo.TranslationEnvironment
{
    public class AutoCorrectNewListForm : Form
    {
        private readonly TextBox tbName = new TextBox { Width = 240 };
        private readonly CheckBox cbLanguageOnly = new CheckBox { AutoSize = true };
        private readonly Button btnOK = new Button { Text = "OK", DialogResult = DialogResult.OK };
        private readonly Button btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };

        public AutoCorrectNewListForm()
        {
            Text = "New AutoCorrect list";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(260, 130);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown };
            panel.Controls.AddRange(new Control[] { tbName, cbLanguageOnly, btnOK, btnCancel });
            Controls.Add(panel);
            btnOK.Click += (s, e) =>
            {
                // A name is needed, and '#' separates the name from the language.
                if (tbName.Text.Trim().Length == 0 || tbName.Text.IndexOf('#') >= 0)
                {
                    DialogResult = DialogResult.None;
                }
            };
        }

        /// <summary>
        /// The target language the list may be restricted to.
        /// </summary>
        public string Language
        {
            get { return language; }
            set
            {
                language = value;
                cbLanguageOnly.Text = "Only for " + value;
                cbLanguageOnly.Visible = !string.IsNullOrEmpty(value);
            }
        }
        private string language;

        /// <summary>
        /// The new list's name: "name#language" when restricted to the target language.
        /// </summary>
        public string ListName
        {
            get
            {
                string name = tbName.Text.Trim();
                return cbLanguageOnly.Checked && !string.IsNullOrEmpty(language) ? name + "#" + language : name;
            }
        }
    }
}

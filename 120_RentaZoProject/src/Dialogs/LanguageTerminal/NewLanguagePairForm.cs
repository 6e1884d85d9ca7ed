using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Common.LanguageTerminal.Data;

namespace RentaZo.Project.Dialogs.LanguageTerminal
{
    /// <summary>
    /// (In no part of the first commit; written from its caller, SuggestComboBoxHelper.AddNewLanguagePairSelected.)
    /// Asks for a new language pair of the online service: a source and a target language. OK is allowed only
    /// for two different languages that do not already make up one of LanguagePairs. The new pair has no id
    /// yet (the service gives it one on upload).
    /// </summary>
    public class NewLanguagePairForm : Form
    {
        private readonly ComboBox cmbSource;
        private readonly ComboBox cmbTarget;
        private readonly Button btnOK;

        public NewLanguagePairForm()
        {
            Text = RentaZoResourceManager.Instance.GetString("Project.LanguageTerminal.NewLanguagePairForm.Text");
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(360, 110);

            Language[] languages = Language.Languages.OrderBy(l => l.DisplayName).ToArray();
            cmbSource = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, DisplayMember = "DisplayName", Location = new Point(12, 12), Width = 336 };
            cmbTarget = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, DisplayMember = "DisplayName", Location = new Point(12, 42), Width = 336 };
            cmbSource.Items.AddRange(languages);
            cmbTarget.Items.AddRange(languages);
            cmbSource.SelectedIndexChanged += (s, e) => updateOK();
            cmbTarget.SelectedIndexChanged += (s, e) => updateOK();

            btnOK = new Button { Location = new Point(192, 76), DialogResult = DialogResult.OK, Enabled = false,
                Text = RentaZoResourceManager.Instance.GetString("Common.OK") };
            Button btnCancel = new Button { Location = new Point(273, 76), DialogResult = DialogResult.Cancel,
                Text = RentaZoResourceManager.Instance.GetString("Common.Cancel") };

            Controls.AddRange(new Control[] { cmbSource, cmbTarget, btnOK, btnCancel });
            AcceptButton = btnOK;
            CancelButton = btnCancel;
        }

        /// <summary>
        /// The pairs the user already has; a pair of the same two languages cannot be added again.
        /// </summary>
        public List<LTLanguagePair> LanguagePairs { get; set; }

        /// <summary>
        /// The chosen pair, or null while the choice is not allowed.
        /// </summary>
        public LTLanguagePair LanguagePair
        {
            get
            {
                if (!isAllowed())
                    return null;
                return new LTLanguagePair(Guid.Empty, 0, ((Language)cmbSource.SelectedItem).LangCode, ((Language)cmbTarget.SelectedItem).LangCode, false);
            }
        }

        private void updateOK()
        {
            btnOK.Enabled = isAllowed();
        }

        private bool isAllowed()
        {
            var source = cmbSource.SelectedItem as Language;
            var target = cmbTarget.SelectedItem as Language;
            if (source == null || target == null || source.LangCode == target.LangCode)
                return false;
            return LanguagePairs == null || !LanguagePairs.Any(p =>
                string.Equals(p.SourceLanguage, source.LangCode, StringComparison.OrdinalIgnoreCase) &&
                string.Equals(p.TargetLanguage, target.LangCode, StringComparison.OrdinalIgnoreCase));
        }
    }
}

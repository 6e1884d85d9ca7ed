/*
 * Shows two drop-down lists for an entry's matching and case-sensitivity settings, plus a
 * forbidden-term check box. The constructor replaces the designer's placeholder items with
 * localized ones. Their positions line up with the two static converters, which turn a list index
 * into the matching enum value. UpdateControlStates writes enum values back into the lists, and
 * ShowCustomPrefix adds or removes the Custom matching item.
 */
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Termbase.Common;
using RentaZo.Utils.Gui;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using DesignHelper = RentaZo.Common.DesignHelper;

namespace RentaZo.Termbase.GUI
{
    [DesignerCategory("UserControl")]
    public class EditTBEntryMainMetaControl : UserControl
    {
        private IContainer components = null;
        private Label lblCaseSense;
        private Label lblPrefixMatching;

        public EditTBEntryMainMetaControl()
        {
            this.InitializeComponent();
            // In the designer the localizer and resource lookups are skipped, so the placeholder
            // items set in InitializeComponent stay.
            if (DesignHelper.IsDesigning())
            {
                return;
            }

            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

            // The order of these items is the index contract for ConvertToPartialMatch (0 Any, 1
            // Half, 2 Exact, 3 Custom); reordering them breaks that mapping.
            this.cbPrefixMatching.Items.Clear();
            this.cbPrefixMatching.Items.Add(RentaZoResourceManager.Instance.GetTrickyString("TermBase.MetaValue.Any", null));
            this.cbPrefixMatching.Items.Add(RentaZoResourceManager.Instance.GetTrickyString("TermBase.MetaValue.Half", null));
            this.cbPrefixMatching.Items.Add(RentaZoResourceManager.Instance.GetTrickyString("TermBase.MetaValue.Exact", null));
            this.cbPrefixMatching.Items.Add(RentaZoResourceManager.Instance.GetTrickyString("TermBase.MetaValue.Custom", null));

            // The order here must match ConvertToCaseSense (0 Strict, 1 Near, 2 Insensitive).
            this.cbCaseSense.Items.Clear();
            this.cbCaseSense.Items.Add(RentaZoResourceManager.Instance.GetTrickyString("TermBase.MetaValue.Strict", null));
            this.cbCaseSense.Items.Add(RentaZoResourceManager.Instance.GetTrickyString("TermBase.MetaValue.Near", null));
            this.cbCaseSense.Items.Add(RentaZoResourceManager.Instance.GetTrickyString("TermBase.MetaValue.Insensitive", null));

            // Index 1 in both lists means a fresh control converts to HalfWord and
            // CaseSensitivesWordParts.
            cbPrefixMatching.SelectedIndex = 1;
            cbCaseSense.SelectedIndex = 1;
        }

        /// <summary>
        /// Any index outside 0 to 3, including -1 when nothing is selected, falls back to Any.
        /// </summary>
        public static TBPartialMatch ConvertToPartialMatch(int index)
        {
            switch (index)
            {
                case 0: return TBPartialMatch.Any;
                case 1: return TBPartialMatch.HalfWord;
                case 2: return TBPartialMatch.Exact;
                case 3: return TBPartialMatch.Custom;
                default: return TBPartialMatch.Any;
            }
        }

        /// <summary>
        /// Index 2 and every out-of-range index, including -1, give CaseInsensitivesWordParts.
        /// </summary>
        public static TBCaseSense ConvertToCaseSense(int index)
        {
            switch (index)
            {
                case 0: return TBCaseSense.CaseSensitive;
                case 1: return TBCaseSense.CaseSensitivesWordParts;
                case 2: return TBCaseSense.CaseInsensitivesWordParts;
                default: return TBCaseSense.CaseInsensitivesWordParts;
            }
        }

        /// <summary>
        /// The enums' numeric values go straight into SelectedIndex, so they must equal the list
        /// positions; a value past the item count makes the ComboBox throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public void UpdateControlStates(TBCaseSense caseSensitivity, TBPartialMatch prefixMatching)
        {
            this.cbCaseSense.SelectedIndex = (int)caseSensitivity;
            this.cbPrefixMatching.SelectedIndex = (int)prefixMatching;
        }

        public bool ShowCustomPrefix
        {
            set
            {
                // The selection is cleared before Custom is removed, so the list never points at a
                // removed item; ConvertToPartialMatch then reads the -1 as Any.
                if (!value && (this.cbPrefixMatching.SelectedIndex == 3))
                {
                    this.cbPrefixMatching.SelectedIndex = -1;
                }
                string trickyString = RentaZoResourceManager.Instance.GetTrickyString("TermBase.MetaValue.Custom", null);
                // Removal matches by string equality and re-adding appends, so Custom lands at
                // index 3 only while the other three items are present; setting true twice still
                // leaves one copy.
                this.cbPrefixMatching.Items.Remove(trickyString);
                if (value)
                {
                    this.cbPrefixMatching.Items.Add(trickyString);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Labels sit at x = 3 and the combos at x = 140 (matching row at y = 0, case row at y =
        /// 0x20 = 32), with the check box at x = 0x132 = 306. Each label's TabIndex comes just
        /// before its combo's, so the label's mnemonic moves focus to that combo.
        /// </summary>
        private void InitializeComponent()
        {
            this.cbCaseSense = new ComboBox();
            this.lblCaseSense = new Label();
            this.cbPrefixMatching = new ComboBox();
            this.lblPrefixMatching = new Label();
            this.cbNonTerm = new CheckBox();
            base.SuspendLayout();
            this.cbCaseSense.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbCaseSense.FormattingEnabled = true;
            this.cbCaseSense.Items.AddRange(new object[] { "Yes", "Permissive", "No" });
            this.cbCaseSense.Location = new System.Drawing.Point(140, 0x20);
            this.cbCaseSense.Name = "cbCaseSense";
            this.cbCaseSense.Size = new System.Drawing.Size(0x9a, 0x15);
            this.cbCaseSense.TabIndex = 3;
            this.lblCaseSense.Location = new System.Drawing.Point(3, 0x20);
            this.lblCaseSense.Name = "lblCaseSense";
            this.lblCaseSense.Size = new System.Drawing.Size(0x88, 0x20);
            this.lblCaseSense.TabIndex = 2;
            this.lblCaseSense.Text = "Case &sensitivity";
            this.cbPrefixMatching.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbPrefixMatching.FormattingEnabled = true;
            this.cbPrefixMatching.Items.AddRange(new object[] { "Fuzzy", "50% prefix", "Exact" });
            this.cbPrefixMatching.Location = new System.Drawing.Point(140, 0);
            this.cbPrefixMatching.Name = "cbPrefixMatching";
            this.cbPrefixMatching.Size = new System.Drawing.Size(0x9a, 0x15);
            this.cbPrefixMatching.TabIndex = 1;
            this.lblPrefixMatching.Location = new System.Drawing.Point(3, 0);
            this.lblPrefixMatching.Name = "lblPrefixMatching";
            this.lblPrefixMatching.Size = new System.Drawing.Size(0x88, 0x20);
            this.lblPrefixMatching.TabIndex = 0;
            this.lblPrefixMatching.Text = "&Matching";
            this.cbNonTerm.CheckAlign = ContentAlignment.TopLeft;
            this.cbNonTerm.Location = new System.Drawing.Point(0x132, 0);
            this.cbNonTerm.Name = "cbNonTerm";
            this.cbNonTerm.Size = new System.Drawing.Size(0x11e, 0x34);
            this.cbNonTerm.TabIndex = 4;
            this.cbNonTerm.Text = "&Forbidden term";
            this.cbNonTerm.TextAlign = ContentAlignment.TopLeft;
            this.cbNonTerm.UseVisualStyleBackColor = true;
            base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.Controls.Add(this.cbNonTerm);
            base.Controls.Add(this.cbCaseSense);
            base.Controls.Add(this.lblCaseSense);
            base.Controls.Add(this.cbPrefixMatching);
            base.Controls.Add(this.lblPrefixMatching);
            base.Name = "EditTBEntryMainMetaControl";
            base.Size = new System.Drawing.Size(0x254, 0x40);
            base.ResumeLayout(false);
        }

        /// <summary>
        /// These are public so callers read and set the forbidden-term flag and both selections
        /// directly.
        /// </summary>
        public CheckBox cbNonTerm;
        public ComboBox cbCaseSense;
        public ComboBox cbPrefixMatching;
    }
}

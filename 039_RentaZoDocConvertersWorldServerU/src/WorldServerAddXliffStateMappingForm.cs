using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using RentaZo.DocConverters.XLIFF;

namespace RentaZo.DocConverters.WorldServer.UI
{
    /// <summary>
    /// Asks for a new import mapping: a WorldServer XLIFF state (one that the list does not map yet) and the rentaZo state
    /// it gets (the labels of the settings' state column).
    /// </summary>
    public class WorldServerAddXliffStateMappingForm : Form
    {
        private readonly TextBox tbXliffState = new TextBox { Left = 130, Top = 12, Width = 200 };
        private readonly ComboBox cbRentaZoState = new ComboBox { Left = 130, Top = 42, Width = 200, DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly Button bOK = new Button { Text = "OK", Left = 174, Top = 76, DialogResult = DialogResult.OK, Enabled = false };
        private readonly BindingList<WorldServerStateRentaZoStateMapping> mapping;

        public string XliffState => tbXliffState.Text.Trim();

        public string RentaZoState => (string)cbRentaZoState.SelectedItem;

        public WorldServerAddXliffStateMappingForm(BindingList<WorldServerStateRentaZoStateMapping> mapping)
        {
            this.mapping = mapping;
            Text = "Add state mapping";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            ClientSize = new System.Drawing.Size(345, 110);
            var bCancel = new Button { Text = "Cancel", Left = 255, Top = 76, DialogResult = DialogResult.Cancel };
            cbRentaZoState.Items.AddRange(new object[] { WorldServerTranslationStatusWrapper.NotStarted, WorldServerTranslationStatusWrapper.ManuallyConfirmed,
                WorldServerTranslationStatusWrapper.Reviewer1Confirmed, WorldServerTranslationStatusWrapper.Proofread, WorldServerTranslationStatusWrapper.Rejected,
                WorldServerTranslationStatusWrapper.AssembledFromFragments, WorldServerTranslationStatusWrapper.PartiallyEdited,
                WorldServerTranslationStatusWrapper.PreTranslated, WorldServerTranslationStatusWrapper.MachineTranslated });
            cbRentaZoState.SelectedIndex = 0;
            tbXliffState.TextChanged += (s, e) => bOK.Enabled = XliffState.Length > 0 && !this.mapping.Any(m => m.XliffState == XliffState);
            Controls.AddRange(new Control[] { new Label { Text = "XLIFF state:", Left = 12, Top = 15, AutoSize = true }, tbXliffState,
                new Label { Text = "rentaZo state:", Left = 12, Top = 45, AutoSize = true }, cbRentaZoState, bOK, bCancel });
            AcceptButton = bOK;
            CancelButton = bCancel;
        }
    }
}

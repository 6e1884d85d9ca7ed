using System;
using RentaZo.TranslationMemory.Import;

namespace RentaZo.TranslationMemory.GUI.Import
{
    /// <summary>
    /// The handler the form's designer wires and the file lacks (written from the form: radFieldOther_CheckedChanged only
    /// enables the combo and leaves the field's type alone, so the kind picked in the combo is what sets it).
    /// </summary>
    public partial class TMCSVImportSettingsForm
    {
        private void cmbFieldOther_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (initializing)
                return;

            // Clearing the combo (another field selected, or "other" unchecked) picks no kind.
            if (cmbFieldOther.SelectedItem is ImportTypeInstance ii && lstFields.SelectedIndex >= 0)
            {
                configuration.Fields[lstFields.SelectedIndex].Type = ii.Type;
            }
        }
    }
}

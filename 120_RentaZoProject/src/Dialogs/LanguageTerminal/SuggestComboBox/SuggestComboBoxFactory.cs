/*
 * Builds suggest combo box wrappers for clients, domains and subjects. Each call copies location,
 * size and tab index from a placeholder control and returns the box hidden, leaving the
 * placeholder itself unchanged. Initialize receives Name or Value, then Id, and a function
 * returning the item's Id as a string, and the filter property is the same Name or Value. None of
 * the boxes allows a new value, and only the client box also disallows an empty one.
 */
using RentaZo.Common.LanguageTerminal.Data;
using System.Windows.Forms;
using RentaZo.Project.Dialogs.LanguageTerminal.SuggestCombobox;

namespace RentaZo.Project.Dialogs.LanguageTerminal.SuggestComboBox
{
    class SuggestComboBoxFactory
    {
        public static SuggestComboBoxWrapper<LTClient> CreateClientComboBox(Control placeholder)
        {
            var suggestBox = new SuggestComboBoxWrapper<LTClient>();

            suggestBox.Initialize(
                "Name",
                "Id",
                client => client.Id.ToString()
            );
            suggestBox.AllowNewValue = false;
            suggestBox.AllowEmptyValue = false;
            suggestBox.GetFilterProperty = client => client.Name;
            suggestBox.Location = placeholder.Location;
            suggestBox.Size = placeholder.Size;
            suggestBox.TabIndex = placeholder.TabIndex;
            suggestBox.Visible = false;

            return suggestBox;
        }

        public static SuggestComboBoxWrapper<LTDomain> CreateDomainComboBox(Control placeholder)
        {
            var suggestBox = new SuggestComboBoxWrapper<LTDomain>();

            suggestBox.Initialize(
                "Value",
                "Id",
                domain => domain.Id.ToString()
            );
            suggestBox.AllowNewValue = false;
            suggestBox.GetFilterProperty = domain => domain.Value;
            suggestBox.Location = placeholder.Location;
            suggestBox.Size = placeholder.Size;
            suggestBox.TabIndex = placeholder.TabIndex;
            suggestBox.Visible = false;

            return suggestBox;
        }

        public static SuggestComboBoxWrapper<LTSubject> CreateSubjectComboBox(Control placeholder)
        {
            var suggestBox = new SuggestComboBoxWrapper<LTSubject>();

            suggestBox.Initialize(
                "Value",
                "Id",
                subject => subject.Id.ToString()
            );
            suggestBox.AllowNewValue = false;
            suggestBox.GetFilterProperty = subject => subject.Value;
            suggestBox.Location = placeholder.Location;
            suggestBox.Size = placeholder.Size;
            suggestBox.TabIndex = placeholder.TabIndex;
            suggestBox.Visible = false;

            return suggestBox;
        }
    }
}

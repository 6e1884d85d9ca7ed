using System;
using System.Windows.Controls;

namespace RentaZo.Controls.WPF.Common
{
    /// <summary>
    /// (In no part of the first commit; written from its users, 120's CMS gateway job views.) An editable combo
    /// box whose drop-down lists only the items whose shown text contains the typed text (case ignored); an empty
    /// text lists them all. Picking an item does not filter the list down to it.
    /// </summary>
    public class FilteredComboBox : ComboBox
    {
        public FilteredComboBox()
        {
            IsEditable = true;
            IsTextSearchEnabled = false;
            StaysOpenOnEdit = true;
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            if (SelectedItem != null)
                Items.Filter = null;
        }

        protected override void OnKeyUp(System.Windows.Input.KeyEventArgs e)
        {
            base.OnKeyUp(e);
            string text = Text;
            if (SelectedItem != null && string.Equals(text, shownText(SelectedItem), StringComparison.Ordinal))
                return;
            Items.Filter = string.IsNullOrEmpty(text)
                ? (Predicate<object>)null
                : item => shownText(item).IndexOf(text, StringComparison.CurrentCultureIgnoreCase) >= 0;
            if (!string.IsNullOrEmpty(text))
                IsDropDownOpen = true;
        }

        private string shownText(object item)
        {
            if (item == null)
                return string.Empty;
            if (string.IsNullOrEmpty(DisplayMemberPath))
                return item.ToString();
            var property = item.GetType().GetProperty(DisplayMemberPath);
            object value = property != null ? property.GetValue(item, null) : item;
            return value != null ? value.ToString() : string.Empty;
        }
    }
}

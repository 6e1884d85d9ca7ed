/*
 * Lets a form show either a plain placeholder control or a suggest combo box in the same place and
 * switch between them. The abstract base holds the SuggestComboBoxWrapper and an activation flag;
 * subclasses supply the placeholder, a ComboBox or a TextBox, by hiding or showing it and exposing
 * its text as ValueText. While deactivated, text reads come from the placeholder and SelectedItem
 * reads as null, while the setters still write to the combo box, so it is current when shown.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using RentaZo.Project.Dialogs.LanguageTerminal.SuggestCombobox;

namespace RentaZo.Project.Dialogs.LanguageTerminal.SuggestComboBox
{
    internal abstract class SuggestComboBoxSwitch<T>
        where T : class
    {
        /// <summary>
        /// False until Activate is called, so a new switch reads from the placeholder.
        /// </summary>
        private bool isActivated;
        private SuggestComboBoxWrapper<T> suggestComboBox;
        protected abstract string ValueText { get; set; }

        public SuggestComboBoxSwitch(SuggestComboBoxWrapper<T> suggestComboBox)
        {
            this.suggestComboBox = suggestComboBox;
        }

        public bool DoAutoValidation
        {
            get
            {
                return suggestComboBox.DoAutoValidation;
            }
            set
            {
                suggestComboBox.DoAutoValidation = value;
            }
        }

        public T SelectedItem
        {
            get
            {
                // Returns null while deactivated even if the wrapped combo box still has a
                // selection.
                if (isActivated) return suggestComboBox.SelectedItem;

                return null;
            }
            set
            {
                suggestComboBox.SelectedItem = value;
            }
        }

        public string SelectedItemText
        {
            get
            {
                if (isActivated) return suggestComboBox.Text;

                return ValueText;
            }
            // Example: setting 'French' while deactivated shows it in the placeholder and also
            // fills the combo box, so a later Activate displays 'French' without another
            // assignment.
            set
            {
                suggestComboBox.Text = value;
                ValueText = value;
            }
        }

        /// <summary>
        /// Activate and Deactivate mirror each other; neither checks the current state, so calling
        /// one twice just repeats it.
        /// </summary>
        public void Activate()
        {
            hidePlaceholder();
            suggestComboBox.Visible = true;
            isActivated = true;
        }

        public void Deactivate()
        {
            showPlaceholder();
            suggestComboBox.Visible = false;
            isActivated = false;
        }

        public Action OnLostFocus
        {
            set
            {
                suggestComboBox.OnLostFocus = value;
            }
        }

        /// <summary>
        /// Walks the combo box items in order and selects the first whose key is equal to key by
        /// Equals; if none matches, the current selection is left unchanged.
        /// </summary>
        public void Select<U>(U key, Func<T, U> getKey)
        {
            foreach (var item in suggestComboBox.ComboBox.Items)
            {
                var comboItem = item as T;
                var k = getKey(comboItem);

                if (key.Equals(k))
                {
                    SelectedItem = comboItem;
                    return;
                }
            }
        }

        public void Update(IEnumerable<T> values)
        {
            // A null list is ignored and the current items stay in place, whereas an empty list
            // clears them through UpdateList.
            if (values != null)
            {
                suggestComboBox.UpdateList(values);
            }
        }

        public bool Validate()
        {
            return suggestComboBox.Validate();
        }

        protected abstract void hidePlaceholder();

        protected abstract void showPlaceholder();
    }


    /// <summary>
    /// Uses a standard ComboBox as the placeholder, with its Text serving as ValueText.
    /// </summary>
    internal class ComboSuggestComboBoxSwitch<T> : SuggestComboBoxSwitch<T>
        where T : class

    {
        private System.Windows.Forms.ComboBox comboBox;

        public ComboSuggestComboBoxSwitch(ComboBox comboBox, SuggestComboBoxWrapper<T> suggestComboBox)
            : base(suggestComboBox)
        {
            this.comboBox = comboBox;
        }

        protected override string ValueText
        {
            get { return comboBox.Text; }
            set { comboBox.Text = value; }
        }

        protected override void hidePlaceholder()
        {
            comboBox.Visible = false;
        }

        protected override void showPlaceholder()
        {
            comboBox.Visible = true;
        }
    }

    /// <summary>
    /// Same as the ComboBox variant, but with a TextBox as the placeholder.
    /// </summary>
    internal class TextSuggestComboBoxSwitch<T> : SuggestComboBoxSwitch<T>
        where T : class

    {
        private TextBox textBox;

        public TextSuggestComboBoxSwitch(TextBox textBox, SuggestComboBoxWrapper<T> suggestComboBox) :
            base(suggestComboBox)
        {
            this.textBox = textBox;
        }

        protected override string ValueText
        {
            get { return textBox.Text; }
            set { textBox.Text = value; }
        }

        protected override void hidePlaceholder()
        {
            textBox.Visible = false;
        }

        protected override void showPlaceholder()
        {
            textBox.Visible = true;
        }
    }
}

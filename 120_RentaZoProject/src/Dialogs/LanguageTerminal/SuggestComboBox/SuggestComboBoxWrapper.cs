/*
 * Creates and drives one SuggestComboBoxWithBorder for items of type T, adding filtering,
 * validation shown through the border, and a selection kept across list refreshes. Initialize must
 * be called first, since it is the only place the combo box is created, and every member that
 * touches comboBox depends on it. Validation runs on lost focus and on value change when
 * DoAutoValidation is set, and the HasValidValue setter shows its result by restyling the border.
 * UpdateList replaces the items while keeping the selection by the identifier selector that
 * Initialize received.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Forms;
using RentaZo.Project.Dialogs.LanguageTerminal.SuggestCombobox;

namespace RentaZo.Project.Dialogs.LanguageTerminal.SuggestComboBox
{
    public class SuggestComboBoxWrapper<T>
    {
        private SuggestComboBoxWithBorder<T> comboBox;
        private bool hasValidValue = true;
        private bool hasValueChanged;
        private Func<T, string> identifierSelector;
        /// <summary>
        /// Static in a generic class, so there is one counter per type argument T; it only makes
        /// the generated control names differ.
        /// </summary>
        private static int index;

        public SuggestComboBoxWrapper()
        {
            // Every check is permissive by default: empty text and text matching no item both
            // validate as true.
            AllowEmptyValue = true;
            AllowNewValue = true;
            DoAutoValidation = true;
        }

        public bool AllowEmptyValue { get; set; }

        public bool AllowNewValue { get; set; }

        public SuggestComboBoxWithBorder<T> ComboBox { get { return comboBox; } }

        public bool DoAutoValidation { get; set; }

        /// <summary>
        /// Write-only. The filter matches the trimmed typed text as a case-insensitive substring,
        /// e.g. typed ' Eng ' matches an item whose selector returns 'English'; the suggestion list
        /// is ordered by the same string. Null is ignored.
        /// </summary>
        public Func<T, string> GetFilterProperty
        {
            set
            {
                if (value == null) return;

                comboBox.FilterRule = (item, text) => value(item).ToLower().Contains(text.Trim().ToLower());
                comboBox.SuggestListOrderRule = item => value(item);
            }
        }

        public bool HasValidValue
        {
            get
            {
                return hasValidValue;
            }
            private set
            {
                hasValidValue = value;

                // Valid draws a 1-pixel grey border, invalid a 2-pixel border in a custom colour;
                // the border setters invalidate the control so the change shows on the next paint.
                if (value)
                {
                    comboBox.BorderColor = Color.Gray;
                    comboBox.BorderWidth = 1;
                }
                else
                {
                    comboBox.BorderColor = Color.FromArgb(255, 248, 120, 120);
                    comboBox.BorderWidth = 2;
                }
            }
        }

        /// <summary>
        /// Every assignment adds new handlers to both events and none are removed, so assigning
        /// twice runs both callbacks; typing raises TextChanged on each keystroke.
        /// </summary>
        public Action OnChanged
        {
            set
            {
                if (value == null) return;

                this.comboBox.SelectedIndexChanged += (object sender, EventArgs e) => { value(); };
                this.comboBox.TextChanged += (object sender, EventArgs e) => { value(); };
            }
        }

        public Action OnLostFocus
        {
            set
            {
                // The callback is added after the wrapper's own lost-focus handler, so when
                // DoAutoValidation is on it runs once HasValidValue has already been updated.
                this.comboBox.LostFocus += (object sender, EventArgs e) => { value(); };
            }
        }

        public System.Drawing.Point Location
        {
            get
            {
                return comboBox.Location;
            }
            set
            {
                comboBox.Location = value;
            }
        }

        public T SelectedItem
        {
            get
            {
                return (T)comboBox.SelectedItem;
            }
            set
            {
                comboBox.SelectedItem = value;
            }
        }

        public System.Drawing.Size Size
        {
            get
            {
                return comboBox.Size;
            }
            set
            {
                comboBox.Size = value;
            }
        }

        public int TabIndex
        {
            set
            {
                // -1 only turns off the tab stop and leaves TabIndex untouched; any other value
                // sets TabIndex without turning TabStop back on.
                if (value == -1)
                {
                    comboBox.TabStop = false;
                    return;
                }

                comboBox.TabIndex = value;
            }
        }

        public string Text
        {
            get
            {
                return comboBox.Text;
            }
            set
            {
                comboBox.Text = value;
            }
        }

        public bool Visible
        {
            get
            {
                return comboBox.Visible;
            }
            set
            {
                comboBox.Visible = value;
            }
        }

        public void Initialize(string displayMember, string valueMember, Func<T, string> identifierSelector)
        {
            this.identifierSelector = identifierSelector;
            createComboBox(displayMember, valueMember);
        }

        public void UpdateList(IEnumerable<T> items)
        {
            ControlHelper.SuspendDrawing(comboBox);

            // The selection is remembered by identifier because Items.Clear drops it and the new
            // items may be different objects.
            string selectedValue = null;

            if (comboBox.SelectedItem != null)
            {
                // Store object identifier.
                selectedValue = identifierSelector((T)comboBox.SelectedItem);
            }

            // Switching to DropDown here means a box that has been updated no longer gets the
            // custom border, which is painted only in Simple style.
            comboBox.DropDownStyle = ComboBoxStyle.DropDown;
            comboBox.Items.Clear();

            if (items != null)
            {
                comboBox.Items.AddRange(items.Select(i => (object)i).ToArray());

                // Select the item that has the same identifier as the selected item before the update.
                var newSelectedValue = items.Where(i => identifierSelector(i) == selectedValue).FirstOrDefault();

                if (newSelectedValue != null && items.Contains(newSelectedValue))
                {
                    comboBox.SelectedItem = newSelectedValue;
                }
            }

            ControlHelper.ResumeDrawing(comboBox);
        }

        /// <summary>
        /// Checks run in order and the first failure wins: empty text fails only when
        /// AllowEmptyValue is off, and typed text with no selected item fails only when
        /// AllowNewValue is off. E.g. with AllowNewValue false, text 'Foo' that selects no item is
        /// invalid, while empty text passes if empty values are allowed.
        /// </summary>
        public bool Validate()
        {
            // There is no value.
            if (!AllowEmptyValue && string.IsNullOrEmpty(comboBox.Text))
            {
                HasValidValue = false;
            }
            // No new value is allowed and a new value is inserted.
            else if (!AllowNewValue && comboBox.SelectedItem == null && !string.IsNullOrEmpty(comboBox.Text))
            {
                HasValidValue = false;
            }
            else
            {
                HasValidValue = true;
            }

            return HasValidValue;
        }

        private void comboBox_LostFocus(object sender, EventArgs e)
        {
            if (DoAutoValidation)
            {
                Validate();
            }
        }

        private void comboBox_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Any key closes the drop-down and clears the error border, so the error styling
            // disappears as soon as the user starts typing.
            comboBox.DroppedDown = false;
            HasValidValue = true;

            // After a value change, Return or Tab is marked as an input key once, so the control
            // receives it instead of the form using it for navigation; hasValueChanged is then
            // reset.
            if (hasValueChanged && (e.KeyCode == Keys.Return || e.KeyCode == Keys.Tab))
            {
                e.IsInputKey = true;
                hasValueChanged = false;
            }
        }

        private void comboBox_SelectedValueChanged(object sender, EventArgs e)
        {
            if (DoAutoValidation)
            {
                Validate();
            }

            // Set after validation so the next Return or Tab is treated as an input key.
            hasValueChanged = true;
        }

        private void createComboBox(string displayMember, string valueMember)
        {
            comboBox = new SuggestComboBoxWithBorder<T>("comboBox" + index);
            index++;
            comboBox.DisplayedProperty = displayMember;
            comboBox.DisplayMember = displayMember;
            // Starts in Simple style, the only style in which the border is drawn.
            comboBox.DropDownStyle = ComboBoxStyle.Simple;
            comboBox.FormattingEnabled = true;
            comboBox.LostFocus += new EventHandler(this.comboBox_LostFocus);
            comboBox.PreviewKeyDown += new PreviewKeyDownEventHandler(this.comboBox_PreviewKeyDown);
            // Items are exposed to the base control as a sequence of T by casting.
            comboBox.PropertySelector = s => s.Cast<T>();
            comboBox.SelectedValueChanged += new EventHandler(this.comboBox_SelectedValueChanged);
            comboBox.ValueMember = valueMember;
        }
    }
}

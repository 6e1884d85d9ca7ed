/*
 * Turns a combo box into a type-ahead box. While the box has focus, each text change takes
 * candidates from the combo's own Items with PropertySelector, keeps those FilterRule accepts for
 * the current Text, and sorts them by SuggestListOrderRule. The results go into a separate
 * owner-drawn list box placed just under the box in the same parent. All three rules must be set
 * before text is typed in DropDown style, because OnTextChanged invokes their compiled delegates.
 * Item text is read by reflection from the property named by DisplayedProperty. Arrow keys, Enter,
 * Tab and Escape drive the list while it is visible, and a click or Enter copies the chosen item's
 * text into the box.
 */
using RentaZo.Common;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Forms;
using RentaZo.Utils.Gui;

namespace RentaZo.Project.Dialogs.LanguageTerminal.SuggestComboBox
{
    public class SuggestComboBox<T> : SimpleComBox
    {
        /// <summary>
        /// Kept as an expression for the getter; the compiled delegate in the next field is what
        /// OnTextChanged calls on Items.
        /// </summary>
        private Expression<Func<ObjectCollection, IEnumerable<T>>> _propertySelector;
        private Func<ObjectCollection, IEnumerable<T>> _propertySelectorCompiled;
        private Expression<Func<T, string, bool>> _filterRule;
        /// <summary>
        /// Takes only the item because the setter closes over the control. Text is therefore read
        /// each time the delegate runs, and Where filters against the text typed so far.
        /// </summary>
        private Func<T, bool> _filterRuleCompiled;
        private Expression<Func<T, string>> _suggestListOrderRule;
        private Func<T, string> _suggestListOrderRuleCompiled;
        private bool isEnabled;
        /// <summary>
        /// suggTop and suggLeft hold the list's intended position. changeLocation sets them, and
        /// the LocationChanged handler restores them if the list is moved elsewhere.
        /// </summary>
        private int suggTop;
        private int suggLeft;
        /// <summary>
        /// Holds the result of FilenameFilter.OnKeyDown, which is handed to
        /// FilenameFilter.OnKeyPress for the same keystroke; used only when
        /// DisallowInvalidPathChars is set.
        /// </summary>
        private bool allowKey;

        public bool DisallowInvalidPathChars { get; set; }
        /// <summary>
        /// Must name a public property found on each item's runtime type; its value's ToString is
        /// the text drawn, auto-completed and copied for that item.
        /// </summary>
        public string DisplayedProperty { get; set; }

        /// <summary>
        /// The suggestions as last rebuilt by OnTextChanged for the focused text.
        /// </summary>
        public System.Windows.Forms.ListBox.ObjectCollection FilteredItems
        {
            get { return _suggLb.Items; }
        }

        /// <summary>
        /// Turning it off hides the list at once; while off, OnTextChanged still rebuilds the list
        /// but keeps it hidden.
        /// </summary>
        public bool IsEnabled
        {
            get { return isEnabled; }
            set
            {
                isEnabled = value;
                if (!isEnabled) _suggLb.Visible = false;
            }
        }

        public Expression<Func<ObjectCollection, IEnumerable<T>>> PropertySelector
        {
            get { return _propertySelector; }
            set
            {
                // A null value leaves the previous selector and its compiled delegate in place;
                // the other two rule setters behave the same way.
                if (value == null) return;
                _propertySelector = value;
                _propertySelectorCompiled = value.Compile();
            }
        }

        public Expression<Func<T, string, bool>> FilterRule
        {
            get { return _filterRule; }
            set
            {
                if (value == null) return;
                _filterRule = value;
                _filterRuleCompiled = item => value.Compile()(item, Text);
            }
        }

        /// <summary>
        /// OrderBy compares these keys with the default string comparer, so suggestions appear in
        /// culture-sensitive order of this key.
        /// </summary>
        public Expression<Func<T, string>> SuggestListOrderRule
        {
            get { return _suggestListOrderRule; }
            set
            {
                if (value == null) return;
                _suggestListOrderRule = value;
                _suggestListOrderRuleCompiled = value.Compile();
            }
        }

        /// <summary>
        /// While the list is visible, ProcessCmdKey marks these keys handled so the combo box does
        /// not also act on them. Keys.Return is the same value as Keys.Enter.
        /// </summary>
        private static readonly Keys[] KeysToHandle = new[] { Keys.Down, Keys.Up, Keys.Return, Keys.Escape };
        /// <summary>
        /// The list is not a child of this box; OnParentChanged adds it to this box's parent so it
        /// can extend below the box.
        /// </summary>
        private readonly ListBox _suggLb = new ListBox { Visible = false, TabStop = false };

        /// <summary>
        /// Brushes for selected and unselected rows in the item drawing; Dispose releases all four.
        /// </summary>
        private SolidBrush ForegroundBrushSelected = new SolidBrush(Color.White);
        private SolidBrush ForegroundBrush = new SolidBrush(Color.Black);
        private SolidBrush BackgroundBrushSelected = new SolidBrush(SystemColors.Highlight);
        private SolidBrush BackgroundBrush = new SolidBrush(Color.White);

        public SuggestComboBox(string name)
        {
            isEnabled = true;
            _suggLb.DrawMode = DrawMode.OwnerDrawFixed;
            // One pixel above the font height, the same row height OnTextChanged uses when it
            // resizes the list.
            _suggLb.ItemHeight = _suggLb.Font.Height + 1;
            _suggLb.Click += SuggLbOnClick;
            _suggLb.MouseMove += _suggLb_MouseMove;
            _suggLb.MouseLeave += _suggLb_MouseLeave;
            _suggLb.DrawItem += _suggLb_DrawItem;
            _suggLb.LocationChanged += _suggLb_LocationChanged;
            _suggLb.ValueMember = "Id";
            _suggLb.DisplayMember = DisplayedProperty;
            // Starts at four font lines plus the top and bottom margins until OnTextChanged sizes
            // it from the item count.
            _suggLb.Height = _suggLb.Font.Height * 4 + _suggLb.Margin.Top + _suggLb.Margin.Bottom;
            _suggLb.Visible = false;
            _suggLb.Name = "lb" + name;
            this.Name = name;
            // The list can be placed only once this box has a parent, so attaching it waits for
            // ParentChanged.
            ParentChanged += OnParentChanged;
        }

        /// <summary>
        /// Pins the list to the spot stored by changeLocation by undoing any other move. While
        /// either stored coordinate is zero the list is not pinned, for example for a box at Left
        /// 0.
        /// </summary>
        void _suggLb_LocationChanged(object sender, EventArgs e)
        {
            if (suggLeft != 0 && suggTop != 0)
            {
                if (_suggLb.Location.Y != suggTop || _suggLb.Location.X != suggLeft)
                {
                    _suggLb.Location = new System.Drawing.Point(suggLeft, suggTop);
                }
            }
        }

        /// <summary>
        /// Paints one row: a highlight fill with white text when selected, a white fill with black
        /// text otherwise. Indexes outside the item range, such as -1, get only the default
        /// background and focus rectangle.
        /// </summary>
        private void _suggLb_DrawItem(object sender, DrawItemEventArgs e)
        {
            e.DrawBackground();

            bool isItemSelected = ((e.State & DrawItemState.Selected) == DrawItemState.Selected);

            int index = e.Index;

            if (index >= 0 && index < _suggLb.Items.Count)
            {
                T item = (T)_suggLb.Items[index];
                // A null item draws as empty text.
                string text = item != null ? item.GetType().GetProperty(DisplayedProperty).GetValue(item, null).ToString() : string.Empty;

                Graphics g = e.Graphics;
                g.FillRectangle(isItemSelected ? BackgroundBrushSelected : BackgroundBrush, e.Bounds);

                // Print text
                SolidBrush brush = isItemSelected ? ForegroundBrushSelected : ForegroundBrush;

                // Text starts at the row's top-left corner with no padding.
                g.DrawString(text, e.Font, brush, _suggLb.GetItemRectangle(index).Location);
            }

            e.DrawFocusRectangle();
        }

        /// <summary>
        /// Selection follows the mouse. The row under the cursor becomes selected and the
        /// previously selected row is repainted so its highlight clears. Below the last item
        /// IndexFromPoint gives no match, -1, which clears the selection.
        /// </summary>
        private void _suggLb_MouseMove(object sender, MouseEventArgs e)
        {
            int index = _suggLb.IndexFromPoint(_suggLb.PointToClient(Cursor.Position));
            if (index != _suggLb.SelectedIndex)
            {
                int lastSelected = _suggLb.SelectedIndex;
                _suggLb.SelectedIndex = index;

                if (lastSelected != -1)
                {
                    // The -1 check is needed because GetItemRectangle throws for a negative index.
                    _suggLb.Invalidate(_suggLb.GetItemRectangle(lastSelected));
                }
            }
        }

        /// <summary>
        /// Only repaints the selected row; the selection is kept, so Enter can still accept it
        /// after the mouse leaves.
        /// </summary>
        private void _suggLb_MouseLeave(object sender, EventArgs e)
        {
            if (_suggLb.SelectedIndex > -1)
            {
                _suggLb.Invalidate(_suggLb.GetItemRectangle(_suggLb.SelectedIndex));
            }
        }

        /// <summary>
        /// When the box is unfocused this returns before anything else. The list is then not
        /// rebuilt, and because the base handler is skipped, TextChanged is not raised either.
        /// </summary>
        protected override void OnTextChanged(EventArgs e)
        {
            if (!Focused) return;

            // Cleared on every focused change, so in any style other than DropDown the list stays
            // empty.
            _suggLb.Items.Clear();

            // Only DropDown style gets suggestions. ToList snapshots the filtered, sorted sequence
            // before the list box is filled.
            if (DropDownStyle == ComboBoxStyle.DropDown)
            {
                // filtering
                foreach (T itemye in _propertySelectorCompiled.Invoke(Items).Where(_filterRuleCompiled).OrderBy(

                    _suggestListOrderRuleCompiled).ToList())
                {
                    _suggLb.Items.Add(itemye);
                }

                // The base handler raises TextChanged after the list is rebuilt, so handlers
                // already see FilteredItems for the new text.
                base.OnTextChanged(e);

                // Shown only when enabled and at least one suggestion survived the filter.
                _suggLb.Visible = this.isEnabled ? (_suggLb.Items.Count > 0) : false;

                // ha redukalodott 1-re, es az valtozott, akkor siman kivalasztjuk, minekutana bezarjuk a _suggLb-t
                if (_suggLb.Items.Count <= 2 && _suggLb.Items.Count >= 1 && ((T)_suggLb.Items[0]) != null)
                {
                    // Applies with one or two suggestions whose first item is not null. The first
                    // item's text replaces the input when its length equals the trimmed input's
                    // length, and either it is the only suggestion and is not the NewLanguagePair
                    // resource text, or the second suggestion's text is that resource text. Only
                    // lengths are compared; whether the texts agree rests on FilterRule.
                    string tmp = ((T)_suggLb.Items[0]).GetType().GetProperty(DisplayedProperty).GetValue(((T)_suggLb.Items[0]), null).ToString();

                    if (tmp.Length == this.Text.Trim().Length)
                    {
                        if ((_suggLb.Items.Count == 1 && !RentaZoResourceManager.Instance.GetString("Project.LanguageTerminal.LanguagePairDisplayed.NewLanguagePair").Equals(tmp)) || (_suggLb.Items.Count == 2 && RentaZoResourceManager.Instance.GetString("Project.LanguageTerminal.LanguagePairDisplayed.NewLanguagePair").Equals(((T)_suggLb.Items[1]).GetType().GetProperty(DisplayedProperty).GetValue(((T)_suggLb.Items[1]), null).ToString())))
                        {
                            // If this changes the text, OnTextChanged runs again, nested, for the
                            // completed text before the lines below execute.
                            this.Text = tmp;
                            // Selecting the whole text lets the next keystroke replace it.
                            this.Select(0, this.Text.Length);
                            _suggLb.Visible = false;
                        }
                    }
                }

                // sizing
                int itemsCount = 4;
                // The height fits at most four rows. For example, 7 suggestions with ItemHeight 14
                // and zero margins give 4 * 14 = 56 pixels, and 0 suggestions leave only the
                // margins.
                if (_suggLb.Items.Count < 4)
                {
                    itemsCount = _suggLb.Items.Count;
                }
                _suggLb.Height = (itemsCount * _suggLb.ItemHeight) + _suggLb.Margin.Top + _suggLb.Margin.Bottom;

                // Keeps the list above sibling controls that overlap the area under the box.
                _suggLb.BringToFront();
            }
            else
            {
                // Other styles skip suggestions but still raise TextChanged.
                base.OnTextChanged(e);
            }
        }

        /// <summary>
        /// Runs when the box is put into or taken out of a parent. It recomputes the list's
        /// position and width, then adds the list to the new parent and gives it child index 0, the
        /// front of the z-order.
        /// </summary>
        private void OnParentChanged(object sender, EventArgs e)
        {
            changeLocation();
            _suggLb.Width = Width;
            // Nothing to attach to when the box is removed from its parent.
            if (Parent == null) return;
            Parent.Controls.Add(_suggLb);
            Parent.Controls.SetChildIndex(_suggLb, 0);
        }

        /// <summary>
        /// Every move of the box moves the list with it.
        /// </summary>
        protected override void OnLocationChanged(EventArgs e)
        {
            base.OnLocationChanged(e);
            changeLocation();
        }

        /// <summary>
        /// Places the list directly under the box with left edges aligned and stores that spot for
        /// the LocationChanged handler. Example: Left 10, Top 20 and Height 21 put the list at (10,
        /// 41).
        /// </summary>
        private void changeLocation()
        {
            suggTop = Top + Height;
            _suggLb.Top = suggTop;
            suggLeft = Left;
            _suggLb.Left = suggLeft;
        }

        /// <summary>
        /// Keeps the list exactly as wide as the box.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            _suggLb.Width = Width;
        }

        /// <summary>
        /// Focus moving to the list, as when it is clicked, leaves the list open so the click can
        /// be handled; any other loss of focus hides it.
        /// </summary>
        protected override void OnLostFocus(EventArgs e)
        {
            if (!_suggLb.Focused)
            {
                HideSuggBox();
            }
            base.OnLostFocus(e);
        }

        /// <summary>
        /// Copies the selected item's text into the box, then returns focus to the box; with
        /// nothing selected, only focus is restored.
        /// </summary>
        private void SuggLbOnClick(object sender, EventArgs eventArgs)
        {
            var item = (T)_suggLb.SelectedItem;
            if (item != null)
            {
                string value = item.GetType().GetProperty(DisplayedProperty).GetValue(item, null).ToString();
                // If the click moved focus to the list, OnTextChanged returns at once, so this
                // assignment neither rebuilds the list nor raises TextChanged.
                Text = value;
            }
            this.Focus();
        }

        private void HideSuggBox()
        {
            _suggLb.Visible = false;
        }

        /// <summary>
        /// Opening the combo box's own drop-down hides the suggestion list so the two lists do not
        /// overlap.
        /// </summary>
        protected override void OnDropDown(EventArgs e)
        {
            HideSuggBox();
            base.OnDropDown(e);
        }

        /// <summary>
        /// While the list is visible, Up and Down move its selection, Enter and Tab accept the
        /// selection and close the list, and Escape closes it. Other keys, and every key while the
        /// list is hidden, go to the base handler.
        /// </summary>
        protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e)
        {
            if (!_suggLb.Visible)
            {
                base.OnPreviewKeyDown(e);
                return;
            }
            switch (e.KeyCode)
            {
                case Keys.Down:
                    // From no selection (-1), Down selects the first item; at the last item it
                    // does nothing.
                    if (_suggLb.SelectedIndex < (_suggLb.Items.Count - 1))
                    {
                        _suggLb.SelectedIndex++;
                        _suggLb.Invalidate(_suggLb.GetItemRectangle(_suggLb.SelectedIndex));
                    }
                    break;
                case Keys.Up:
                    // Up stops at the first item and does nothing when nothing is selected.
                    if (_suggLb.SelectedIndex > 0)
                    {
                        _suggLb.SelectedIndex--;
                        _suggLb.Invalidate(_suggLb.GetItemRectangle(_suggLb.SelectedIndex));
                    }
                    break;
                case Keys.Tab:
                case Keys.Enter:
                    // The accepted text is selected whole. IsInputKey makes the key count as input
                    // for this control, so Tab is not processed as a dialog key that moves focus.
                    var item = (T)_suggLb.SelectedItem;
                    if (item != null)
                    {
                        string value = item.GetType().GetProperty(DisplayedProperty).GetValue(item, null).ToString();
                        Text = value;
                        this.Select(0, this.Text.Length);
                    }
                    _suggLb.Visible = false;
                    e.IsInputKey = true;

                    break;
                case Keys.Escape:
                    HideSuggBox();
                    break;
                default:
                    base.OnPreviewKeyDown(e);
                    break;
            }
        }

        /// <summary>
        /// A click puts the caret at the end of the text and drops any selection, such as the full
        /// selection left after accepting a suggestion.
        /// </summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            this.Select(this.Text.Length, 0);
        }

        /// <summary>
        /// Unhooks the list and parent handlers attached in the constructor and releases the four
        /// brushes.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _suggLb.Click -= SuggLbOnClick;
                _suggLb.MouseMove -= _suggLb_MouseMove;
                _suggLb.MouseLeave -= _suggLb_MouseLeave;
                _suggLb.DrawItem -= _suggLb_DrawItem;
                ParentChanged -= OnParentChanged;
                ForegroundBrushSelected.Dispose();
                ForegroundBrush.Dispose();
                BackgroundBrushSelected.Dispose();
                BackgroundBrush.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Returns true, marking the key handled, for Up, Down, Enter and Escape while the list is
        /// visible. keyData includes modifier bits, so Shift+Down, for example, does not match and
        /// is passed on.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (_suggLb.Visible && KeysToHandle.Contains(keyData))
            {
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
        /// <summary>
        /// FilenameFilter's key-down result is kept so the following key press can use it.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (DisallowInvalidPathChars)
            {
                allowKey = FilenameFilter.OnKeyDown(e);
            }
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            if (DisallowInvalidPathChars)
            {
                allowKey = FilenameFilter.OnKeyPress(allowKey, e);
            }
        }
    }
}

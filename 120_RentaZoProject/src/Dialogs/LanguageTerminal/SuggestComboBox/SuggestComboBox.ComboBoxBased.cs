/*
 * A combo box that shows its own suggestion list below itself while the user types. On each
 * focused text change in DropDown style, items are projected through PropertySelector, filtered by
 * FilterRule against the current Text, ordered by SuggestListOrderRule and copied into a separate
 * ListBox. That ListBox lives in the combo's parent, is kept at the combo's bottom-left corner and
 * is drawn by hand. Display text is read by reflection from DisplayedProperty. All three rule
 * properties and DisplayedProperty must be set before the user types, because the compiled
 * delegates stay null until then.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Forms;
using RentaZo.Common;

namespace RentaZo.Project.Dialogs.LanguageTerminal.SuggestCombobox
{
    public class SuggestComboBox<T> : ComboBox
    {
        #region Fields

        #region Static
        /// <summary>
        /// While the list is visible, ProcessCmdKey reports these keys as handled, so the combo box
        /// and form don't act on them; OnPreviewKeyDown, which runs earlier, does the navigation.
        /// </summary>
        private static readonly Keys[] KeysToHandle = { Keys.Down, Keys.Up, Keys.Enter, Keys.Escape };
        #endregion Static

        #region Field Getters

        /// <summary>
        /// Not a child of the combo box: OnParentChanged adds it to the combo's parent, so it can
        /// draw over sibling controls below the combo.
        /// </summary>
        private readonly ListBox _suggLb = new ListBox {Visible = false, TabStop = false};

        /// <summary>
        /// Each rule is kept both as an expression, for the getters, and as a delegate, so
        /// filtering doesn't compile on every keystroke.
        /// </summary>
        private Expression<Func<ObjectCollection, IEnumerable<T>>> _propertySelector;
        private Func<ObjectCollection, IEnumerable<T>> _propertySelectorCompiled;
        private Expression<Func<T, string, bool>> _filterRule;
        /// <summary>
        /// Takes one argument because the setter binds the rule's string parameter to Text, read
        /// each time the delegate runs.
        /// </summary>
        private Func<T, bool> _filterRuleCompiled;
        private Expression<Func<T, string>> _suggestListOrderRule;
        private Func<T, string> _suggestListOrderRuleCompiled;
        /// <summary>
        /// When false, OnTextChanged still fills the list but keeps it hidden.
        /// </summary>
        private bool isEnabled;
        /// <summary>
        /// Last position set by changeLocation. _suggLb_LocationChanged snaps the list back to it,
        /// and a zero in either value turns that snapping off.
        /// </summary>
        private int suggTop, suggLeft;

        #endregion

        #region Colors
        /// <summary>
        /// Used by _suggLb_DrawItem and disposed in Dispose.
        /// </summary>
        SolidBrush ForegroundBrushSelected = new SolidBrush(Color.White);
        SolidBrush ForegroundBrush = new SolidBrush(Color.Black);
        SolidBrush BackgroundBrushSelected = new SolidBrush(SystemColors.Highlight);
        SolidBrush BackgroundBrush = new SolidBrush(Color.White);
        #endregion
        #endregion Fields


        #region Properties
        public string DisplayedProperty { get; set; }

        /// <summary>
        /// Returns the suggestion list's live collection, which OnTextChanged clears and refills.
        /// </summary>
        public ListBox.ObjectCollection FilteredItems
        {
            get
            {
                return _suggLb.Items;
            }
        }

        public bool IsEnabled
        {
            get
            {
                return isEnabled;
            }

            set
            {
                isEnabled = value;
                if (!isEnabled)
                {
                    _suggLb.Visible = false;
                }
            }
        }

        /// <summary>
        /// Assigning null is ignored, so the previous selector and its compiled delegate stay in
        /// use.
        /// </summary>
        public Expression<Func<ObjectCollection, IEnumerable<T>>> PropertySelector
        {
            get { return _propertySelector; }
            set
            {
                if (value == null)
                {
                    return;
                }
                _propertySelector = value;
                _propertySelectorCompiled = value.Compile();
            }
        }

        public Expression<Func<T, string, bool>> FilterRule
        {
            get { return _filterRule; }
            set
            {
                if (value == null)
                {
                    return;
                }
                _filterRule = value;
                _filterRuleCompiled = delegate(T item) { return value.Compile()(item, Text); };
            }
        }

        public Expression<Func<T, string>> SuggestListOrderRule
        {
            get { return _suggestListOrderRule; }
            set
            {
                if (value == null)
                {
                    return;
                }
                _suggestListOrderRule = value;
                _suggestListOrderRuleCompiled = value.Compile();
            }
        }
        #endregion Properties

        /// <summary>
        /// DisplayedProperty is still null when DisplayMember is set here, because object
        /// initializers run after the constructor. Item text is read through reflection in the
        /// drawing and selection code instead.
        /// </summary>
        public SuggestComboBox(string name)
        {
            isEnabled = true;
            _suggLb.DrawMode = DrawMode.OwnerDrawFixed;
            _suggLb.ItemHeight = _suggLb.Font.Height + 1;
            _suggLb.Click += SuggLbOnClick;

            _suggLb.MouseMove += _suggLb_MouseMove;
            _suggLb.MouseLeave+=_suggLb_MouseLeave;
            _suggLb.DrawItem += _suggLb_DrawItem;

            _suggLb.LocationChanged += _suggLb_LocationChanged;

            _suggLb.ValueMember = "Id";

            _suggLb.DisplayMember = DisplayedProperty;
            // Starting height of four rows; OnTextChanged later sizes the list to its item count.
            _suggLb.Height = _suggLb.Font.Height * 4 + _suggLb.Margin.Top + _suggLb.Margin.Bottom;
            _suggLb.Visible = false;
            _suggLb.Name = "lb" + name;
            this.Name = name;
            this.ParentChanged += OnParentChanged;
        }

        /// <summary>
        /// Moving the list again raises this event once more; the early return when it is already
        /// in place stops that repeat from looping.
        /// </summary>
        private void _suggLb_LocationChanged(object sender, EventArgs e)
        {
            if (suggLeft != 0 && suggTop != 0)
            {
                Point location = _suggLb.Location;
                if (location.Y == suggTop && _suggLb.Location.X == suggLeft) return;
                _suggLb.Location = new Point(suggLeft, suggTop);
            }
        }

        /// <summary>
        /// DisplayedProperty must name a property of every item, with a non-null value. Otherwise
        /// GetProperty or ToString throws. An index of -1, raised for an empty list, draws only
        /// background and focus.
        /// </summary>
        private void _suggLb_DrawItem(object sender, DrawItemEventArgs e)
        {
            e.DrawBackground();
            var isItemSelected = (e.State & DrawItemState.Selected) == DrawItemState.Selected;
            int index = e.Index;
            if (index >= 0 && index < _suggLb.Items.Count)
            {
                object item = _suggLb.Items[index];
                string text = item != null ? item.GetType().GetProperty(DisplayedProperty).GetValue(item, null).ToString() : string.Empty;
                Graphics g = e.Graphics;
                g.FillRectangle(isItemSelected ? BackgroundBrushSelected : BackgroundBrush, e.Bounds);
                SolidBrush foregroundBrush = isItemSelected ? ForegroundBrushSelected : ForegroundBrush;
                g.DrawString(text, e.Font, foregroundBrush, _suggLb.GetItemRectangle(index).Location);   
            }
            e.DrawFocusRectangle();
        }

        /// <summary>
        /// Hover selects the row under the cursor. IndexFromPoint yields -1 over empty space, which
        /// clears the selection. The old row is invalidated so it repaints unselected.
        /// </summary>
        private void _suggLb_MouseMove(object sender, MouseEventArgs e)
        {
            int index = _suggLb.IndexFromPoint(_suggLb.PointToClient(Cursor.Position));
            if (index != _suggLb.SelectedIndex)
            {
                int removeIndex = _suggLb.SelectedIndex;
                _suggLb.SelectedIndex = index;
                if (removeIndex != -1)
                {
                    _suggLb.Invalidate(_suggLb.GetItemRectangle(removeIndex));   
                }
            }
        }

        /// <summary>
        /// Repaints the highlighted row on leave but keeps the selection.
        /// </summary>
        private void _suggLb_MouseLeave(object sender, EventArgs e)
        {
            if (_suggLb.SelectedIndex != -1)
            {
                _suggLb.Invalidate(_suggLb.GetItemRectangle(_suggLb.SelectedIndex));                
            }
        }


        protected override void OnTextChanged(EventArgs e)
        {
            // Returning here also skips base.OnTextChanged, so TextChanged subscribers aren't
            // notified of changes made while the combo is unfocused, such as from SuggLbOnClick.
            if (!Focused)
            {
                return;
            }
            _suggLb.Items.Clear();
            if (DropDownStyle == ComboBoxStyle.DropDown)
            {
                // Throws if PropertySelector, FilterRule or SuggestListOrderRule was never set,
                // since their compiled delegates are still null.
                List<T> query = _propertySelectorCompiled(Items).Where(_filterRuleCompiled).OrderBy(_suggestListOrderRuleCompiled).ToList();
                foreach (T item in query)
                {
                    _suggLb.Items.Add(item);
                }
                base.OnTextChanged(e);
                _suggLb.Visible = isEnabled ? (_suggLb.Items.Count  > 0) : false;

                // Auto-completes when exactly one match has the same length as the trimmed Text
                // and isn't the resource's new-language-pair entry, or when two matches end with
                // that entry. For example, typing "abc" with the single match "ABC" (3 = 3) sets
                // Text to "ABC". Only lengths are compared, not content. Setting Text while
                // focused runs this method again with the new text.
                if (_suggLb.Items.Count <= 2 && _suggLb.Items.Count >= 1 )
                {
                    if (_suggLb.Items[0] != null)
                    {
                        string text =
                            (_suggLb.Items[0]).GetType().GetProperty(DisplayedProperty).GetValue(_suggLb.Items[0], null).ToString();
                        if (text.Length == Text.Trim().Length)
                        {
                            if ((_suggLb.Items.Count == 1 && !RentaZoResourceManager.Instance.GetString("Project.LanguageTerminal.LanguagePairDisplayed.NewLanguagePair").Equals(text)) 
                                || (_suggLb.Items.Count == 2 && RentaZoResourceManager.Instance.GetString("Project.LanguageTerminal.LanguagePairDisplayed.NewLanguagePair").Equals(_suggLb.Items[1].GetType().GetProperty(DisplayedProperty).GetValue(_suggLb.Items[1], null).ToString())))
                            {
                                Text = text;
                                this.Select(0, Text.Length);
                                _suggLb.Visible = false;
                            }
                        }
                    }
                }

                // Caps the visible rows at four. With 2 matches the height is 2 × ItemHeight plus
                // the top and bottom margins; with 7 it is 4 × ItemHeight plus margins, and the
                // list scrolls.
                int suggListCountToDisplay = 4;
                if (_suggLb.Items.Count < 4)
                {
                    suggListCountToDisplay = _suggLb.Items.Count;
                }
                _suggLb.Height = suggListCountToDisplay*_suggLb.ItemHeight + _suggLb.Margin.Top + _suggLb.Margin.Bottom;
                // Keeps the list above siblings added after it in the parent.
                _suggLb.BringToFront();
                return;
            }
            base.OnTextChanged(e);
        }

        /// <summary>
        /// Index 0 puts the list at the top of the parent's z-order. Its width follows the combo's
        /// here and in OnSizeChanged.
        /// </summary>
        private void OnParentChanged(object sender, EventArgs e)
        {
            changeLocation();
            _suggLb.Width = Width;
            if (Parent == null)
            {
                return;
            }
            Parent.Controls.Add(_suggLb);
            Parent.Controls.SetChildIndex(_suggLb, 0);
        }

        protected override void OnLocationChanged(EventArgs e)
        {
            base.OnLocationChanged(e);
            changeLocation();
        }

        /// <summary>
        /// Both controls share the same parent, so these are parent client coordinates. For a combo
        /// at Left 10, Top 20, Height 21, the list goes to (10, 41).
        /// </summary>
        private void changeLocation()
        {
            suggTop = Top + Height;
            _suggLb.Top = suggTop;
            suggLeft = Left;
            _suggLb.Left = suggLeft;
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            _suggLb.Width = Width;
        }

        /// <summary>
        /// Clicking the list moves focus to it; keeping it visible in that case lets SuggLbOnClick
        /// still receive the click.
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
        /// The list holds focus when Text is assigned here, so OnTextChanged returns early and
        /// doesn't refilter. Focus is then returned to the combo.
        /// </summary>
        private void SuggLbOnClick(object sender, EventArgs eventArgs)
        {
            var obj = _suggLb.SelectedItem;
            if (obj != null)
            {
                string text = obj.GetType().GetProperty(DisplayedProperty).GetValue(obj, null).ToString();
                Text = text;
            }
            Focus();
        }

        private void HideSuggBox()
        {
            _suggLb.Visible = false;
        }

        /// <summary>
        /// Hides the suggestions so they don't overlap the native drop-down.
        /// </summary>
        protected override void OnDropDown(EventArgs e)
        {
            HideSuggBox();
            base.OnDropDown(e);
        }

        /// <summary>
        /// Acts only while the list is visible; otherwise every key goes to the base handler. Down
        /// from no selection (-1) selects row 0. Up stops at row 0, and Down stops at the last row.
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
                    if (_suggLb.SelectedIndex < _suggLb.Items.Count - 1)
                    {
                        _suggLb.SelectedIndex++;
                        _suggLb.Invalidate(_suggLb.GetItemRectangle(_suggLb.SelectedIndex)); 
                    }
                    break;

                case Keys.Up:
                    if (_suggLb.SelectedIndex > 0)
                    {
                        _suggLb.SelectedIndex--;
                        _suggLb.Invalidate(_suggLb.GetItemRectangle(_suggLb.SelectedIndex)); 
                    }
                    break;

                case Keys.Enter:
                    {
                        var obj = _suggLb.SelectedItem;
                        if (obj != null)
                        {
                            string text = obj.GetType().GetProperty(DisplayedProperty).GetValue(obj,
                                                                                                                    null
                                ).ToString();
                            Text = text;
                            this.Select(0, Text.Length);
                        }
                        _suggLb.Visible = false;
                        break;
                    }
                case Keys.Escape:
                    HideSuggBox();
                    break;

                default:
                    base.OnPreviewKeyDown(e);
                    break;
            }
        }

        /// <summary>
        /// Detaches the list handlers and disposes the four brushes used for drawing.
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
        /// keyData includes modifiers, so Shift+Down doesn't match KeysToHandle and is processed
        /// normally.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (_suggLb.Visible && KeysToHandle.Contains(keyData))
            {
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
    }

}

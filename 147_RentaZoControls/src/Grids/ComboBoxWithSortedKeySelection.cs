/*
 * Adds keyboard selection to a drop-down-list ComboBox that walks a separate list of items in the
 * order they were in Items when the list was captured, instead of the control's own key handling.
 * SetCurrentItemsAsSortedKeySelectionSource must be called after Items is filled; until then
 * OnKeyDown defers to the base ComboBox. Arrow, Home and End keys move through that list, and a
 * letter or digit key jumps to entries whose display text starts with that character, with Shift
 * searching backwards. Optional group start indexes let repeated presses of the same letter
 * continue in the next or previous group before wrapping around.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;

namespace RentaZo.Controls.Grids
{
    /// <summary>
    /// ComboBox that uses a list for item selection.
    /// </summary>
    public class ComboBoxWithSortedKeySelection : ComboBox
    {
        /// <summary>
        /// Pairs the display text produced by the caller's delegate with the original combo item,
        /// so selection can set SelectedItem back to the real object; CompareTo orders by Text
        /// using culture-sensitive String.Compare.
        /// </summary>
        [DebuggerDisplay("Text: {Text}")]
        private class ComboTextWithItem : IComparable<ComboTextWithItem>
        {
            public string Text { get; set; }
            public object Item { get; set; }
            public ComboTextWithItem(string text, object item)
            {
                Text = text;
                Item = item;
            }

            public override string ToString()
            {
                return Text;
            }

            public int CompareTo(ComboTextWithItem other)
            {
                return String.Compare(this.Text, other.Text);
            }
        }

        /// <summary>
        /// True only while OnKeyDown runs one of its own selection branches; the finally block
        /// there always resets it.
        /// </summary>
        private bool processingKeyDown;
        private List<ComboTextWithItem> keySelectionSource = null;
        private Func<object, string> selectDisplayText = null;
        /// <summary>
        /// Indexes into keySelectionSource where each group begins, ending with an Int32.MaxValue
        /// sentinel appended by SetItemGroupStartIndexes.
        /// </summary>
        private List<int> itemGroupStartIndexes = null;

        protected override bool ProcessKeyEventArgs(ref Message m)
        {
            // While our own handling is in progress, key messages are reported as processed so the
            // base ComboBox does not apply its own key handling on top.
            if (processingKeyDown)
            {
                return true;
            }
            return base.ProcessKeyEventArgs(ref m);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (keySelectionSource == null || selectDisplayText == null)
            {
                base.OnKeyDown(e);
                return;
            }

            // With no items there is nothing to select, and the base handler is not called either.
            if (Items.Count == 0)
            {
                return;
            }

            try
            {
                switch (e.KeyCode)
                {
                    case Keys.Down:
                        processingKeyDown = true;
                        selectNextInOrder();
                        setHandled(e);
                        return;

                    case Keys.Up:
                        processingKeyDown = true;
                        selectPrevInOrder();
                        setHandled(e);
                        return;

                    case Keys.Home:
                        processingKeyDown = true;
                        selectFirstInOrder();
                        setHandled(e);
                        return;

                    case Keys.End:
                        processingKeyDown = true;
                        selectLastInOrder();
                        setHandled(e);
                        return;

                    default:
                        // For the A to Z and D0 to D9 key codes, KeyValue equals the character
                        // code of the uppercase letter or digit, so this gives the character to
                        // match against display texts.
                        char ch = Char.ToUpper((char)e.KeyValue);
                        bool isLetterOrDigitKey = (e.KeyCode >= Keys.A && e.KeyCode <= Keys.Z) || (e.KeyCode >= Keys.D0 && e.KeyCode <= Keys.D9);
                        // Alt combinations go to the base handler so menu mnemonics keep working.
                        if (isLetterOrDigitKey && ((e.Modifiers & Keys.Alt) != Keys.Alt))
                        {
                            processingKeyDown = true;
                            setHandled(e);
                            // Pressing the letter the current item already starts with cycles
                            // among items with that letter. If cycling finds nothing, the code
                            // falls through to a plain search from the start or end. Display texts
                            // must be non-empty, since their first character is read.
                            if (SelectedItem != null)
                            {
                                string currText = selectDisplayText(SelectedItem);
                                if (Char.ToUpper(currText[0]) == ch)
                                {
                                    // try searching on either direction for an item which begins with the same letter
                                    if (!e.Shift)
                                    {
                                        if (selectNextWithSameStartLetter())
                                            return;
                                    }
                                    else
                                    {
                                        if (selectPrevWithSameStartLetter())
                                            return;
                                    }
                                }
                            }

                            // Without Shift the first entry with the letter is selected, with
                            // Shift the last one; if no entry starts with it, the selection stays
                            // unchanged.
                            if ((e.Modifiers & Keys.Shift) != Keys.Shift)
                            {
                                selectFirstWithStartingLetter(ch);
                            }
                            else
                            {
                                selectLastWithStartingLetter(ch);
                            }
                        }
                        else
                        {
                            base.OnKeyDown(e);
                        }
                        return;
                }
            }
            finally
            {
                processingKeyDown = false;
            }
        }

        private void setHandled(KeyEventArgs e)
        {
            e.Handled = true;
            e.SuppressKeyPress = true;
        }

        /// <summary>
        /// Scans forward from index from, or from 0, and selects the first entry whose text starts
        /// with ch, compared case-insensitively; returns false if none is found before the end.
        /// </summary>
        private bool selectFirstWithStartingLetter(char ch, int? from = null)
        {
            for (int i = from ?? 0; i < keySelectionSource.Count; i++)
            {
                var item = keySelectionSource[i];
                if (Char.ToUpper(item.Text[0]) == ch)
                {
                    SelectedItem = item.Item;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Mirror of selectFirstWithStartingLetter, scanning backwards from index from or from the
        /// last entry down to 0.
        /// </summary>
        private bool selectLastWithStartingLetter(char ch, int? from = null)
        {
            for (int i = from ?? keySelectionSource.Count - 1; i >= 0; i--)
            {
                var item = keySelectionSource[i];
                if (Char.ToUpper(item.Text[0]) == ch)
                {
                    SelectedItem = item.Item;
                    return true;
                }
            }
            return false;
        }

        private bool selectNextWithSameStartLetter()
        {
            int currIdx = getCurrentIndexInKeySelectionSource();
            if (currIdx < keySelectionSource.Count - 1)
            {
                // The adjacent entry with the same letter is taken directly. Without groups the
                // method returns false and the caller restarts the search from the top.
                if (Char.ToUpper(keySelectionSource[currIdx].Text[0]) == Char.ToUpper(keySelectionSource[currIdx + 1].Text[0]))
                {
                    SelectedItem = keySelectionSource[currIdx + 1].Item;
                    return true;
                }
                else if (itemGroupStartIndexes != null)
                {
                    // The sentinel guarantees First finds a value. Example: groups [0, 5,
                    // MaxValue] and current index 3 give 5, so the search for the letter starts in
                    // the next group; from index 7 the result is MaxValue, so the search wraps to
                    // index 0.
                    int nextGroupIdx = itemGroupStartIndexes.First(i => i > currIdx);
                    return selectFirstWithStartingLetter(
                        ch: Char.ToUpper(keySelectionSource[currIdx].Text[0]),
                        from: nextGroupIdx == int.MaxValue ? 0 : nextGroupIdx);
                }
            }
            return false;
        }

        private bool selectPrevWithSameStartLetter()
        {
            int currIdx = getCurrentIndexInKeySelectionSource();
            if (currIdx > 0)
            {
                if (Char.ToUpper(keySelectionSource[currIdx].Text[0]) == Char.ToUpper(keySelectionSource[currIdx - 1].Text[0]))
                {
                    SelectedItem = keySelectionSource[currIdx - 1].Item;
                    return true;
                }
                else if (itemGroupStartIndexes != null)
                {
                    // Example: groups [0, 5, MaxValue] and current index 6 give 5, so the backward
                    // search starts at 4 in the previous group; from index 2 the group start is 0,
                    // so it wraps to the last entry. Last throws if no listed index is at or below
                    // the current index.
                    int prevGroupStart = itemGroupStartIndexes.Last(i => i <= currIdx);
                    return selectLastWithStartingLetter(
                        ch: Char.ToUpper(keySelectionSource[currIdx].Text[0]),
                        from: prevGroupStart == 0 ? keySelectionSource.Count - 1 : prevGroupStart - 1);
                }
            }
            return false;
        }

        private object selectLastInOrder()
        {
            return SelectedItem = keySelectionSource[keySelectionSource.Count - 1].Item;
        }

        private object selectFirstInOrder()
        {
            return SelectedItem = keySelectionSource[0].Item;
        }

        private void selectPrevInOrder()
        {
            int currIdx = getCurrentIndexInKeySelectionSource();
            if (currIdx == -1)
            {
                // With nothing selected, Items index 0 is selected, which matches the first entry
                // while Items is unchanged since the source was captured.
                SelectedIndex = 0;
            }
            else if (currIdx > 0)
            {
                SelectedItem = keySelectionSource[currIdx - 1].Item;
            }
        }

        private void selectNextInOrder()
        {
            int currIdx = getCurrentIndexInKeySelectionSource();
            if (currIdx == -1)
            {
                SelectedIndex = 0;
            }
            else if (currIdx < keySelectionSource.Count - 1)
            {
                SelectedItem = keySelectionSource[currIdx + 1].Item;
            }
        }

        /// <summary>
        /// Finds the selection by comparing display texts, so with duplicate texts the first
        /// matching entry is returned. It throws if the selected item's text is not in the captured
        /// list, for example after Items changed without recapturing.
        /// </summary>
        private int getCurrentIndexInKeySelectionSource()
        {
            if (SelectedItem == null)
                return -1;

            for (int i = 0; i < keySelectionSource.Count; i++)
            {
                if (selectDisplayText(SelectedItem) == keySelectionSource[i].Text)
                {
                    return i;
                }
            }
            throw new Exception("Current item not found in KeySelectionSource.");
        }

        /// <summary>
        /// Puts items from ComboBox to a special structure from which the user can select them
        /// via sorted key selection
        /// </summary>
        public void SetCurrentItemsAsSortedKeySelectionSource(Func<object, string> selectDisplayText)
        {
            // Only the DropDownList style is accepted; any other style throws before anything is
            // captured.
            if (DropDownStyle != ComboBoxStyle.DropDownList)
                throw new Exception("SortedKeySelection can only be used with DropDownList style.");

            if (keySelectionSource == null)
                keySelectionSource = new List<ComboTextWithItem>();
            else
                keySelectionSource.Clear();

            // The list is a snapshot in Items order; items added or removed later are not seen
            // until this method is called again.
            foreach (var item in Items)
            {
                var text = selectDisplayText(item);
                keySelectionSource.Add(new ComboTextWithItem(text, item));
            }

            this.selectDisplayText = selectDisplayText;
        }

        /// <summary>
        /// The passed list itself gets the sentinel appended, so each call adds another
        /// Int32.MaxValue to it; entries are expected in ascending order and to include 0.
        /// </summary>
        public void SetItemGroupStartIndexes(List<int> itemGroupStartIndexes)
        {
            this.itemGroupStartIndexes = itemGroupStartIndexes;
            // Add max val as a sentinel value
            this.itemGroupStartIndexes.Add(Int32.MaxValue);
        }
    }
}

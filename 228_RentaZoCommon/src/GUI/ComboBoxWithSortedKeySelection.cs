/*
 * Replaces the ComboBox's arrow, Home/End and letter-key navigation with navigation over a
 * snapshot of Items and their display texts. SetCurrentItemsAsSortedKeySelectionSource must be
 * called after Items is filled, and until then keys fall through to the base control. A letter or
 * digit key selects the first item whose text starts with it, and repeating the key steps through
 * the matches. SetItemGroupStartIndexes lets that stepping jump between groups. Shift reverses the
 * stepping direction.
 */
using System;
using System.Linq;
using System.Diagnostics;
using System.Collections.Generic;
using System.Windows.Forms;

namespace RentaZo.Common.GUI
{
    public class ComboBoxWithSortedKeySelection : ComboBox
    {

        /// <summary>
        /// Snapshot of Items in their order at the last SetCurrentItemsAsSortedKeySelectionSource
        /// call. Every navigation index refers to this list, not to Items.
        /// </summary>
        List<ComboTextWithItem> keySelectionSource;
        Func<object, string> selectDisplayText;
        /// <summary>
        /// Start indexes of item groups within keySelectionSource, ending with an int.MaxValue
        /// sentinel. The First/Last lookups assume the indexes are ascending, and null disables
        /// cross-group stepping.
        /// </summary>
        List<int> itemGroupStartIndexes;

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Both fields are set by SetCurrentItemsAsSortedKeySelectionSource, so a null here
            // means no snapshot has been taken yet.
            if (keySelectionSource == null || selectDisplayText == null) {
                base.OnKeyDown(e);
                return;
            }

            // Handle corner cases explicitly that would lead to exceptions
            if (Items.Count == 0)
                return;
            
            switch (e.KeyCode) {
                case Keys.Down:
                    selectNextInOrder();
                    setHandled(e);
                    break;
                case Keys.Up:
                    selectPrevInOrder();
                    setHandled(e);
                    break;
                case Keys.Home:
                    selectFirstInOrder();
                    setHandled(e);
                    break;
                case Keys.End:
                    selectLastInOrder();
                    setHandled(e);
                    break;
                default:
                    // For A–Z and top-row 0–9 the key value equals the uppercase ASCII character,
                    // so this is the typed character.
                    char ch = char.ToUpper((char)e.KeyValue);
                    bool isLetterOrDigitKey = (e.KeyCode >= Keys.A && e.KeyCode <= Keys.Z) || (e.KeyCode >= Keys.D0 && e.KeyCode <= Keys.D9);
                    // Alt combinations go to the base control so Alt shortcuts still reach it.
                    if (isLetterOrDigitKey && (e.Modifiers & Keys.Alt) != Keys.Alt) {
                        
                        // The key is marked handled before searching, so the built-in incremental
                        // search never runs for these keys, even when nothing matches.
                        setHandled(e);

                        if (SelectedItem != null) {
                            string currSelText = selectDisplayText(SelectedItem);
                            // A repeat press steps to the next or previous match only when the
                            // current text already starts with the pressed character. Otherwise
                            // the search restarts from one end.
                            if (char.ToUpper(currSelText[0]) == ch) {
                                if (!e.Shift) {
                                    // This returns false at the end of the list, and the code
                                    // below then wraps to the first match.
                                    if (selectNextWithSameStartLetter())
                                        return;
                                } else {
                                    if (selectPrevWithSameStartLetter())
                                        return;
                                }
                            }
                        }

                        // if currently selected is not the appropriate one, select the first
                        if ((e.Modifiers & Keys.Shift) != Keys.Shift){
                            selectFirstWithStartingLetter(ch);
                        } else {
                            selectLastWithStartingLetter(ch);
                        }
                    } else {
                        base.OnKeyDown(e);
                    }
                    break;
            }
        }

        void setHandled(KeyEventArgs e)
        {
            e.Handled = true;
            e.SuppressKeyPress = true;
        }

        /// <summary>
        /// Scans forward from index from. It returns false and changes nothing when no text at or
        /// after that index starts with ch.
        /// </summary>
        bool selectFirstWithStartingLetter(char ch, int from = 0)
        {
            for (int i = from; i < keySelectionSource.Count; i++) {
                var item = keySelectionSource[i];
                if (char.ToUpper(item.Text[0]) == ch) {
                    SelectedItem = item.Item;
                    return true;
                }
            }
            return false;
        }

        bool selectLastWithStartingLetter(char ch, int? from = null)
        {
            // A null from starts the scan at the last element.
            for (int i = from != null ? from.Value : keySelectionSource.Count - 1; i >= 0; i--) {
                var item = keySelectionSource[i];
                if (char.ToUpper(item.Text[0]) == ch) {
                    SelectedItem = item.Item;
                    return true;
                }
            }
            return false;
        }

        bool selectNextWithSameStartLetter()
        {
            int currIdx = getCurrentIndexInKeySelectionSource();
            if (currIdx < keySelectionSource.Count - 1) {
                // When the adjacent entry has the same first letter, the selection simply steps by
                // one.
                if (char.ToUpper(keySelectionSource[currIdx].Text[0]) == char.ToUpper(keySelectionSource[currIdx + 1].Text[0])) {
                    SelectedItem = keySelectionSource[currIdx + 1].Item;
                    return true;
                } else {
                    if (itemGroupStartIndexes != null) {
                        // Finds the first group start after the current entry, and the sentinel
                        // guarantees a match. Example: with starts [0, 4, MaxValue] and currIdx 2,
                        // this gives 4, so the search resumes in the next group. From the last
                        // group it yields MaxValue, and the search wraps to 0.
                        int firstIdxWithDifferentCharLater = itemGroupStartIndexes.First(i => i > currIdx);
                        return selectFirstWithStartingLetter(char.ToUpper(keySelectionSource[currIdx].Text[0]), firstIdxWithDifferentCharLater == int.MaxValue ? 0 : firstIdxWithDifferentCharLater);
                    }
                }
            }
            return false;
        }

        bool selectPrevWithSameStartLetter()
        {
            int currIdx = getCurrentIndexInKeySelectionSource();
            if (currIdx > 0) {
                if (char.ToUpper(keySelectionSource[currIdx].Text[0]) == char.ToUpper(keySelectionSource[currIdx - 1].Text[0])) {
                    SelectedItem = keySelectionSource[currIdx - 1].Item;
                    return true;
                } else {
                    if (itemGroupStartIndexes != null) {
                        // Finds the start of the group containing currIdx. The search then runs
                        // backward from just before that start, or from the list end when the
                        // group begins at 0.
                        int lastIdxWithDifferentCharLater = itemGroupStartIndexes.Last(i => i <= currIdx);
                        return selectLastWithStartingLetter(char.ToUpper(keySelectionSource[currIdx].Text[0]), lastIdxWithDifferentCharLater == 0 ? keySelectionSource.Count - 1 : lastIdxWithDifferentCharLater - 1);
                    }
                }
            }
            return false;
        }

        object selectLastInOrder()
        {
            return SelectedItem = keySelectionSource[keySelectionSource.Count - 1].Item;
        }

        object selectFirstInOrder()
        {
            return SelectedItem = keySelectionSource[0].Item;
        }

        void selectPrevInOrder()
        {
            int currIdx = getCurrentIndexInKeySelectionSource();
            // With nothing selected, both Up and Down select Items[0].
            if (currIdx == -1){
                SelectedIndex = 0;
                return;
            }
            if (currIdx > 0) {
                SelectedItem = keySelectionSource[currIdx - 1].Item;
            }
        }

        void selectNextInOrder()
        {
            int currIdx = getCurrentIndexInKeySelectionSource();
            if (currIdx == -1) {
                SelectedIndex = 0;
                return;
            }
            if (currIdx < keySelectionSource.Count - 1) {
                SelectedItem = keySelectionSource[currIdx + 1].Item;
            }
        }

        /// <summary>
        /// Matches by item reference first, then by display text; throws if
        /// the selection is not in the source, e.g. after Items changed without calling
        /// SetCurrentItemsAsSortedKeySelectionSource again.
        /// </summary>
        int getCurrentIndexInKeySelectionSource()
        {
            if (SelectedItem == null)
                return -1;
            
            for (int i = 0; i < keySelectionSource.Count; i++) {
                if (ReferenceEquals(SelectedItem, keySelectionSource[i].Item)) {
                    return i;
                }
            }
            for (int i = 0; i < keySelectionSource.Count; i++) {
                // This is a fallback for a selection whose reference differs from the snapshot but
                // shows the same text. The first equal text wins.
                if (selectDisplayText(SelectedItem) == keySelectionSource[i].Text) {
                    return i;
                }
            }
            throw new Exception("Current item not found in KeySelectionSource.");
        }

        [DebuggerDisplay("Text: {Text}")]
        class ComboTextWithItem : IComparable<ComboTextWithItem>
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
                // Compares the display texts using culture-sensitive string.Compare.
                return string.Compare(Text, other.Text);
            }
        }

        public void SetCurrentItemsAsSortedKeySelectionSource(Func<object, string> selectDisplayText)
        {
            if (DropDownStyle != ComboBoxStyle.DropDownList)
                throw new Exception("SortedKeySelection can only be used with DropDownList style.");
            // The existing list is reused and cleared, so a later call replaces the previous
            // snapshot completely.
            if (keySelectionSource == null)
                keySelectionSource = new List<ComboTextWithItem>();
            else
                keySelectionSource.Clear();
            foreach(var i in Items) {
                string selText = selectDisplayText(i);
                keySelectionSource.Add(new ComboTextWithItem(selText, i));
            }
            // Assigned after the snapshot is built, so the first call enables key handling only
            // once the source is complete.
            this.selectDisplayText = selectDisplayText;
        }

        public void SetItemGroupStartIndexes(List<int> itemGroupStartIndexes)
        {
            this.itemGroupStartIndexes = itemGroupStartIndexes;
            // The sentinel is appended to the list that was passed in, not to a copy.
            this.itemGroupStartIndexes.Add(int.MaxValue); // to simplify iteration
        }

    }
}

/*
 * Renders an entry's modification history into a rich text box. CreateHistory clears the box,
 * separateModifs groups the atomic modifications into one HistoryItem per modifier and
 * modification time, and printItem writes each group as a header line followed by its changes,
 * with a blank line between groups. HistoryItem.AddModif sorts each modification into a bucket by
 * its target. The print helpers style each piece of text by setting the selection font, colour and
 * hanging indent just before each AppendText. The fonts, colours, localised labels and the set of
 * wired meta names are static, so they are built once and shared by every history drawn.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using RentaZo.Controls;
using RentaZo.Termbase.Common;
using RentaZo.CommonControls;
using System.Windows.Forms;
using RentaZo.Common;

namespace RentaZo.Termbase.GUI.DirectEdit
{
    public class HistoryManager
    {
        /// <summary>
        /// Grouping key made of who changed the entry and when. It defines no Equals or
        /// GetHashCode, so the Dictionary in separateModifs compares keys by reference; that is why
        /// separateModifs looks for an equal existing instance with CompareTo before it uses a key.
        /// </summary>
        private class HistoryKey: IComparable
        {
            public string Modifier;
            public DateTime ModifTime;

            public HistoryKey(string modifier, DateTime modifTime)
            {
                this.Modifier = modifier;
                this.ModifTime = modifTime;
            }

            /// <summary>
            /// Orders by ModifTime first, then by Modifier using string.CompareTo. It returns 0
            /// only when the times are equal and the modifier strings are identical under ==.
            /// Passing an object that is not a HistoryKey throws InvalidCastException from the
            /// cast.
            /// </summary>
            public int CompareTo(object obj)
            {
                HistoryKey other = (HistoryKey)obj;

                if (this.ModifTime < other.ModifTime
                    || (this.ModifTime == other.ModifTime && this.Modifier.CompareTo(other.Modifier) < 0))
                    return -1;
                else if (this.ModifTime == other.ModifTime && this.Modifier == other.Modifier)
                    return 0;
                else
                    return 1;
            }
        }

        /// <summary>
        /// Holds the modifications of one modifier at one time, split by what they target. Each
        /// list stays null until its first modification arrives, and every print helper returns
        /// early on a null list.
        /// </summary>
        private class HistoryItem
        {
            public TBEntryAtomicModificationEx entryChange;
            public List<TBEntryAtomicModificationEx> entryMetaChanges;
            public List<TBEntryAtomicModificationEx> imageChanges;
            public List<TBEntryAtomicModificationEx> langMetaChanges;
            public List<TBEntryAtomicModificationEx> termChanges;
            public List<TBEntryAtomicModificationEx> termMetaChanges;

            /// <summary>
            /// Routes a modification to its bucket by Target. An entry-level action (EntryAct) may
            /// appear only once per group, and a second one throws. Entry metas named "Image" go to
            /// imageChanges and all other entry metas go to entryMetaChanges. Language metas, term
            /// actions and term metas each have their own list. A modification with any other
            /// Target is dropped without notice.
            /// </summary>
            public void AddModif(TBEntryAtomicModificationEx modif)
            {
                if (modif.Target == TBModifTarget.EntryAct)
                {
                    if (this.entryChange != null)
                        throw new Exception("Attempting to add second entry-level AtomicModif");
                    else
                        entryChange = modif;
                }
                else if (modif.Target == TBModifTarget.EntryMeta) // the older version named the entry's meta target Entry (now the whole entry)
                {
                    if (modif.Meta != "Image")
                    {
                        if (entryMetaChanges == null)
                            entryMetaChanges = new List<TBEntryAtomicModificationEx>();
                        entryMetaChanges.Add(modif);
                    }
                    else
                    {
                        if (imageChanges == null)
                            imageChanges = new List<TBEntryAtomicModificationEx>();
                        imageChanges.Add(modif);
                    }
                }
                else if (modif.Target == TBModifTarget.EntryLang)
                {
                    if (langMetaChanges == null)
                        langMetaChanges = new List<TBEntryAtomicModificationEx>();
                    langMetaChanges.Add(modif);
                }
                else if (modif.Target == TBModifTarget.UnprefTermAct)
                {
                    if (termChanges == null)
                        termChanges = new List<TBEntryAtomicModificationEx>();
                    termChanges.Add(modif);
                }
                else if (modif.Target == TBModifTarget.UnprefTerm)
                {
                    if (termMetaChanges == null)
                        termMetaChanges = new List<TBEntryAtomicModificationEx>();
                    termMetaChanges.Add(modif);
                }
            }
        }

        /// <summary>
        /// Meta names whose values are shown through localised resource strings instead of being
        /// quoted; the static constructor fills this list.
        /// </summary>
        private static List<string> wiredMetas = new List<string>();

        private static string fontFace = "Verdana";
        private static string fontFaceSymbol = "Courier New";
        private static int fontSize = 9;

        /// <summary>
        /// Shared by every box this class writes to: bold for group headers, italic for old and new
        /// values, and the monospaced face for the +, - and * markers.
        /// </summary>
        private static Font itemHeadFont = new Font(fontFace, fontSize, FontStyle.Bold);
        private static Font entryModifFont = new Font(fontFace, fontSize);
        private static Font infoFont = new Font(fontFace, fontSize);
        private static Font valueFont = new Font(fontFace, fontSize, FontStyle.Italic);
        private static Font symbolFont = new Font(fontFaceSymbol, fontSize);

        private static Color createColor = Color.Blue;
        private static Color deleteColor = Color.Red;
        private static Color changeColor = Color.Orange;
        private static Color infoColor = Color.Black;
        private static Color conflictColor = Color.Red;

        /// <summary>
        /// Localised labels are read once, when the type is initialised, and reused for every
        /// history drawn afterwards.
        /// </summary>
        private static string entryCreateText = RentaZoResourceManager.Instance.GetTrickyString("TermBase.EntryHistory.EntryCreated");
        private static string entryDeleteText = RentaZoResourceManager.Instance.GetTrickyString("TermBase.EntryHistory.EntryDeleted");
        private static string termText = RentaZoResourceManager.Instance.GetTrickyString("TermBase.EntryHistory.TargetTerm");
        private static string metaText = RentaZoResourceManager.Instance.GetTrickyString("TermBase.EntryHistory.TargetMeta");
        private static string conflictText = RentaZoResourceManager.Instance.GetTrickyString("TermBase.EntryHistory.Conflict");

        static HistoryManager()
        {
            wiredMetas.Add("PartialTreshold");
            wiredMetas.Add("CaseSense");
            wiredMetas.Add("Forbidden");
            wiredMetas.Add("GrammarPartOfSpeech");
            wiredMetas.Add("GrammarGender");
            wiredMetas.Add("GrammarNumber");
        }

        /// <summary>
        /// Replaces the box content with the history of modifs. The box is cleared before the null
        /// or empty check, so an empty input leaves an empty box. Groups are written in the
        /// Dictionary's enumeration order, which HistoryKey.CompareTo does not affect. Each group
        /// is followed by an extra newline as a separator.
        /// </summary>
        public static void CreateHistory(DisabledRichTextBox rtb, TBEntryAtomicModificationEx[] modifs)
        {
            rtb.Clear();

            if (modifs == null || modifs.Length == 0)
                return;

            Dictionary<HistoryKey, HistoryItem> items = separateModifs(modifs);

            foreach (KeyValuePair<HistoryKey, HistoryItem> item in items)
            {
                printItem(rtb, item);
                rtb.AppendText("\n");
            }
        }

        /// <summary>
        /// Builds one HistoryItem per distinct pair of Modifier and ModifTime. For each
        /// modification it scans every existing key, so the cost is modifications times groups. For
        /// example, three modifications by one user at the same instant plus one by another user
        /// give two items, and the first item holds three modifications.
        /// </summary>
        private static Dictionary<HistoryKey, HistoryItem> separateModifs(TBEntryAtomicModificationEx[] modifs)
        {
            Dictionary<HistoryKey, HistoryItem> result = new Dictionary<HistoryKey, HistoryItem>();

            foreach (TBEntryAtomicModificationEx modif in modifs)
            {
                HistoryKey key = new HistoryKey(modif.Modifier, modif.ModifTime);

                // Let us make sure the same instance will be used as a key
                bool eq = false;

                // Swapping in the stored instance lets the result[key] lookup below find the item,
                // because keys are matched by reference.
                foreach (KeyValuePair<HistoryKey, HistoryItem> item in result)
                    if (item.Key.CompareTo(key) == 0)
                    {
                        key = item.Key;
                        eq = true;
                        break;
                    }

                if (!eq)
                    result.Add(key, new HistoryItem());

                // AddModif throws if this group already holds an entry-level action, and that
                // aborts the whole history.
                result[key].AddModif(modif);
            }

            return result;
        }

        /// <summary>
        /// Writes the single entry-level line with no indent. Only Create and Delete produce text;
        /// any other action writes nothing.
        /// </summary>
        private static void printModifEntry(DisabledRichTextBox rtb, TBEntryAtomicModificationEx modif)
        {
            rtb.SelectionHangingIndent = 0;

            if (modif.Action == TBModifAction.Create)
            {
                rtb.SelectionFont = entryModifFont;
                rtb.SelectionColor = createColor;
                rtb.AppendText(entryCreateText);
                rtb.AppendText("\n");
            }
            else if (modif.Action == TBModifAction.Delete)
            {
                rtb.SelectionFont = entryModifFont;
                rtb.SelectionColor = deleteColor;
                rtb.AppendText(entryDeleteText);
                rtb.AppendText("\n");
            }
        }

        /// <summary>
        /// Writes one indented line per added, deleted or changed term, prefixed with +, - or *.
        /// The marker and the term label both keep the action colour, because the colour switches
        /// to black only after the label. The language, an optional conflict marker and the value
        /// follow in black. For example, a conflicting creation reads +, the label, " (", the
        /// language, ") [conflict] " and then the term. Create and Delete write a literal
        /// [conflict] marker, while Change writes the localised conflictText.
        /// </summary>
        private static void printModifTerms(DisabledRichTextBox rtb, List<TBEntryAtomicModificationEx> modifs)
        {
            if (modifs == null)
                return;

            // The hanging indent is in pixels and shifts the wrapped continuation lines of each
            // paragraph, so long values stay visually under their marker.
            rtb.SelectionHangingIndent = 10;

            foreach (TBEntryAtomicModificationEx modif in modifs)
            {
                if (modif.Action == TBModifAction.Create)
                {
                    rtb.SelectionFont = symbolFont;
                    rtb.SelectionColor = createColor;
                    rtb.AppendText("+");

                    rtb.SelectionFont = infoFont;
                    rtb.AppendText(termText);
                    rtb.SelectionColor = infoColor;
                    rtb.AppendText(" (");
                    rtb.AppendText(modif.Language);
                    rtb.AppendText(") ");
                    if (modif.Conflict)
                    {
                        rtb.SelectionColor = conflictColor;
                        rtb.AppendText("[conflict] ");
                        rtb.SelectionColor = infoColor;
                    }

                    rtb.SelectionFont = valueFont;
                    rtb.AppendText(modif.Term);

                    rtb.SelectionFont = infoFont;
                    rtb.AppendText("\n");
                }
                else if (modif.Action == TBModifAction.Delete)
                {
                    rtb.SelectionFont = symbolFont;
                    rtb.SelectionColor = deleteColor;
                    rtb.AppendText("-");

                    rtb.SelectionFont = infoFont;
                    rtb.AppendText(termText);
                    rtb.SelectionColor = infoColor;
                    rtb.AppendText(" (");
                    rtb.AppendText(modif.Language);
                    rtb.AppendText(") ");
                    if (modif.Conflict)
                    {
                        rtb.SelectionColor = conflictColor;
                        rtb.AppendText("[conflict] ");
                        rtb.SelectionColor = infoColor;
                    }

                    rtb.SelectionFont = valueFont;
                    rtb.AppendText(modif.Term);

                    rtb.SelectionFont = infoFont;
                    rtb.AppendText("\n");
                }
                else if (modif.Action == TBModifAction.Change)
                {
                    rtb.SelectionFont = symbolFont;
                    rtb.SelectionColor = changeColor;
                    rtb.AppendText("*");

                    rtb.SelectionFont = infoFont;
                    rtb.AppendText(termText);
                    rtb.SelectionColor = infoColor;
                    rtb.AppendText(" (");
                    rtb.AppendText(modif.Language);
                    rtb.AppendText(") ");
                    if (modif.Conflict)
                    {
                        rtb.SelectionColor = conflictColor;
                        rtb.AppendText(conflictText + " ");
                        rtb.SelectionColor = infoColor;
                    }

                    rtb.SelectionFont = valueFont;
                    // Change expects term values to be strings; the cast throws
                    // InvalidCastException for any other non-null type.
                    rtb.AppendText((string)modif.OldValue);

                    rtb.SelectionFont = infoFont;
                    rtb.AppendText(" -> ");

                    rtb.SelectionFont = valueFont;
                    rtb.AppendText((string)modif.NewValue);

                    rtb.SelectionFont = infoFont;
                    rtb.AppendText("\n");
                }
            }
        }

        /// <summary>
        /// Looks up a meta's display name under the prefix TermBase.EntryHistory.Meta. plus the
        /// name; for example, CaseSense becomes the key TermBase.EntryHistory.Meta.CaseSense.
        /// </summary>
        private static string printMetaName(string meta)
        {
            string key = "TermBase.EntryHistory.Meta.";
            key += meta;
            return RentaZoResourceManager.Instance.GetTrickyString(key);
        }

        /// <summary>
        /// Wired metas are shown as localised values, and all other values are quoted verbatim.
        /// A null metaValueObj (a value not set) is shown as empty.
        /// </summary>
        private static string printMetaValue(string meta, object metaValueObj)
        {
            string metaValue = metaValueObj == null ? "" : metaValueObj.ToString();

            bool wired = false;

            // This loop is a case-sensitive membership test equivalent to
            // wiredMetas.Contains(meta).
            foreach (string s in wiredMetas)
                if (s == meta)
                {
                    wired = true;
                    break;
                }

            if (wired)
            {
                if (meta == "Forbidden")
                {
                    // A null Forbidden value counts as No; a non-null value that is not a bool
                    // throws on the cast.
                    bool metaValueBool = metaValueObj != null && (bool)metaValueObj;
                    if (metaValueBool) return RentaZoResourceManager.Instance.GetTrickyString("TermBase.MetaValue.Yes");
                    else return RentaZoResourceManager.Instance.GetTrickyString("TermBase.MetaValue.No");
                }

                // An unset grammar value is shown as Unspecified instead of being looked up under
                // the bare prefix TermBase.MetaValue.
                if (meta == "GrammarPartOfSpeech" || meta == "GrammarGender" || meta == "GrammarNumber")
                    if (metaValue == "")
                        return RentaZoResourceManager.Instance.GetTrickyString("TermBase.MetaValue.Unspecified");

                // Any other wired value V is looked up under the key TermBase.MetaValue.V.
                string key = "TermBase.MetaValue.";
                key += metaValue;
                return RentaZoResourceManager.Instance.GetTrickyString(key);
            }

            // A non-wired value x is shown as "x", and a null value is shown as an empty pair of
            // quotes.
            return "\"" + metaValue + "\"";
        }

        /// <summary>
        /// Writes one indented * line per changed term meta: the term in quotes, the meta's display
        /// name, then the old value -&gt; the new value. Modifications with any action other than
        /// Change are skipped.
        /// </summary>
        private static void printModifTermMetas(DisabledRichTextBox rtb, List<TBEntryAtomicModificationEx> modifs)
        {
            if (modifs == null)
                return;

            rtb.SelectionHangingIndent = 10;

            foreach (TBEntryAtomicModificationEx modif in modifs)
            {
                if (modif.Action == TBModifAction.Change)
                {
                    rtb.SelectionFont = symbolFont;
                    rtb.SelectionColor = changeColor;
                    rtb.AppendText("*");

                    rtb.SelectionFont = infoFont;
                    rtb.AppendText(metaText);
                    rtb.SelectionColor = infoColor;
                    rtb.AppendText(" (\"");
                    rtb.AppendText(modif.Term);
                    rtb.AppendText("\" / ");
                    rtb.AppendText(printMetaName(modif.Meta));
                    rtb.AppendText(") ");
                    if (modif.Conflict)
                    {
                        rtb.SelectionColor = conflictColor;
                        rtb.AppendText(conflictText + " ");
                        rtb.SelectionColor = infoColor;
                    }

                    rtb.SelectionFont = valueFont;
                    rtb.AppendText(printMetaValue(modif.Meta, modif.OldValue));

                    rtb.SelectionFont = infoFont;
                    rtb.AppendText(" -> ");

                    rtb.SelectionFont = valueFont;
                    rtb.AppendText(printMetaValue(modif.Meta, modif.NewValue));

                    rtb.SelectionFont = infoFont;
                    rtb.AppendText("\n");
                }
            }
        }

        /// <summary>
        /// Classifies each image modification by its values, not by its Action. No old value means
        /// added; otherwise, no new value means deleted; otherwise the image was changed. When both
        /// values are null, the line still reads as added. After each line the font and colour go
        /// back to black info text.
        /// </summary>
        private static void printModifImageChanges(DisabledRichTextBox rtb, List<TBEntryAtomicModificationEx> modifs)
        {
            if (modifs == null)
                return;

            rtb.SelectionHangingIndent = 10;

            foreach (TBEntryAtomicModificationEx modif in modifs)
            {
                rtb.SelectionFont = infoFont;

                if (modif.OldValue == null)
                {
                    // Image added
                    rtb.SelectionColor = createColor;
                    rtb.AppendText(RentaZoResourceManager.Instance.GetTrickyString("TermBase.EntryHistory.ImageAdded"));
                }
                else if (modif.NewValue == null)
                {
                    // Image removed
                    rtb.SelectionColor = deleteColor;
                    rtb.AppendText(RentaZoResourceManager.Instance.GetTrickyString("TermBase.EntryHistory.ImageDeleted"));
                }
                else if (modif.OldValue != null && modif.NewValue != null)
                {
                    // Image changed
                    rtb.SelectionColor = changeColor;
                    rtb.AppendText(RentaZoResourceManager.Instance.GetTrickyString("TermBase.EntryHistory.ImageChanged"));
                }

                rtb.SelectionFont = infoFont;
                rtb.SelectionColor = infoColor;
                rtb.AppendText("\n");
            }
        }

        /// <summary>
        /// Shared writer for entry metas and language metas. When lang is true, the modification's
        /// language comes before the meta name, giving (language / name) instead of (name). Only
        /// Change actions are written.
        /// </summary>
        private static void printModifEntryLangMetas(DisabledRichTextBox rtb, List<TBEntryAtomicModificationEx> modifs, bool lang)
        {
            if (modifs == null)
                return;

            rtb.SelectionHangingIndent = 10;

            foreach (TBEntryAtomicModificationEx modif in modifs)
            {
                if (modif.Action == TBModifAction.Change)
                {
                    rtb.SelectionFont = symbolFont;
                    rtb.SelectionColor = changeColor;
                    rtb.AppendText("*");

                    rtb.SelectionFont = infoFont;
                    rtb.AppendText(metaText);
                    rtb.SelectionColor = infoColor;
                    rtb.AppendText(" (");
                    if (lang)
                    {
                        rtb.AppendText(modif.Language);
                        rtb.AppendText(" / ");
                    }
                    rtb.AppendText(printMetaName(modif.Meta));
                    rtb.AppendText(") ");
                    if (modif.Conflict)
                    {
                        rtb.SelectionColor = conflictColor;
                        rtb.AppendText(conflictText + " ");
                        rtb.SelectionColor = infoColor;
                    }

                    rtb.SelectionFont = valueFont;
                    rtb.AppendText(printMetaValue(modif.Meta, modif.OldValue));

                    rtb.SelectionFont = infoFont;
                    rtb.AppendText(" -> ");

                    rtb.SelectionFont = valueFont;
                    rtb.AppendText(printMetaValue(modif.Meta, modif.NewValue));

                    rtb.SelectionFont = infoFont;
                    rtb.AppendText("\n");
                }
            }
        }

        /// <summary>
        /// Writes the group header: the local date and time, then the modifier in green inside
        /// parentheses, then the group's changes below it.
        /// </summary>
        private static void printItem(DisabledRichTextBox rtb, KeyValuePair<HistoryKey, HistoryItem> item)
        {
            HistoryKey key = item.Key;
            HistoryItem i = item.Value;

            // ToLocalTime treats a time of Unspecified kind as UTC and leaves a Local time
            // unchanged.
            DateTime modifTime = key.ModifTime.ToLocalTime();

            rtb.SelectionFont = itemHeadFont;
            rtb.SelectionColor = infoColor;
            rtb.SelectionHangingIndent = 0;
            rtb.AppendText(modifTime.ToShortDateString());
            rtb.AppendText(" ");
            rtb.AppendText(modifTime.ToShortTimeString());
            rtb.AppendText(" (");
            rtb.SelectionColor = Color.Green;
            rtb.AppendText(key.Modifier);
            rtb.AppendText(")\n");

            // An entry create or delete is shown alone; any other changes in the same group are
            // not written.
            if (i.entryChange != null)
            {
                printModifEntry(rtb, i.entryChange);
                return;
            }

            // The sections always appear in this fixed order: images, entry metas, language metas,
            // terms, then term metas.
            printModifImageChanges(rtb, i.imageChanges);
            printModifEntryLangMetas(rtb, i.entryMetaChanges, false);
            printModifEntryLangMetas(rtb, i.langMetaChanges, true);
            printModifTerms(rtb, i.termChanges);
            printModifTermMetas(rtb, i.termMetaChanges);
        }
    }
}

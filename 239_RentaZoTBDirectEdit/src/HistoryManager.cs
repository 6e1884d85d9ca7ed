/*
 * Renders an array of atomic termbase entry modifications as coloured, formatted text in a
 * DisabledRichTextBox. CreateHistory clears the box and groups the modifications into HistoryItem
 * buckets keyed by HistoryKey, which is the modifier plus the modification time. It then prints
 * each group as a bold timestamp header followed by that group's lines. Inside a group,
 * modifications are split by target into entry, image, entry-meta, language-meta, term and
 * term-meta buckets, and each bucket has its own printer. All styling comes from static fonts,
 * colours and resource strings shared by every call, and the printers set selection font, colour
 * and hanging indent before each append.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using RentaZo.Common;
using RentaZo.Controls;

namespace RentaZo.TBDirectEdit
    {
    using Common = RentaZo.Termbase.Common;
    public class HistoryManager
        {
        /// <summary>
        /// Meta names whose values are localized through resources rather than printed verbatim.
        /// The static constructor fills it, and only printMetaValue reads it.
        /// </summary>
        static List<string> wiredMetas = new List<string>();

        static string fontFace = "Verdana";
        static string fontFaceSymbol = "Courier New";
        static int fontSize = 9;
        /// <summary>
        /// Fonts are created once for the type and reused by every CreateHistory call. All share
        /// one face and size and differ only by style, except symbolFont, which uses a monospaced
        /// face for the +, - and * markers.
        /// </summary>
        static Font itemHeadFont = new Font(fontFace, fontSize, FontStyle.Bold);
        static Font entryModifFont = new Font(fontFace, fontSize);
        static Font infoFont = new Font(fontFace, fontSize);
        static Font valueFont = new Font(fontFace, fontSize, FontStyle.Italic);
        static Font symbolFont = new Font(fontFaceSymbol, fontSize);

        /// <summary>
        /// The create, delete and change colours mark the action symbol and label. infoColor is the
        /// neutral colour the printers return to after a coloured run.
        /// </summary>
        static Color createColor = Color.Blue;
        static Color deleteColor = Color.Red;
        static Color changeColor = Color.Orange;
        static Color infoColor = Color.Black;
        static Color conflictColor = Color.Red;

        /// <summary>
        /// These resource strings are fetched once, during type initialization, so every later call
        /// reuses the same text.
        /// </summary>
        static string entryCreateText = RentaZoResourceManager.Instance.GetTrickyString("TermBase.EntryHistory.EntryCreated");
        static string entryDeleteText = RentaZoResourceManager.Instance.GetTrickyString("TermBase.EntryHistory.EntryDeleted");
        static string termText = RentaZoResourceManager.Instance.GetTrickyString("TermBase.EntryHistory.TargetTerm");
        static string metaText = RentaZoResourceManager.Instance.GetTrickyString("TermBase.EntryHistory.TargetMeta");
        static string conflictText = RentaZoResourceManager.Instance.GetTrickyString("TermBase.EntryHistory.Conflict");

        /// <summary>
        /// Runs after the static field initializers, so wiredMetas already exists when these names
        /// are added.
        /// </summary>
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
        /// The box is cleared before the null or empty check, so a null or empty array leaves it
        /// blank rather than showing earlier text. Each group is followed by an extra newline,
        /// which leaves a blank line between groups.
        /// </summary>
        public static void CreateHistory(DisabledRichTextBox rtb, Common.TBEntryAtomicModificationEx[] modifs)
            {
            rtb.Clear();
            if ((modifs == null) || (modifs.Length == 0))
                return;

            // Groups print in the dictionary's enumeration order. HistoryKey.CompareTo is used
            // here only to detect equal keys, not to sort.
            var history = separateModifs(modifs);
            foreach(var item in history)
                {
                printItem(rtb, item);
                rtb.AppendText("\n");
                }
            }
        /// <summary>
        /// Buckets modifications that share a modifier and a modification time into one
        /// HistoryItem. For example, three modifications by one modifier at the same instant plus
        /// one by another modifier yield two keys, and the first key holds three modifications.
        /// </summary>
        private static Dictionary<HistoryKey,HistoryItem> separateModifs(Common.TBEntryAtomicModificationEx[] modifs)
            {
            var history = new Dictionary<HistoryKey,HistoryItem>();

            foreach (Common.TBEntryAtomicModificationEx modif in modifs)
                {
                var key = new HistoryKey(modif.Modifier,modif.ModifTime);
                bool alreadyContains=false;

                // HistoryKey overrides neither Equals nor GetHashCode, so a freshly built key
                // would never match a stored one through dictionary lookup. The scan compares each
                // stored key with CompareTo and, on a match, swaps in the stored instance so the
                // indexer below finds it. This search runs over all groups for every modification.
                foreach (var item in history)
                    {
                    if(item.Key.CompareTo(key)==0)
                        {
                        key = item.Key;
                        alreadyContains = true;
                        break;
                        }
                    }

                if (!alreadyContains)
                    history.Add(key,new HistoryItem());

                // AddModif throws if the group already holds an entry-level modification. Two
                // entry records with the same modifier and time therefore abort the whole history.
                history[key].AddModif(modif);

                }

            return history;
            }

        /// <summary>
        /// Prints the entry-level create or delete line without indent. Any other action on an
        /// entry target prints nothing.
        /// </summary>
        private static void printModifEntry(DisabledRichTextBox rtb, Common.TBEntryAtomicModificationEx modif)
            {
            rtb.SelectionHangingIndent = 0;
            if(modif.Action==Common.TBModifAction.Create)
                {
                rtb.SelectionFont = entryModifFont;
                rtb.SelectionColor = createColor;
                rtb.AppendText(entryCreateText);
                rtb.AppendText("\n");
                }
            else if(modif.Action==Common.TBModifAction.Delete)
                {
                rtb.SelectionFont = entryModifFont;
                rtb.SelectionColor = deleteColor;
                rtb.AppendText(entryDeleteText);
                rtb.AppendText("\n");
                }
            }

        /// <summary>
        /// Prints one line per term modification: a coloured symbol (+ create, - delete, * change),
        /// the term label, the language in parentheses, an optional conflict marker, then the term
        /// or, for changes, old -&gt; new. Other actions are skipped, and a null list means the
        /// group has no term changes.
        /// </summary>
        private static void printModifTerms(DisabledRichTextBox rtb, List<Common.TBEntryAtomicModificationEx> modifs)
            {
            if (modifs == null)
                return;

            // A hanging indent of 10 indents the wrapped continuation lines of each entry relative
            // to its first line.
            rtb.SelectionHangingIndent = 10;
            foreach(Common.TBEntryAtomicModificationEx modif in modifs)
                {
                if (modif.Action == Common.TBModifAction.Create)
                    {
                    rtb.SelectionFont = symbolFont;
                    rtb.SelectionColor = createColor;
                    rtb.AppendText("+");

                    // Only the font changes here, so the term label keeps the action colour set
                    // for the symbol. The colour returns to infoColor at the language.
                    rtb.SelectionFont = infoFont;
                    rtb.AppendText(termText);


                    rtb.SelectionColor = infoColor;
                    rtb.AppendText(" (");
                    rtb.AppendText(modif.Language);
                    rtb.AppendText(") ");

                    if(modif.Conflict)
                        {
                        rtb.SelectionColor = conflictColor;
                        // Create and delete lines use this literal marker text, while the change
                        // branch uses conflictText instead.
                        rtb.AppendText("[conflict] ");
                        rtb.SelectionColor = infoColor;
                        }


                    rtb.SelectionFont = valueFont;
                    rtb.AppendText(modif.Term);

                    rtb.SelectionFont = infoFont;
                    rtb.AppendText("\n");

                    }
                else if (modif.Action == Common.TBModifAction.Delete)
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
                else if (modif.Action == Common.TBModifAction.Change)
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
                        rtb.AppendText(conflictText+" ");
                        rtb.SelectionColor = infoColor;
                        }

                    rtb.SelectionFont = valueFont;
                    // OldValue and NewValue are cast to string, so term changes must carry string
                    // values. Any other type throws InvalidCastException.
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
        /// Builds the resource key from the meta name. For example, meta "CaseSense" looks up
        /// "TermBase.EntryHistory.Meta.CaseSense".
        /// </summary>
        private static string printMetaName(string meta)
            {
            string name = "TermBase.EntryHistory.Meta.";
            name += meta;
            return RentaZoResourceManager.Instance.GetTrickyString(name);
            }

        /// <summary>
        /// Formats a meta value for display. Metas not in wiredMetas are shown verbatim in quotes.
        /// Wired metas are localized through the "TermBase.MetaValue." resources. A null value
        /// is treated as empty.
        /// </summary>
        private static string printMetaValue(string meta, object metaValueObj)
            {
            string metaValue = metaValueObj == null ? "" : metaValueObj.ToString();

            bool wired=false;
            foreach(string item in wiredMetas)
                {
                if(item==meta)
                    {
                    wired = true;
                    break;
                    }
                }
            
            // An unwired meta with value abc is returned as "abc", quotes included, with no
            // resource lookup.
            if(!wired)
                return "\"" + metaValue + "\"";

            // otherwise:
            if (meta == "Forbidden")
                {
                // When not null, the value must be a boxed bool, or the unboxing throws. Null
                // counts as false and shows the No text.
                bool isforbidden = metaValueObj != null && (bool)metaValueObj;
                if (isforbidden)
                    return RentaZoResourceManager.Instance.GetString("TermBase.MetaValue.Yes");
                else
                    return RentaZoResourceManager.Instance.GetString("TermBase.MetaValue.No");
                }
            // An empty grammar value maps to the Unspecified text. A non-empty one falls through
            // to the generic lookup below.
            if (meta == "GrammarPartOfSpeech" || meta == "GrammarGender" || meta == "GrammarNumber")
                {
                if (metaValue == "")
                    return RentaZoResourceManager.Instance.GetString("TermBase.MetaValue.Unspecified");
                }

            // Other wired metas and non-empty grammar values look up the prefix plus the value
            // string. For example, CaseSense with a boxed true has ToString "True" and looks up
            // "TermBase.MetaValue.True".
            string value = "TermBase.MetaValue.";
            value += metaValue;
            return RentaZoResourceManager.Instance.GetString(value);
            }



        /// <summary>
        /// Prints term-meta changes, naming the term in quotes and giving the localized meta name.
        /// Only Change actions are printed; create and delete records for term metas produce no
        /// line.
        /// </summary>
        private static void printModifTermMetas(DisabledRichTextBox rtb, List<Common.TBEntryAtomicModificationEx> modifs)
            {
            if (modifs == null)
                return;

            rtb.SelectionHangingIndent = 10;
            foreach (Common.TBEntryAtomicModificationEx modif in modifs)
                {
                if (modif.Action == Common.TBModifAction.Change)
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
        /// Prints one line per image modification whatever its action, choosing the label from
        /// which values are empty. An empty old value gives the added label, an empty new value the
        /// deleted label, and two non-empty values the changed label. If both are null or empty,
        /// the added and deleted labels appear together on one line. Values must be strings or
        /// null, since they are cast.
        /// </summary>
        private static void printModifImageChanges(DisabledRichTextBox rtb, List<Common.TBEntryAtomicModificationEx> modifs)
            {
            if (modifs == null)
                return;

            rtb.SelectionHangingIndent = 10;
            foreach (Common.TBEntryAtomicModificationEx modif in modifs)
                {
                rtb.SelectionFont = infoFont;

                if ((modif.OldValue == null) || ((string)modif.OldValue == ""))
                    {
                    rtb.SelectionColor = createColor;
                    rtb.AppendText(RentaZoResourceManager.Instance.GetTrickyString("TermBase.EntryHistory.ImageAdded"));
                    }

                if ((modif.NewValue == null) || ((string)modif.NewValue == ""))
                    {
                    rtb.SelectionColor = deleteColor;
                    rtb.AppendText(RentaZoResourceManager.Instance.GetTrickyString("TermBase.EntryHistory.ImageDeleted"));
                    }

                // Without this null guard, a null old value would pass the non-empty test below
                // (null != "") and add a changed label next to the added one.
                if ((modif.OldValue != null) && (modif.NewValue != null))
                    {
                    string oldval = (string)modif.OldValue;
                    string newval = (string)modif.NewValue;

                    if ((oldval != "") && (newval != ""))
                        {
                        rtb.SelectionColor = changeColor;
                        rtb.AppendText(RentaZoResourceManager.Instance.GetTrickyString("TermBase.EntryHistory.ImageChanged"));
                        }
                    }

                // Font and colour are reset after the label so the newline, and the next line,
                // start neutral.
                rtb.SelectionFont = infoFont;
                rtb.SelectionColor = infoColor;
                rtb.AppendText("\n");
                }
            }

        /// <summary>
        /// Shared printer for entry-level metas (lang false) and language-level metas (lang true).
        /// When lang is set, the modification's language comes before the meta name, giving
        /// "(language / meta name)" instead of "(meta name)". Only Change actions are printed.
        /// </summary>
        private static void printModifEntryLangMetas(DisabledRichTextBox rtb, List<Common.TBEntryAtomicModificationEx> modifs, bool lang)
            {
            if (modifs == null)
                return;

            rtb.SelectionHangingIndent = 10;
            foreach (Common.TBEntryAtomicModificationEx modif in modifs)
                {
                if (modif.Action == Common.TBModifAction.Change)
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
        /// Prints one group: a bold header with the short date, the short time and, in green, the
        /// modifier, followed by the group's lines. Date and time use the current culture's short
        /// formats.
        /// </summary>
        private static void printItem(DisabledRichTextBox rtb, KeyValuePair<HistoryKey,HistoryItem> item)
            {
            var key = item.Key;
            var value = item.Value;
            
            rtb.SelectionFont = itemHeadFont;
            rtb.SelectionColor = infoColor;

            rtb.SelectionHangingIndent = 0;

            rtb.AppendText(key.ModifTime.ToShortDateString());
            rtb.AppendText(" ");
            rtb.AppendText(key.ModifTime.ToShortTimeString());
            rtb.AppendText(" (");
            // Green stays selected through the closing parenthesis and newline. Each printer below
            // sets its own colour before writing.
            rtb.SelectionColor = Color.Green;
            rtb.AppendText(key.Modifier);
            rtb.AppendText(")\n");
            
            // An entry-level create or delete replaces the group's detail, so the group's image,
            // meta and term changes are not printed when it is present. Otherwise the buckets
            // print in a fixed order: images, entry metas, language metas, terms, term metas.
            if (value.entryChange!=null)
                printModifEntry(rtb, value.entryChange);
            else
                {
                printModifImageChanges(rtb, value.imageChanges);
                printModifEntryLangMetas(rtb, value.entryMetaChanges, false);
                printModifEntryLangMetas(rtb, value.langMetaChanges, true);
                printModifTerms(rtb, value.termChanges);
                printModifTermMetas(rtb, value.termMetaChanges);
                }
            }

        #region private class HistoryItem
        /// <summary>
        /// Per-group buckets, one for each modification target. The lists stay null until their
        /// first modification, and each printer returns early on null.
        /// </summary>
        private class HistoryItem
            {
            public Common.TBEntryAtomicModificationEx entryChange;
            public List<Common.TBEntryAtomicModificationEx> entryMetaChanges;
            public List<Common.TBEntryAtomicModificationEx> imageChanges;
            public List<Common.TBEntryAtomicModificationEx> langMetaChanges;
            public List<Common.TBEntryAtomicModificationEx> termChanges;
            public List<Common.TBEntryAtomicModificationEx> termMetaChanges;

            /// <summary>
            /// Routes a modification to a bucket by its Target. An EntryMeta named "Image" goes to
            /// imageChanges instead of entryMetaChanges. A target that matches none of the five
            /// checks is dropped without notice.
            /// </summary>
            public void AddModif(Common.TBEntryAtomicModificationEx modif)
                {
                if(modif.Target==Common.TBModifTarget.Entry)
                    {
                    // Only one entry-level modification per group is allowed; a second one throws.
                    if (entryChange != null)
                        throw new Exception("Attempting to add second entry-level AtomicModif");

                    entryChange = modif;
                    return;
                    }

                if(modif.Target==Common.TBModifTarget.EntryMeta)
                    {
                    if(modif.Meta=="Image")
                        {
                        if (imageChanges == null) imageChanges = new List<Common.TBEntryAtomicModificationEx>();

                        imageChanges.Add(modif);
                        }
                    else
                        {
                        if (entryMetaChanges == null) entryMetaChanges = new List<Common.TBEntryAtomicModificationEx>();

                        entryMetaChanges.Add(modif);
                        }
                    return;
                    }

                if(modif.Target==Common.TBModifTarget.LanguageMeta)
                    {
                    if (langMetaChanges == null) langMetaChanges = new List<Common.TBEntryAtomicModificationEx>();

                    langMetaChanges.Add(modif);
                    return;
                    }

                if(modif.Target==Common.TBModifTarget.Term)
                    {
                    if (termChanges == null) termChanges = new List<Common.TBEntryAtomicModificationEx>();

                    termChanges.Add(modif);
                    return;
                    }

                if(modif.Target==Common.TBModifTarget.TermMeta)
                    {
                    if (termMetaChanges == null) termMetaChanges = new List<Common.TBEntryAtomicModificationEx>();

                    termMetaChanges.Add(modif);
                    }
                }
            }
        #endregion

        #region private class HistoryKey
        /// <summary>
        /// Group key made of the modifier name and the modification time. It defines an ordering
        /// but not Equals or GetHashCode, which is why separateModifs searches the keys with
        /// CompareTo.
        /// </summary>
        private class HistoryKey : IComparable
            {
            public string Modifier;
            public DateTime ModifTime;

            public HistoryKey(string modifier, DateTime modifTime)
                {
                Modifier = modifier;
                ModifTime = modifTime;
                }

            
            /// <summary>
            /// Orders by time first, then by modifier name, and returns 0 only when time and name
            /// are both equal. For example, equal times with modifiers "a" and "b" give -1. Casting
            /// obj means a non-HistoryKey argument throws InvalidCastException.
            /// </summary>
            public int CompareTo(object obj) // -1, 0, 1
                {
                HistoryKey key = (HistoryKey)obj;
                if (ModifTime<key.ModifTime || (ModifTime==key.ModifTime && Modifier.CompareTo(key.Modifier)<0)) // this<obj
                    return -1;
                
                if(ModifTime==key.ModifTime && Modifier==key.Modifier) // this==obj
                    return 0;

                return 1;
                }
            }
        #endregion


        }
    }

/*
 * Holds the per-spread model of an IDML layout and the special-character rules used while
 * converting its text. SpecialCharList maps characters such as the line separator, paragraph
 * separator and tab to an action (drop, inline tag or structural break), reads and writes that
 * mapping as XML configuration, and yields InvertionSettings for turning tags back into
 * characters. Spread reads one spread file into pages and page items, then offers stage methods
 * that each forward to every page item in list order, plus a position-based sort and its own XML
 * serialization. SpreadXMLOperations, with SpreadServices supplying alt text, rewrites the
 * extracted spread file node by node and replaces custom alt text on page item elements.
 */
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System;
using RentaZo.Common;
using RentaZo.Common.Resources;
using System.Linq;
using RentaZo.DocConverters.XML;

namespace RentaZo.DocConverters.IDML
{
    /// <summary>
    /// Ordered list of character-to-action rules; lookups scan it front to back, so when two rules
    /// share a character only the first one has any effect.
    /// </summary>
    [Serializable]
    public class SpecialCharList
    {
        public const char ParagraphBreak = '\u2029'; // u2029 is a Unicode code for PARAGRAPH SEPARATOR.
        public const char LineBreak = '\u2028'; // u2028 is a Unicode code for LINE SEPARATOR.

        /// <summary>
        /// Owned by this instance: LoadFromList and CloneCharActions copy each entry into a new
        /// CharAction, so callers never hold the same entry objects as this list.
        /// </summary>
        private List<CharAction> chars;

        /// <summary>
        /// Element name that wraps the rules in the configuration XML; Save writes it and Load
        /// searches for it, so both must use the same value.
        /// </summary>
        private const string Tag_CharActions = "CharActions";

        public enum SpclCharActions { ignore, itag, segbreak };

        /// <summary>
        /// Starts from the three default rules; Load clears them before filling in the configured
        /// ones.
        /// </summary>
        public SpecialCharList()
        {
            chars = GetDefaultCharActions();
        }

        public void LoadFromList(List<CharAction> chars)
        {
            this.chars = chars.Select(c => new CharAction(c.Name, c.Action, c.UniVal)).ToList();
        }

        public List<CharAction> CloneCharActions()
        {
            return chars.Select(c => new CharAction(c.Name, c.Action, c.UniVal)).ToList();
        }

        /// <summary>
        /// Returns null when no rule matches, an empty string for ignore, the rule name for itag,
        /// and the name prefixed with "struct-" for segbreak. With the defaults, a tab gives "tab"
        /// and U+2029 gives "struct-br".
        /// </summary>
        public string GetReplacementForChar(char c)
        {
            foreach (CharAction action in chars)
            {
                if (action.UniVal == c)
                {
                    switch (action.Action)
                    {
                        case SpclCharActions.ignore: return "";
                        case SpclCharActions.itag: return action.Name;
                        case SpclCharActions.segbreak: return "struct-" + action.Name;
                    }
                }
            }
            // Null means the character has no rule, which callers can tell apart from the empty
            // string of an ignored character.
            return null;
        }

        /// <summary>
        /// Reverses the mapping for a reader positioned on a tag. A SegBreakSpecialChar element
        /// carries the code point as a decimal "val" attribute. Any other tag is matched by name
        /// against the default rules only, not against a configured list.
        /// </summary>
        public static string GetCharvalueForXmlTag(XmlTextReader xml)
        {
            if (xml.Name == "SegBreakSpecialChar")
            {
                xml.MoveToAttribute("val");
                return "" + (char)int.Parse(xml.Value);
            }

            // Unknown tag names fall through to null.
            List<CharAction> charActions = SpecialCharList.GetDefaultCharActions();

            foreach (CharAction action in charActions)
            {
                if (action.Name == xml.Name)
                {
                    return "" + (char)action.UniVal;
                }
            }

            return null;
        }

        /// <summary>
        /// Maps an action to its localized display text; GetStringAction does the reverse, so both
        /// must read the same three resource keys.
        /// </summary>
        public static string GetActionString(SpclCharActions a)
        {
            switch (a)
            {
                case SpclCharActions.ignore:
                    return RentaZoResourceManager.Instance.GetString("INXConverter.SpecialCharHandler.Ignore");
                case SpclCharActions.itag:
                    return RentaZoResourceManager.Instance.GetString("INXConverter.SpecialCharHandler.ITag");
                case SpclCharActions.segbreak:
                    return RentaZoResourceManager.Instance.GetString("INXConverter.SpecialCharHandler.Segbreak");
                default:
                    // Only reachable for a value outside the three declared enum members.
                    throw new Exception("Unhandled SpclCharAction!");
            }
        }

        /// <summary>
        /// Compares against the current localized strings exactly, so text saved under another UI
        /// language does not match and throws.
        /// </summary>
        public static SpclCharActions GetStringAction(string s)
        {
            string ignore = RentaZoResourceManager.Instance.GetString("INXConverter.SpecialCharHandler.Ignore");
            string itag = RentaZoResourceManager.Instance.GetString("INXConverter.SpecialCharHandler.ITag");
            string segbreak = RentaZoResourceManager.Instance.GetString("INXConverter.SpecialCharHandler.Segbreak");
            if (s == ignore) return SpclCharActions.ignore;
            if (s == itag) return SpclCharActions.itag;
            if (s == segbreak) return SpclCharActions.segbreak;
            throw new Exception("Unknows localiyed string!");
        }

        /// <summary>
        /// Display strings in enum order: ignore, itag, segbreak.
        /// </summary>
        public static List<string> GetPossibleActionStrings()
        {
            List<string> list = new List<string>();

            list.Add(RentaZoResourceManager.Instance.GetString("INXConverter.SpecialCharHandler.Ignore"));
            list.Add(RentaZoResourceManager.Instance.GetString("INXConverter.SpecialCharHandler.ITag"));
            list.Add(RentaZoResourceManager.Instance.GetString("INXConverter.SpecialCharHandler.Segbreak"));

            return list;
        }

        /// <summary>
        /// Code points 8232 and 8233 are the LineBreak and ParagraphBreak constants above, and 9 is
        /// the tab; InvertionSettings looks up these three characters.
        /// </summary>
        public static List<CharAction> GetDefaultCharActions()
        {
            List<CharAction> charActions = new List<CharAction>();
            charActions.Add(new CharAction("nl", SpclCharActions.itag, /* newline */ 8232));
            charActions.Add(new CharAction("br", SpclCharActions.segbreak, /* paragraph break */ 8233));
            charActions.Add(new CharAction("tab", SpclCharActions.itag, /* tab char */ 9));
            return charActions;
        }

        #region XML configuration: reading & writing

        /// <summary>
        /// Writes one CharActions element holding each rule in list order, which is the order Load
        /// restores.
        /// </summary>
        internal void Save(XmlTextWriter config)
        {
            config.WriteStartElement(Tag_CharActions);

            foreach (CharAction action in chars)
            {
                action.Save(config);
            }

            // A full end tag is written even for an empty list, so Load always finds a closing
            // CharActions node to stop on.
            config.WriteFullEndElement();
        }

        /// <summary>
        /// Returns null when the configuration has no CharActions element or when any single rule
        /// fails to load, so a partial list is never returned.
        /// </summary>
        internal static SpecialCharList Load(XmlTextReader config, IdmlConverterConfiguration.IdmlConfigurationVersions detectedversion)
        {
            if (!config.ReadToFollowing(Tag_CharActions))
            {
                return null;
            }

            // Steps past the CharActions start tag onto the first rule.
            config.Read();

            SpecialCharList list = new SpecialCharList();
            // The constructor filled in the defaults; they are removed so the loaded rules replace
            // them rather than add to them.
            list.chars.Clear();

            // The loop stops only when the reader stands on a node named CharActions, which is the
            // closing tag of the wrapper.
            while (config.Name != Tag_CharActions)
            {
                CharAction action = CharAction.Load(config, detectedversion);
                if (action == null) return null;
                list.chars.Add(action);
            }

            // Moves past the closing tag so the caller continues with the next configuration
            // section.
            config.Read();

            return list;
        }
        #endregion

        /// <summary>
        /// Tag names used to turn exported tags back into line breaks, tabs and paragraph breaks,
        /// with the "struct-" prefix removed.
        /// </summary>
        public class InvertionSettings
        {
            public readonly string NewLineTagName;
            public readonly string TabTagName;
            public readonly string ParagraphBreakTagName;

            public InvertionSettings(SpecialCharList list)
            {
                // With the defaults this gives "nl", "tab" and "br". A character set to ignore
                // gives an empty name, and a character with no rule makes GetReplacementForChar
                // return null, so Replace throws.
                this.NewLineTagName = list.GetReplacementForChar(SpecialCharList.LineBreak).Replace("struct-", "");
                this.TabTagName = list.GetReplacementForChar('\u0009').Replace("struct-", "");
                this.ParagraphBreakTagName = list.GetReplacementForChar(SpecialCharList.ParagraphBreak).Replace("struct-", "");
            }
        }
    }

    /// <summary>
    /// One spread or master spread: its identity, transform, pages keyed by Self, and top-level
    /// page items, with each pipeline stage applied to the items in list order.
    /// </summary>
    [Serializable]
    class Spread
    {
        /// <summary>
        /// Resolved on each access to the shared default file system.
        /// </summary>
        System.IO.Abstractions.IFileSystem fileSystem => RentaZo.DocConverterFramework.Sdk.DocConverterFileSystem.Default;
        /// <summary>
        /// Builds a new operations object, backed by SpreadServices, on every access.
        /// </summary>
        SpreadXMLOperations spreadXmlOperations => new SpreadXMLOperations(new SpreadServices());

        #region loading
        /// <summary>
        /// Throws when the file is missing. The first loop finds the first tagname element that has
        /// a Self attribute and reads its identity. The second loop then continues from that point
        /// to the end of the file, collecting pages and page items.
        /// </summary>
        internal static Spread ProcessSpread(System.IO.Abstractions.IFileInfo fiSpread, string tagname, Dictionary<string, string> storiePaths)
        {
            if (!fiSpread.Exists) throw new ApplicationException("Spread is missing.");

            Spread s = new Spread();
            using (XmlTextReader orig = new XmlTextReader(fiSpread.OpenRead()))
            {
                // Stops the reader from resolving external resources referenced by the file.
                orig.XmlResolver = null;
                // If no matching element exists, this loop reaches EOF, the second loop never
                // runs, and the spread is returned without identity, pages or items.
                while (!orig.EOF)
                {
                    orig.Read();
                    if (orig.LocalName == tagname && orig.MoveToAttribute("Self"))
                    {
                        s.Self = orig.Value;
                        s.Path = fiSpread.FullName;
                        if (orig.MoveToAttribute("Name")) s.Name = orig.Value;
                        else s.Name = s.Self;
                        // Without an ItemTransform attribute, the fixed default matrix string is
                        // used so ItemTransform is never null.
                        if (orig.MoveToAttribute("ItemTransform")) s.ItemTransform = new ItemTransform(orig.Value);
                        else s.ItemTransform = new ItemTransform("1 0 0 1 0 0");
                        break;
                    }
                }

                while (!orig.EOF)
                {
                    orig.Read();
                    if (orig.NodeType == XmlNodeType.Element)
                    {
                        if (orig.LocalName == "Page")
                        {
                            Page p = Page.ProcessPage(orig);
                            // Keyed by Self; a second page with the same Self makes Dictionary.Add
                            // throw.
                            s.Pages.Add(p.Self, p);
                        }
                        if (PageItem.ItemElementNames.Contains(orig.LocalName))
                        {
                            PageItem i = PageItem.ProcessPageItem(orig);
                            // Each item is handed the story paths so it can find page items nested
                            // inside the stories it references.
                            i.FindNestedPageItemsInReferencedStories(storiePaths);
                            s.PageItems.Add(i);
                        }
                    }
                }
            }
            return s;
        }
        #endregion


        internal string Self { get; private set; }

        internal string Path { get; private set; }

        internal string Name { get; private set; }

        internal ItemTransform ItemTransform { get; private set; }

        internal bool Visible { get; set; }

        internal Dictionary<string, Page> Pages { get; private set; }

        internal List<PageItem> PageItems { get; private set; }

        /// <summary>
        /// Spreads are only built by ProcessSpread or DeserializeFromStream, and both start visible
        /// with empty collections.
        /// </summary>
        private Spread()
        {
            Pages = new Dictionary<string, Page>();
            PageItems = new List<PageItem>();
            Visible = true;

        }


        public override string ToString()
        {
            return Name;
        }

        private void SetAllPageItemsInvisible()
        {
            foreach (PageItem i in PageItems)
            {
                i.SetInvisibleRecursively();
            }
        }

        private void SetAllPageItemVisibilityAcordingToLayers(Dictionary<string, Layer> Layers, bool importInvisibleObjectsOnImportedPages)
        {
            foreach (PageItem i in PageItems)
            {
                i.SetVisibilityRecursively(Layers, true, importInvisibleObjectsOnImportedPages);
            }
        }

        /// <summary>
        /// A hidden spread hides every item recursively and ignores layers. Otherwise each item's
        /// visibility comes from its layers, starting with a visible parent.
        /// </summary>
        internal void SetPageItemVisibilities(Dictionary<string, Layer> Layers, bool importInvisibleObjectsOnImportedPages)
        {
            if (!this.Visible)
            {
                this.SetAllPageItemsInvisible();
                return;
            }

            this.SetAllPageItemVisibilityAcordingToLayers(Layers, importInvisibleObjectsOnImportedPages);
        }

        internal void LinerizeStories(Dictionary<string, string> storiePaths, ref long linearizedItemId, List<IndexCatalogEntry> indexEntries, List<ImportableInlineCatalogEntry> textVariables, List<ImportableInlineCatalogEntry> xRefFormats, InfoNeededForExport infoNeededForExport, bool importHiddenConditionalText)
        {
            foreach (PageItem i in PageItems)
            {
                i.LinearizeStories(storiePaths, ref linearizedItemId, indexEntries, textVariables, xRefFormats, infoNeededForExport, importHiddenConditionalText);
            }
        }

        internal void InsertInterpretedFormatingIndicators(Dictionary<string, TableStyle> TableStyles, Dictionary<string, CellStyle> CellStyles, Dictionary<string, Style> ParagraphStyles, Dictionary<string, Style> CharacterStyles, bool treatSemiboldAsBold, bool importHiddenConditionalText, RentaZo.Common.IProgressContext progress)
        {
            // One stack is shared by all items, so formatting state carries over from one item to
            // the next in list order.
            FormatingHierarchyStack stack = new FormatingHierarchyStack(TableStyles, CellStyles, ParagraphStyles, CharacterStyles, treatSemiboldAsBold, progress);
            foreach (PageItem i in PageItems)
            {
                i.InsertInterpretedFormatingIndicators(stack, importHiddenConditionalText);
            }
            // Runs once after every item, to check the stack state left by the whole spread.
            stack.AssertSpreadProcess();
        }

        internal void RealizeBreakHandlingOptions(SpecialCharList specialCharList, FormatingMaintenanceSettings fms)
        {
            foreach (PageItem i in this.PageItems)
            {
                i.RealizeBreakHandlingOptions(specialCharList, fms);
            }
        }

        internal void RemoveSoftHyphens()
        {
            foreach (PageItem i in this.PageItems)
            {
                i.RemoveSoftHyphens();
            }
        }

        internal void CatalogiseUFs(ref long catalogizedUFId, Dictionary<string, IdmlElement> UninterpretedFormatings)
        {
            foreach (PageItem i in this.PageItems)
            {
                i.CatalogiseUFs(ref catalogizedUFId, UninterpretedFormatings);
            }
        }

        internal void UniteAndStructuralizeUFs()
        {
            foreach (PageItem i in this.PageItems)
            {
                i.UniteAndStructuralizeUFs();
            }
        }

        /// <summary>
        /// The ref counters are shared across items, so paragraph and alt text ids keep rising
        /// across items and across spreads.
        /// </summary>
        internal void CreateImportableXml(XmlTextWriter dest, bool importAltText, ref long importableParagraphId, ref long importableAltTextID)
        {
            foreach (PageItem i in this.PageItems)
            {
                i.CreateImportableXml(dest, importAltText, ref importableParagraphId, ref importableAltTextID);
            }
        }

        internal void MoveBrTagsOutsideUfRanges()
        {
            foreach (PageItem i in this.PageItems)
            {
                i.MoveBrTagsOutsideUfRanges();
            }
        }

        /// <summary>
        /// Two passes: every item first applies its own transform, and only after all of them does
        /// each item apply the spread's transform.
        /// </summary>
        internal void ApplyItemTransform()
        {
            foreach (PageItem i in this.PageItems)
            {
                i.ApplyItemTransform();
            }

            foreach (PageItem i in this.PageItems)
            {
                i.ApplyItemTransform(this.ItemTransform);
            }
        }

        /// <summary>
        /// note: Can't reliably sort while iterating the original collection. Sort() might throw an exception because this collection might be invalidated during iteration.
        /// </summary>
        internal void SortItemsInApearingOrder()
        {
            // With no items there is nothing to sort or recurse into.
            if (this.PageItems.Count == 0) return;

            // The code sorts twice: first it sorts items by Y. This sorting is stable: multiple items with the same Y value will retain the order of the items before sorting.
            // If there are multiple items with the same Y value, they are sorted by X and the items with the same X value are sorted by their original order in the page item collection. This step could be substituted by a simple stable sort,
            // but the code is kept as it has been tested and is handy when debugging.

            PageItemWithOriginalIndex[] orderedItBeforeSorting = new PageItemWithOriginalIndex[this.PageItems.Count];
            for (int i = 0; i < this.PageItems.Count; ++i)
            {
                orderedItBeforeSorting[i] = new PageItemWithOriginalIndex(this.PageItems[i], i);
            }

            // Example: A(y 10, x 5), B(y 10, x 2), C(y 0, x -1). Sorting by y gives C, A, B; then
            // x within y 10 gives C, B, A.
            sortPageItemsWithDeterministicOrder(orderedItBeforeSorting);

            List<PageItem> negativeYs = new List<PageItem>();
            List<PageItem> nonNegativeYs = new List<PageItem>();

            // Items whose MinimalX is below zero are moved ahead of the rest. Each group keeps its
            // sorted order, so the example above stays C, B, A.
            for (int i = 0; i < orderedItBeforeSorting.Length; ++i)
            {
                if (orderedItBeforeSorting[i].PItem.MinimalX < 0)
                {
                    negativeYs.Add(orderedItBeforeSorting[i].PItem);
                }
                else
                {
                    nonNegativeYs.Add(orderedItBeforeSorting[i].PItem);
                }
            }

            // Written back in place; the two groups together hold exactly Count items, so each
            // index is valid.
            for (int i = 0; i < negativeYs.Count; ++i)
            {
                this.PageItems[i] = negativeYs[i];
                // Each item then orders its own nested items.
                this.PageItems[i].SortItemsInApearingOrder();
            }

            for (int i = 0; i < nonNegativeYs.Count; ++i)
            {
                this.PageItems[negativeYs.Count + i] = nonNegativeYs[i];
                this.PageItems[negativeYs.Count + i].SortItemsInApearingOrder();
            }
        }

        /// <summary>
        /// Array.Sort with a key array reorders the items together with their MinimalY keys, which
        /// leaves ys sorted alongside them for the grouping passes.
        /// </summary>
        private static void sortPageItemsWithDeterministicOrder(PageItemWithOriginalIndex[] itemsToSort)
        {
            double[] ys = itemsToSort.Select((pi) => pi.PItem.MinimalY).ToArray();

            Array.Sort(ys, itemsToSort);

            // note: Restore sorting uniform by x coordinates.

            sortPageItemsByMinimalXWithinYGroups(itemsToSort, ys);

            // note: let's sort the items with the same X and Y by their original order in the collection
            double[] xs = itemsToSort.Select((pi) => pi.PItem.MinimalX).ToArray();

            // xs is rebuilt after the x pass because that pass reordered the items, and the
            // grouping needs keys that match the current order.
            sortPageItemsByOriginalIndexesWithinXYGroups(itemsToSort, xs, ys);
        }

        /// <summary>
        /// Appends one line per item, "original index : Y X", then a blank line. G17 prints enough
        /// digits that two values printed the same are equal doubles.
        /// </summary>
        private void writePageItemsWithOriginalIndexes(string filePath, PageItemWithOriginalIndex[] itemsToWrite)
        {
            using (StreamWriter sw = new StreamWriter(fileSystem.FileStream.New(filePath, FileMode.Append, FileAccess.Write)))
            {
                for (int i = 0; i < itemsToWrite.Length; ++i)
                {
                    sw.WriteLine(itemsToWrite[i].OriginalIndex.ToString() + " : " + itemsToWrite[i].PItem.MinimalY.ToString("G17") + " " + itemsToWrite[i].PItem.MinimalX.ToString("G17"));
                }

                sw.WriteLine();
            }
        }

        /// <summary>
        /// Sorts itemsToSort array by their X coordinates while keeping their Y coordinates the same.
        /// </summary>
        private static void sortPageItemsByMinimalXWithinYGroups(PageItemWithOriginalIndex[] itemsToSort, double[] ys)
        {
            // Keys are taken in the current order, after the y sort, so xs[k] belongs to
            // itemsToSort[k].
            double[] xs = itemsToSort.Select((pi) => pi.PItem.MinimalX).ToArray();
            int i = 0;
            int j = 0;
            while (i < itemsToSort.Length)
            {
                j = i;

                // Finds the run [i, j] of equal y. This relies on ys being sorted so that equal
                // values sit next to each other. The comparison is exact, so 10.0 and 10.000001
                // form separate runs. Example: ys 0, 10, 10, 10 gives runs [0,0] and [1,3].
                while (j + 1 < itemsToSort.Length && ys[j + 1] == ys[i])
                {
                    j = j + 1;
                }

                // Sorts only that run of items, by x, together with its keys.
                Array.Sort(xs, itemsToSort, i, (j - i + 1));
                i = j + 1;
            }
        }

        /// <summary>
        /// Sorts itemsToSort array by their OriginalIndex (order in the page item collection) while keeping their X and Y coordinates the same.
        /// </summary>
        private static void sortPageItemsByOriginalIndexesWithinXYGroups(PageItemWithOriginalIndex[] itemsToSort, double[] xs, double[] ys)
        {
            int i = 0;
            int j = 0;
            // Original indexes are unique, so after this pass the order is fully fixed even when x
            // and y both tie.
            int[] positions = new int[itemsToSort.Length];

            for (int a = 0; a < itemsToSort.Length; ++a)
            {
                positions[a] = itemsToSort[a].OriginalIndex;
            }

            while (i < itemsToSort.Length)
            {
                j = i;

                // A run here needs both y and x equal to the first item of the run.
                while (j + 1 < itemsToSort.Length && ys[j + 1] == ys[i] && xs[j + 1] == xs[i])
                {
                    j = j + 1;
                }

                // Within the run, items return to their order in the original collection.
                Array.Sort(positions, itemsToSort, i, (j - i + 1));
                i = j + 1;
            }
        }

        /// <summary>
        /// Pairs an item with its position before sorting, used only to break ties in x and y.
        /// </summary>
        internal class PageItemWithOriginalIndex
        {
            public PageItem PItem;
            public int OriginalIndex;

            public PageItemWithOriginalIndex(PageItem pItem, int originalIndex)
            {
                this.PItem = pItem;
                this.OriginalIndex = originalIndex;
            }
        }

        internal void ReadExportedXml(XmlTextReader orig, List<IndexCatalogEntry> indexCatalogEntries, List<ImportableInlineCatalogEntry> textVariables, List<ImportableInlineCatalogEntry> xRefFormats, bool importAltText)
        {
            foreach (PageItem i in this.PageItems)
            {
                i.ReadExportedXml(orig, indexCatalogEntries, textVariables, xRefFormats, importAltText);
            }
        }

        internal void ReformatBrTags()
        {
            foreach (PageItem i in this.PageItems)
            {
                i.ReformatBrTags();
            }
        }

        internal void DestructuralizeUFs()
        {
            foreach (PageItem i in this.PageItems)
            {
                i.DestructuralizeUFs();
            }
        }

        internal void DecatalogizeUFs(InfoNeedForDecatalogizeUFs infoNeedForDecatalogizeUFs)
        {
            foreach (PageItem i in this.PageItems)
            {
                i.DecatalogizeUFs(infoNeedForDecatalogizeUFs);
            }
        }

        internal void InvertBreakHandlingOptions(SpecialCharList.InvertionSettings tagInversion)
        {
            foreach (PageItem i in this.PageItems)
            {
                i.InvertBreakHandlingOptions(tagInversion);
            }
        }

        internal void ProcessInterpretedFormatingIndicators()
        {
            foreach (PageItem i in this.PageItems)
            {
                i.ProcessInterpretedFormatingIndicators();
            }
        }

        internal void DelinerizeStories(Dictionary<string, string> storiePaths, InfoNeededForExport infoNeededForExport, bool importHiddenConditionalText)
        {
            foreach (PageItem i in this.PageItems)
            {
                i.DelinerizeStories(storiePaths, infoNeededForExport, importHiddenConditionalText);
            }
        }

        /// <summary>
        /// Written in a fixed order: attributes, transform, page items, pages.
        /// DeserializeFromStream reads them back in the same order.
        /// </summary>
        internal void SerializeToStream(XmlTextWriter dest)
        {
            dest.WriteStartElement("Spread");

            dest.WriteAttributeString("Name", this.Name);
            dest.WriteAttributeString("Path", this.Path);
            dest.WriteAttributeString("Self", this.Self);
            dest.WriteAttributeString("Visible", this.Visible.ToString());
            this.ItemTransform.SerializeToStream(dest);

            dest.WriteStartElement("PageItems");
            foreach (PageItem i in this.PageItems)
            {
                i.SerializeToStream(dest);
            }
            // Full end tags make even an empty collection produce a separate closing tag, which
            // the ReadStartElement and ReadEndElement pair in DeserializeFromStream needs.
            dest.WriteFullEndElement();

            dest.WriteStartElement("Pages");
            foreach (KeyValuePair<string, Page> page in this.Pages)
            {
                // Pages are keyed by their own Self, and serialization refuses a dictionary where
                // that no longer holds.
                if (page.Key != page.Value.Self) throw new ApplicationException();
                page.Value.SerializeToStream(dest);
            }
            dest.WriteFullEndElement();

            dest.WriteFullEndElement();

        }

        /// <summary>
        /// Returns null when the reader is not on a Spread element, which lets a caller read
        /// spreads until one is missing.
        /// </summary>
        internal static Spread DeserializeFromStream(XmlTextReader orig)
        {
            if (orig.Name != "Spread") return null;

            Spread spread = new Spread();

            orig.MoveToAttribute("Name");
            spread.Name = orig.Value;
            orig.MoveToAttribute("Path");
            spread.Path = orig.Value;
            orig.MoveToAttribute("Self");
            spread.Self = orig.Value;
            orig.MoveToAttribute("Visible");
            spread.Visible = bool.Parse(orig.Value);

            // Leaves the attributes and moves to the node after the Spread start tag, where the
            // transform is expected.
            orig.Read();
            spread.ItemTransform = ItemTransform.DeserializeFromStream(orig);

            orig.ReadStartElement("PageItems");
            spread.PageItems = new List<PageItem>();
            // PageItem.DeserializeFromStream returning null marks the end of the list before the
            // PageItems closing tag.
            while (true)
            {
                PageItem i = PageItem.DeserializeFromStream(orig);
                if (i == null) break;
                spread.PageItems.Add(i);
            }
            orig.ReadEndElement();

            orig.ReadStartElement("Pages");
            spread.Pages = new Dictionary<string, Page>();
            while (true)
            {
                Page i = Page.DeserializeFromStream(orig);
                if (i == null) break;
                spread.Pages.Add(i.Self, i);
            }
            orig.ReadEndElement();

            // Consumes the Spread closing tag so the reader is positioned for the next spread.
            orig.ReadEndElement();

            return spread;
        }

        internal void DelinerizeSpread(string extractedDirectory, bool isMasterSpread)
        {
            if (this.PageItems.Select(pi => pi.ObjectExportOption?.Childs.Count != 0).Any() == false) return;
            
            // Rewrites this spread's extracted file using its own Path and top-level page items.
            this.spreadXmlOperations.DelinerizeSpread(extractedDirectory, isMasterSpread, Path, PageItems);
        }
    }

    /// <summary>
    /// Looks up alt text in the in-memory page items for SpreadXMLOperations.
    /// </summary>
    internal class SpreadServices : ISpreadServices
    {
        public string GetAltTextForIdmlElement(List<PageItem> pageItems, string selfId)
        {
            var pageItem = pageItems.Where(pi => pi.Self == selfId).FirstOrDefault();
            // Takes the first top-level item with a matching Self, without searching nested items.
            // The result is null when there is no such item, it has no export option or children,
            // or its first child is not an IdmlText.
            return (pageItem?.ObjectExportOption?.Childs?.FirstOrDefault() as IdmlText)?.Value;
        }
    }

    /// <summary>
    /// Copies an extracted spread XML file through a reader and writer, changing only the custom
    /// alt text of page item elements.
    /// </summary>
    internal class SpreadXMLOperations
    {
        private ISpreadServices spreadServices;
        private readonly System.IO.Abstractions.IFileSystem fileSystem;

        public SpreadXMLOperations(ISpreadServices services)
        {
            this.spreadServices = services;
            this.fileSystem = RentaZo.DocConverterFramework.Sdk.DocConverterFileSystem.Default;
        }

        /// <summary>
        /// Example: filePath ending in Spread_a.xml, with isMasterSpread false, is rewritten as
        /// extractedDirectory/Spreads/Spread_a.xml through a temporary mmqSpread_a.xml in the same
        /// folder.
        /// </summary>
        public void DelinerizeSpread(string extractedDirectory, bool isMasterSpread, string filePath, List<PageItem> pageItems)
        {
            string extractedSubdirectory = fileSystem.Path.Combine(extractedDirectory, isMasterSpread ? "MasterSpreads" : "Spreads");
            string fileName = fileSystem.Path.GetFileName(filePath);
            string tmpFilePath = fileSystem.Path.Combine(extractedSubdirectory, $"mmq{fileName}");
            string pathToFile = fileSystem.Path.Combine(extractedSubdirectory, fileName);

            using (var origFile = this.fileSystem.File.OpenRead(pathToFile))
            using (XmlTextReader orig = new XmlTextReader(origFile))
            using (var outFile = this.fileSystem.File.Create(tmpFilePath))
            using (XmlTextWriter dest = new XmlTextWriter(outFile, System.Text.Encoding.UTF8))
            {
                orig.XmlResolver = null;
                this.CreateOutput(orig, dest, pageItems);
            }

            // Both files are closed when the using block ends, and only then is the original
            // deleted and replaced by the temporary output.
            fileSystem.File.Delete(pathToFile);
            fileSystem.File.Move(tmpFilePath, pathToFile);
        }

        /// <summary>
        /// Copies nodes one by one until EOF, so the output keeps the element structure of the
        /// input.
        /// </summary>
        public void CreateOutput(XmlTextReader orig, XmlTextWriter dest, List<PageItem> pageItems)
        {
            while (!orig.EOF)
            {
                orig.Read();
                switch (orig.NodeType)
                {
                    case XmlNodeType.Text:
                    case XmlNodeType.Whitespace:
                    case XmlNodeType.SignificantWhitespace:
                        dest.WriteString(orig.Value);
                        break;
                    // Processing instructions and the XML declaration are both passed on by name
                    // and value.
                    case XmlNodeType.ProcessingInstruction:
                    case XmlNodeType.XmlDeclaration:
                        dest.WriteProcessingInstruction(orig.Name, orig.Value);
                        break;
                    case XmlNodeType.Element:
                        // Page item elements are read as a whole IdmlElement and written back
                        // through that object, not copied node by node.
                        if (PageItem.ItemElementNames.Contains(orig.LocalName))
                        {
                            IdmlElement element = IdmlElement.ReadElement(orig, false);

                            // Only elements whose export option has AltTextSourceType SourceCustom
                            // get their CustomAltText replaced, using the text found for the
                            // element's Self.
                            if (element.ObjectExportOption?.GetAttribute("AltTextSourceType") == "SourceCustom")
                            {
                                element.ObjectExportOption.ChangeAttributeValue("CustomAltText", this.spreadServices.GetAltTextForIdmlElement(pageItems, element.GetAttribute("Self")));
                            }

                            element.WriteToXml(dest);
                        }
                        else
                        {
                            // orig.Name keeps any namespace prefix, so the copied tag and
                            // attributes are named the same as in the input.
                            dest.WriteStartElement(orig.Name);

                            while (orig.MoveToNextAttribute())
                            {
                                dest.WriteAttributeString(orig.Name, orig.Value);
                            }
                            // Returns the reader from the last attribute to the element itself,
                            // because IsEmptyElement is only correct while it is positioned there.
                            orig.MoveToElement();
                            
                            // An empty element produces no EndElement node, so it has to be closed
                            // here.
                            if (orig.IsEmptyElement)
                            {
                                dest.WriteEndElement();
                            }
                        }
                        break;
                    case XmlNodeType.EndElement:
                        dest.WriteFullEndElement();
                        break;
                    case XmlNodeType.CDATA:
                        dest.WriteCData(orig.Value);
                        break;
                    // Any other node type, such as a comment or DOCTYPE, stops the copy with an
                    // exception.
                    default:
                        throw new ApplicationException();
                    // None is what Read reports once the end of the input has been reached, so it
                    // writes nothing.
                    case XmlNodeType.None:
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Holds only the story id given at construction.
    /// </summary>
    [Serializable]
    class Story
    {
        string self;

        public Story(string self)
        {
            this.self = self;
        }
    }

}

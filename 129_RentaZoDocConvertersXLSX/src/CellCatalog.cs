/*
 * Keeps, for one worksheet, every piece of translatable text found in a spreadsheet package:
 * cells, cell comments, header and footer texts, chart series and totals texts, drawing paragraphs
 * with their math texts, captions, alt texts and hyperlinks. Each piece goes into a dictionary
 * keyed by a cell reference or a generated guid. On import the Add methods record the text and put
 * a placeholder element in its place that carries the key under the Id attribute.
 * GetTransUnitsForCells then builds TransUnit objects from the recorded pieces, with visibility
 * and context attributes. On export the same Add methods receive translated elements keyed by the
 * guid attributes written during import, and the GetExportable methods look up those keys when a
 * placeholder is met. Merge regions, hidden column ranges and the active row must be registered
 * before cells are added or units are built, because cells capture the active row and positions
 * are resolved against those lists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.OpenXML.Common;
using RentaZo.DocConverters.PPTX;
using RentaZo.DocConverters.XLSX.TUInformationTypes;
using RentaZo.Languages;

namespace RentaZo.DocConverters.XLSX
{
    /// <summary>
    /// One instance per worksheet holds all catalogs for that sheet, so keys only need to be unique
    /// within the sheet (hyperlink keys also carry the sheet name).
    /// </summary>
    internal class CellCatalog
    {
        /// <summary>
        /// Tag names of the placeholder elements that the import paths write in place of extracted
        /// text; each placeholder carries the key of its stored piece in an attribute named by Id.
        /// </summary>
        internal const string FormulaIndicator = "mmq-formula";
        internal const string CommentIndicator = "mmq-comment";
        internal const string HeaderFooterIndicator = "mmq-headerfooter";
        internal const string SeriesTextIndicator = "mmq-seriestext";
        internal const string PresentationIndicator = "mmq-presentationpart";
        internal const string CaptionIndicator = "mmq-caption";
        internal const string MathTextIndicator = "mmq-mtext";
        internal const string TotalsTextIndicator = "mmq-totalstext";
        internal const string HyperlinkIndicator = "mmq-hyperlink";
        internal const string Id = "guid";
        /// <summary>
        /// Prefix for the ids of cells that have no "r" attribute; the running counter is appended,
        /// so the first such cell becomes "mmq-unknown0", the next "mmq-unknown1".
        /// </summary>
        internal const string MmqUnknown = "mmq-unknown";

        /// <summary>
        /// Tag names of the TransUnit elements built by the GetTransUnitsFor methods; several kinds
        /// (comments and both hyperlink variants) share the comment tag and are told apart by their
        /// attributes.
        /// </summary>
        internal const string TnCell = "cell";
        internal const string TnComment = "comment";
        internal const string TnHeaderFooter = "headerfooter";
        internal const string TnSerText = "sertext";
        internal const string TnPresentationPart = "presentationpart";
        internal const string TnMathText = "mtext";
        internal const string TnCmt = "cmt";
        internal const string TnCaption = "caption";
        internal const string TnTotalsText = "totalstext";
        internal const string TnAltTextTitleAttr = "alttexttitleattr";
        internal const string TnAltTextDescrAttr = "alttextdescrattr";

        /// <summary>
        /// Attribute names written on those elements; the Guid ones are read back by the export
        /// paths of the Add methods to key the translated pieces.
        /// </summary>
        internal const string AnContext = "context";
        internal const string AnComment = "comment";
        internal const string AnStructContext = "structcontext";
        internal const string AnColVisible = "colVisible";
        internal const string AnRowVisible = "rowVisible";
        internal const string AnWorksheetVisible = "worksheetVisible";
        internal const string AnFormulaGuid = "formulaGuid";
        internal const string AnRangeVisible = "rangeVisible";
        internal const string AnSharedStringId = "ssid";
        internal const string AnCaption = "caption";
        internal const string AnCaptionType = "captionType";
        internal const string AnTableName = "tableName";
        internal const string AnCommentGuid = "commentGuid";
        internal const string AnHeaderFooterGuid = "headerFooterGuid";
        internal const string AnSerTextGuid = "serTextGuid";
        internal const string AnPresPartGuid = "presPartGuid";
        internal const string AnMathTextGuid = "mtextGuid";
        internal const string AnCaptionGuid = "captionGuid";
        internal const string AnTotaltsTextGuid = "totalsTextGuid";
        internal const string AnHyperlink = "hyperlink";
        internal const string AnHyperlinkRefdCellId = "hyperlinkRefCellId";
        internal const string AnHyperlinkRelId = "hyperlinkRelId";

        #region [Cell level] Catalog members and accessors        
        /// <summary>
        /// Record for one cell: import stores it under its cell reference, export stores it under
        /// its formula guid string, so the same fields mean different things depending on which
        /// path filled them.
        /// </summary>
        private class CellInformation
        {
            internal string DisplayText { get; set; }
            internal string Formula { get; set; }
            internal Guid FormulaGUID { get; set; }
            internal long SharedStringIdx { get; set; }
            internal RowVisibility ContainingRow { get; set; }
            internal string CellId { get; set; }
            internal string TableName { get; set; }
            internal string StyleId { get; set; }
        
            /// <summary>
            /// Collects the leading letters of CellId and stops at the first non-letter, so "AB12"
            /// gives "AB"; for an unknown id such as "mmq-unknown3" it stops at the dash and gives
            /// "mmq".
            /// </summary>
            internal string Column()
            {
                var ret = "";

                var toProcess = CellId;
                for (int i = 0; i < toProcess.Length; i++)
                {
                    var c = toProcess[i];
                    if (!Char.IsLetter(c)) break;
                    ret += c;
                }

                return ret;
            }

            internal long Row()
            {
                // Strips the unknown prefix and then the column letters before parsing, so "AB12"
                // gives 12 and "mmq-unknown3" gives 3; a CellId that leaves anything other than
                // digits throws FormatException.
                return long.Parse(CellId.Replace(MmqUnknown, "").Replace(Column(), ""));
            }

            public override string ToString()
            {
                return CellId;
            }

            /// <summary>
            /// Returns the top row of the first merge range on this worksheet that contains the
            /// cell, for every linearization direction, so all members of a merged block share one
            /// row; a cell outside every range keeps its own row.
            /// </summary>
            private long Row(List<Range> cellMergeRanges, string worksheet, XLSXConverterConfiguration.LinearizationDirection linDir)
            {
                foreach (var mergeRange in cellMergeRanges)
                {
                    if (mergeRange.Contains(worksheet, Row(), Column()))
                    {
                        switch (linDir)
                        {
                            case XLSXConverterConfiguration.LinearizationDirection.LeftRightTopDown:
                            case XLSXConverterConfiguration.LinearizationDirection.RightLeftTopDown:
                                return long.Parse(mergeRange.TopRow);
                            case XLSXConverterConfiguration.LinearizationDirection.TopDownLeftRight:
                            case XLSXConverterConfiguration.LinearizationDirection.TopDownRightLeft:
                                return long.Parse(mergeRange.TopRow);
                            default:
                                throw new ArgumentOutOfRangeException("linDir");
                        }
                    }
                }
                return this.Row();
            }

            /// <summary>
            /// Picks the anchor column of the first containing merge range: the left column for the
            /// left-to-right directions and the right column for the right-to-left ones. For a
            /// merge B2:D3 and cell C3, LeftRightTopDown gives "B" and RightLeftTopDown gives "D";
            /// outside every range the cell's own column is returned.
            /// </summary>
            private string Column(List<Range> cellMergeRanges, string worksheet, XLSXConverterConfiguration.LinearizationDirection linDir)
            {
                foreach (var mergeRange in cellMergeRanges)
                {
                    if (mergeRange.Contains(worksheet, Row(), Column()))
                    {
                        switch (linDir)
                        {
                            case XLSXConverterConfiguration.LinearizationDirection.LeftRightTopDown:
                                return mergeRange.LeftColumn;
                            case XLSXConverterConfiguration.LinearizationDirection.TopDownLeftRight:
                                return mergeRange.LeftColumn;
                            case XLSXConverterConfiguration.LinearizationDirection.RightLeftTopDown:
                            case XLSXConverterConfiguration.LinearizationDirection.TopDownRightLeft:
                                return mergeRange.RightColumn;
                            default:
                                throw new ArgumentOutOfRangeException("linDir");
                        }
                    }
                }
                return this.Column();
            }

            /// <summary>
            /// Fills MergedColumn and MergedRow, which IsBigger compares when sorting, turning the
            /// anchor column letters into a number through Base26Extension.Parse.
            /// </summary>
            internal void ComputeMergedPosition(List<Range> list, string worksheet, XLSXConverterConfiguration.LinearizationDirection linearizationDirection)
            {
                // Unknown ids have no real position; IsBigger orders them by their counter
                // instead, so their merged values are never read.
                if (CellId.Contains(MmqUnknown)) return;
                MergedColumn = Base26Extension.Parse(
                    this.Column(list, worksheet, linearizationDirection));
                MergedRow = this.Row(list, worksheet, linearizationDirection);
            }

            /// <summary>
            /// Only ComputeMergedPosition sets these, so they stay zero until GetTransUnitsForCells
            /// has run it for the cell.
            /// </summary>
            internal long MergedColumn { get; private set; }
            internal long MergedRow { get; private set; }
        }

        /// <summary>
        /// Snapshot of one row element's attributes; a single instance is shared by reference among
        /// all cells added while that row is active.
        /// </summary>
        private class RowVisibility
        {
            internal bool Visible { get; set; }
            internal string RowId { get; set; }
            internal bool Collapsed { get; set; }
        }

        /// <summary>
        /// Keyed by cell reference on import (for example "B7" or an unknown id) and by formula
        /// guid on export; Dictionary.Add throws on a duplicate key, so a cell reference seen twice
        /// on one sheet stops the import.
        /// </summary>
        private readonly Dictionary<string, CellInformation> cellInformations = new Dictionary<string, CellInformation>();
        /// <summary>
        /// On import keyed by the comment's cell reference; GetTransUnitsForCell removes every
        /// entry it attaches to a cell, so only comments without a matching cell remain for the
        /// standalone comment units.
        /// </summary>
        private readonly Dictionary<string, CommentInformation> commentInformations = new Dictionary<string, CommentInformation>();
        private readonly Dictionary<string, SeriesTextInformation> seriesTextInformations = new Dictionary<string, SeriesTextInformation>();
        private readonly Dictionary<string, PresentationPartInformation> presentationInformations = new Dictionary<string, PresentationPartInformation>();
        private readonly Dictionary<string, CaptionInformation> captionInformations = new Dictionary<string, CaptionInformation>();
        private Dictionary<string, AltTextInformation> altTextInformations = new Dictionary<string, AltTextInformation>();

        private readonly Dictionary<string, MathTextInformation> mathTextInformations =
            new Dictionary<string, MathTextInformation>();

        private readonly Dictionary<string, HeaderFooterInformation> headerFooterInformations = new Dictionary<string, HeaderFooterInformation>();
        /// <summary>
        /// Keyed by the relation id prefixed with the sheet or document name; GetTransUnitsForCell
        /// removes the cell hyperlinks it consumes.
        /// </summary>
        internal readonly Dictionary<string, HyperlinkInformation> HyperlinkInformations = new Dictionary<string, HyperlinkInformation>();
        private readonly Dictionary<string, TotalsTextInformation> totalsTextInformations = new Dictionary<string, TotalsTextInformation>();
        /// <summary>
        /// Every range is built with this sheet's name in front, so Range.Contains can match it
        /// against the worksheet passed by the cell methods.
        /// </summary>
        private readonly List<Range> cellMergeRanges = new List<Range>();
        private readonly List<string> tablePartRelations = new List<string>();
        /// <summary>
        /// Each entry is an inclusive pair {min, max} of column numbers, compared against the
        /// parsed column of a cell or comment.
        /// </summary>
        private readonly List<int[]> hiddenColumnRanges = new List<int[]>();
        private readonly string sheetPath;
        private readonly string sheetName;
        private readonly bool sheetVisible;

        /// <summary>
        /// Set by HandleNewRow and copied into every cell by AddCell, so HandleNewRow must be
        /// called before the cells of each row are added.
        /// </summary>
        private RowVisibility currentlyActiveRow;
        /// <summary>
        /// Incremented once per cell without a reference, giving each such cell a distinct suffix
        /// and making UnknownCellsFound true.
        /// </summary>
        private long unknownCellCounter;

        internal string SheetName { get { return sheetName; } }
        internal bool UnknownCellsFound { get { return unknownCellCounter > 0; } }

        internal CellCatalog(string sheetPath, string sheetName, bool sheetVisible)
        {
            this.sheetPath = sheetPath;
            this.sheetName = sheetName;
            this.sheetVisible = sheetVisible;
        }

        internal void AddMergeRegion(string mergeRegion)
        {
            // A region "B2:D3" on sheet "Sheet1" is stored as the range "Sheet1!B2:D3".
            cellMergeRanges.Add(new Range(sheetName + "!" + mergeRegion));
        }

        internal void AddTablePartReference(string refId)
        {
            tablePartRelations.Add(refId);
        }

        /// <summary>
        /// A new object is made for each row instead of updating the old one, because the cells
        /// already added keep a reference to their own row's snapshot.
        /// </summary>
        internal void HandleNewRow(string rowref, bool visible, bool collapsed)
        {
            var rv = new RowVisibility { RowId = rowref, Visible = visible, Collapsed = collapsed };
            currentlyActiveRow = rv;
        }

        /// <summary>
        /// On import returns a modified clone of the cell with its formula text replaced by a
        /// placeholder; on export stores the translated formula under its guid and returns null.
        /// </summary>
        internal TransUnitElement AddCell(TransUnitElement cell, bool isImport)
        {
            if (isImport)
            {
                // Attributes are read from the original cell while the clone is the one changed
                // and returned, so the caller's element is left as it was.
                var bt = cell.Clone() as TransUnitElement;
                var cellInfo = new CellInformation();
                if (cell.HasAttribute("r", false))
                {
                    cellInfo.CellId = cell.GetAttributeValue("r");
                }
                else
                {
                    // Post-increment gives the first unknown cell the suffix 0 and leaves the
                    // counter at the number of unknown cells seen.
                    cellInfo.CellId = MmqUnknown + (unknownCellCounter++).ToString();
                }

                cellInfo.ContainingRow = currentlyActiveRow;

                // Formula ends up null when there is no f child, the text when f holds exactly one
                // text node, and an empty string when f holds anything else; a guid is made for
                // every f child.
                var ft = bt.GetChildReference("f");
                cellInfo.Formula = null;
                if (ft != null)
                {
                    cellInfo.FormulaGUID = Guid.NewGuid();
                    if (ft.Childs.Count == 1 && ft.Childs[0] is TransUnitText)
                    {
                        cellInfo.Formula = (ft.Childs[0] as TransUnitText).Value;

                    }
                    else
                    {
                        cellInfo.Formula = string.Empty;
                    }
                }

                // Only a non-empty formula is moved out; since that implies a single text child,
                // replacing Childs[0] swaps exactly that text for the FormulaIndicator placeholder
                // carrying the formula guid.
                if (!string.IsNullOrEmpty(cellInfo.Formula))
                {
                    var exportFormulaTag = new TransUnitElement(FormulaIndicator, null, true);
                    exportFormulaTag.AddAttribute(new TransUnitAttribute(Id, null, cellInfo.FormulaGUID.ToString()));
                    ft.Childs[0] = exportFormulaTag;
                }


                if (cell.HasAttribute("s", false))
                {
                    cellInfo.StyleId = cell.GetAttributeValue("s");
                }
                else
                {
                    // Cells without an "s" attribute are recorded with style "0", so
                    // GetCellStyleIDs still reports them when they hold a shared string.
                    cellInfo.StyleId = "0";
                }

                // -1 marks a cell that does not point into the shared string table; the checks
                // below and in other methods test for negative or non-negative values.
                cellInfo.SharedStringIdx = -1;

                // A type of "s" means the v element holds an index into the shared string table;
                // the parse assumes v exists with a text child.
                if (cell.HasAttribute("t", false) && cell.GetAttributeValue("t") == "s")
                {
                    var vt = bt.GetChildReference("v");
                    cellInfo.SharedStringIdx = long.Parse((vt.Childs[0] as TransUnitText).Value);
                }
                else
                {
                    // For any other cell type the literal value is kept as DisplayText, which
                    // GetRelativeCellContent returns when neighbouring cells are used as context.
                    var vt = cell.GetChildReference("v");
                    if (vt != null && vt.Childs.Count == 1 && vt.Childs[0] is TransUnitText)
                    {
                        cellInfo.DisplayText = (vt.Childs[0] as TransUnitText).Value;
                    }
                }




                this.cellInformations.Add(cellInfo.CellId, cellInfo);

                return bt;
            }
            // Export path: the translated cell element carries the formula guid written on import,
            // and its merged text becomes the translated formula, stored under that guid string so
            // GetExportableFormula can find it.
            var cellInformation = new CellInformation
                                  {
                                      FormulaGUID = new Guid(cell.GetAttributeValue(AnFormulaGuid)),
                                      Formula = cell.GetMergedSimpleText(),
                                      
                                  };

            cellInformations.Add(cellInformation.FormulaGUID.ToString(), cellInformation);
            return null;
        }

        /// <summary>
        /// Builds the units for the whole sheet in a fixed order: header and footer texts, series
        /// texts, totals texts, each presentation part followed by its math texts, presentation
        /// hyperlinks, alt texts, captions, cells in linearization order, and finally the comments
        /// no cell claimed. It removes math texts, claimed comments and cell hyperlinks from the
        /// catalogs while doing so, so a second call yields a different result.
        /// </summary>
        internal TransUnit[] GetTransUnitsForCells(XLSXConverterConfiguration config, SharedStringCatalog ssc, StructureCatalog rprCatalog, StructureCatalog oMathCatalog, RelationshipContainer rels, bool processBreakingWs, bool importNewlineInline)
        {
            var tus = new List<TransUnit>();

            foreach (var info in cellInformations.Values)
            {
                // Merged positions must be computed before CreateOrderedCellInfoList, because the
                // ordering compares MergedRow and MergedColumn.
                info.ComputeMergedPosition(cellMergeRanges, sheetName, config.LinDirection);
            }

            foreach (var key in headerFooterInformations.Values)
            {
                tus.Add(GetTransUnitsForHeaderFooter(key, sheetVisible));
            }

            foreach (var key in seriesTextInformations.Values)
            {
                tus.Add(GetTransunitsForSeriesTexts(key, sheetVisible));
            }

            foreach (var key in totalsTextInformations.Values)
            {
                tus.Add(GetTransunitsForTotalsTexts(key, sheetVisible));
            }

            foreach (var key in presentationInformations.Values)
            {
                tus.Add(GetTransunitsForPresentationPart(key, sheetVisible));
                // Matching math texts are collected first and removed after the loop, because
                // removing from a dictionary while enumerating its Values throws
                // InvalidOperationException; a math text whose part guid matches no part is never
                // emitted.
                var toBeRemoved = new Dictionary<string, MathTextInformation>();
                foreach (var mathTextInformation in mathTextInformations.Values)
                {
                    if (key.Guid == mathTextInformation.PresentationPartGuid)
                    {
                        tus.Add(GetTransunitsForMathTexts(mathTextInformation, sheetVisible));
                        toBeRemoved.Add(mathTextInformation.Guid, mathTextInformation);
                    }
                }
                foreach (var mathTextInformation in toBeRemoved.Values)
                {
                    mathTextInformations.Remove(mathTextInformation.Guid);
                }

            }
            
            // Only hyperlinks flagged as belonging to a presentation part become units here; cell
            // hyperlinks are attached to their cell in GetTransUnitsForCell.
            foreach (var key in HyperlinkInformations.Values)
            {
                if (key.BelongsOnPresentationpart)
                {
                    tus.Add(GetTransUnitsForHyperlink(key, sheetVisible, rels));
                }
            }

            foreach (var key in altTextInformations.Values)
            {
                tus.Add(GetTransunitsForAltTexts(key, sheetVisible));
            }

            foreach (var key in captionInformations.Values)
            {
                tus.Add(GetTransunitsForCaptions(key, sheetVisible));
            }

            var orderedCellInfos = CreateOrderedCellInfoList(config.LinDirection);
            foreach (var info in orderedCellInfos)
            {
                tus.AddRange(GetTransUnitsForCell(info, config, ssc, rels, sheetName, sheetVisible, rprCatalog, processBreakingWs, importNewlineInline));
            }

            // Runs after the cell loop on purpose: each comment found at a cell has been removed
            // by then, so only comments whose cell reference is not in the cell catalog remain.
            foreach (var key in commentInformations.Values)
            {
                tus.AddRange(GetTransUnitsForComment(key, config, ssc, sheetName, sheetVisible, rprCatalog, processBreakingWs, importNewlineInline));
            }

            return tus.ToArray();
        }

        /// <summary>
        /// The part guid serves as both the part key and the structural context; the element's
        /// children are the converted paragraph content stored by ProcessParagraph.
        /// </summary>
        private TransUnit GetTransunitsForPresentationPart(PresentationPartInformation pi, bool sheetVisible)
        {
            var tue = new TransUnitElement(TnPresentationPart, null);
            tue.AddAttribute(new TransUnitAttribute(AnPresPartGuid, null, pi.Guid));
            tue.AddAttribute(new TransUnitAttribute(AnWorksheetVisible, null, sheetVisible ? "true" : "false"));
            tue.AddAttribute(new TransUnitAttribute(AnStructContext, null, pi.Guid));

            tue.Childs.AddRange(presentationInformations[pi.Guid].ConvertedElements);

            var ret = new TransUnit();
            ret.Objects.Add(tue);

            return ret;
        }

        private TransUnit GetTransunitsForSeriesTexts(SeriesTextInformation sti, bool sheetVisible)
        {
            var tue = new TransUnitElement(TnSerText, null);

            tue.AddAttribute(new TransUnitAttribute(AnSerTextGuid, null, sti.Guid));
            tue.AddAttribute(new TransUnitAttribute(AnWorksheetVisible, null, sheetVisible ? "true" : "false"));
            tue.AddAttribute(new TransUnitAttribute(AnStructContext, null, sti.Guid));

            tue.Childs.AddRange(sti.GetImportableContent());

            var ret = new TransUnit();
            ret.Objects.Add(tue);

            return ret;
        }

        /// <summary>
        /// Unlike the other text kinds no structural context attribute is written here, only the
        /// guid and sheet visibility.
        /// </summary>
        private TransUnit GetTransunitsForTotalsTexts(TotalsTextInformation tti, bool sheetVisible)
        {
            var tue = new TransUnitElement(TnTotalsText, null);

            tue.AddAttribute(new TransUnitAttribute(AnTotaltsTextGuid, null, tti.Guid));
            tue.AddAttribute(new TransUnitAttribute(AnWorksheetVisible, null, sheetVisible ? "true" : "false"));

            tue.Childs.AddRange(tti.GetImportableContent());

            var ret = new TransUnit();
            ret.Objects.Add(tue);

            return ret;
        }

        private TransUnit GetTransunitsForMathTexts(MathTextInformation mi, bool sheetVisible)
        {
            var tue = CreateMathTextElement(mi, true, sheetVisible);

            var ret = new TransUnit();
            ret.Objects.Add(tue);

            return ret;
        }

        /// <summary>
        /// Builds either the unit element (mtext tag, mtextGuid and presPartGuid attributes) or the
        /// inline placeholder (mmq-mtext tag, guid attribute) that CollectMathTexts puts into the
        /// paragraph; the placeholder form takes the default sheet visibility of true.
        /// </summary>
        private static TransUnitElement CreateMathTextElement(MathTextInformation mi, bool isTransUnit, bool sheetVisible = true)
        {
            var tue = new TransUnitElement(isTransUnit ? TnMathText : MathTextIndicator, null);

            tue.AddAttribute(new TransUnitAttribute(isTransUnit ? AnMathTextGuid : Id, null, mi.Guid));
            tue.AddAttribute(new TransUnitAttribute(AnWorksheetVisible, null, sheetVisible ? "true" : "false"));
            if (isTransUnit)
            {
                tue.AddAttribute(new TransUnitAttribute(AnPresPartGuid, null, mi.PresentationPartGuid));
            }

            tue.Childs.AddRange(mi.GetImportableContent());
            return tue;
        }

        /// <summary>
        /// The caption type is written as text through TypeToCaption, so the export path of
        /// AddCaption can map it back with CaptionToType.
        /// </summary>
        private TransUnit GetTransunitsForCaptions(CaptionInformation si, bool sheetVisible)
        {
            var tue = new TransUnitElement(TnCaption, null);

            tue.AddAttribute(new TransUnitAttribute(AnCaptionGuid, null, si.Guid));
            tue.AddAttribute(new TransUnitAttribute(AnCaptionType, null, CaptionInformation.TypeToCaption(si.CapType)));
            tue.AddAttribute(new TransUnitAttribute(AnWorksheetVisible, null, sheetVisible ? "true" : "false"));
            

            tue.Childs.AddRange(si.GetImportableContent());

            var ret = new TransUnit();
            ret.Objects.Add(tue);

            return ret;
        }

        /// <summary>
        /// The tag distinguishes title from description, and the guid attribute name comes from
        /// GuidAttrName, which is the attribute the export path of AddAltText checks.
        /// </summary>
        private TransUnit GetTransunitsForAltTexts(AltTextInformation altText, bool sheetVisible)
        {
            var capType = altText.AltTextAttributeIs == AltTextAttribute.Title ? TnAltTextTitleAttr : TnAltTextDescrAttr;
            var tue = new TransUnitElement(capType, null);

            tue.AddAttribute(new TransUnitAttribute(altText.GuidAttrName, null, altText.Guid));
            tue.AddAttribute(new TransUnitAttribute(AnWorksheetVisible, null, sheetVisible ? "true" : "false"));

            tue.Childs.AddRange(altText.GetImportableContent());

            var ret = new TransUnit();
            ret.Objects.Add(tue);

            return ret;
        }

        /// <summary>
        /// Builds one comment unit for a comment that no cell claimed. The reference is wrapped in
        /// a one-cell range "dummy!B3:B3" only to get its column and row parsed; row visibility is
        /// always written as true, and column visibility comes from the inclusive hidden column
        /// ranges.
        /// </summary>
        private IEnumerable<TransUnit> GetTransUnitsForComment(CommentInformation ci, XLSXConverterConfiguration config, SharedStringCatalog ssc, string workSheet, bool workSheetVisible, StructureCatalog rprCatalog, bool processBreakingWs, bool importNewlineInline)
        {
            var tue = new TransUnitElement(TnComment, null);
            var range = new Range("dummy!" + ci.CellRef + ":" + ci.CellRef);
            var colVisible = true;
            foreach (var hiddenRange in hiddenColumnRanges)
            {
                if (hiddenRange[0] <= Base26Extension.Parse(range.LeftColumn) && hiddenRange[1] >= Base26Extension.Parse(range.LeftColumn))
                {
                    colVisible = false;
                    break;
                }
            }

            tue.AddAttribute(new TransUnitAttribute(AnColVisible, null, colVisible ? "true" : "false"));
            tue.AddAttribute(new TransUnitAttribute(AnRowVisible, null, "true"));
            tue.AddAttribute(new TransUnitAttribute(AnWorksheetVisible, null, workSheetVisible ? "true" : "false"));
            tue.AddAttribute(new TransUnitAttribute(AnCommentGuid, null, ci.Guid));


            var rangeVisible = true;
            // With no defined ranges every comment is visible. Otherwise the start value is true
            // for ExcludeSpecifiedRanges and false for any other manner, and the first range
            // containing the cell flips it: an excluded cell inside a range becomes false, and
            // under any other manner a cell inside a range becomes true.
            if (config.DefinedContentRanges.Length != 0)
            {
                rangeVisible = config.ImportManner == XLSXConverterConfiguration.RangeImportManner.ExcludeSpecifiedRanges;
                foreach (var definedContentRange in config.DefinedContentRanges)
                {
                    if (definedContentRange.Contains(workSheet, int.Parse(range.TopRow), range.LeftColumn))
                    {
                        rangeVisible = !rangeVisible;
                        break;
                    }
                }
            }

            tue.AddAttribute(new TransUnitAttribute(AnRangeVisible, null, rangeVisible ? "true" : "false"));
            if (ci != null)
            {
                // The shared-string content has to be converted to its importable form before
                // Content is read, otherwise the unit would carry the raw form.
                ci.ConvertStringsToImportableForm(rprCatalog, processBreakingWs, importNewlineInline);

                tue.Childs.AddRange(ci.Content());
            }

            tue.AddAttribute(new TransUnitAttribute(AnStructContext, null, ci.Guid.ToString()));

            var ret = new List<TransUnit>();
            if (ci != null)
            {
                var trans = new TransUnit();
                trans.Objects.Add(tue);
                ret.Add(trans);
            }
            return ret;
        }
        /// <summary>
        /// Builds a unit for a hyperlink on a presentation part, reusing the comment tag; each call
        /// makes a new "hyperlink-" guid, and the text is the target path resolved through the
        /// relationship container.
        /// </summary>
        internal TransUnit GetTransUnitsForHyperlink(HyperlinkInformation hyperlinkInfo, bool workSheetVisible, RelationshipContainer relationshipContainer)
        {
            var tue = new TransUnitElement(TnComment, null);
            var colVisible = true;

            tue.AddAttribute(new TransUnitAttribute(AnColVisible, null, colVisible ? "true" : "false"));
            tue.AddAttribute(new TransUnitAttribute(AnRowVisible, null, "true"));
            tue.AddAttribute(new TransUnitAttribute(AnWorksheetVisible, null, workSheetVisible ? "true" : "false"));
            tue.AddAttribute(new TransUnitAttribute(AnHyperlinkRefdCellId, null, hyperlinkInfo.ReferencedCellId));
            tue.AddAttribute(new TransUnitAttribute(AnHyperlinkRelId, null, hyperlinkInfo.RelationId));

            tue.AddAttribute(new TransUnitAttribute(AnRangeVisible, null, "true"));

            tue.AddAttribute(new TransUnitAttribute(AnCommentGuid, null, "hyperlink-" + Guid.NewGuid().ToString()));

            if (hyperlinkInfo != null)
            {
                var hypTarget = GetHypelinkTarget(hyperlinkInfo, relationshipContainer);
                tue.AddText(new TransUnitText(hypTarget));
            }

            var ret = new TransUnit();
            ret.Objects.Add(tue);

            return ret;
        }

        /// <summary>
        /// Returns up to three units for one cell: the cell unit (with an optional cmt note in
        /// front), a unit for the comment attached to the cell, and a unit for its cell hyperlink.
        /// The three elements share column, row, sheet and range visibility so they can be filtered
        /// together.
        /// </summary>
        private List<TransUnit> GetTransUnitsForCell(CellInformation cell, XLSXConverterConfiguration config, SharedStringCatalog ssc, RelationshipContainer rels, string workSheet, bool workSheetVisible, StructureCatalog rprCatalog, bool processBreakingWs, bool importNewlineInline)
        {
            var tue = new TransUnitElement(TnCell, null);

            CommentInformation commentInformation = null;
            // The comment is claimed and removed so GetTransUnitsForCells does not emit it a
            // second time as a standalone comment.
            if (commentInformations.ContainsKey(cell.CellId))
            {
                commentInformation = commentInformations[cell.CellId];
                commentInformations.Remove(cell.CellId);
            }

            HyperlinkInformation hyperlinkInformation = null;
            // FirstOrDefault on a dictionary yields a default KeyValuePair when nothing matches,
            // so comparing with a new KeyValuePair detects "not found"; only hyperlinks that do
            // not belong to a presentation part are attached and removed.
            var hyperlinkInfo = HyperlinkInformations.FirstOrDefault(hi => hi.Value.ReferencedCellId.Equals(cell.CellId));
            if (!hyperlinkInfo.Equals(new KeyValuePair<string, HyperlinkInformation>()))
            {
                if (!hyperlinkInfo.Value.BelongsOnPresentationpart)
                {
                    hyperlinkInformation = hyperlinkInfo.Value;
                    HyperlinkInformations.Remove(hyperlinkInfo.Key);
                }
            }

            TransUnitElement cue = null;
            if (commentInformation != null)
            {
                cue = new TransUnitElement(TnComment, null);
            }

            TransUnitElement hyue = null;
            if (hyperlinkInformation != null)
            {
                hyue = new TransUnitElement(TnComment, null);
            }

            // This note is text gathered from other cells according to the comment rules and goes
            // into a cmt element, separate from the cell's own spreadsheet comment in cue.
            var commentOnCell = GetCommentForCell(cell, ssc, config.ImportComments, config.CommentImportOption, config.DefaultCommentRangeRule, config.CommentRangeRules, workSheet);
            var contextOnCell = GetContextForCell(cell, ssc, 
                                                  config.ImportContext, config.ContextImportOption, config.DefaultContextRangeRule,
                                                  config.ContextRangeRules, workSheet,
                                                  config.ImportComments, config.CommentImportOption,
                                                  config.DefaultCommentRangeRule, config.CommentRangeRules);
            var hyperlinkOnCell = "";
            if (hyperlinkInformation != null)
            {
                hyperlinkOnCell = GetHypelinkTarget(hyperlinkInformation, rels);
            }

            // Without configured context the structural context falls back to the sheet-qualified
            // reference, for example "Sheet1!B7".
            string structContext;
            if (!string.IsNullOrEmpty(contextOnCell)) structContext = contextOnCell;
            else structContext = workSheet + "!" + cell.CellId;



            TransUnitElement cmt = null;
            if (!string.IsNullOrEmpty(commentOnCell))
            {
                cmt = new TransUnitElement(TnCmt, null);
                cmt.AddText(new TransUnitText(commentOnCell));
            }

            if (!string.IsNullOrEmpty(contextOnCell))
            {
                tue.AddAttribute(new TransUnitAttribute(AnContext, null, contextOnCell));
            }

            if (!string.IsNullOrEmpty(structContext))
            {
                tue.AddAttribute(new TransUnitAttribute(AnStructContext, null, structContext));
            }

            if (hyue != null && !string.IsNullOrEmpty(hyperlinkOnCell))
            {
                hyue.AddAttribute(new TransUnitAttribute(AnStructContext, null, structContext));
                hyue.AddText(new TransUnitText(hyperlinkOnCell));
            }



            // A column counts as hidden when its number falls inside any registered pair, bounds
            // included; for pair {2, 4} columns B, C and D are hidden.
            var colVisible = true;
            foreach (var hiddenRange in hiddenColumnRanges)
            {
                if (hiddenRange[0] <= Base26Extension.Parse(cell.Column()) && hiddenRange[1] >= Base26Extension.Parse(cell.Column()))
                {
                    colVisible = false;
                    break;
                }
            }

            tue.AddAttribute(new TransUnitAttribute(AnColVisible, null, colVisible ? "true" : "false"));
            if (cue != null)
            {
                cue.AddAttribute(new TransUnitAttribute(AnColVisible, null, colVisible ? "true" : "false"));
            }
            if (hyue != null)
            {
                hyue.AddAttribute(new TransUnitAttribute(AnColVisible, null, colVisible ? "true" : "false"));
            }

            tue.AddAttribute(new TransUnitAttribute(AnRowVisible, null, cell.ContainingRow.Visible ? "true" : "false"));
            if (cue != null)
            {
                cue.AddAttribute(new TransUnitAttribute(AnRowVisible, null, cell.ContainingRow.Visible ? "true" : "false"));
            }
            if (hyue != null)
            {
                hyue.AddAttribute(new TransUnitAttribute(AnRowVisible, null, cell.ContainingRow.Visible ? "true" : "false"));
            }

            tue.AddAttribute(new TransUnitAttribute(AnWorksheetVisible, null, workSheetVisible ? "true" : "false"));
            if (cue != null)
            {
                cue.AddAttribute(new TransUnitAttribute(AnWorksheetVisible, null, workSheetVisible ? "true" : "false"));
            }
            if (hyue != null)
            {
                hyue.AddAttribute(new TransUnitAttribute(AnWorksheetVisible, null, workSheetVisible ? "true" : "false"));
            }
            
            // Every cell carries its formula guid so the export path of AddCell can key the
            // translated content, while the hyperlink gets a fresh "hyperlink-" guid.
            tue.AddAttribute(new TransUnitAttribute(AnFormulaGuid, null, cell.FormulaGUID.ToString()));
            if (hyue != null)
            {
                hyue.AddAttribute(new TransUnitAttribute(AnCommentGuid, null, "hyperlink-" + Guid.NewGuid().ToString()));
            }
            if (cue != null)
            {
                cue.AddAttribute(new TransUnitAttribute(AnCommentGuid, null, commentInformation.Guid));
            }
            if (hyue != null)
            {
                hyue.AddAttribute(new TransUnitAttribute(AnHyperlinkRefdCellId, null, hyperlinkInformation.ReferencedCellId));
            }
            if (hyue != null)
            {
                hyue.AddAttribute(new TransUnitAttribute(AnHyperlinkRelId, null, hyperlinkInformation.RelationId));
            }


            // Same toggling rule as in GetTransUnitsForComment, applied to the cell's own row and
            // column rather than merged positions.
            var rangeVisible = true;
            if (config.DefinedContentRanges.Length != 0)
            {
                rangeVisible = config.ImportManner == XLSXConverterConfiguration.RangeImportManner.ExcludeSpecifiedRanges;
                foreach (var definedContentRange in config.DefinedContentRanges)
                {
                    if (definedContentRange.Contains(workSheet, cell.Row(), cell.Column()))
                    {
                        rangeVisible = !rangeVisible;
                        break;
                    }
                }
            }

            tue.AddAttribute(new TransUnitAttribute(AnRangeVisible, null, rangeVisible ? "true" : "false"));
            if (cue != null)
            {
                cue.AddAttribute(new TransUnitAttribute(AnRangeVisible, null, rangeVisible ? "true" : "false"));
            }
            if (hyue != null)
            {
                hyue.AddAttribute(new TransUnitAttribute(AnRangeVisible, null, rangeVisible ? "true" : "false"));
            }

            tue.AddAttribute(new TransUnitAttribute(AnSharedStringId, null, cell.SharedStringIdx.ToString()));
            if (hyue != null)
            {
                // A hyperlink never refers to a shared string, so it is always written with -1.
                hyue.AddAttribute(new TransUnitAttribute(AnSharedStringId, null, "-1"));
            }
            

            if (cell.TableName != null)
            {
                tue.AddAttribute(new TransUnitAttribute(AnTableName, null, cell.TableName));
            }

            // A shared-string cell without a formula takes its content from the shared string
            // catalog, and when that returns null the cell unit is dropped while its comment and
            // hyperlink units are still returned. A formula, even an empty one, becomes plain
            // text, and a literal value cell gets no children.
            var ok = true;
            if (cell.Formula == null && cell.SharedStringIdx >= 0)
            {
                var content = ssc.GetImportableContent(cell.SharedStringIdx);
                if (content == null)
                    ok = false;
                else
                    tue.Childs.AddRange(content);
            }
            else if (cell.Formula != null)
                tue.Childs.Add(new TransUnitText(cell.Formula));

            if (cue != null)
            {
                commentInformation.ConvertStringsToImportableForm(rprCatalog, processBreakingWs, importNewlineInline);

                cue.Childs.AddRange(commentInformation.Content());
            }

            var ret = new List<TransUnit>();
            if (ok)
            {
                var tu = new TransUnit();
                // The cmt note is added to the same unit ahead of the cell element, so the note
                // stays tied to its cell.
                if (cmt != null)
                {
                    tu.Objects.Add(cmt);
                }
                tu.Objects.Add(tue);
                ret.Add(tu);
            }
            if (cue != null)
            {
                var trans = new TransUnit();
                trans.Objects.Add(cue);
                ret.Add(trans);
            }
            if (hyue != null)
            {
                var transHylink = new TransUnit();
                transHylink.Objects.Add(hyue);
                ret.Add(transHylink);
            }
            return ret;
        }

        /// <summary>
        /// Header and footer units use the guid both as key and as structural context.
        /// </summary>
        private TransUnit GetTransUnitsForHeaderFooter(HeaderFooterInformation hfi, bool workSheetVisible)
        {
            var tue = new TransUnitElement(TnHeaderFooter, null);

            tue.AddAttribute(new TransUnitAttribute(AnHeaderFooterGuid, null, hfi.Guid));
            tue.AddAttribute(new TransUnitAttribute(AnWorksheetVisible, null, workSheetVisible ? "true" : "false"));
            tue.AddAttribute(new TransUnitAttribute(AnStructContext, null, hfi.Guid));

            tue.Childs.AddRange(hfi.GetImportableContent());

            var ret = new TransUnit();
            ret.Objects.Add(tue);
            return ret;
        }

        /// <summary>
        /// Returns "" when context import is off; otherwise uses a fixed relative offset, the
        /// comment settings (which return "" when comments are off), or the custom range rules.
        /// </summary>
        private string GetContextForCell(CellInformation cell, SharedStringCatalog ssc, bool importContext, XLSXConverterConfiguration.ContextImportOptions contextImportOptions, RangeRule defaultRangeRule, BindingList<RangeRule> contextRangeRules, string workSheet, bool importComments, XLSXConverterConfiguration.CommentImportOptions commentImportOption, RangeRule defaultCommentRangeRule, BindingList<RangeRule> commentRangeRules)
        {
            if (!importContext) return "";
            
            string context;
            switch (contextImportOptions)
            {
                case XLSXConverterConfiguration.ContextImportOptions.RelativePositions:
                    context = GetRelativeCellContent(cell.Row(), cell.Column(), defaultRangeRule.RelativeRow, defaultRangeRule.RelativeColumn, ssc);
                    break;
                case XLSXConverterConfiguration.ContextImportOptions.UseCommentImportOptions:
                    context = GetCommentForCell(cell, ssc, importComments, commentImportOption, defaultCommentRangeRule, commentRangeRules, workSheet);
                    break;
                case XLSXConverterConfiguration.ContextImportOptions.CustomRules:
                    context = GetStringContentBasedOnRanges(cell, ssc, contextRangeRules, workSheet);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("contextImportOptions");
            }
            return context;
        }

        /// <summary>
        /// Joins, with newlines, the neighbouring-cell texts of every rule that applies to the
        /// cell, in rule order; no applying rule gives an empty string.
        /// </summary>
        private string GetStringContentBasedOnRanges(CellInformation cell, SharedStringCatalog ssc, BindingList<RangeRule> rangeRules, string workSheet)
        {
            var commentSb = new StringBuilder();
            foreach (var rule in rangeRules)
            {
                if (rule.AppliesToCell(cell.Row(), cell.Column(), workSheet))
                {
                    if (commentSb.Length > 0) commentSb.Append(Environment.NewLine);
                    commentSb.Append(GetRelativeCellContent(cell.Row(), cell.Column(), rule.RelativeRow, rule.RelativeColumn, ssc));
                }
            }

            return commentSb.ToString();
        }

        private string GetCommentForCell(CellInformation cell, SharedStringCatalog ssc, bool importComments, XLSXConverterConfiguration.CommentImportOptions commentImportOption, RangeRule defaultRangeRule, BindingList<RangeRule> rangeRules, string workSheet)
        {
            if (!importComments) return "";
            
            switch (commentImportOption)
            {
                case XLSXConverterConfiguration.CommentImportOptions.RelativePositions:
                    return GetRelativeCellContent(cell.Row(), cell.Column(), defaultRangeRule.RelativeRow, defaultRangeRule.RelativeColumn, ssc);

                case XLSXConverterConfiguration.CommentImportOptions.CustomRules:
                    return GetStringContentBasedOnRanges(cell, ssc, rangeRules, workSheet);

                default:
                    throw new ArgumentOutOfRangeException("commentImportOption");
            }
        }

        /// <summary>
        /// Offsets are parsed as numbers, so a non-numeric rule value throws FormatException. For
        /// cell C5 with offsets "-1" and "0" the key is "C4"; if C4 is catalogued, its literal
        /// DisplayText or its unified shared string is returned, otherwise "". The key is a cell
        /// reference, so the lookup fits the import catalog.
        /// </summary>
        private string GetRelativeCellContent(long row, string column, string rr, string rc, SharedStringCatalog ssc)
        {
            var rowOffset = long.Parse(rr);
            var columnOffset = long.Parse(rc);

            var cellRow = row + rowOffset;
            var cellColumnBase = Base26Extension.Parse(column);
            var cellColumnBaseRel = cellColumnBase + columnOffset;
            var cellColumn = Base26Extension.ToString(cellColumnBaseRel);

            var cell = (cellColumn) + (cellRow).ToString();
            if (cellInformations.ContainsKey(cell))
            {
                if (cellInformations[cell].SharedStringIdx < 0)
                {
                    return cellInformations[cell].DisplayText ?? "";
                }
                return ssc.GetUnifiedString(cellInformations[cell].SharedStringIdx);
            }
            return "";
        }


        /// <summary>
        /// Builds the sorted list by inserting each cell with InsertCell, which keeps the list
        /// ordered after every step.
        /// </summary>
        private List<CellInformation> CreateOrderedCellInfoList(XLSXConverterConfiguration.LinearizationDirection linDir)
        {
            var ret = new List<CellInformation>();

            foreach (var cell in cellInformations.Values)
            {
                InsertCell(ret, cell, linDir);
            }

            return ret;
        }

        /// <summary>
        /// Binary insertion: elements at index max and above are bigger than the new cell, elements
        /// up to min (after the first probe) are not. Equal cells go after existing ones. Inserting
        /// row 4 into rows [1,3,5]: probe index 1 (3, not bigger) sets min 1, probe index 2 (5,
        /// bigger) sets max 2, then ret[1] is not bigger so the cell goes to index 2, giving
        /// [1,3,4,5].
        /// </summary>
        private void InsertCell(List<CellInformation> ret, CellInformation cell, XLSXConverterConfiguration.LinearizationDirection linDir)
        {
            if (ret.Count == 0)
            {
                ret.Add(cell);
                return;
            }

            var max = ret.Count;
            var min = 0;

            while (max > min + 1)
            {
                var mid = (max - min) / 2;
                if (IsBigger(ret[min + mid], cell, linDir))
                {
                    max = min + mid;
                }
                else
                {
                    min = min + mid;
                }
            }

            // This final check only matters when min is still 0, because ret[0] is never probed
            // inside the loop.
            if (IsBigger(ret[min], cell, linDir))
            {
                ret.Insert(min, cell);
            }
            else ret.Insert(min + 1, cell);
        }

        /// <summary>
        /// Ordering used by InsertCell: unknown cells sort after all known ones and among
        /// themselves by counter. Known cells compare by merged position: row then column for
        /// LeftRightTopDown, column then row for TopDownLeftRight, row then descending column for
        /// RightLeftTopDown, descending column then row for TopDownRightLeft.
        /// </summary>
        private bool IsBigger(CellInformation a, CellInformation b, XLSXConverterConfiguration.LinearizationDirection linDir)
        {
            if (a.CellId.Contains(MmqUnknown) && b.CellId.Contains(MmqUnknown))
            {
                var aIdx = long.Parse(a.CellId.Replace(MmqUnknown, ""));
                var bIdx = long.Parse(b.CellId.Replace(MmqUnknown, ""));

                return aIdx > bIdx;
            }
            if (b.CellId.Contains(MmqUnknown)) return false;
            if (a.CellId.Contains(MmqUnknown)) return true;
            
            switch (linDir)
            {
                case XLSXConverterConfiguration.LinearizationDirection.LeftRightTopDown:
                    if (a.MergedRow > b.MergedRow) return true;
                    if (a.MergedRow < b.MergedRow) return false;
                    return a.MergedColumn > b.MergedColumn;

                case XLSXConverterConfiguration.LinearizationDirection.TopDownLeftRight:
                    if (a.MergedColumn > b.MergedColumn) return true;
                    if (a.MergedColumn < b.MergedColumn) return false;
                    return a.MergedRow > b.MergedRow;

                case XLSXConverterConfiguration.LinearizationDirection.RightLeftTopDown:
                    if (a.MergedRow > b.MergedRow) return true;
                    if (a.MergedRow < b.MergedRow) return false;
                    return a.MergedColumn < b.MergedColumn;

                case XLSXConverterConfiguration.LinearizationDirection.TopDownRightLeft:
                    if (a.MergedColumn < b.MergedColumn) return true;
                    if (a.MergedColumn > b.MergedColumn) return false;
                    return a.MergedRow > b.MergedRow;

                default:
                    throw new ArgumentOutOfRangeException("linDir");
            }
        }
        #endregion

        #region [Dimension checks]
        /// <summary>
        /// Both bounds are inclusive, as the checks in the unit builders compare with &lt;= and
        /// &gt;=.
        /// </summary>
        internal void AddInvisibleColumnRange(int min, int max)
        {
            hiddenColumnRanges.Add(new[] { min, max });
        }
        #endregion

        #region [Cell level] Exports and imports
        /// <summary>
        /// The guid must be one stored by the export path of AddCell; an unknown key throws
        /// KeyNotFoundException.
        /// </summary>
        internal List<ITransUnitObject> GetExportableFormula(string guid)
        {
            var ret = new List<ITransUnitObject>
                      {
                          new TransUnitText(cellInformations[guid].Formula)
                      };

            return ret;
        }
        #endregion

        #region [Comment level] Import
        /// <summary>
        /// On import the comment's text child becomes a shared string, is cleared and receives a
        /// CommentIndicator placeholder, and the modified clone is returned; the entry is keyed by
        /// cell reference, so two comments for one cell throw. On export the translated comment is
        /// keyed by its commentGuid attribute with no cell reference, and null is returned.
        /// </summary>
        internal TransUnitElement AddComment(TransUnitElement comment, bool isImport)
        {
            if (isImport)
            {
                var bt = comment.Clone() as TransUnitElement;

                var cellCode = comment.GetAttributeValue("ref");

                var tt = bt.GetChildReference("text");
                var ssComment = SharedString.CreateSharedString(tt, false);
                var prevComment = new CommentInformation(cellCode, ssComment);
                commentInformations.Add(prevComment.CellRef, prevComment);
                tt.Childs.Clear();

                var exportCommentTag = new TransUnitElement(CommentIndicator, null, true);
                exportCommentTag.AddAttribute(new TransUnitAttribute(Id, null, prevComment.Guid));
                tt.Childs.Add(exportCommentTag);

                return bt;
            }

            var ssComment2 = SharedString.CreateSharedString(comment, false);
            var prevComment2 = new CommentInformation(null, ssComment2);
            commentInformations.Add(comment.GetAttributeValue(AnCommentGuid), prevComment2);
            return null;

        }
        #endregion

        #region [Comment level] Exports
        /// <summary>
        /// Content is first converted to its exportable form; the as cast yields null unless
        /// Content returns a List of ITransUnitObject.
        /// </summary>
        internal List<ITransUnitObject> GetExportableComment(string commentGuid, StructureCatalog rprCatalog)
        {
            var commentInformation = commentInformations[commentGuid];

            commentInformation.ConvertStringsToExportableFormForm(rprCatalog);

            return commentInformation.Content() as List<ITransUnitObject>;
        }
        #endregion

        #region [HeaderFooter level] Import
        /// <summary>
        /// On import the text is kept only when the element holds a single text node, otherwise an
        /// empty string is stored; the element itself, not a clone, is emptied and given the
        /// placeholder. On export the translated children are stored under the headerFooterGuid
        /// attribute.
        /// </summary>
        internal TransUnitElement AddHeaderFooter(TransUnitElement hf, bool isImport, HeaderFooterGuidProvider headerFooterGuidProvider)
        {
            if (isImport)
            {
                var text = "";
                if (hf.Childs.Count == 1 && hf.Childs[0] is TransUnitText)
                {
                    text = (hf.Childs[0] as TransUnitText).Value;
                }

                var hfi = new HeaderFooterInformation(text, headerFooterGuidProvider);
                this.headerFooterInformations.Add(hfi.Guid, hfi);

                var tue = new TransUnitElement(HeaderFooterIndicator, null, true);
                tue.AddAttribute(new TransUnitAttribute(Id, null, hfi.Guid));
                hf.Childs.Clear();
                hf.Childs.Add(tue);

                return hf;
            }

            var guid = hf.GetAttributeValue(AnHeaderFooterGuid);
            {
                var hfi = new HeaderFooterInformation(hf.Childs);
                this.headerFooterInformations.Add(guid, hfi);
            }

            return null;
        }
        #endregion

        #region [Hyperlink level] Import
        /// <summary>
        /// On import both "ref" and "r:id" are required; otherwise the element comes back
        /// unchanged. The relation id is prefixed with the document name, or the sheet name when
        /// that is empty, so "rId3" on sheet "Sheet1" becomes "Sheet1-rId3". A repeated id keeps
        /// the first record but still gets a placeholder. On export only the first element per
        /// relation id is stored.
        /// </summary>
        internal TransUnitElement AddHyperlink(TransUnitElement hyperlink, bool isImport, bool belongsOnPresentationpart, string currentDocumentName)
        {
            if (isImport)
            {
                if (hyperlink.HasAttribute("ref", false) && hyperlink.HasAttribute("r:id", false))
                {
                    var refValue = hyperlink.GetAttributeValue("ref"); // referenced cell id
                    var relId = hyperlink.GetAttributeValue("r:id"); // relation id

                    var sheet = string.IsNullOrEmpty(currentDocumentName) ? SheetName : currentDocumentName;
                    relId = sheet + "-" + relId;

                    var hyperlinkInformation = new HyperlinkInformation(relId, refValue, belongsOnPresentationpart);
                    if (!HyperlinkInformations.ContainsKey(relId))
                    {
                        HyperlinkInformations.Add(hyperlinkInformation.RelationId, hyperlinkInformation);
                    }

                    var tue = new TransUnitElement(HyperlinkIndicator, null, true);
                    tue.AddAttribute(new TransUnitAttribute(Id, null, hyperlinkInformation.RelationId));
                    hyperlink.Childs.Clear();
                    hyperlink.Childs.Add(tue);
                }
                return hyperlink;
            }

            {
                var relationId = hyperlink.GetAttributeValue(AnHyperlinkRelId);
                if (!HyperlinkInformations.ContainsKey(relationId))
                {
                    var hyperlinkInformation = new HyperlinkInformation(hyperlink, SheetName, belongsOnPresentationpart);
                    HyperlinkInformations.Add(relationId, hyperlinkInformation);
                }
                return null;
            }
        }
        #endregion

        /// <summary>
        /// Splits the key at its last dash and lowercases the left part to find the sheet's related
        /// files, so "Sheet1-rId3" looks in "sheet1". It then takes the first relation whose id
        /// ends the key and returns its path, or null when none matches. Keys from the import path
        /// of AddHyperlink always contain that dash.
        /// </summary>
        internal string GetHypelinkTarget(HyperlinkInformation hyperlinkInfo, RelationshipContainer rels)
        {
            var sheetName = hyperlinkInfo.RelationId.Substring(0, hyperlinkInfo.RelationId.LastIndexOf("-")).ToLower();
            var relatedFiles = rels.GetRelatedFilesBySheetName(sheetName);
            var rel = relatedFiles.FirstOrDefault(relation => hyperlinkInfo.RelationId.EndsWith(relation.RelationId));

            return rel?.Path;
        }

        #region [HeaderFooter level] Exports
        /// <summary>
        /// The whole rebuilt header or footer text is also passed back through the out parameter.
        /// </summary>
        internal List<ITransUnitObject> GetExportableHeaderFooter(string guid, out string headerFooterWholeText)
        {
            var hfi = headerFooterInformations[guid];

            var ret = new List<ITransUnitObject>
                      {
                          new TransUnitText(hfi.GetExportableContent(out headerFooterWholeText))
                      };

            return ret;
        }
        #endregion

        #region [SeriesText level] Imports and exports
        /// <summary>
        /// On import only the value child "v" is extracted; a series text without it is returned
        /// unchanged and nothing is recorded. On export the translated text is keyed by the
        /// serTextGuid attribute.
        /// </summary>
        internal TransUnitElement AddSeriesText(TransUnitElement sertext, bool isImport)
        {
            if (isImport)
            {
                var textHolder = sertext.GetChildReference("v");

                var tueChild = textHolder;
                if (tueChild == null)
                {
                    return sertext;
                }
                var value = tueChild.GetMergedSimpleText();
                var ssString = new SeriesTextInformation(value);
                seriesTextInformations.Add(ssString.Guid, ssString);

                var exportSeriesTag = new TransUnitElement(SeriesTextIndicator, null, true);
                exportSeriesTag.AddAttribute(new TransUnitAttribute(Id, null, ssString.Guid));

                textHolder.Childs.Clear();
                textHolder.Childs.Add(exportSeriesTag);

                return sertext;
            }

            var ssString2 = new SeriesTextInformation(sertext.GetMergedSimpleText());
            seriesTextInformations.Add(sertext.GetAttributeValue(AnSerTextGuid), ssString2);
            return null;
        }

        internal TransUnitText GetExportableSerText(string serTextGuid)
        {
            var stp = seriesTextInformations[serTextGuid];

            return new TransUnitText(stp.Value);
        }
        #endregion

        #region [TotalsText level] Imports and exports
        /// <summary>
        /// On import the element's merged text is recorded and the element is emptied, but the new
        /// placeholder is returned instead of the element; on export the translated text is keyed
        /// by the totalsTextGuid attribute.
        /// </summary>
        internal TransUnitElement AddTotalsText(TransUnitElement tottext, bool isImport)
        {
            if (isImport)
            {
                var value = tottext.GetMergedSimpleText();
                var tts = new TotalsTextInformation(value);
                totalsTextInformations.Add(tts.Guid, tts);

                tottext.Childs.Clear();
                var exportTotTextTag = new TransUnitElement(TotalsTextIndicator, null, true);
                exportTotTextTag.AddAttribute(new TransUnitAttribute(Id, null, tts.Guid));
                tottext.Childs.Add(exportTotTextTag);

                return exportTotTextTag;
            }

            var ssString2 = new TotalsTextInformation(tottext.GetMergedSimpleText());
            totalsTextInformations.Add(tottext.GetAttributeValue(AnTotaltsTextGuid), ssString2);
            return null;
        }

        internal TransUnitText GetExportableTotalsText(string totalsTextGuid)
        {
            var tti = totalsTextInformations[totalsTextGuid];

            return new TransUnitText(tti.Value);
        }
        #endregion

        #region [AltTextTitle|AltTextDescr level] Export
        /// <summary>
        /// Returns null for an unknown guid, unlike the other lookups here, which throw.
        /// </summary>
        internal TransUnitText GetExportableAltTextInformationText(string guid)
        {
            return altTextInformations.ContainsKey(guid) ? new TransUnitText(this.altTextInformations[guid].Value) : null;
        }

        #endregion
        #region [Caption level] Exports
        /// <summary>
        /// Rewrites the placeholder in place: drops any caption attribute, looks up the record
        /// through the Id attribute, writes the stored caption text back as the caption attribute,
        /// removes Id and renames the tag to the caption type's name. The lookup must come before
        /// Id is removed.
        /// </summary>
        internal List<ITransUnitObject> GetExportableCaption(TransUnitElement tueCaption)
        {
            var ret = new List<ITransUnitObject>();

            tueCaption.RemoveAttribute(TnCaption, false);
            var info = this.captionInformations[tueCaption.GetAttributeValue(Id)];
            tueCaption.AddAttribute(new TransUnitAttribute(TnCaption, null, info.Caption));
            tueCaption.RemoveAttribute(Id, false);
            var tn = CaptionInformation.TypeToCaption(info.CapType);
            tueCaption.RenameTag(tn);

            ret.Add(tueCaption);

            return ret;
        }
        #endregion
        #region [ImportExport level] Exports
        internal TransUnitText GetExportableMathText(string mathTextGuid)
        {
            var mti = mathTextInformations[mathTextGuid];

            return new TransUnitText(mti.Text);
        }
        #endregion
        #region [TextBody level] Import and export
        /// <summary>
        /// On import every element child from the first "p" onward is processed as a paragraph and
        /// the body is returned; on export the given element is treated as one paragraph and null
        /// is returned.
        /// </summary>
        internal TransUnitElement AddTextBody(TransUnitElement textBody, StructureCatalog rprCatalog, StructureCatalog fldCatalog, StructureCatalog oMathCatalog, bool isImport, DocumentExportInfo docExportInfo)
        {
            if (isImport)
            {
                var lstStyle = textBody.GetChildReference("lstStyle");
                var tls = new TextListStyle(lstStyle);

                var paragraphs = new List<TransUnitElement>();
                var pHeader = textBody.GetChildReference("p");
                for (var i = textBody.Childs.IndexOf(pHeader); i < textBody.Childs.Count; i++)
                {
                    if (textBody.Childs[i] is TransUnitElement)
                        paragraphs.Add(textBody.Childs[i] as TransUnitElement);
                }

                foreach (var p in paragraphs)
                {
                    ProcessParagraph(p, rprCatalog, fldCatalog, oMathCatalog, tls, isImport, docExportInfo);
                }
                return textBody;
            }
            ProcessParagraph(textBody, rprCatalog, fldCatalog, oMathCatalog, null, isImport, docExportInfo);
            return null;
        }

        /// <summary>
        /// On import the caption attribute is found by local name, and an element without it comes
        /// back unchanged. Otherwise a CaptionIndicator placeholder is returned that carries the
        /// new Id plus copies of all original attributes, the caption attribute among them. On
        /// export the translated text is keyed by the captionGuid attribute.
        /// </summary>
        internal TransUnitElement AddCaption(TransUnitElement caption, bool isImport)
        {
            if (isImport)
            {
                TransUnitAttribute capitAt = null;
                for (int i = 0; i < caption.Attributes.Count; i++)
                {
                    if (caption.Attributes[i].LocalName == AnCaption)
                    {
                        capitAt = caption.Attributes[i];
                        break;
                    }
                }

                if (capitAt == null) return caption;

                var cit = CaptionInformation.CaptionToType(caption.LocalName);
                var value = capitAt.Value;

                var cai = new CaptionInformation(value, cit);
                captionInformations.Add(cai.Guid, cai);

                TransUnitElement exportCommentTag = new TransUnitElement(CaptionIndicator, null, true);
                exportCommentTag.AddAttribute(new TransUnitAttribute(Id, null, cai.Guid));

                foreach (var att in caption.Attributes)
                {
                    exportCommentTag.AddAttribute(att);
                }

                return exportCommentTag;
            }

                var cit2 = CaptionInformation.CaptionToType(caption.GetAttributeValue(AnCaptionType));
                var cai2 = new CaptionInformation(caption.GetMergedSimpleText(), cit2);
                captionInformations.Add(caption.GetAttributeValue(AnCaptionGuid), cai2);
            return null;
        }

        /// <summary>
        /// Reads the guids written by CreateMathTextElement on the unit, stores the translated text
        /// under the math text guid, and returns an inline placeholder carrying that guid.
        /// </summary>
        internal TransUnitElement AddMathText(TransUnitElement tueMathText)
        {
            var value = tueMathText.GetMergedSimpleText();
            var mathTextGuid = tueMathText.GetAttributeValue(AnMathTextGuid);
            var presentationPartGuid = tueMathText.GetAttributeValue(AnPresPartGuid);
            var cai = new MathTextInformation(mathTextGuid, value, presentationPartGuid);
            mathTextInformations.Add(cai.Guid, cai);

            TransUnitElement exportCommentTag = new TransUnitElement(MathTextIndicator, null, true);
            exportCommentTag.AddAttribute(new TransUnitAttribute(Id, null, cai.Guid));

            return exportCommentTag;
        }

        /// <summary>
        /// Only "title" and "descr" are accepted; any existing guid attribute with the same name is
        /// removed first so the element never carries two of them.
        /// </summary>
        void collectAltTextAttributeInformation(TransUnitElement altTextElement, string attrName, AltTextAttribute altTextAttr)
        {
            bool isValid = (attrName == "title" || attrName == "descr");
            if (!isValid)
            {
                return;
            }
            var value = altTextElement.GetAttributeValue(attrName);
            var cai = new AltTextInformation(value, altTextAttr);
            altTextInformations.Add(cai.Guid, cai);

            TransUnitAttribute exportCommentTag = new TransUnitAttribute(cai.GuidAttrName, null, cai.Guid);
            if (altTextElement.HasAttribute(cai.GuidAttrName, false))
            {
                altTextElement.RemoveAttribute(cai.GuidAttrName, false);
            }
            altTextElement.AddAttribute(exportCommentTag);
        }

        /// <summary>
        /// On import each of the two attributes present gets its own record and guid attribute. On
        /// export, when both guid attributes are present, both records receive the element's whole
        /// merged text.
        /// </summary>
        internal TransUnitElement AddAltText(TransUnitElement altTextElement, bool isImport)
        {
            if (isImport)
            {
                if (altTextElement.HasAttribute("title", false))
                {
                    this.collectAltTextAttributeInformation(altTextElement, "title", AltTextAttribute.Title);
                }
                if (altTextElement.HasAttribute("descr", false))
                {
                    this.collectAltTextAttributeInformation(altTextElement, "descr", AltTextAttribute.Description);
                }
                return altTextElement;
            }

            if (altTextElement.HasAttribute(AltTextInformation.AltTextTitleGuid, false))
            {
                var guid = altTextElement.GetAttributeValue(AltTextInformation.AltTextTitleGuid);
                altTextInformations.Add(guid, new AltTextInformation(guid, altTextElement.GetMergedSimpleText(), AltTextAttribute.Title));
            }
            if (altTextElement.HasAttribute(AltTextInformation.AltTextDescrGuid, false))
            {
                var guid = altTextElement.GetAttributeValue(AltTextInformation.AltTextDescrGuid);
                altTextInformations.Add(guid, new AltTextInformation(guid, altTextElement.GetMergedSimpleText(), AltTextAttribute.Description));
            }
            return null;
        }


        #endregion
        #region [Paragraph level] Private processing methods
        /// <summary>
        /// The import path splits a drawing paragraph into kept structure (pPr, endParaRPr,
        /// reference holders) and translatable content, which moves into a
        /// PresentationPartInformation replaced by one placeholder. The export path turns the
        /// translated content back into runs and stores it under the part guid.
        /// </summary>
        void ProcessParagraph(TransUnitElement p, StructureCatalog rprCatalog, StructureCatalog fldCatalog, StructureCatalog oMathCatalog, TextListStyle tls, bool isImport, DocumentExportInfo docExportInfo)
        {
            if (isImport)
            {
                // Paragraph-level formatting is gathered from defRPr first and then overwritten by
                // the list style of the nesting level; the lvl lookup uses tls, which only the
                // import path of AddTextBody supplies.
                var overwritingStyle = new SimpleFormating();

                var rtl = false;

                //collecting formating from the lvl property and from the defrpr childs
                var paragraphStyle = p.GetChildReference("pPr");
                if (paragraphStyle != null)
                {
                    if (paragraphStyle.HasAttribute("rtl", false))
                    {
                        rtl = paragraphStyle.GetAttributeValue("rtl") == "1";
                    }
                    var defRtr = paragraphStyle.GetChildReference("defRPr");
                    if (defRtr != null)
                    {
                        overwritingStyle.LoadFormating(defRtr);
                    }

                    if (paragraphStyle.HasAttribute("lvl", false))
                    {
                        overwritingStyle.OverwriteWithDetermined(
                            tls.GetFormatingForNestingLevel(int.Parse(paragraphStyle.GetAttributeValue("lvl"))));
                    }
                }

                //t elements' outer tags have to be removed
                p.RemoveTexts(new[] { "t", "mmq-mt" });

                // Children before the first run, break or field (such as pPr) are left out of the
                // formatting steps that follow.
                var firstChildIdx = 0;
                for (; firstChildIdx < p.Childs.Count; firstChildIdx++)
                {
                    if ((p.Childs[firstChildIdx] as TransUnitElement).LocalName == "r" ||
                        (p.Childs[firstChildIdx] as TransUnitElement).LocalName == "br" ||
                        (p.Childs[firstChildIdx] as TransUnitElement).LocalName == "fld") break;
                }
                //formats that come from the determined overwriting style are inserted into all the rpr element with interpreted tagging
                InsertInterpretedFormating(p, firstChildIdx, overwritingStyle, rtl);

                //rprs are moved to the rpr catalog
                CatalogizeRPrs(p, firstChildIdx, rprCatalog, fldCatalog);

                //r tags and t tags are discarded
                ClearContent(p, firstChildIdx);

                //neighbouring formating objects are tried to be united, also the last formating object is 
                //gets structural nature, since no actual content follows formating marks
                UniteAndStructuralizeFormating(p, firstChildIdx);

                // The part guid is shared with the math texts collected below, which is how
                // GetTransUnitsForCells later emits them after their part.
                var guid = Guid.NewGuid().ToString();
                var refCatalog = new List<ITransUnitObject>();

                // The backward walk moves content into refCatalog with Insert(0), keeping the
                // original order. Only later indexes are removed, so the recorded pPr index stays
                // valid; the placeholder then goes right after pPr, or at index 0 when there is
                // none.
                var pPrPos = -1;
                for (int i = p.Childs.Count - 1; i >= 0; i--)
                {
                    if (! (p.Childs[i] is TransUnitElement))
                    {
                        refCatalog.Insert(0, p.Childs[i]);
                        p.Childs.RemoveAt(i);
                        continue;
                    }
                    var cLocalName = (p.Childs[i] as TransUnitElement).LocalName;
                    if (cLocalName == "pPr") pPrPos = i;
                    //endParaRPr element cannot appear on the target side, leave it where it is in source
                    if (cLocalName == "endParaRPr" || cLocalName == "pPr") continue;
                    // The references holder stays in the paragraph; only the math texts inside it
                    // are extracted and replaced by inline placeholders.
                    if (cLocalName == "mmq-references")
                    {
                        CollectMathTexts((p.Childs[i] as TransUnitElement).Childs, guid);
                    }
                    else
                    {
                        // Drawing math elements are stored in the math catalog and only their
                        // replacement tag enters the translatable content.
                        if (cLocalName == "m" && (p.Childs[i] as TransUnitElement).NamespaceURI == "http://schemas.microsoft.com/office/drawing/2010/main")
                        {
                            oMathCatalog.CatalogizeStructure(p.Childs[i]);
                            refCatalog.Insert(0, oMathCatalog.GetReplacementTagForStructure(p.Childs[i], true));
                            p.Childs.RemoveAt(i);
                            continue;
                        }
                        refCatalog.Insert(0, p.Childs[i]);
                        p.Childs.RemoveAt(i);

                    }
                }

                // When the whole content is a single math replacement tag, it is marked
                // structural.
                if (refCatalog.Count == 1 && refCatalog[0] is TransUnitElement && (refCatalog[0] as TransUnitElement).Name == oMathCatalog.Name)
                {
                    (refCatalog[0] as TransUnitElement).ChangeNameToStructural();
                }

                var pi = new PresentationPartInformation(guid, refCatalog, isImport);
                presentationInformations.Add(pi.Guid, pi);

                var exportPart = new TransUnitElement(PresentationIndicator, null, true);
                exportPart.AddAttribute(new TransUnitAttribute(Id, null, pi.Guid));
                p.Childs.Insert(pPrPos + 1, exportPart);

                return;
            }

            // Structural names set during import are reverted before the markers are turned back
            // into runs.
            foreach (var tue in p.Childs)
            {
                if (tue is TransUnitElement)
                {
                    (tue as TransUnitElement).RevertNameFromStructural();
                }
            }

            ReintroduceMarkers(p.Childs, rprCatalog, fldCatalog, oMathCatalog, docExportInfo);

            var ppi = new PresentationPartInformation(p.Childs, isImport);
            presentationInformations.Add(p.GetAttributeValue(AnPresPartGuid), ppi);
        }

        /// <summary>
        /// Recursively replaces the first child of every mmq-mt element with an inline math
        /// placeholder tied to the paragraph guid. The recursion then enters the new placeholder
        /// too, but its tag is mmq-mtext, not mmq-mt, so it is not extracted again.
        /// </summary>
        void CollectMathTexts(List<ITransUnitObject> objects, string presPartGuid)
        {
            for (int i = 0; i < objects.Count; i++)
            {
                var currentTu = objects[i];
                if (!(currentTu is TransUnitElement))
                {
                    continue;
                }
                var tu = currentTu as TransUnitElement;
                if (tu.Name == "mmq-mt")
                {
                    var mi = new MathTextInformation(tu.GetMergedSimpleText(), presPartGuid);
                    mathTextInformations.Add(mi.Guid, mi);
                    tu.Childs.RemoveAt(0);
                    tu.Childs.Insert(0, CreateMathTextElement(mi, false));
                }
                CollectMathTexts(tu.Childs, presPartGuid);
            }
        }

        /// <summary>
        /// Every bare text node, at any depth, is wrapped in a:t first, so flattening can stop at
        /// text and ReintroduceRuns can recognise it by the local name "t".
        /// </summary>
        void ReintroduceMarkers(List<ITransUnitObject> elements, StructureCatalog rprCatalog, StructureCatalog fldCatalog, StructureCatalog oMathCatalog, DocumentExportInfo docExportInfo)
        {
            for (var i = 0; i < elements.Count; i++)
            {
                if (elements[i] is TransUnitText)
                {
                    var t = new TransUnitElement("a:t", null);
                    t.Childs.Add(elements[i]);
                    elements[i] = t;
                    continue;
                }

                ReintroduceTextMarkers(elements[i] as TransUnitElement);
            }


            FlattenStructureTillTexts(elements);
            ReintroduceRuns(elements, rprCatalog, fldCatalog, oMathCatalog, docExportInfo);
        }

        /// <summary>
        /// Walks backwards so that replacing one element by several does not shift the indexes
        /// still to be visited.
        /// </summary>
        void FlattenStructureTillTexts(List<ITransUnitObject> elements)
        {
            for (var i = elements.Count - 1; i >= 0; i--)
            {
                var l = FlattenStructureTillTexts(elements[i] as TransUnitElement);
                elements.RemoveAt(i);
                elements.InsertRange(i, l);
            }
        }
        /// <summary>
        /// Fields, a:t nodes and rpr markers that already carry a tagtype are kept whole. Any other
        /// element becomes an open marker (tagtype "o" plus its attributes), its flattened children
        /// and a close marker (tagtype "c"), so a b element around text becomes b(o), a:t, b(c).
        /// </summary>
        List<ITransUnitObject> FlattenStructureTillTexts(TransUnitElement tue)
        {
            var ret = new List<ITransUnitObject>();

            //native and structural init nodes canot be processed, text nodes have to be kept
            if (tue.LocalName == "fld" || tue.Name == "a:t" || (tue.Name == "rpr" && tue.HasAttribute("tagtype", false)))
            {
                ret.Add(tue);
                return ret;
            }

            for (var j = tue.Childs.Count - 1; j >= 0; j--)
            {
                var l = FlattenStructureTillTexts(tue.Childs[j] as TransUnitElement);
                tue.Childs.RemoveAt(j);
                tue.Childs.InsertRange(j, l);
            }
            ret = new List<ITransUnitObject>();

            var structuralInit = new TransUnitElement(tue.Name, null, true);
            structuralInit.AddAttribute(new TransUnitAttribute("tagtype", null, "o"));
            foreach (var att in tue.Attributes)
            {
                structuralInit.AddAttribute(new TransUnitAttribute(att.Name, null, att.Value));
            }

            var structuralEnd = new TransUnitElement(tue.Name, null, true);
            structuralEnd.AddAttribute(new TransUnitAttribute("tagtype", null, "c"));

            ret.Add(structuralInit);
            ret.AddRange(tue.Childs);
            ret.Add(structuralEnd);

            return ret;
        }

        void ReintroduceTextMarkers(TransUnitElement tue)
        {
            for (var j = 0; j < tue.Childs.Count; j++)
            {
                if (tue.Childs[j] is TransUnitText)
                {
                    var t = new TransUnitElement("a:t", null);
                    t.Childs.Add(tue.Childs[j]);
                    tue.Childs[j] = t;
                    continue;
                }

                ReintroduceTextMarkers(tue.Childs[j] as TransUnitElement);
            }
        }

        /// <summary>
        /// Walks the flat marker list with formatting state: b, i, u, sub and super flags switch on
        /// at open markers and off at close markers, and an rpr open marker loads the catalogued
        /// run properties by id while its close marker resets them. Each text then becomes an a:r
        /// with a copy of the current properties plus the target language and the flagged
        /// attributes.
        /// </summary>
        void ReintroduceRuns(List<ITransUnitObject> elements, StructureCatalog rprCatalog, StructureCatalog fldCatalog, StructureCatalog oMathCatalog, DocumentExportInfo docExportInfo)
        {
            var rpr = new TransUnitElement("a:rPr", null);
            var b = false;
            var i = false;
            var u = false;
            var sub = false;
            var super = false;
            var newElements = new List<ITransUnitObject>();
            for (var j = 0; j < elements.Count; j++)
            {
                var c = elements[j] as TransUnitElement;
                switch (c.LocalName)
                {
                    case "b":
                        if (c.GetAttributeValue("tagtype") == "o") b = true;
                        else b = false;
                        break;
                    case "i":
                        if (c.GetAttributeValue("tagtype") == "o") i = true;
                        else i = false;
                        break;
                    case "u":
                        if (c.GetAttributeValue("tagtype") == "o") u = true;
                        else u = false;
                        break;
                    case "sub":
                        if (c.GetAttributeValue("tagtype") == "o") sub = true;
                        else sub = false;
                        break;
                    case "super":
                        if (c.GetAttributeValue("tagtype") == "o") super = true;
                        else super = false;
                        break;
                    // A vertAlign open marker sets sub or super from its val, and its close marker
                    // clears both.
                    case "vertAlign":
                        if (c.GetAttributeValue("tagtype") == "o")
                        {
                            if (c.GetAttributeValue("val") == "subscript") sub = true;
                            if (c.GetAttributeValue("val") == "superscript") super = true;
                        }
                        else { super = sub = false; }
                        break;
                    case "t":
                        var run = new TransUnitElement("a:r", null);
                        var currentRpr = (rpr.Clone() as TransUnitElement);
                        // The target language code is converted from three letters to two before
                        // it is written as the run's lang attribute.
                        currentRpr.AddAttribute(new TransUnitAttribute("lang", null, LanguageData.GetIsoCode2LetterFromIsoCode3Letter(docExportInfo.LanguagePair.Target.LangCode)));

                        if (b)
                        {
                            currentRpr.AddAttribute(new TransUnitAttribute("b", null, "1"));
                        }
                        if (i)
                        {
                            currentRpr.AddAttribute(new TransUnitAttribute("i", null, "1"));
                        }
                        if (u && !currentRpr.HasAttribute("u", false))
                        {
                            currentRpr.AddAttribute(new TransUnitAttribute("u", null, "sng"));
                        }
                        // Sub is checked before super and each is skipped once a baseline exists,
                        // so when both flags are on the run gets the subscript value -25000.
                        if (sub && !currentRpr.HasAttribute("baseline", false))
                        {
                            currentRpr.AddAttribute(new TransUnitAttribute("baseline", null, "-25000"));
                        }
                        if (super && !currentRpr.HasAttribute("baseline", false))
                        {
                            currentRpr.AddAttribute(new TransUnitAttribute("baseline", null, "30000"));
                        }

                        run.Childs.Add(currentRpr);
                        run.Childs.Add(elements[j]);
                        newElements.Add(run);
                        break;
                    case "rpr":
                        if (c.GetAttributeValue("tagtype") == "o")
                        {
                            rpr = rprCatalog.GetStructure(c.GetAttributeValue("id")).Clone() as TransUnitElement;
                        }
                        else
                        {
                            rpr = new TransUnitElement("a:rPr", null);
                        }
                        break;
                    // Field and math open markers are replaced by clones of their catalogued
                    // structures; math close markers produce nothing.
                    case "fld":
                        newElements.Add(fldCatalog.GetStructure(c.GetAttributeValue("id")).Clone());
                        break;
                    case "mo":
                        if (c.GetAttributeValue("tagtype") == "o")
                        {
                            newElements.Add(oMathCatalog.GetStructure(c.GetAttributeValue("id")).Clone());
                        }
                        break;
                    // Any other marker becomes a tag element that keeps its open, close or
                    // self-closing type; attributes other than tagtype are copied only for
                    // prefixed names.
                    default:
                        var newTue = new TransUnitElement(c.Name, c.NamespaceURI, c.GetTransformType("tagtype") == ExITagType.OpenClose, c.GetTransformType("tagtype") == ExITagType.Open, true);
                        if (c.Name.Contains(":"))
                            foreach (var at in c.Attributes)
                                if (at.Name != "tagtype") newTue.AddAttribute(new TransUnitAttribute(at.Name, null, at.Value));
                        newElements.Add(newTue);
                        break;
                }
            }
            elements.Clear();
            elements.AddRange(newElements);
        }

        /// <summary>
        /// Joins neighbouring rpr markers with the same id, scanning backwards so removing the
        /// second of a pair leaves earlier indexes intact. It then skips trailing reference holders
        /// and endParaRPr, and when the last remaining element is the single rpr at startingIdx it
        /// is made structural.
        /// </summary>
        void UniteAndStructuralizeFormating(TransUnitElement p, int startingIdx)
        {
            for (var j = p.Childs.Count - 2; j >= 0; j--)
            {

                if (p.Childs[j] is TransUnitText || p.Childs[j + 1] is TransUnitText)
                {
                    continue;
                }

                var first = p.Childs[j] as TransUnitElement;
                var second = p.Childs[j + 1] as TransUnitElement;

                if (first.Name != "rpr" || second.Name != "rpr" ||
                    first.GetAttributeValue("id") != second.GetAttributeValue("id"))
                {
                    continue;
                }
                first.Childs.AddRange(second.Childs);
                p.Childs.RemoveAt(j + 1);
            }

            var idx = p.Childs.Count - 1;
            var final = idx > -1 ? (p.Childs[idx] as TransUnitElement) : null;
            while (final != null && (final.LocalName == "mmq-references" || final.LocalName == "endParaRPr") && idx > 0)
            {
                final = (p.Childs[--idx] as TransUnitElement);
            }

            if (idx == startingIdx && p.Childs[startingIdx] is TransUnitElement && (p.Childs[startingIdx] as TransUnitElement).Name == "rpr")
            {
                (p.Childs[startingIdx] as TransUnitElement).ChangeNameToStructural();
            }
        }

        /// <summary>
        /// For each run, the formatting read from rPr is stripped of the attributes that are
        /// re-expressed as tags, then overwritten with the paragraph formatting. The text's
        /// children are wrapped in b, i, u, sub and super tags in that order, so a bold italic text
        /// ends up as i around b around the text.
        /// </summary>
        void InsertInterpretedFormating(TransUnitElement p, int startingIdx, SimpleFormating actFormating, bool rtl)
        {
            for (var j = startingIdx; j < p.Childs.Count; j++)
            {
                if ((p.Childs[j] as TransUnitElement).LocalName != "r")
                {
                    continue;
                }

                var run = (p.Childs[j] as TransUnitElement);
                var rpr = run.GetChildReference("rPr");
                var localStyle = new SimpleFormating();
                if (rpr != null)
                {
                    localStyle.LoadFormating(rpr);
                    rpr.RemoveAttribute("lang", false);
                    rpr.RemoveAttribute("b", false);
                    rpr.RemoveAttribute("rtl", false);
                    rpr.RemoveAttribute("i", false);
                    rpr.RemoveAttribute("baseline", false);
                    if (rpr.HasAttribute("u", false))
                    {
                        if (rpr.GetAttributeValue("u") == "none" || rpr.GetAttributeValue("u") == "single")
                        {
                            rpr.RemoveAttribute("u", false);
                        }
                    }
                }

                localStyle.OverwriteWithDetermined(actFormating);

                var text = run.GetChildReference("t");
                if (text == null) continue;
                if (localStyle.Bold == SimpleFormating.Bool.True)
                {
                    var b = new TransUnitElement("b", null);
                    b.Childs.AddRange(text.Childs);
                    text.Childs.Clear();
                    text.Childs.Add(b);
                }
                if (localStyle.Italic == SimpleFormating.Bool.True)
                {
                    var b = new TransUnitElement("i", null);
                    b.Childs.AddRange(text.Childs);
                    text.Childs.Clear();
                    text.Childs.Add(b);
                }
                if (localStyle.Underlined == UnderlineType.Single)
                {
                    var b = new TransUnitElement("u", null);
                    b.Childs.AddRange(text.Childs);
                    text.Childs.Clear();
                    text.Childs.Add(b);
                }
                if (localStyle.VertAlign == VerticalAlignmentType.Subscript)
                {
                    var b = new TransUnitElement("sub", null);
                    b.Childs.AddRange(text.Childs);
                    text.Childs.Clear();
                    text.Childs.Add(b);
                }
                if (localStyle.VertAlign == VerticalAlignmentType.Superscript)
                {
                    var b = new TransUnitElement("super", null);
                    b.Childs.AddRange(text.Childs);
                    text.Childs.Clear();
                    text.Childs.Add(b);
                }
            }
        }

        /// <summary>
        /// Each run's rPr is catalogued once and replaced by its replacement tag, which takes over
        /// the rest of the run's children; each field is catalogued and swapped for its tag at the
        /// same index.
        /// </summary>
        void CatalogizeRPrs(TransUnitElement p, int startingIdx, StructureCatalog rprCatalog, StructureCatalog fldCatalog)
        {
            for (var j = startingIdx; j < p.Childs.Count; j++)
            {
                if ((p.Childs[j] as TransUnitElement).LocalName == "r")
                {
                    var run = (p.Childs[j] as TransUnitElement);

                    var rpr = run.GetChildReference("rPr");
                    if (rpr != null)
                    {
                        if (!rprCatalog.ContainsStructure(rpr))
                        {
                            rprCatalog.CatalogizeStructure(rpr);
                        }
                        var tue = rprCatalog.GetReplacementTagForStructure(rpr, false, false);

                        run.Childs.Remove(rpr);
                        tue.Childs.AddRange(run.Childs);


                        run.Childs.Clear();
                        run.Childs.Add(tue);
                    }
                }
                if ((p.Childs[j] as TransUnitElement).LocalName != "fld")
                {
                    continue;
                }
                {
                    var fld = (p.Childs[j] as TransUnitElement);
                    if (!fldCatalog.ContainsStructure(fld))
                    {
                        fldCatalog.CatalogizeStructure(fld);
                    }
                    var newFld = fldCatalog.GetReplacementTagForStructure(fld, true, true);
                    p.Childs.RemoveAt(j);
                    p.Childs.Insert(j, newFld);
                }
            }
        }

        /// <summary>
        /// First lifts the children of every run into the paragraph, then unwraps t elements both
        /// inside rpr markers and at top level. Backward loops with InsertRange at j + 1 keep the
        /// unvisited indexes stable.
        /// </summary>
        void ClearContent(TransUnitElement p, int startingIdx)
        {
            for (var j = p.Childs.Count - 1; j >= 0; j--)
            {
                if ((p.Childs[j] as TransUnitElement).LocalName == "r")
                {
                    p.Childs.InsertRange(j + 1, (p.Childs[j] as TransUnitElement).Childs);
                    p.Childs.RemoveAt(j);
                }
            }

            for (var j = p.Childs.Count - 1; j >= 0; j--)
            {
                if ((p.Childs[j] as TransUnitElement).LocalName == "rpr")
                {
                    ClearContent(p.Childs[j] as TransUnitElement);
                }

                if ((p.Childs[j] as TransUnitElement).LocalName == "t")
                {
                    p.Childs.InsertRange(j + 1, (p.Childs[j] as TransUnitElement).Childs);
                    p.Childs.RemoveAt(j);
                }
            }
        }

        /// <summary>
        /// Lifts the children of each t element directly into the rpr marker.
        /// </summary>
        void ClearContent(TransUnitElement rpr)
        {
            for (var i = rpr.Childs.Count - 1; i >= 0; i--)
            {
                if ((rpr.Childs[i] as TransUnitElement).LocalName == "t")
                {
                    rpr.Childs.InsertRange(i + 1, (rpr.Childs[i] as TransUnitElement).Childs);
                    rpr.Childs.RemoveAt(i);
                }
            }
        }

        internal List<ITransUnitObject> GetExportablePresentationPart(string presguid)
        {
            return presentationInformations[presguid].ConvertedElements;
        }
        #endregion

        /// <summary>
        /// Pairs each shared-string cell with its numeric style id; cells with a non-numeric style
        /// or without a shared string are skipped.
        /// </summary>
        internal List<StyleToSharedStringAssignment> GetCellStyleIDs()
        {
            var ret = new List<StyleToSharedStringAssignment>();
            foreach (var cell in cellInformations.Values)
            {
                int styleId;
                if (string.IsNullOrEmpty(cell.StyleId) || !int.TryParse(cell.StyleId, out styleId) || cell.SharedStringIdx <= -1)
                {
                    continue;
                }
                ret.Add(new StyleToSharedStringAssignment() { SharedStringId = cell.SharedStringIdx, StyleId  = styleId});
            }

            return ret;
        }

        /// <summary>
        /// Throws for an unknown cell; ContainsSharedStringForCell lets callers check first.
        /// </summary>
        internal long GetSharedStringIdForCell(string cellCode)
        {
            return cellInformations[cellCode].SharedStringIdx;
        }

        internal bool ContainsSharedStringForCell(string cellCode)
        {
            if (!cellInformations.ContainsKey(cellCode)) return false;
            return cellInformations[cellCode].SharedStringIdx >= 0;
        }

        /// <summary>
        /// The cell must already be catalogued; the table name is written as the tableName
        /// attribute when the cell's unit is built.
        /// </summary>
        internal void MarkCellAsTableColumnName(string cellCode, string table)
        {
            cellInformations[cellCode].TableName = table;
        }
    }
}

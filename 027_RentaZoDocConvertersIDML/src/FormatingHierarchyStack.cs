/*
 * Tracks the formatting context during a walk over IDML elements as a stack whose top is index 0,
 * with one entry per open non-empty element. PushElement and PopElement must be called in matching
 * pairs. For elements that trigger a snapshot, PushElement also stores a copy of the whole stack
 * under the element's linid attribute, which GetSnapshotForElement hands back later.
 * GetActiveBUIFormatings reads the top entry and picks bold, italic and underline by precedence.
 * SaveState and CopyNewSnapshots move snapshots added after a saved point from one stack to
 * another. AssertSpreadProcess checks that every push was popped and every snapshot removed.
 */
using System;
using System.Collections.Generic;
using RentaZo.Common;

namespace RentaZo.DocConverters.IDML;



class FormatingHierarchyStack
{
    #region private and internal members

    /// <summary>
    /// Snapshots are keyed by linid attribute value; each one is a separate stack built from copied
    /// entries.
    /// </summary>
    private Dictionary<string, FormatingHierarchyStack> snapshots = new Dictionary<string, FormatingHierarchyStack>();
    private List<FormatingHierarchyEntry> stack = new List<FormatingHierarchyEntry>();
    private Dictionary<string, TableStyle> TableStyles;
    private Dictionary<string, CellStyle> CellStyles;
    private Dictionary<string, Style> ParagraphStyles;
    private Dictionary<string, Style> CharacterStyles;
    private bool treatSemiboldAsBold;
    private IProgressContext progress;
    /// <summary>
    /// Keys present when SaveState last ran. The array is empty until then, so CopyNewSnapshots
    /// treats every snapshot as new.
    /// </summary>
    private string[] savedKeys = new string[0];

    internal FormatingHierarchyStack(Dictionary<string, TableStyle> TableStyles, Dictionary<string, CellStyle> CellStyles, Dictionary<string, Style> ParagraphStyles, Dictionary<string, Style> CharacterStyles, bool treatSemiboldAsBold, IProgressContext progress)
    {
        this.TableStyles = TableStyles;
        this.CellStyles = CellStyles;
        this.ParagraphStyles = ParagraphStyles;
        this.CharacterStyles = CharacterStyles;
        this.treatSemiboldAsBold = treatSemiboldAsBold;
        this.progress = progress;
    }

    /// <summary>
    /// Empty elements add no entry, and PopElement skips them the same way, which keeps the pairs
    /// balanced. The snapshot is taken after the push, so it includes the element's own entry.
    /// </summary>
    internal void PushElement(IdmlElement idmlElement, bool importHiddenConditionalText)
    {
        if (!idmlElement.IsEmpty)
        {
            FormatingHierarchyEntry lastEntry = LastEntry;
            FormatingHierarchyEntry newElement = FormatingHierarchyEntry.CreateNewEntry(
                  lastEntry
                , idmlElement
                , TableStyles
                , CellStyles
                , ParagraphStyles
                , CharacterStyles
                , treatSemiboldAsBold
                , progress
            );
            if (newElement != null)
            {
                stack.Insert(0, newElement);
            }
        }
        if (IsSnapshotTrigger(idmlElement, importHiddenConditionalText))
        {
            CreateSnapshotForElement(idmlElement);
        }
    }

    private void CreateSnapshotForElement(IdmlElement idmlElement)
    {
        // Each entry is copied, so later pushes and pops on this stack do not change the snapshot.
        FormatingHierarchyStack snapshot = new FormatingHierarchyStack(TableStyles, CellStyles, ParagraphStyles, CharacterStyles, treatSemiboldAsBold, progress);
        for (int stackIndex = 0; stackIndex < stack.Count; stackIndex++)
        {
            FormatingHierarchyEntry copiedEntry = stack[stackIndex].Copy();
            snapshot.stack.Add(copiedEntry);
        }
        string elemId = idmlElement.GetAttribute("linid");
        // Dictionary.Add throws if an element with the same linid already has a snapshot that has
        // not been removed.
        snapshots.Add(elemId, snapshot);
    }

    /// <summary>
    /// True when the element's Name is a key of MMQName2Idml. "hdt" counts only with
    /// importHiddenConditionalText, and an element whose LocalName is "nontrans-hlink" never
    /// counts.
    /// </summary>
    private static bool IsSnapshotTrigger(IdmlElement idmlElement, bool importHiddenConditionalText)
    {
        if (IdmlElement.MMQName2Idml.ContainsKey(idmlElement.Name))
        {
            if (idmlElement.Name != "hdt" || importHiddenConditionalText)
            {
                return idmlElement.LocalName != "nontrans-hlink";
            }
        }

        return false;
    }

    /// <summary>
    /// Top of the stack, or null when the stack is empty.
    /// </summary>
    internal FormatingHierarchyEntry LastEntry
    {
        get
        {
            if (stack.Count == 0)
            {
                return null;
            }

            return stack[0];
        }
    }

    /// <summary>
    /// The entry built from stack[1] is only tested for null and then discarded. CreateNewEntry
    /// never returns null, so each non-empty element removes the top entry, and popping an empty
    /// stack throws.
    /// </summary>
    internal void PopElement(IdmlElement idmlElement)
    {
        if (idmlElement.IsEmpty)
        {
            return;
        }
        FormatingHierarchyEntry previousEntry;
        if (stack.Count <= 1)
        {
            previousEntry = null;
        }
        else
        {
            previousEntry = stack[1];
        }
        FormatingHierarchyEntry newElement = FormatingHierarchyEntry.CreateNewEntry(
              previousEntry
            , idmlElement
            , TableStyles
            , CellStyles
            , ParagraphStyles
            , CharacterStyles
            , treatSemiboldAsBold
            , progress
        );
        if (newElement != null)
        {
            stack.RemoveAt(0);
        }
    }

    /// <summary>
    /// Call this before GetSnapshotForElement, which indexes the dictionary directly and throws on
    /// an unknown key.
    /// </summary>
    internal bool HasSnapshotForElement(IdmlElement element)
    {
        if (!element.HasAttribute("linid"))
        {
            return false;
        }
        string elemId = element.GetAttribute("linid");
        return snapshots.ContainsKey(elemId);
    }

    internal FormatingHierarchyStack GetSnapshotForElement(IdmlElement element)
    {
        string elemId = element.GetAttribute("linid");
        FormatingHierarchyStack res = snapshots[elemId];
        // The snapshot is removed only when the element's Name is a key of IdmlName2MMQ. Otherwise
        // it stays, can be fetched again, and makes AssertSpreadProcess fail while it remains.
        if (IdmlElement.IdmlName2MMQ.ContainsKey(element.Name))
        {
            snapshots.Remove(elemId);
        }
        return res;
    }

    /// <summary>
    /// Throws unless every push was popped and every snapshot removed.
    /// </summary>
    internal void AssertSpreadProcess()
    {
        if (stack.Count != 0 || snapshots.Count != 0)
        {
            throw new ApplicationException("Spread formating processing failed.");
        }
    }

    /// <summary>
    /// Precedence, highest first: the top entry's local overrides, its character style, its
    /// paragraph style, then the cell style the table style gives the cell's region. For each of
    /// the three flags the first source with a determined value wins. Flags that no source
    /// determines keep the caller's values. Requires a non-empty stack.
    /// </summary>
    internal void GetActiveBUIFormatings(ref bool bold, ref bool italic, ref bool underline)
    {
        bool boldApplied = false;
        bool italicApplied = false;
        bool underlineApplied = false;

        if (LastEntry.LocalBold != InterpretedFormating.FormatingType.Undetermined)
        {
            bold = LastEntry.LocalBold == InterpretedFormating.FormatingType.On;
            boldApplied = true;
        }
        if (LastEntry.LocalItalic != InterpretedFormating.FormatingType.Undetermined)
        {
            italic = LastEntry.LocalItalic == InterpretedFormating.FormatingType.On;
            italicApplied = true;
        }
        if (LastEntry.LocalUnderline != InterpretedFormating.FormatingType.Undetermined)
        {
            underline = LastEntry.LocalUnderline == InterpretedFormating.FormatingType.On;
            underlineApplied = true;
        }
        if (LastEntry.ActCharacterStyle != null)
        {
            if (!boldApplied && LastEntry.ActCharacterStyle.InterpretedBold != InterpretedFormating.FormatingType.Undetermined)
            {
                bold = LastEntry.ActCharacterStyle.InterpretedBold == InterpretedFormating.FormatingType.On;
                boldApplied = true;
            }
            if (!italicApplied && LastEntry.ActCharacterStyle.InterpretedItalic != InterpretedFormating.FormatingType.Undetermined)
            {
                italic = LastEntry.ActCharacterStyle.InterpretedItalic == InterpretedFormating.FormatingType.On;
                italicApplied = true;
            }
            if (!underlineApplied && LastEntry.ActCharacterStyle.InterpretedUnderline != InterpretedFormating.FormatingType.Undetermined)
            {
                underline = LastEntry.ActCharacterStyle.InterpretedUnderline == InterpretedFormating.FormatingType.On;
                underlineApplied = true;
            }
        }
        if (LastEntry.ActParagraphStyle != null)
        {
            if (!boldApplied && LastEntry.ActParagraphStyle.InterpretedBold != InterpretedFormating.FormatingType.Undetermined)
            {
                bold = LastEntry.ActParagraphStyle.InterpretedBold == InterpretedFormating.FormatingType.On;
                boldApplied = true;
            }
            if (!italicApplied && LastEntry.ActParagraphStyle.InterpretedItalic != InterpretedFormating.FormatingType.Undetermined)
            {
                italic = LastEntry.ActParagraphStyle.InterpretedItalic == InterpretedFormating.FormatingType.On;
                italicApplied = true;
            }
            if (!underlineApplied && LastEntry.ActParagraphStyle.InterpretedUnderline != InterpretedFormating.FormatingType.Undetermined)
            {
                underline = LastEntry.ActParagraphStyle.InterpretedUnderline == InterpretedFormating.FormatingType.On;
                underlineApplied = true;
            }
        }
        // Inside a table, the cell's region is found from its position, and that region's cell
        // style supplies whatever is still undetermined.
        if (LastEntry.ActTable != null)
        {
            if (LastEntry.ActCell == null)
            {
                throw new ApplicationException("Cell is expected here.");
            }
            // The cell name is split at its first colon into column and row; for example "2:0"
            // gives column "2" and row "0".
            string cellname = LastEntry.ActCell.Name;
            string colname = cellname.Substring(0, cellname.IndexOf(':'));
            string rowname = cellname.Substring(cellname.IndexOf(':') + 1);
            // Row and column numbers are the 1-based positions of those names in RowNames and
            // ColumnNames; a name that is not found throws.
            int rownum = -1;
            for (int rowindex = 0; rowindex < LastEntry.ActTable.RowNames.Count; rowindex++)
            {
                if (LastEntry.ActTable.RowNames[rowindex] == rowname)
                {
                    rownum = rowindex + 1;
                    break;
                }
            }
            if (rownum < 0)
            {
                throw new ApplicationException("Something is wrong with table row namings.");
            }
            int colnum = -1;
            for (int colindex = 0; colindex < LastEntry.ActTable.ColumnNames.Count; colindex++)
            {
                if (LastEntry.ActTable.ColumnNames[colindex] == colname)
                {
                    colnum = colindex + 1;
                    break;
                }
            }
            if (colnum < 0)
            {
                throw new ApplicationException("Something is wrong with table column namings.");
            }
            // Later checks overwrite earlier ones, so column beats row, and a one-column table
            // gives RightColumn. With 5 rows, 1 header row, 1 footer row and 3 columns, the cell
            // at row 1, column 2 is Header, while the cell at row 5, column 1 is LeftColumn.
            CellType celltype = CellType.Body;
            if (rownum <= LastEntry.ActTable.HeaderRowCount)
            {
                celltype = CellType.Header;
            }
            if (rownum > LastEntry.ActTable.RowNames.Count - LastEntry.ActTable.FooterRowCount)
            {
                celltype = CellType.Footer;
            }
            if (colnum == 1)
            {
                celltype = CellType.LeftColumn;
            }
            if (colnum == LastEntry.ActTable.ColumnCount)
            {
                celltype = CellType.RightColumn;
            }

            // A region whose SameAsBodyRegion is True uses the body region's cell style instead of
            // its own.
            string celltemplatestyle = null;
            switch (celltype)
            {
                case CellType.Header:
                    celltemplatestyle = LastEntry.ActTableStyle.HeaderRegionCellStyle;
                    if (LastEntry.ActTableStyle.HeaderRegionSameAsBodyRegion == IdmlCommon.ThreeStateBool.True)
                    {
                        celltemplatestyle = LastEntry.ActTableStyle.BodyRegionCellStyle;
                    }
                    break;
                case CellType.Footer:
                    celltemplatestyle = LastEntry.ActTableStyle.FooterRegionCellStyle;
                    if (LastEntry.ActTableStyle.FooterRegionSameAsBodyRegion == IdmlCommon.ThreeStateBool.True)
                    {
                        celltemplatestyle = LastEntry.ActTableStyle.BodyRegionCellStyle;
                    }
                    break;
                case CellType.RightColumn:
                    celltemplatestyle = LastEntry.ActTableStyle.RightColumnRegionCellStyle;
                    if (LastEntry.ActTableStyle.RightColumnRegionSameAsBodyRegion == IdmlCommon.ThreeStateBool.True)
                    {
                        celltemplatestyle = LastEntry.ActTableStyle.BodyRegionCellStyle;
                    }
                    break;
                case CellType.LeftColumn:
                    celltemplatestyle = LastEntry.ActTableStyle.LeftColumnRegionCellStyle;
                    if (LastEntry.ActTableStyle.LeftColumnRegionSameAsBodyRegion == IdmlCommon.ThreeStateBool.True)
                    {
                        celltemplatestyle = LastEntry.ActTableStyle.BodyRegionCellStyle;
                    }
                    break;
                case CellType.Body:
                    celltemplatestyle = LastEntry.ActTableStyle.BodyRegionCellStyle;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // A null template name or the value "n" means no template cell style is applied.
            if (celltemplatestyle != null && celltemplatestyle != "n")
            {
                CellStyle templateCellStyle = null;
                if (CellStyles.ContainsKey(celltemplatestyle))
                {
                    templateCellStyle = CellStyles[celltemplatestyle];
                }
                else
                {
                    bool found = false;
                    foreach (System.Collections.Generic.KeyValuePair<string, CellStyle> styleEntry in CellStyles)
                    {
                        if (styleEntry.Value.Self == celltemplatestyle || styleEntry.Value.Name == celltemplatestyle)
                        {
                            templateCellStyle = styleEntry.Value;
                            found = true;
                            break;
                        }
                    }

                    if (!found)
                    {
                        throw new ApplicationException("Base style not found.");
                    }
                }

                // This is the last source, so the applied flags are not updated here.
                if (!boldApplied && templateCellStyle.InterpretedBold != InterpretedFormating.FormatingType.Undetermined)
                {
                    bold = templateCellStyle.InterpretedBold == InterpretedFormating.FormatingType.On;
                }
                if (!italicApplied && templateCellStyle.InterpretedItalic != InterpretedFormating.FormatingType.Undetermined)
                {
                    italic = templateCellStyle.InterpretedItalic == InterpretedFormating.FormatingType.On;
                }
                if (!underlineApplied && templateCellStyle.InterpretedUnderline != InterpretedFormating.FormatingType.Undetermined)
                {
                    underline = templateCellStyle.InterpretedUnderline == InterpretedFormating.FormatingType.On;
                }
            }
        }
    }

    /// <summary>
    /// Records the current snapshot keys so that CopyNewSnapshots can later tell which snapshots
    /// were added afterwards.
    /// </summary>
    internal void SaveState()
    {
        savedKeys = new string[snapshots.Count];
        snapshots.Keys.CopyTo(savedKeys, 0);
    }

    /// <summary>
    /// Adds to this stack every snapshot of the given stack whose key was absent when that stack
    /// last called SaveState. The snapshot objects are shared, not copied, and Add throws if this
    /// stack already holds the key.
    /// </summary>
    internal void CopyNewSnapshots(FormatingHierarchyStack snapshot)
    {
        List<string> alreadyExists = new List<string>(snapshot.savedKeys);
        foreach (KeyValuePair<string, FormatingHierarchyStack> theNewstate in snapshot.snapshots)
        {
            if (!alreadyExists.Contains(theNewstate.Key))
            {
                snapshots.Add(theNewstate.Key, theNewstate.Value);
            }
        }
    }
    /// <summary>
    /// The table region of a cell, which decides which of the table style's region cell styles
    /// applies.
    /// </summary>
    private enum CellType
    {
        Header,
        Footer,
        RightColumn,
        LeftColumn,
        Body
    }
}
#endregion

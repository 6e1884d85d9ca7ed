/*
 * Represents one level of formatting context while walking IDML content. It holds the active
 * table, cell, table style, cell style, paragraph style and character style, plus local bold,
 * italic and underline overrides. CreateNewEntry starts from a copy of the enclosing entry and
 * then, by the element's local name, replaces the members that element defines, finding style
 * names in the given dictionaries. Table, Cell and ParagraphStyleRange clear the local overrides
 * before applying their own. CharacterStyleRange keeps the enclosing overrides unless its own
 * attributes set them. Any other element yields an unchanged copy.
 */
using System;
using RentaZo.Common;

namespace RentaZo.DocConverters.IDML;



class FormatingHierarchyEntry
{
    /// <summary>
    /// These are fields rather than properties because CreateNewEntry passes them by ref to
    /// InterpretBIUFormating; LocalUnderline is only ever assigned directly.
    /// </summary>
    internal InterpretedFormating.FormatingType LocalBold, LocalItalic;

    /// <summary>
    /// Every local override starts as Undetermined, which makes GetActiveBUIFormatings fall back to
    /// the styles.
    /// </summary>
    private FormatingHierarchyEntry()
    {
        LocalUnderline = LocalBold = LocalItalic = InterpretedFormating.FormatingType.Undetermined;
    }

    internal TableStyle ActTableStyle { get; set; }
    internal CellStyle ActCellStyle { get; set; }
    internal Style ActParagraphStyle { get; set; }
    internal Style ActCharacterStyle { get; set; }
    internal InterpretedFormating.FormatingType LocalUnderline { get; set; }
    internal Table ActTable { get; set; }
    internal Cell ActCell { get; set; }

    /// <summary>
    /// Assigns each member to a new entry, so later changes to the copy's members do not affect
    /// this entry or the entries below it on the stack.
    /// </summary>
    internal FormatingHierarchyEntry Copy()
    {
        FormatingHierarchyEntry res = new FormatingHierarchyEntry();

        res.ActCellStyle = ActCellStyle;
        res.ActCharacterStyle = ActCharacterStyle;
        res.ActParagraphStyle = ActParagraphStyle;
        res.ActTableStyle = ActTableStyle;
        res.LocalBold = LocalBold;
        res.LocalItalic = LocalItalic;
        res.LocalUnderline = LocalUnderline;
        res.ActTable = ActTable;
        res.ActCell = ActCell;

        return res;
    }

    /// <summary>
    /// Always returns a new entry, never null. With no lastEntry the entry starts from defaults:
    /// all overrides Undetermined and every reference null. Throws ApplicationException when a
    /// named table, cell or character style cannot be found.
    /// </summary>
    internal static FormatingHierarchyEntry CreateNewEntry(
          FormatingHierarchyEntry lastEntry, IdmlElement idmlElement
        , System.Collections.Generic.Dictionary<string, TableStyle> TableStyles
        , System.Collections.Generic.Dictionary<string, CellStyle> CellStyles
        , System.Collections.Generic.Dictionary<string, Style> ParagraphStyles
        , System.Collections.Generic.Dictionary<string, Style> CharacterStyles
        , bool treatSemiboldAsBold
        , IProgressContext progress
    )
    {
        FormatingHierarchyEntry newElement;
        if (lastEntry != null)
        {
            newElement = lastEntry.Copy();
        }
        else
        {
            newElement = new FormatingHierarchyEntry();
        }

        switch (idmlElement.LocalName)
        {
            case "Table":
                // A table starts a fresh local context, so overrides from the surrounding text do
                // not carry into it. ActCell keeps the enclosing cell until a Cell element sets
                // it.
                newElement.LocalBold = newElement.LocalItalic = newElement.LocalUnderline = InterpretedFormating.FormatingType.Undetermined;
                Table currentTable = Table.CreateTable(idmlElement);
                newElement.ActTable = currentTable;
                if (idmlElement.HasAttribute("AppliedTableStyle"))
                {
                    string appliedTableStyleName = idmlElement.GetAttribute("AppliedTableStyle");
                    // A style name is matched first as a dictionary key, then as the Self or Name
                    // of any entry; the first such match wins.
                    if (TableStyles.ContainsKey(appliedTableStyleName))
                    {
                        newElement.ActTableStyle = TableStyles[appliedTableStyleName];
                    }
                    else
                    {
                        bool found = false;
                        foreach (System.Collections.Generic.KeyValuePair<string, TableStyle> styleEntry in TableStyles)
                        {
                            if (styleEntry.Value.Self == appliedTableStyleName || styleEntry.Value.Name == appliedTableStyleName)
                            {
                                newElement.ActTableStyle = styleEntry.Value;
                                found = true;
                                break;
                            }
                        }

                        if (!found)
                        {
                            throw new ApplicationException("Base style not found.");
                        }
                    }
                }
                else
                {
                    // Without an AppliedTableStyle attribute, any table style inherited from an
                    // enclosing table is cleared.
                    newElement.ActTableStyle = null;
                }
                break;
            case "Cell":
                // A cell also resets the local overrides. It records the new cell for the row and
                // column lookup in GetActiveBUIFormatings.
                newElement.LocalBold = newElement.LocalItalic = newElement.LocalUnderline = InterpretedFormating.FormatingType.Undetermined;
                Cell currentCell = Cell.CreateCell(idmlElement);
                newElement.ActCell = currentCell;
                if (idmlElement.HasAttribute("AppliedCellStyle"))
                {
                    string appliedCellStyleName = idmlElement.GetAttribute("AppliedCellStyle");
                    if (CellStyles.ContainsKey(appliedCellStyleName))
                    {
                        newElement.ActCellStyle = CellStyles[appliedCellStyleName];
                    }
                    else
                    {
                        bool found = false;
                        foreach (System.Collections.Generic.KeyValuePair<string, CellStyle> styleEntry in CellStyles)
                        {
                            if (styleEntry.Value.Self == appliedCellStyleName || styleEntry.Value.Name == appliedCellStyleName)
                            {
                                newElement.ActCellStyle = styleEntry.Value;
                                found = true;
                                break;
                            }
                        }

                        if (!found)
                        {
                            throw new ApplicationException("Base style not found.");
                        }
                    }
                }
                else
                {
                    // Without AppliedCellStyle the cell carries no cell style, even inside a table
                    // that has a table style.
                    newElement.ActCellStyle = null;
                }
                break;
            case "ParagraphStyleRange":
                // Each paragraph range starts with no local overrides; its Underline and FontStyle
                // attributes below then set them.
                newElement.LocalBold = newElement.LocalItalic = newElement.LocalUnderline = InterpretedFormating.FormatingType.Undetermined;
                if (idmlElement.HasAttribute("AppliedParagraphStyle"))
                {
                    string appliedParagraphStyle = idmlElement.GetAttribute("AppliedParagraphStyle");
                    if (ParagraphStyles.ContainsKey(appliedParagraphStyle))
                    {
                        newElement.ActParagraphStyle = ParagraphStyles[appliedParagraphStyle];
                    }
                    else
                    {
                        bool found = false;
                        foreach (System.Collections.Generic.KeyValuePair<string, Style> styleEntry in ParagraphStyles)
                        {
                            if (styleEntry.Value.Self == appliedParagraphStyle || styleEntry.Value.Name == appliedParagraphStyle)
                            {
                                newElement.ActParagraphStyle = styleEntry.Value;
                                found = true;
                                break;
                            }
                        }
                        // Of the four style lookups, only this one accepts an unknown name.
                        if (!found)
                        {
                            newElement.ActParagraphStyle = null;
                            // QE #5173: if the style can't be found, don't break; log a warning, and use the default.

                            if (progress != null)
                            {
                                progress.LogWarningLocalized(ExceptionMessageSources.DevelopersOnly, "IdmlConverter.MissingReferencedSyleWarning", appliedParagraphStyle);
                            }
                        }
                    }
                }
                else
                {
                    newElement.ActParagraphStyle = null;
                }
                if (idmlElement.HasAttribute("Underline"))
                {
                    // Underline is set to On or Off by InterpretBoolValue only when the attribute
                    // exists; otherwise the Undetermined value from the reset stands.
                    newElement.LocalUnderline = IdmlCommon.InterpretBoolValue(idmlElement.GetAttribute("Underline")) ? InterpretedFormating.FormatingType.On : InterpretedFormating.FormatingType.Off;
                }
                if (idmlElement.HasAttribute("FontStyle"))
                {
                    // InterpretBIUFormating receives the bold and italic overrides by ref,
                    // together with the FontStyle text and treatSemiboldAsBold.
                    IdmlCommon.InterpretBIUFormating(
                          idmlElement.GetAttribute("FontStyle")
                        , ref newElement.LocalBold, ref newElement.LocalItalic
                        , treatSemiboldAsBold
                    );
                }
                break;
            case "CharacterStyleRange":
                // No reset here: a character range inherits the enclosing paragraph range's local
                // overrides and replaces only those that its own attributes set.
                if (idmlElement.HasAttribute("AppliedCharacterStyle"))
                {
                    string appliedCharacterStyle = idmlElement.GetAttribute("AppliedCharacterStyle");
                    if (CharacterStyles.ContainsKey(appliedCharacterStyle))
                    {
                        newElement.ActCharacterStyle = CharacterStyles[appliedCharacterStyle];
                    }
                    else
                    {
                        bool found = false;
                        foreach (System.Collections.Generic.KeyValuePair<string, Style> styleEntry in CharacterStyles)
                        {
                            if (styleEntry.Value.Self == appliedCharacterStyle || styleEntry.Value.Name == appliedCharacterStyle)
                            {
                                newElement.ActCharacterStyle = styleEntry.Value;
                                found = true;
                                break;
                            }
                        }

                        if (!found)
                        {
                            throw new ApplicationException("Base style not found.");
                        }
                    }
                }
                else
                {
                    // Without AppliedCharacterStyle, any character style from an enclosing range
                    // is dropped.
                    newElement.ActCharacterStyle = null;
                }
                if (idmlElement.HasAttribute("Underline"))
                {
                    newElement.LocalUnderline = IdmlCommon.InterpretBoolValue(idmlElement.GetAttribute("Underline")) ? InterpretedFormating.FormatingType.On : InterpretedFormating.FormatingType.Off;
                }
                if (idmlElement.HasAttribute("FontStyle"))
                {
                    IdmlCommon.InterpretBIUFormating(idmlElement.GetAttribute("FontStyle")
                        , ref newElement.LocalBold, ref newElement.LocalItalic
                        , treatSemiboldAsBold
                    );
                }
                break;
            // Other elements change nothing, so their entry equals the enclosing context.
            default:
                break;
        }

        return newElement;
    }
}

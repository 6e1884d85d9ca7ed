using System;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.XML;

namespace RentaZo.DocConverters.OpenXML.Common
{
    /// <summary>
    /// In the formatting enums below, Undetermined is 0 and so is the default value, except in
    /// OnOffType, where On is 0.
    /// </summary>
    public enum UnderlineType
    {
        Undetermined = 0,
        Single,
        None,
        Other,
        Double,
        // The names the DOCX converter's other version uses.
        undefined = Undetermined, single = Single, none = None, other = Other
    }

    public enum VerticalAlignmentType
    {
        Undetermined = 0,
        Subscript,
        Superscript,
        None,
        // The names the DOCX converter's other version uses.
        undefined = Undetermined, subscript = Subscript, superscript = Superscript, none = None
    }

    /// <summary>
    /// Undetermined is the last member here, so default(OnOffType) is On, not Undetermined.
    /// </summary>
    public enum OnOffType
    {
        On,
        Off,
        Undetermined,
        // The names the DOCX converter's other version uses.
        True = On, False = Off
    }

    /// <summary>
    /// The values run from the most specific corner cells down to row and column bands.
    /// </summary>
    public enum TableStyleTypeEnum
    {
        lastRowLastColumn = 0,
        lastRowFirstColumn,
        firstRowLastColumn,
        firstRowFirstColumn,
        lastRow,
        firstRow,
        lastColumn,
        firstColumn,
        evenHBand,
        oddHBand,
        evenVBand,
        oddVBand,
        Undetermined,
        // Word's names (ST_TblStyleOverrideType, read by the DOCX converter) and its short forms.
        seCell = lastRowLastColumn, swCell = lastRowFirstColumn, neCell = firstRowLastColumn, nwCell = firstRowFirstColumn,
        lastRowFirstCol = lastRowFirstColumn, firstRowLastCol = firstRowLastColumn, firstRowFirstCol = firstRowFirstColumn,
        lastCol = lastColumn, firstCol = firstColumn,
        band1Horz = oddHBand, band2Horz = evenHBand, band1Vert = oddVBand, band2Vert = evenVBand
    }

    public enum StyleType
    {
        Paragrapgh = 0,
        Character,
        Table,
        Numbering,
        Undetermined,
        // The names the DOCX converter uses.
        Paragraph = Paragrapgh, paragraph = Paragrapgh, character = Character, table = Table, numbering = Numbering
    }
}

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
        Other
    }

    public enum VerticalAlignmentType
    {
        Undetermined = 0,
        Subscript,
        Superscript,
        None
    }

    /// <summary>
    /// Undetermined is the last member here, so default(OnOffType) is On, not Undetermined.
    /// </summary>
    public enum OnOffType
    {
        On,
        Off,
        Undetermined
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
        Undetermined
    }

    public enum StyleType
    {
        Paragrapgh = 0,
        Character,
        Table,
        Numbering,
        Undetermined
    }
}

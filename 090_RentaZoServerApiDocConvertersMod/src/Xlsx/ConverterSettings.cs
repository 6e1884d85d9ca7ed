namespace RentaZo.Server.Api.DocConverters.Model.Xlsx
{
    using System;
    using System.Linq;
    using global::RentaZo.Server.Api.DocConverters.Model.Common;
    using ProtoBuf;

    /// <summary>
    /// A single cell address; ToString joins column letters and row, e.g. Column "B" and Row 12
    /// give "B12", with no separator and no validation.
    /// </summary>
    [ProtoContract]
    public class Cell
    {
        /// <summary>
        /// Gets the column number.
        /// </summary>
        [ProtoMember(1)]
        public string Column { get; init; } = default!;

        /// <summary>
        /// Gets the row number.
        /// </summary>
        [ProtoMember(2)]
        public int Row { get; init; } = default!;

        /// <summary>
        /// A null Column prints as empty text, so an unset cell yields only the row number.
        /// </summary>
        public override string ToString() => $"{Column}{Row}";
    }

    /// <summary>
    /// ToString gives sheet-qualified notation, e.g. Sheet "Data" from B2 to D9 gives "Data!B2:D9";
    /// sheet names with spaces are not quoted.
    /// </summary>
    [ProtoContract]
    public class CellRange
    {
        /// <summary>
        /// Gets the sheet name.
        /// </summary>
        [ProtoMember(1)]
        public string Sheet { get; init; } = default!;

        /// <summary>
        /// Gets the start cell.
        /// </summary>
        [ProtoMember(2)]
        public Cell StartCell { get; init; } = default!;

        /// <summary>
        /// Gets the end cell.
        /// </summary>
        [ProtoMember(3)]
        public Cell EndCell { get; init; } = default!;

        /// <summary>
        /// A null StartCell or EndCell interpolates as empty text, so the output may read "Data!:"
        /// rather than throwing.
        /// </summary>
        public override string ToString() => $"{Sheet}!{StartCell}:{EndCell}";
    }

    /// <summary>
    /// Pairs a cell range with the offset at which its comment or context ID is read, used by the
    /// Defined options in the Xlsx settings.
    /// </summary>
    [ProtoContract]
    public class CellRangeRelativePosition
    {
        /// <summary>
        /// Gets the selected cell range.
        /// </summary>
        [ProtoMember(1)]
        public CellRange CellRange { get; init; } = default!;

        /// <summary>
        /// Gets the relative import position.
        /// </summary>
        [ProtoMember(2)]
        public RelativePosition RelativePosition { get; init; } = default!;
    }

    /// <summary>
    /// Offset is stored as a magnitude and the sign comes from HorizontalDirection, so callers
    /// should keep Offset non-negative to avoid a double negative.
    /// </summary>
    [ProtoContract]
    public class RelativeColumn
    {
        /// <summary>
        /// Gets the number of cells a row/column is offset from the reference cell.
        /// </summary>
        [ProtoMember(1)]
        public int Offset { get; init; } = default!;

        /// <summary>
        /// Gets whether to use direction Offset is based on.
        /// </summary>
        [ProtoMember(2)]
        public HorizontalDirection HorizontalDirection { get; init; } = default!;

        /// <summary>
        /// Signed text form: Offset 3 with Left gives "-3", with any other direction "3"; zero
        /// always gives "0" whatever the direction.
        /// </summary>
        public override string ToString() => 0 switch
        {
            _ when Offset == 0 => "0",
            _ when HorizontalDirection == HorizontalDirection.Left => $"{-Offset}",
            _ => $"{Offset}",
        };
    }

    /// <summary>
    /// Location of the source cell relative to a reference cell; both parts are declared non-null
    /// but are null unless set or deserialized.
    /// </summary>
    [ProtoContract]
    public class RelativePosition
    {
        /// <summary>
        /// Gets/inits the relative row.
        /// </summary>
        [ProtoMember(1)]
        public RelativeRow RelativeRow { get; init; } = default!;

        /// <summary>
        /// Gets/inits the relative column.
        /// </summary>
        [ProtoMember(2)]
        public RelativeColumn RelativeColumn { get; init; } = default!;
    }

    /// <summary>
    /// Vertical counterpart of RelativeColumn, again holding a magnitude plus a direction.
    /// </summary>
    [ProtoContract]
    public class RelativeRow
    {
        /// <summary>
        /// Gets the number of cells a row/column is offset from the reference cell.
        /// </summary>
        [ProtoMember(1)]
        public int Offset { get; init; } = default!;

        /// <summary>
        /// Gets/inits the direction of the relative row.
        /// </summary>
        [ProtoMember(2)]
        public VerticalDirection VerticalDirection { get; init; } = default!;

        /// <summary>
        /// Offset 2 with Up gives "-2", otherwise "2"; a zero offset ignores the direction.
        /// </summary>
        public override string ToString() => 0 switch
        {
            _ when Offset == 0 => "0",
            _ when VerticalDirection == VerticalDirection.Above => $"{-Offset}",
            _ => $"{Offset}",
        };
    }

    /// <summary>
    /// Field numbers 1 to 23 form the wire contract and must stay stable; the relative-position and
    /// cell-range fields only matter when their matching Import flag and From choice select them,
    /// and the other branch's fields are still serialized and simply ignored.
    /// </summary>
    [ProtoContract]
    public record XlsxConverterSettingsDto : FilterConfigurationSettingsBaseDto
    {
        /// <summary>
        /// The type of the filter configuration.
        /// </summary>
        [ProtoMember(1)]
        public override FilterTypes Type { get; init; } = FilterTypes.Xlsx;

        /// <summary>
        /// Determines what content is imported from the selected cell range(s).
        /// </summary>
        [ProtoMember(2)]
        public ImportScope ImportScope { get; init; }

        /// <summary>
        /// When <see cref="ImportScope"/> is set to <see cref="ImportScope.Selected"/> all selected cell ranges will be imported.
        /// </summary>
        [ProtoMember(3)]
        public CellRange[] SelectedCellRanges { get; init; } = Array.Empty<CellRange>();

        /// <summary>
        /// Gets/inits the cell processing order.
        /// </summary>
        [ProtoMember(4)]
        public CellProcessingOrder CellProcessingOrder { get; init; }

        /// <summary>
        /// A value indicating whether to include worksheet names in the segments.
        /// </summary>
        [ProtoMember(5)]
        public bool ImportWorksheetNames { get; init; } = false;

        /// <summary>
        /// A value indicating whether to adjust the references in the formulas.
        /// </summary>
        [ProtoMember(6)]
        public bool AdjustReferences { get; init; } = false;

        /// <summary>
        /// Gets/inits a value indicating whether to include headers and footers in the segments.
        /// </summary>
        [ProtoMember(7)]
        public bool IncludeHeaderAndFooter { get; init; } = false;

        /// <summary>
        /// Gets/inits a value indicating whether to include graphics in the import.
        /// </summary>
        [ProtoMember(8)]
        public bool ImportTextFromChartAndTextboxes { get; init; } = false;

        /// <summary>
        /// A value indicating whether to include alternative basic text of objects in the segments.
        /// </summary>
        [ProtoMember(9)]
        public bool IncludeAltText { get; init; } = false;

        /// <summary>
        /// Gets/inits a value indicating whether to skip hidden rows.
        /// </summary>
        [ProtoMember(10)]
        public bool SkipHiddenRows { get; init; } = false;

        /// <summary>
        /// Gets a value indicating whether to include hidden worksheets or not.
        /// </summary>
        [ProtoMember(11)]
        public bool IncludeHiddenWorksheets { get; init; } = false;

        /// <summary>
        /// Gets a value indicating whether to include cells with formulas or not.
        /// </summary>
        [ProtoMember(12)]
        public bool IncludeCellsWithFormulas { get; init; } = false;

        /// <summary>
        /// Gets a value indicating whether to import line breaks or not.
        /// </summary>
        [ProtoMember(13)]
        public bool ImportLineBreaks { get; init; } = false;

        /// <summary>
        /// Gets a value indicating whether to import comments or not.
        /// </summary>
        [ProtoMember(14)]
        public bool ImportComments { get; init; } = false;

        /// <summary>
        /// Gets the choice of import comments from.
        /// </summary>
        [ProtoMember(15)]
        public ImportCommentsFrom ImportCommentsFrom { get; init; }

        /// <summary>
        /// When <see cref="ImportCommentsFrom"/> is set to <see cref="ImportCommentsFrom.Relative"/> this property contains the import position.
        /// </summary>
        [ProtoMember(16)]
        public RelativePosition CommentRelativePosition { get; init; } = default!;

        /// <summary>
        /// When <see cref="ImportCommentsFrom"/> is set to <see cref="ImportCommentsFrom.Defined"/> this property contains the cell ranges and their import position.
        /// </summary>
        [ProtoMember(17)]
        public CellRangeRelativePosition[] CommentCellRangeRelativePositions { get; init; } = Array.Empty<CellRangeRelativePosition>();

        /// <summary>
        /// Gets a value indicating whether to import context IDs or not.
        /// </summary>
        [ProtoMember(18)]
        public bool ImportContextIds { get; init; } = false;

        /// <summary>
        /// Gets the selection of how to import context ids.
        /// </summary>
        [ProtoMember(19)]
        public ImportContextIdsFrom ImportContextIdsFrom { get; init; }

        /// <summary>
        /// When <see cref="ImportContextIdsFrom"/> is set to <see cref="ImportContextIdsFrom.Relative"/> this property contains the import position.
        /// </summary>
        [ProtoMember(20)]
        public RelativePosition ContextIdRelativePosition { get; init; } = default!;

        /// <summary>
        /// When <see cref="ImportContextIdsFrom"/> is set to <see cref="ImportContextIdsFrom.Defined"/> this property contains the cell ranges and their import position.
        /// </summary>
        [ProtoMember(21)]
        public CellRangeRelativePosition[] ContextIdCellRangeRelativePositions { get; init; } = Array.Empty<CellRangeRelativePosition>();

        /// <summary>
        /// Gets a value indicating whether to import cell comments or not.
        /// </summary>
        [ProtoMember(22)]
        public bool ImportCellComments { get; init; } = false;

        /// <summary>
        /// Gets the office compatibility
        /// </summary>
        [ProtoMember(23)]
        public OfficeCompatibility Compatibility { get; init; }
    }
}

using RentaZo.Addins.Common.DataStructures;
using System;

namespace RentaZo.AGTPlugin.Logic
{
    /// <summary>
    /// Value of attribute can be either a plain string or a reference to a row with a value.
    /// </summary>
    class AttributeValue
    {
        /// <summary>
        /// A reference to a row is encoded as this marker followed by the 32-hex-digit "N" GUID, 40
        /// characters in total.
        /// </summary>
        private const string Marker = "row_uid:";

        private static readonly int NFormatGuidLength;
        private static readonly int MarkerLength;

        private readonly string value;
        private readonly bool isRowId;
        private readonly Guid rowGuid;

        public AttributeValue(AttrValPair attrValPair)
        {
            if (attrValPair.IsSeparateRowTranslatable)
            {
                isRowId = true;
                value = GetRowGuidValue(attrValPair.ValueRowGuid);
                rowGuid = attrValPair.ValueRowGuid;
            }
            else
            {
                isRowId = false;
                value = attrValPair.ValueString;
                rowGuid = Guid.Empty;
            }
        }

        public AttributeValue(string value)
        {
            // Any string that parses as a marker plus GUID is treated as a row reference, and its
            // Value stays null.
            isRowId = TryGetRowGuid(value, out rowGuid);
            this.value = isRowId ? null : value;
        }

        /// <summary>
        /// true if there's guid referring to a row, false if it's a string value.
        /// </summary>
        public bool IsRowGuid => isRowId;

        /// <summary>
        /// Value of the attribute, non-null only if it's not referencing a row.
        /// </summary>
        public string Value => value;

        /// <summary>
        /// Guid of the row, empty if IsRowGuid is false.
        /// </summary>
        public Guid RowGuid => rowGuid;

        private static string GetRowGuidValue(Guid valueGuid)
        {
            string strGuid = valueGuid.ToString("N");
            return $"{Marker}{strGuid}";
        }

        private static bool TryGetRowGuid(string value, out Guid valueGuid)
        {
            // Checking the length and prefix first skips parsing for plain values. For example,
            // "row_uid:" followed by 31 hex digits is treated as a plain string.
            if (value == null || value.Length != NFormatGuidLength + MarkerLength || value.Substring(0, MarkerLength) != Marker)
            {
                valueGuid = Guid.Empty;
                return false;
            }

            return Guid.TryParseExact(value.Substring(MarkerLength, NFormatGuidLength), "N", out valueGuid);
        }

        static AttributeValue()
        {
            // Computed in the static constructor, so TryGetRowGuid relies on these values being
            // set before any instance is created.
            NFormatGuidLength = Guid.Empty.ToString("N").Length;
            MarkerLength = Marker.Length;
        }
    }
}

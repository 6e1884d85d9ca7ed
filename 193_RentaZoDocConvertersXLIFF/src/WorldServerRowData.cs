/*
 * Keeps a snapshot of one translation row: its row id, a hash of its comments, its numeric
 * translation state and a target hash supplied by the caller. The snapshot is written as one XML
 * element and read back from the same element, with one attribute per value. AnyChangeDetected
 * then compares the stored snapshot with the live row.
 */
using RentaZo.CoreStructures;
using System;
using System.Xml;

namespace RentaZo.DocConverters.XLIFF
{
    public class WorldServerRowData
    {
        public const string WorldServerRowDataVal = "worldServerRowData";
        private const string commentHashAtt = "commenthash";
        private const string rowIdAtt = "rowid";
        private const string translationStateAtt = "translationstate";
        private const string targetHashAtt = "targethash";

        private Guid rowId;
        private string commentHash;
        private UInt16 translationState;
        private string targetHash;

        public Guid RowId
        {
            get
            {
                return rowId;
            }
        }


        public WorldServerRowData(TranslationRowImpl row, string targetHash)
        {
            rowId = row.RowID;
            // The cast needs the row's decoration to be a RowDecorationImpl; any other decoration
            // type raises InvalidCastException.
            commentHash = ((RowDecorationImpl)row.Decoration).GetHashForComments();
            translationState = row.Decoration.TranslationState;
            this.targetHash = targetHash;
        }

        /// <summary>
        /// The reader must be on the worldServerRowData element or on one of its attributes. All
        /// four attributes are required, and a missing one throws. Each value is read and then the
        /// reader returns to the element, so the caller's Read loop carries on from the element
        /// when this constructor returns.
        /// </summary>
        public WorldServerRowData(XmlTextReader reader)
        {
            reader.MoveToElement();
            if (reader.LocalName != WorldServerRowDataVal)
            {
                throw new Exception("Unexpected element found in metadata storage file.");
            }

            if (!reader.MoveToAttribute(rowIdAtt))
            {
                throw new Exception("Row id value missing from row's metadata information.");
            }
            // The Guid constructor throws FormatException if the attribute text is not a valid
            // GUID.
            rowId = new Guid(reader.Value);
            reader.MoveToElement();

            if (!reader.MoveToAttribute(commentHashAtt))
            {
                throw new Exception("Comment hash value missing from row's metadata information.");
            }
            commentHash = reader.Value;
            reader.MoveToElement();

            if (!reader.MoveToAttribute(translationStateAtt))
            {
                throw new Exception("Translation state value missing from row's metadata information.");
            }
            // Convert.ToUInt16 throws if the text is not a number or lies outside 0 to 65535.
            translationState = Convert.ToUInt16(reader.Value);
            reader.MoveToElement();

            if (!reader.MoveToAttribute(targetHashAtt))
            {
                throw new Exception("Target hash value missing from row's metadata information.");
            }
            targetHash = reader.Value;
            reader.MoveToElement();
        }

        public void WriteIntoFile(XmlTextWriter writer)
        {
            writer.WriteStartElement(WorldServerRowDataVal);
            writer.WriteAttributeString(rowIdAtt, rowId.ToString());
            writer.WriteAttributeString(commentHashAtt, commentHash);
            writer.WriteAttributeString(translationStateAtt, translationState.ToString());
            writer.WriteAttributeString(targetHashAtt, targetHash);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Only the comment hash and the translation state are compared. For example, a stored
        /// state of 1000 against a current state of 3000 returns true even when the comments are
        /// unchanged.
        /// </summary>
        public bool AnyChangeDetected(TranslationRowImpl row)
        {
            if (commentHash != ((RowDecorationImpl)row.Decoration).GetHashForComments())
            {
                return true;
            }
            if (translationState != row.Decoration.TranslationState)
            {
                return true;
            }
            return false;
        }
    }
}

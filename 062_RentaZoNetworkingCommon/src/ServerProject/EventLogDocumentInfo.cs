/*
 * Identifies one document in an automation log entry by Guid, name and language code. It
 * serializes them compactly as a flag header, then the Guid and the two strings. The ByteBuffer
 * constructor reads them back in that same order.
 */
using System;
using Bridarix.Utils.Serialization;

namespace RentaZo.Networking.Common.ServerProject
{
    [Obsolete]
    public class EventLogDocumentInfo : ICompactSerializable
    {
        private readonly Guid documentGuid;
        private readonly string documentName;
        private readonly string languageCode;

        /// <summary>
        /// Name and language code are stored without checks and written as they are.
        /// </summary>
        public EventLogDocumentInfo(Guid documentGuid, string documentName, string languageCode)
        {
            this.documentGuid = documentGuid;
            this.documentName = documentName;
            this.languageCode = languageCode;
        }

        #region Properties
        public Guid DocumentGuid
        {
            get { return documentGuid; }
        }

        public string DocumentName
        {
            get { return documentName; }
        }

        public string LanguageCode
        {
            get { return languageCode; }
        }
        #endregion

        #region ICompactSerializable members
        public void CompactSave(ByteBuffer buf)
        {
            CompactSerializationHelper save = new CompactSerializationHelper(buf, false, false);
            // No flags are set. The header is written so that the loading constructor's helper has
            // one to read.
            save.SaveFlags();

            buf.WriteGUID(documentGuid);
            buf.WriteString(documentName);
            buf.WriteString(languageCode);
        }

        public EventLogDocumentInfo(ByteBuffer buf)
        {
            CompactSerializationHelper load = new CompactSerializationHelper(buf);

            documentGuid = buf.ReadGUID();
            documentName = buf.ReadString();
            languageCode = buf.ReadString();

            // A reported skip region is passed over before returning, so the buffer ends past this
            // record.
            if (load.GetSkipBytes())
                load.SkipToEndOfSkipRegion();
        }
        #endregion
    }
}

/*
 * Records a failed document import: the source file path, the target language codes and the import
 * action that was tried. CompactSave writes a flag header, the path, the code array and the action
 * byte. The ByteBuffer constructor reads them back in that same order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;

namespace RentaZo.Networking.Common.ServerProject
{
    [Obsolete]
    public class EventLogDocumentImportProblemDetails : EventLogEntryDetailsBase
    {
        public EventLogDocumentImportProblemDetails(string sourceFilePath, List<string> targetLangCodes, byte importAction)
        {
            // An empty path is rejected too, with ArgumentNullException. The code list may be
            // empty but not null.
            if (String.IsNullOrEmpty(sourceFilePath))
                throw new ArgumentNullException("sourceFilePath");

            if (targetLangCodes == null)
                throw new ArgumentNullException("targetLangCodes");

            this.sourceFilePath = sourceFilePath;
            this.targetLangCodes = targetLangCodes;
            this.importAction = importAction;
        }

        #region Properties
        public string SourceFilePath
        {
            get { return sourceFilePath; }
        }

        public List<string> TargetLangCodes
        {
            get { return targetLangCodes; }
        }

        public byte ImportAction
        {
            get { return importAction; }
        }
        #endregion

        #region EventLogEntryDetailsBase members
        public override byte EntryType
        {
            get { return (byte)EventLogEntryType.DocumentImportProblem; }
        }

        public override void CompactSave(ByteBuffer buf)
        {
            CompactSerializationHelper csh = new CompactSerializationHelper(buf, false, false);
            csh.SaveFlags();

            buf.WriteString(sourceFilePath);
            buf.CompactSaveArray(targetLangCodes, false);
            // Written last as one byte, matching ReadByte at the end of the loading constructor.
            buf.WriteByte(importAction);
        }

        public EventLogDocumentImportProblemDetails(ByteBuffer buf)
        {
            CompactSerializationHelper csh = new CompactSerializationHelper(buf);

            // The loading constructor does not repeat the constructor's checks, so it keeps
            // whatever path and list the buffer holds.
            sourceFilePath = buf.ReadString();
            targetLangCodes = buf.CreateAndCompactLoadArray<string>(false, b => b.ReadString()).ToList();
            importAction = buf.ReadByte();

            if (csh.GetSkipBytes())
                csh.SkipToEndOfSkipRegion();
        }

        /// <summary>
        /// Values for importAction. The byte is stored as given, so a value outside 0 to 2 is kept
        /// without any check.
        /// </summary>
        public static class ImportActions
        {
            public static readonly byte ImportAsNew = 0;
            public static readonly byte Reimport = 1;
            public static readonly byte Update = 2;
        }
        #endregion

        #region Private members
        private readonly string sourceFilePath;
        private readonly List<string> targetLangCodes;
        private readonly byte importAction;
        #endregion
    }
}

/*
 * Carries project, client, domain, subject, document and project identifiers plus optional
 * per-segment metadata, and stores them in a ByteBuffer in compact binary form. CompactSave writes
 * a flag set marking which nullable fields are present, then only those strings, then both GUIDs,
 * then the segment array if present. The ByteBuffer constructor reads in exactly that order and
 * uses the same flags to decide what follows, so writer and reader must change together.
 */
using Bridarix.Utils.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.TranslationEnvironment.MT.Common
{
    public class MTRequestMetadata : ICompactSerializable
    {
        public MTRequestMetadata()
        {

        }

        public String ProjectID { get; set; }
        public String ClientID { get; set; }
        public String Domain { get; set; }
        public String Subject { get; set; }
        public Guid DocumentID { get; set; }
        public Guid ProjectGuid { get; set; }
        public List<MTRequestSegmentMetadata> SegmentLevelMetadata { get; set; }

        #region ICompactSerializable Members

        public void CompactSave(ByteBuffer buf)
        {
            // Flag numbers 1 to 5 set here must match those tested in the ByteBuffer constructor;
            // each set flag means its value appears later in the stream.
            CompactSerializationHelper serializationHelper = new CompactSerializationHelper(buf, false, false);

            if (ProjectID != null) serializationHelper.SetFlag(1);
            if (ClientID != null) serializationHelper.SetFlag(2);
            if (Domain != null) serializationHelper.SetFlag(3);
            if (Subject != null) serializationHelper.SetFlag(4);
            if (SegmentLevelMetadata != null) serializationHelper.SetFlag(5);

            // Flags go out before any value because the reader checks them before it reads the
            // strings.
            serializationHelper.SaveFlags();

            if (ProjectID != null)
                buf.WriteString(ProjectID);
            if (ClientID != null)
                buf.WriteString(ClientID);
            if (Domain != null)
                buf.WriteString(Domain);
            if (Subject != null)
                buf.WriteString(Subject);

            // Guid is a value type and cannot be null, so both GUIDs are written with no flag and
            // read back unconditionally.
            buf.WriteGUID(DocumentID);
            buf.WriteGUID(ProjectGuid);
            if (SegmentLevelMetadata != null)
                buf.CompactSaveArray(SegmentLevelMetadata, true, delegate (MTRequestSegmentMetadata item, ByteBuffer b)
                {
                    item.CompactSave(b);
                });
        }

        public MTRequestMetadata(ByteBuffer buf)
        {
            CompactSerializationHelper serializationHelper = new CompactSerializationHelper(buf);

            // With only flags 1 and 3 set, for example, ProjectID and Domain are read in turn
            // while ClientID and Subject are set to null.
            if (serializationHelper.IsFlagSet(1)) ProjectID = buf.ReadString(); else ProjectID = null;
            if (serializationHelper.IsFlagSet(2)) ClientID = buf.ReadString(); else ClientID = null;
            if (serializationHelper.IsFlagSet(3)) Domain = buf.ReadString(); else Domain = null;
            if (serializationHelper.IsFlagSet(4)) Subject = buf.ReadString(); else Subject = null;
              
            DocumentID = buf.ReadGUID();
            ProjectGuid = buf.ReadGUID();
            // Flag 5 decides whether a segment array follows the GUIDs; without it
            // SegmentLevelMetadata ends up null, not an empty list.
            if (serializationHelper.IsFlagSet(5))
                SegmentLevelMetadata = buf.CreateAndCompactLoadArray(true, (ByteBuffer b) => 
                {
                    return new MTRequestSegmentMetadata(b);
                }).ToList();
            else SegmentLevelMetadata = null;

            // Runs only after every known field has been read, so any skipping starts past the
            // data this constructor already consumed.
            if (serializationHelper.GetSkipBytes())
            {
                serializationHelper.SkipToEndOfSkipRegion();
            }
        }

        #endregion
    }
}

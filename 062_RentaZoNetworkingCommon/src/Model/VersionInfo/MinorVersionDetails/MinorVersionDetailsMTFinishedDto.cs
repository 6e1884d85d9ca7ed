/*
 * Protobuf payload for MTFinished minor-version details: updated rows are field 1 and skipped rows
 * field 2, and renumbering them breaks existing messages.
 */
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.VersionInfo.MinorVersionDetails
{
    [ProtoContract]
    public class MinorVersionDetailsMTFinishedDto : MinorVersionDetailsBaseDto
    {
        [ProtoMember(1)]
        public int NumOfUpdatedRows { get; set; }

        [ProtoMember(2)]
        public int NumOfSkippedRows { get; set; }
    }
}

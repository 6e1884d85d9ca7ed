/*
 * Breaks counts down by segment status, one CountInfoEntryDto for each status from NotStarted to
 * MTTranslated; CountInfoDto holds it as CountStatusReport. A status with no entry is left off the
 * wire and reads back as null, not as an entry of zeros.
 */
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.StatInfo
{
    [ProtoContract]
    public class CountStatusReportDto
    {
        [ProtoMember(1)]
        public CountInfoEntryDto NotStarted { get; set; }

        [ProtoMember(2)]
        public CountInfoEntryDto Pretranslated { get; set; }

        [ProtoMember(3)]
        public CountInfoEntryDto FragAssembled { get; set; }

        [ProtoMember(4)]
        public CountInfoEntryDto Edited { get; set; }

        [ProtoMember(5)]
        public CountInfoEntryDto Rejected { get; set; }

        [ProtoMember(6)]
        public CountInfoEntryDto Confirmed { get; set; }

        [ProtoMember(7)]
        public CountInfoEntryDto Reviewer1Confirmed { get; set; }

        [ProtoMember(8)]
        public CountInfoEntryDto Proofread { get; set; }

        [ProtoMember(9)]
        public CountInfoEntryDto MTTranslated { get; set; }
    }
}

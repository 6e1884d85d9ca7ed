/*
 * Protobuf contract carrying a DateTime (tag 1) and its kind (tag 2) separately.
 */
using ProtoBuf;
using System;

namespace RentaZo.Common.Models.Date
{
    [ProtoContract]
    public class DateTimeDto
    {
        [ProtoMember(1)]
        public DateTime DateTime { get; set; }

        [ProtoMember(2)]
        public DateTimeKindDto DateTimeKind { get; set; }
    }
}

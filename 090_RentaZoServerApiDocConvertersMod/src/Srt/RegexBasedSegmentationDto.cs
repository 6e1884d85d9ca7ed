/*
 * Values are positional, so LanguageRules is 0 and DoNotSegment is 1.
 */
using ProtoBuf;

namespace RentaZo.Server.Api.DocConverters.Model.Srt
{
    [ProtoContract]
    public enum RegexBasedSegmentationDto
    {
        [ProtoEnum]
        LanguageRules,
        [ProtoEnum]
        DoNotSegment
    }
}

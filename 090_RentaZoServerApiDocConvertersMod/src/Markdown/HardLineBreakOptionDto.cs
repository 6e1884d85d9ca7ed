/*
 * Four positional values, from StartNewSegment at 0 through ImportAsInlineTag at 2 to DoNotImport
 * at 3.
 */
using ProtoBuf;

namespace RentaZo.Server.Api.DocConverters.Model.Markdown
{
    [ProtoContract]
    public enum HardLineBreakOptionDto
    {
        [ProtoEnum] StartNewSegment,
        [ProtoEnum] ImportAsInlineTagAndStartNewSegment,
        [ProtoEnum] ImportAsInlineTag,
        [ProtoEnum] DoNotImport
    }
}

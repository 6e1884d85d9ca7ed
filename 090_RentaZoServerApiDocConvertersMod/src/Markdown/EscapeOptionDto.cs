/*
 * Values are positional: FineTunedEscape is 0, ForcedEscape 1, DoNotUnescape 2.
 */
using ProtoBuf;

namespace RentaZo.Server.Api.DocConverters.Model.Markdown
{
    [ProtoContract]
    public enum EscapeOptionDto
    {
        [ProtoEnum] FineTunedEscape,
        [ProtoEnum] ForcedEscape,
        [ProtoEnum] DoNotUnescape
    }
}

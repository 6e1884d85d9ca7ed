/*
 * Kind of text a segment serializer produces, with EnumMember string forms.
 */
using System.Runtime.Serialization;

namespace RentaZo.AGTPlugin.ApiEntities
{
    public enum TextType
    {
        [EnumMember(Value = "plain")]
        Plain,

        [EnumMember(Value = "xml_chunk")]
        XmlChunk,
    }
}

/*
 * Serializes a Segment to a string and reports which TextType that string is, while the factory
 * supplies serializer instances.
 */
using RentaZo.AGTPlugin.ApiEntities;
using RentaZo.Addins.Common.DataStructures;

namespace RentaZo.AGTPlugin.Logic.Serializers
{
    interface ISegmentSerializer
    {
        TextType SupportedTextType { get; }
        string Serialize(Segment segment);
    }

    interface ISegmentSerializerFactory
    {
        ISegmentSerializer CreateSegmentSerializer();
    }
}

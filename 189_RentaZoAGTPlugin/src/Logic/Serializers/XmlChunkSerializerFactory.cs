/*
 * Returns a new XmlChunkSerializer on each call, so every caller walks segments with its own
 * state.
 */
namespace RentaZo.AGTPlugin.Logic.Serializers
{
    internal class XmlChunkSerializerFactory : ISegmentSerializerFactory
    {
        public ISegmentSerializer CreateSegmentSerializer()
        {
            return new XmlChunkSerializer();
        }
    }
}

/*
 * Returns a new PlainTextSerializer on each call, so every caller gets its own builder state.
 */
namespace RentaZo.AGTPlugin.Logic.Serializers
{
    internal class PlainTextSerializerFactory : ISegmentSerializerFactory
    {
        public ISegmentSerializer CreateSegmentSerializer()
        {
            return new PlainTextSerializer();
        }
    }
}

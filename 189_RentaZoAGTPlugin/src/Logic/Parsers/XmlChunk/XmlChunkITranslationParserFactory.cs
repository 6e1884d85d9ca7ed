/*
 * Creates a fresh XmlChunkTranslationParser on each call, so separate callers get separate parser
 * instances.
 */
namespace RentaZo.AGTPlugin.Logic.Parsers.XmlChunk
{
    internal class XmlChunkITranslationParserFactory : IITranslationParserFactory
    {
        public ITranslationParser CreateTranslationParser()
        {
            return new XmlChunkTranslationParser();
        }
    }
}

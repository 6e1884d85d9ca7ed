/*
 * Factory that returns a new plain-text parser on every call.
 */
namespace RentaZo.AGTPlugin.Logic.Parsers.PlainText
{
    class PlainTextITranslationParserFactory : IITranslationParserFactory
    {
        public ITranslationParser CreateTranslationParser() =>
            new PlainTextTranslationParser();
    }
}

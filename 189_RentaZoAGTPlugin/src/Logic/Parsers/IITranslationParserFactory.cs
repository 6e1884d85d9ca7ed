/*
 * Supplies ITranslationParser instances through a single factory method.
 */
namespace RentaZo.AGTPlugin.Logic.Parsers
{
    interface IITranslationParserFactory
    {
        ITranslationParser CreateTranslationParser();
    }
}

/*
 * Turns a raw translated string back into a TranslationResult, using the source Segment.
 */
using RentaZo.Addins.Common.DataStructures;
using RentaZo.MTInterfaces;

namespace RentaZo.AGTPlugin.Logic.Parsers
{
    interface ITranslationParser
    {
        TranslationResult ParseTranslation(Segment source, string translation);
    }
}

/*
 * Checks a TranslationResult against its source Segment and returns nothing.
 */
using RentaZo.Addins.Common.DataStructures;
using RentaZo.MTInterfaces;

namespace RentaZo.AGTPlugin.Logic.Validation
{
    interface ITranslationValidator
    {
        void Validate(TranslationResult translationResult, Segment sourceSegment);
    }
}

/*
 * Declares a test of whether number-like text of a given type contains a word.
 */
using RentaZo.Languages;
using RentaZo.TranslationEnvironment.Common.Numbers;

namespace RentaZo.TranslationEnvironment.Common.Numbers
{
    public interface IWordInNumberRecognizer
    {
        bool ContainsWord(string numberLikeText, NumberHit.NumberType type);
    }
}

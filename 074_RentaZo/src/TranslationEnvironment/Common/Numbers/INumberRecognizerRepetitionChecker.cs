/*
 * Tells whether matched text of a given number type is a repetition.
 */
using RentaZo.TranslationEnvironment.Common.Numbers;

namespace RentaZo.TranslationEnvironment.Common.Numbers
{
    public interface INumberRecognizerRepetitionChecker
    {
        bool IsRepetition(string match, NumberHit.NumberType type);
    }
}

/*
 * Declares a test of whether a piece of text can be a date.
 */
namespace RentaZo.TranslationEnvironment.Common.Numbers
{
    public interface ITextCanBeDateDeterminator
    {
        bool CanBeDate(string text);
    }
}

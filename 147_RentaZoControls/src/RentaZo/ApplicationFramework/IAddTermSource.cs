/*
 * Declares a flag recording whether a quick term addition succeeded.
 */
using RentaZo.TranslationMemory.Common;

namespace RentaZo.ApplicationFramework
{
    public interface IAddTermSource
    {
        bool QuickAddTermWasSuccessful { get; set; }
    }
}

/*
 * Declares lookups of localized strings by key, including the Tricky table with an optional
 * culture, and the current resource culture.
 */
using System.Globalization;

namespace RentaZo.Common.Interfaces
{
    public interface IRentazoResourceManager
    {
        string GetString(string resId);

        string GetTrickyString(string stringName, CultureInfo cultureInfo = null);

        CultureInfo ResCulture { get; }
    }
}

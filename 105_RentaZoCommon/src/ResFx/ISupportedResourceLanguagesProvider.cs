/*
 * Lists supported source, target and overall languages as strings, alongside a settable Location.
 */
using System.Collections.Generic;
namespace RentaZo.Common.ResFx
{
    public interface ISupportedResourceLanguagesProvider
    {
        string Location { get; set; }

        List<string> GetSupportedSrcLangs();

        List<string> GetSupportedTargLangs();

        List<string> GetSupportedLangs();
    }
}

/*
 * Serializable request whose only data is the display language code, set by the constructor.
 */
using System;

namespace RentaZo.Termbase.Common.Server.MorphoWidget
{
    [Serializable]
    public class ListQTermLanguagesParams
    {
        public ListQTermLanguagesParams(string dispLang)
        {
            DispLang = dispLang;
        }

        public string DispLang { get; set; }
    }
}

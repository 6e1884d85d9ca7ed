/*
 * Holds a list of translations alongside separate lists of kept flags and HTML-encoded flags.
 */
using System.Collections.Generic;

namespace RentaZo.SymeTia
{
    public class TranslationSet
    {
        public List<string> TranslationList { get; set; }
        public List<bool> KeptList { get; set; }
        public List<bool> IsHtmlEncodedList { get; set; }
    }
}

/*
 * Holds two string lists, supported and unsupported, both created empty for callers to fill.
 */
using System.Collections.Generic;

namespace RentaZo.AmazonMT
{
  class LanguageCollection
  {
    public List<string> SupportedLanguages;
    public List<string> UnsupportedLanguages;

    public LanguageCollection ()
    {
      SupportedLanguages = new List<string>();
      UnsupportedLanguages = new List<string>();
    }
  }
}

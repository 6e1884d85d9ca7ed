/*
 * XML root for cached language pairs; LanguagePairs starts null, and unrecognized elements survive
 * in the catch-all array.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using RentaZo.Common.LanguageTerminal.Data;

namespace RentaZo.Controls.LanguageTerminal.PersistedData
{
  [XmlRoot("LTLocalLanguageCache")]
  public class LTLocalLanguageCache
  {
    public List<LTLanguagePair> LanguagePairs { get; set; }

    [XmlAnyElement]
    public System.Xml.XmlElement[] __forwardCompatibleElements;
  }
}

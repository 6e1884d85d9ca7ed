/*
 * XML root for cached source and target language code lists; both start null, and unrecognized
 * elements survive in the catch-all array.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace RentaZo.Controls.LanguageTerminal.PersistedData
{
  [XmlRoot("LTOnlineLanguageCache")]
  public class LTOnlineLanguageCache
  {
    public List<string> TargetLangCodes { get; set; }
    public List<string> SourceLangCodes { get; set; }

    [XmlAnyElement]
    public System.Xml.XmlElement[] __forwardCompatibleElements;
  }
}

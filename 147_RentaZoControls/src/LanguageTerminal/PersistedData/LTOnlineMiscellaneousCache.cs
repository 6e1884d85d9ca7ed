/*
 * XML root for cached online currencies; Currencies starts null, and unrecognized elements survive
 * in the catch-all array.
 */
using RentaZo.Common.LanguageTerminal.Data;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace RentaZo.Controls.LanguageTerminal.PersistedData
{
  [XmlRoot("LTOnlineMiscellaneousCache")]
  public class LTOnlineMiscellaneousCache
  {
    public List<LTCurrency> Currencies;

    [XmlAnyElement]
    public System.Xml.XmlElement[] __forwardCompatibleElements;
  }
}

/*
 * XML root for cached pricing strategies; the list starts null, and unrecognized elements survive
 * in the catch-all array.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using RentaZo.Common.LanguageTerminal.Data;

namespace RentaZo.Controls.LanguageTerminal.PersistedData
{
  [XmlRoot("LTLocalPricingStrategyCache")]
  public class LTLocalPricingStrategyCache
  {
    public List<LTPricingStrategy> PricingStrategies;

    [XmlAnyElement]
    public System.Xml.XmlElement[] __forwardCompatibleElements;
  }
}

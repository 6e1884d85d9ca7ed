/*
 * XML root for cached customers, domains and subjects. The constructor makes all three lists empty
 * rather than null, and unrecognized elements survive in the catch-all array.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using RentaZo.Common.LanguageTerminal.Data;

namespace RentaZo.Controls.LanguageTerminal.PersistedData
{
  [XmlRoot("LTOnlineProjectMetaCache")]
  public class LTOnlineProjectMetaCache
  {
    public List<LTCustomer> Customers { get; set; }
    public List<LTDomain> Domains { get; set; }
    public List<LTSubject> Subjects { get; set; }

    [XmlAnyElement]
    public System.Xml.XmlElement[] __forwardCompatibleElements;


    public LTOnlineProjectMetaCache()
    {
      Customers = new List<LTCustomer>();
      Domains = new List<LTDomain>();
      Subjects = new List<LTSubject>();
    }
  }
}

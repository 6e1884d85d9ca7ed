/*
 * XML root for cached clients and subjects. The constructor makes both lists empty rather than
 * null, and unrecognized elements survive in the catch-all array.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using RentaZo.Common.LanguageTerminal.Data;

namespace RentaZo.Controls.LanguageTerminal.PersistedData
{
  [XmlRoot("LTLocalProjectMetaCache")]
  public class LTLocalProjectMetaCache
  {
    public List<LTClient> Clients { get; set; }
    public List<LTSubject> Subjects { get; set; }


    [XmlAnyElement]
    public System.Xml.XmlElement[] __forwardCompatibleElements;

    
    public LTLocalProjectMetaCache()
    {
      Clients = new List<LTClient>();
      Subjects = new List<LTSubject>();
    }
  }
}

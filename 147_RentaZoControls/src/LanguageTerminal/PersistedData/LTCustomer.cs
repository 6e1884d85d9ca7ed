using RentaZo.Common.LanguageTerminal.Data;
using System;
using System.Xml.Serialization;

namespace RentaZo.Controls.LanguageTerminal.PersistedData
{
  /// <summary>
  /// A very dumb object for holding customer data.
  /// </summary>
  public class LTCustomer
  {
    /// <summary>
    /// Collects XML elements this build does not know so they survive a load and save round trip.
    /// </summary>
    [XmlAnyElement]
    public System.Xml.XmlElement[] __forwardCompatibleElements;


    /// <summary>
    /// Parameterless constructor kept for XmlSerializer.
    /// </summary>
    public LTCustomer()
    {
    }


    public LTCustomer(Guid id, string name)
    {
      Id = id;
      Name = name;
    }


    /// <summary>
    /// The ID of the customer. No two customers should have the same ID.
    /// </summary>
    public Guid Id
    {
      get;
      set;
    }


    /// <summary>
    /// The name of the customer. No two customers should have the same name.
    /// </summary>
    public string Name
    {
      get;
      set;
    }
  }
}

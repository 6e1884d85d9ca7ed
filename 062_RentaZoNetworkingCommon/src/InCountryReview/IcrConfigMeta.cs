/*
 * Serializable pair of a display name and a Guid identifier.
 */
using System;

namespace RentaZo.Networking.Common.InCountryReview
{
  [Serializable]
  public class IcrConfigMeta
  {
    public string Name { get; set; }
    public Guid Id { get; set; }
  }
}

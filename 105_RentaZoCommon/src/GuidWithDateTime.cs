/*
 * A value pair tying a Guid to a DateTime, with both fields public and writable.
 */
using System;

namespace RentaZo.Common
{
  public struct GuidWithDateTime
  {
    public Guid Guid;
    public DateTime DateTime;

    public GuidWithDateTime(Guid guid, DateTime dateTime)
    {
      this.Guid = guid;
      this.DateTime = dateTime;
    }
  }
}

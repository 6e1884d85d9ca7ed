/*
 * Data object paired with a settable timestamp, which IClientResourceManager saves and returns.
 */
using System;

#nullable enable
namespace RentaZo.Common
{
  public interface IDataWithTimestamp
  {
    DateTime Timestamp { get; set; }

    object Data { get; }
  }
}

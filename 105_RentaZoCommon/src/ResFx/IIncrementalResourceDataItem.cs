/*
 * A data item with a settable timestamp and deletion flag.
 */
using System;

namespace RentaZo.Common.ResFx
{
    public interface IIncrementalResourceDataItem
    {
        DateTime Timestamp { get; set; }
        bool Deleted { get; set; }
    }
}

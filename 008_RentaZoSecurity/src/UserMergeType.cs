/*
 * Each member occupies a distinct single bit, so members can be combined.
 */
using System;

namespace RentaZo.Security
{
    [Flags]
    public enum UserMergeType
    {
        None = 0x1,
        RentaZoOnly = 0x2,
        LTOnly = 0x4,
        Merged = 0x8
    }
}

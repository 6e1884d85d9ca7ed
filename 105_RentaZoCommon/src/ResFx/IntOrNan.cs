/*
 * Wraps an int in which -1 means "not available"; ToString prints "N/A" for it, while CompareTo
 * compares the raw value, so -1 sorts below every non-negative size.
 */
using Newtonsoft.Json;
using System;

namespace RentaZo.Common.ResFx
{
    public class IntOrNan
    {
        public int Size;

        public IntOrNan(int size)
        {
            Size = size;
        }

        public override string ToString()
        {
            if (Size == -1)
            {
                return "N/A";
            }
            return Size.ToString();
        }

        public int CompareTo(int other) {
            return this.Size.CompareTo(other);
        }
    }
}

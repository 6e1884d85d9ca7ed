using System;
using System.Collections.Generic;

namespace Bridarix.Utils
{
    /// <summary>
    /// An IComparer that compares with the given function.
    /// </summary>
    public class FuncIComparer<T> : IComparer<T>
    {
        private readonly Comparison<T> comparison;

        public FuncIComparer(Comparison<T> comparison)
        {
            this.comparison = comparison;
        }

        public int Compare(T x, T y)
        {
            return comparison(x, y);
        }
    }
}

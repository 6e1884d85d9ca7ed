using System;

namespace RentaZo.DocConverterFramework.Sdk
{
    /// <summary>
    /// A right-to-left text run.
    /// </summary>
    [Serializable]
    public struct ExRightToLeftRun
    {
        /// <summary>
        /// Character offset of the first character within the run.
        /// </summary>
        public int Start;
        /// <summary>
        /// Length of the span
        /// </summary>
        public int Length;

        /// <summary>
        /// The run covers Start up to Start plus Length minus one.
        /// </summary>
        public ExRightToLeftRun(int start, int length)
        {
            Start = start;
            Length = length;
        }
    }
}

using System;
using System.Diagnostics.CodeAnalysis;

namespace RentaZo.Controls.PreviewFramework.ExternalPreview.ProtocolWrappers.NamedPipe
{
#pragma warning disable IDE1006 // Naming styles

    /// <summary>
    /// Serialized form of a focused range. It covers characters StartIndex through StartIndex +
    /// Length - 1; for example, 3 and 4 cover indexes 3 to 6.
    /// </summary>
    [SuppressMessage("Member Design", "CA1051:Do not declare visible instance fields")]
    [SuppressMessage("Security", "CA2235:Mark all non-serializable fields")]
    [Serializable]
    public class FocusedRange
    {
        /// <summary>
        /// The focused range start index.
        /// Zero based index.
        /// </summary>
        public int StartIndex;

        /// <summary>
        /// The length of the focused range in characters.
        /// </summary>
        public int Length;

        public FocusedRange()
        {
        }

        public FocusedRange(ExternalPreview.FocusedRange focusedRange)
        {
            this.StartIndex = focusedRange.StartIndex;
            this.Length = focusedRange.Length;
        }
    }
#pragma warning restore IDE1006 // Naming styles
}

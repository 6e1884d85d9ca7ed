using System.Runtime.InteropServices;

namespace RentaZo.InvertedColorScheme
{
    /// <summary>
    /// The native RECT (left, top, right, bottom) that the magnifier and window calls take.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    struct RECT
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;

        public RECT(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }
    }
}

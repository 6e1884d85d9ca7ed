/*
 * Immutable result of the z-order walk: a window handle found above the main form, plus whether
 * that window counts as app-related.
 */
using System;

namespace RentaZo.InvertedColorScheme
{
    internal class WindowAboveRendererWindow
    {
        public IntPtr Handle { get; private set; }
        public bool IsRentaZoRelated { get; private set; }

        public WindowAboveRendererWindow(IntPtr windowAboveHandle, bool isRentaZoRelated = false)
        {
            Handle = windowAboveHandle;
            IsRentaZoRelated = isRentaZoRelated;
        }
    }
}

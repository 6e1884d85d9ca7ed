/*
 * Integer values for shell icon work: an image-list size selector, icon state flags, and
 * image-list draw style and draw state flags. The three [Flags] enums are combined with bitwise
 * OR.
 */
using System;
using System.Windows.Forms;
using RentaZo.Controls.Diagnostics.AdvancedDataGridView;

namespace RentaZo.Controls.FileTypes
{
    /// <summary>
    /// Values are not in size order: largeIcons is 0 and jumbo is 4, so compare sizes by name
    /// rather than by number.
    /// </summary>
    public enum SysImageListSize : int
    {
        jumbo = 0x4,
        extraLargeIcons = 0x2,
        largeIcons = 0x0,
        smallIcons = 0x1
    }

    [Flags]
    public enum ShellIconStateConstants : int
    {
        ShellIconStateNormal = 0x0,
        ShellIconStateLinkOverlay = 0x8000,
        ShellIconStateSelected = 0x10000,
        ShellIconStateOpen = 0x2,
        ShellIconAddOverlays = 0x20
    }

    [Flags]
    public enum ImageListDrawItemConstants : int 
    {
        ILD_NORMAL = 0x0,
        ILD_TRANSPARENT = 0x1,
        ILD_BLEND25 = 0x2,
        ILD_SELECTED = 0x4,
        ILD_MASK = 0x00000010,
        ILD_IMAGE = 0x00000020,
        ILD_ROP = 0x00000040
    }

    [Flags]
    public enum ImageListDrawStateConstants : int 
    {
        ILS_NORMAL = 0x0,
        ILS_GLOW = 0x00000001,
        ILS_SHADOW = 0x00000002,
        ILS_SATURATE = 0x00000004,
        ILS_ALPHA = 0x00000008
    }
}

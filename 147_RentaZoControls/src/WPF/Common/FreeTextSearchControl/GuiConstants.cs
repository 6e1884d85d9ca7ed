/*
 * Default layout values for the free text search box: its height and the padding around its
 * images.
 */
using System.Windows.Controls;
using RentaZo.Common.FreeTextSearchLogic.Parse;
using System.Windows;

namespace RentaZo.Controls.WPF.Common.FreeTextSearchControl
{
    public static class GuiConstants
    {
        public const double DefHeightOfSearchBox = 27;
        public const int DefPaddingForImages = 4;
    }
}

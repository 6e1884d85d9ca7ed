// The plug-in's images (in no part; written from its callers): none ships, so the director's, engine's and settings
// form's icons are blank placeholders.
using System.Drawing;

namespace RentaZo.SymeTia
{
    internal static class PluginImageHelper
    {
        public static Image GetDisplayIcon() => new Bitmap(52, 52);

        public static Image GetSmallIcon() => new Bitmap(16, 16);

        public static Icon GetFormIcon() => Icon.FromHandle(new Bitmap(16, 16).GetHicon());
    }
}

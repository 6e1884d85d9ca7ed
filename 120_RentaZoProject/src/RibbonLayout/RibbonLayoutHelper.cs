namespace RentaZo.Project.RibbonLayout
{
    /// <summary>
    /// Ribbon look set-up that RibbonLayoutBuilder runs before it builds the ribbon.
    /// </summary>
    internal static class RibbonLayoutHelper
    {
        /// <summary>
        /// Meant to register the program's own gradient Office skin (DevExpress.UserSkins, parts
        /// 154/195) and make it the default, so no boundary is drawn under the page headers. The
        /// ribbon stand-ins (stubs/DevExpress) are plain Windows Forms controls that draw no skins,
        /// so there is nothing to register here.
        /// </summary>
        public static void RegisterAndSetGradientOfficeSkin()
        {
        }
    }
}

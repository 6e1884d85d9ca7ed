/*
 * Subclasses RibbonSelectionInfo only to expose its DeactivateMainMenu call through the public
 * method DectivateMenu.
 */
#region

using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraBars.ViewInfo;

#endregion

namespace RentaZo.Project.RibbonLayout
{
    public class RibbonSelectionInfoEx : RibbonSelectionInfo
    {
        public RibbonSelectionInfoEx(RibbonBarManager manager)
            : base(manager)
        {
        }

        public void DectivateMenu()
        {
            DeactivateMainMenu();
        }
    }
}

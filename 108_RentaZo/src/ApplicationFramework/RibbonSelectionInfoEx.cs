/*
 * Subclasses DevExpress ribbon selection info only to let callers deactivate the main menu through
 * a public method.
 */
using DevExpress.XtraBars.ViewInfo;
using DevExpress.XtraBars.Ribbon;

namespace RentaZo.ApplicationFramework
{
    public class RibbonSelectionInfoEx : RibbonSelectionInfo
    {
        public RibbonSelectionInfoEx(RibbonBarManager manager)
            : base(manager)
        {

        }

        public void DectivateMenu()
        {
            base.DeactivateMainMenu();
        }
    }
}

// No first-commit file holds this class: the main window's ribbon (MainWindow.ribbonControl1), written from its callers.
using RentaZo.Project.RibbonLayout;

namespace RentaZo
{
    public class MainWindowRibbonControl : RibbonControlEx
    {
    }
}

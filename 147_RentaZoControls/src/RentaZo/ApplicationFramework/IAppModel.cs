/*
 * Declares the application-level objects reached through one model: the app command handler, the
 * command manager, the main tab control, the ribbon and the main window manager.
 */
using DevExpress.XtraBars.Ribbon;
using RentaZo.Common;
using RentaZo.Common.Model;
using RentaZo.Common.ResFx;
using RentaZo.Common.ResFx._Reconsider_;
using RentaZo.Controls;
using RentaZo.Controls._AppFx_.Command;
using RentaZo.Controls.Application.GlobalSettings;

namespace RentaZo.ApplicationFramework
{
    public interface IAppModel
    {
        ICommandHandler AppLevelCommandHandler { get; }
        CommandManager CommandManager { get; }
        MainTabControl MainTabCtrl { get; }
        RibbonControl RibbonControl { get; }
        IMainWindowManager WindowManager { get; }
    }
}

/*
 * Reports the user's dashboard setting for hiding beginner controls, read from the shared user
 * application data on each access rather than cached.
 */
using RentaZo.ApplicationFramework.Controls.WinForms.Tabs.MainTab;
using RentaZo.Controls.Application.UserSettings;

namespace RentaZo.Controls._Client_.MainWindow
{
    public class UserAppDataHideBeginnerControlsInfoSource : IHideBeginnerControlsInfoSource
    {
        public bool HideBeginnersControlsOnDashboard
        {
            get { return UserApplicationData.Instance.DashboardPreferences.HideBeginnersControlsOnDashboard; }
        }
    }
}

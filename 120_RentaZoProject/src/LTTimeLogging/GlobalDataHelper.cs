/*
 * Thin wrappers that read global state for time logging: the editing-time setting from user
 * application data, the project's server URL, and the user name from the client session manager.
 */
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Security;

namespace RentaZo.Project.LTTimeLogging
{
    internal static class GlobalDataHelper
    {
        public static bool IsEditingTimeEnabled()
        {
            return UserApplicationData.Instance.EditingTimeRecordEnabled;
        }

        public static string GetServerUrl(ProjectDocument project)
        {
            return project.ServerURLForServerProject;
        }

        public static string GetUserName(string serverUrl)
        {
            return ((ClientSessionManagerLogic)ClientSessionManager.Instance).GetUserName(serverUrl);
        }
    }
}

/*
 * Builds the by-roles logging window for a project. It maps each of the user's time-based
 * assignments to a role code and notes which of the three roles occur at least once. It then hands
 * those flags, with the project's server address and server project id, to the view model behind
 * the view.
 */
using RentaZo.Project.LogicAndData.LanguageTerminal.LocalCopy;
using RentaZo.Project.LTTimeLogging;
using RentaZo.Translation.LTTimeLogging.ByRoles;
using System.Linq;
using System.Windows;

namespace RentaZo.Project.LTTimeLogging
{
    internal static class ByRolesLoggingDialogFactory
    {
        public static Window CreateDialog(ProjectDocument project)
        {
            var serverUrl = GlobalDataHelper.GetServerUrl(project);
            var serverId = project.ServerProjectGuid.Value;
            var roles = project.GetTimeBasedAssignments()
                               .Select(da => da.Activity.ToRole());

            // roles is a lazy query, so each Any call below enumerates the assignments and maps
            // them again.
            var isThereReviewer2 = roles.Any((role) => role == 3000);
            var isThereReviewer1 = roles.Any((role) => role == 2000);
            var isThereTranslator = roles.Any((role) => role == 1000);

            ByRolesLoggingViewModel viewModel = new ByRolesLoggingViewModel(serverUrl, serverId, isThereTranslator, isThereReviewer1, isThereReviewer2);
            ByRolesLoggingView view = new ByRolesLoggingView
            {
                ViewModel = viewModel
            };
            return view;
        }
    }
}

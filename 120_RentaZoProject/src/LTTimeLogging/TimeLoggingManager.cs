using RentaZo.Project.LogicAndData.LanguageTerminal.LocalCopy;
using RentaZo.Application;
using RentaZo.Controls.WPF;
using System;
using System.Linq;
using System.Windows;

namespace RentaZo.Project.LTTimeLogging
{
    internal static class TimeLoggingManager
    {
        public static Boolean LogTimeForDocuments(Guid[] docIds)
        {
            if (IsLoggingEnabledForProject(RentaZoApp.Instance.CurrentProject))
            {
                // Documents the user cannot log on are dropped first. If none remain, no dialog
                // opens and the method returns true.
                var idThatCanBeLogged = docIds.Where((id) => RentaZoApp.Instance.CurrentProject.CanUserLogTimeOnThisDocument(id));
                if (idThatCanBeLogged.Count() > 0)
                {
                    var loggingDialog = DocumentLoggingDialogFactory.CreateDialog(RentaZoApp.Instance.CurrentProject, idThatCanBeLogged.ToArray());
                    // Returns the dialog's own result. Every other path returns true.
                    return WpfWindowHelper.ShowDialogInMainWindow(loggingDialog);
                }
            }
            return true;
        }

        /// <summary>
        /// The enabled check uses the current application project, not the project argument.
        /// </summary>
        public static Boolean LogTimeByRoles(ProjectDocument project)
        {
            if (IsLoggingEnabledForProject(RentaZoApp.Instance.CurrentProject))
            {
                showLoggingDialog(project);
            }
            return true;
        }

        /// <summary>
        /// The dialog is WPF: reached through a method of its own, so that closing a project where WPF is not installed
        /// (Mono) runs the check above.
        /// </summary>
        private static void showLoggingDialog(ProjectDocument project)
        {
            var loggingDialog = ByRolesLoggingDialogFactory.CreateDialog(project);
            // The dialog result is ignored, so LogTimeByRoles always returns true.
            WpfWindowHelper.ShowDialogInMainWindow(loggingDialog);
        }

        private static Boolean IsLoggingEnabledForProject(ProjectDocument project)
        {
            return project.CanUserLogTimeOnProject();
        }
    }
}

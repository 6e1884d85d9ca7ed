using System;
using System.Collections.Generic;
using System.Text;
using RentaZo.Controls;
using System.Windows.Forms;
using System.IO;
using RentaZo.Common;
using RentaZo.Controls.Job;
using RentaZo.Networking.Common;
using RentaZo.Project.Logic;
using RentaZo.Languages;
using RentaZo.Common.Framework;
using RentaZo.ApplicationFramework;

namespace RentaZo.Project.LogicAndData.HandoffDelivery
{
    public class HandoffController
    {
        /// <summary>
        /// The directory of the handoff packages, relative to the projects directory.
        /// </summary>
        public const string PackagesDirectoryName = "Handoff Packages";
        public const string HandoffPackageExtension = ".mqout";
        public const string HandoffDeliveryPackageExtension = ".mqback";

        public static string GetHandoffPackagesDirectoryForProject(string projectDir)
        {
            // An empty path is rejected as well as null.
            if (String.IsNullOrEmpty(projectDir))
                throw new ArgumentNullException("projectDir");
            return Path.Combine(projectDir, PackagesDirectoryName);
        }

        /// <summary>
        /// Invokes the GUI interfaceneeded to create a new handoff
        /// </summary>
        /// <returns>
        /// Returns true if the handoff process was initiated, otherwise false (not even created).
        /// We can only react to result = true, because if the gui is shown
        /// and a handoff job is executed, then we can't do anything
        /// with the local project - or actually we are due to be able to change the handoff info
        /// while the executer is applying the state saving on the document.
        /// </returns>
        public static bool CreateNewHandoffWithGui(ProjectDocument projectDoc)
        {
            using (HandoffWizardForm wizard = new HandoffWizardForm())
            {
                wizard.Initialize(projectDoc);
                if (wizard.ShowDialog() != DialogResult.OK)
                {
                    return false;
                }

                // close the affected docs before exporting

                bool shouldAskCloseDocuments = true;
                // Goes backwards by index, so closing a document does not shift the entries still
                // to be visited.
                for (int i = MainWindowManager.Instance.OpennedDocuments.Length - 1; i >= 0; i--)
                {
                    Document d = MainWindowManager.Instance.OpennedDocuments[i];
                    if (d is RentaZo.Translation.TranslationDocument && 
                        wizard.GetAffectedDocumentGuids().Contains(((d as RentaZo.Translation.TranslationDocument).DocumentGuid)))
                    {
                        // The user is asked once, before the first affected document is closed.
                        // Answering No closes nothing and abandons the handoff, even though the
                        // wizard was confirmed.
                        if (shouldAskCloseDocuments)
                        {
                            if (MessageBoxEx.ShowFromUIThread(
                                    RentaZoResourceManager.Instance.GetString("Project.Handoff.CreateWizard.CloseOpenedDocuments"), 
                                    AppDefines.AppName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == 
                                DialogResult.Yes)
                            {
                                shouldAskCloseDocuments = false;
                            }
                            else	// canceled
                            {
                                return false;
                            }
                        }
                        MainWindowManager.Instance.OnCloseDocument(d, false);
                    }
                }

                // Blocks until the progress form closes, so true is returned only after the job
                // window is gone.
                ClientJobExecuter.ExecuteWithProgressForm_WaitForProgressFormClose(wizard.HandoffCreateJob,
                    RentaZo.Controls.ThreadParentFormHelper.CurrentThreadsParentForm);

                return true;
            }
        }

        public static void ExecuteHandoffChecks(ProjectDocument projectDoc)
        {
            HandoffChecksController controller = new HandoffChecksController(ThreadParentFormHelper.ApplicationMainForm, projectDoc);
            controller.Execute();
        }

        /// <summary>
        /// Gathers languages and users, keyed by role and then by language. Users come from current
        /// assignments and from the last handoff state, so earlier assignees who have since been
        /// replaced are still listed. Roles with no users have no key.
        /// </summary>
        public static void GetLanguagesAndUsersOfProject(ProjectDocument projectDoc, out List<Language> languages,
            out Dictionary<ushort, Dictionary<string, List<string>>> usersForRolesAndLanguages)
        {
            languages = new List<Language>();
            usersForRolesAndLanguages = new Dictionary<ushort, Dictionary<string, List<string>>>();

            // at first the languages of the project are added
            // so we have all project languages, even with no handoff dos

            foreach (string strLanguage in projectDoc.TargetLangCodes)
            {
                languages.Add(new Language(strLanguage));
            }

            // now come all the users with the languages and roles
            foreach (ProjectTranslationDocumentInfo pinfo in projectDoc.TranslationInfos)
            {
                if (pinfo.IsTranslatorAssigned)
                    addUserForProjectLang(usersForRolesAndLanguages, HandoffRoles.Translator, pinfo.TargetLangCode, pinfo.TranslatorName);

                if (pinfo.IsReviewer1Assigned)
                    addUserForProjectLang(usersForRolesAndLanguages, HandoffRoles.Reviewer1, pinfo.TargetLangCode, pinfo.Reviewer1Name);

                if (pinfo.IsReviewer2Assigned)
                    addUserForProjectLang(usersForRolesAndLanguages, HandoffRoles.Reviewer2, pinfo.TargetLangCode, pinfo.Reviewer2Name);
            }

            foreach (ProjectTranslationDocumentInfo pinfo in projectDoc.ViewInfos)
            {
                if (pinfo.IsTranslatorAssigned)
                    addUserForProjectLang(usersForRolesAndLanguages, HandoffRoles.Translator, pinfo.TargetLangCode, pinfo.TranslatorName);

                if (pinfo.IsReviewer1Assigned)
                    addUserForProjectLang(usersForRolesAndLanguages, HandoffRoles.Reviewer1, pinfo.TargetLangCode, pinfo.Reviewer1Name);

                if (pinfo.IsReviewer2Assigned)
                    addUserForProjectLang(usersForRolesAndLanguages, HandoffRoles.Reviewer2, pinfo.TargetLangCode, pinfo.Reviewer2Name);
            }

            // somebody might apply check handoffs only once and reassign the project so - the old given 
            // handoff users must be handled as well - the languages the same as well
            List<string> addedHandoffLangs = new List<string>();
            foreach(HandoffDocumentInfo doc in projectDoc.HandoffInfo.CurrentState)
            {
                // Handoff languages that are no longer project languages are added so that old
                // handoffs can still be shown.
                if(!projectDoc.TargetLangCodes.Exists(lang => lang == doc.LanguageShortName) &&
                    !addedHandoffLangs.Contains(doc.LanguageShortName))
                {
                    // the language is not a project language
                    addedHandoffLangs.Add(doc.LanguageShortName);
                    languages.Add(new Language(doc.LanguageShortName));
                }

                if(doc.Translator != null)
                {
                    addUserForProjectLang(usersForRolesAndLanguages, HandoffRoles.Translator,
                        doc.LanguageShortName, doc.Translator.CurrentAssignmentUserName);
                }
                if(doc.Reviewer1 != null)
                {
                    addUserForProjectLang(usersForRolesAndLanguages, HandoffRoles.Reviewer1,
                        doc.LanguageShortName, doc.Reviewer1.CurrentAssignmentUserName);
                }
                if(doc.Reviewer2 != null)
                {
                    addUserForProjectLang(usersForRolesAndLanguages, HandoffRoles.Reviewer2,
                        doc.LanguageShortName, doc.Reviewer2.CurrentAssignmentUserName);
                }
            }
        }

        private static void addUserForProjectLang(Dictionary<ushort, Dictionary<string, List<string>>> usersForRolesAndLanguages, ushort role, string lang, string user)
        {
            if (!usersForRolesAndLanguages.ContainsKey(role))
            {
                // this role isn't in the project
                usersForRolesAndLanguages.Add(role, new Dictionary<string, List<string>>());
            }

            if (!usersForRolesAndLanguages[role].ContainsKey(lang))
            {
                usersForRolesAndLanguages[role].Add(lang, new List<string>());
            }

            // Each user is listed at most once per role and language.
            if (!usersForRolesAndLanguages[role][lang].Contains(user))
            {
                usersForRolesAndLanguages[role][lang].Add(user);
            }
        }

        public static string ImportHandoffPackage(string path)
        {
            return HandoffImportController.Execute(path, RentaZo.Controls.ThreadParentFormHelper.ApplicationMainForm, false);
        }

        /// <summary>
        /// Returns false only when the file dialog is cancelled. The import itself runs in update
        /// mode.
        /// </summary>
        public static bool ImportHandoffUpdatePackage()
        {
            string filename;
            if (!FileOpenHandler.BrowsePackage(out filename, true))
                return false;

            HandoffImportController.Execute(filename, RentaZo.Controls.ThreadParentFormHelper.ApplicationMainForm, true);
            return true;
        }

        public static void ReceiveDelivery(ProjectDocument pdoc)
        {
            HandoffRecieveDeliveryController ctrl = new HandoffRecieveDeliveryController(pdoc);
            ctrl.Execute(ThreadParentFormHelper.ApplicationMainForm);
        }
    }
}

/*
 * Delivers the selected documents of a project linked to a language terminal: it works out which
 * kind of return package applies, asks the user what to deliver, writes the package if one applies
 * and then runs the delivery job. Control runs from Deliver to deliverFromTrackingProjects, which
 * calls askUserAboutTrackingProjectDeliverySettings (built on getProjectDeliverySettings and one
 * of two dialogs), then one package exporter, then LocalTrackingProjectDeliveryJob. The dialogs
 * write the user's choices back into the project's LTConnectedProjectInfo.DeliverySettings, which
 * therefore persist on that object. PrepareDeliveryJob is a separate entry point that only builds
 * a job, without any dialog or export.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;

using RentaZo.TranslationEnvironment;
using RentaZo.Common.Job;
using RentaZo.Project.Dialogs.LanguageTerminal;
using RentaZo.Common.LanguageTerminal.Data;
using RentaZo.Controls.Job;
using RentaZo.Project.LogicAndData.SDLPackage;
using RentaZo.Project.LogicAndData.HandoffDelivery;
using RentaZo.DocConverterFramework;
using RentaZo.Project.LogicAndData.TIPPPackage;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Controls;
using Bridarix.Utils;

namespace RentaZo.Project.LogicAndData.LanguageTerminal
{
    internal class LocalDeliveryController
    {

        /// <summary>
        /// Wraps the WinForms owner with ParentForm.CreateParentForm and forwards to the
        /// IParentForm overload.
        /// </summary>
        public static void Deliver(
            ProjectDocument projectDocument, 
            ProjectTranslationDocumentInfo[] selectedDocuments, 
            Form ownerForm)
        {
            Deliver(projectDocument, selectedDocuments, ParentForm.CreateParentForm(ownerForm));
        }

        public static void Deliver(
            ProjectDocument projectDocument, 
            ProjectTranslationDocumentInfo[] selectedDocuments, 
            IParentForm ownerForm)
        {
            // Projects without a language terminal link are ignored with no message; this check is
            // also what lets the later steps read info.DeliverySettings without testing it for
            // null.
            LTConnectedProjectInfo info = projectDocument.ProjectInfo.LTConnectedProjectInfo;
            if (info == null)
            {
                return;
            }
            deliverFromTrackingProjects(projectDocument, selectedDocuments, ownerForm);
        }

        /// <summary>
        /// Builds a delivery job without running it, so the caller must execute it; no dialog is
        /// shown, no package is written and ReturnPackagePath is left unset, while deliverySettings
        /// may be null.
        /// </summary>
        public static JobBase PrepareDeliveryJob(
            ProjectDocument projectDocument,
            ProjectTranslationDocumentInfo[] selectedDocuments,
            IEnumerable<string> exportedTranslations,
            LTDeliverySettings deliverySettings = null)
        {
            return new LocalTrackingProjectDeliveryJob(projectDocument, selectedDocuments)
                {
                    DeliverySettings = deliverySettings,
                    ExportedTranslationPaths = exportedTranslations,
                };
        }

        private static void exportHandoffPackage(ProjectDocument projectDocument, ProjectTranslationDocumentInfo[] selectedDocuments, string targetFile, IParentForm ownerForm)
        {
            var job = new HandoffCreateDeliveryController(selectedDocuments.ToList(), projectDocument)
                {
                    TargetFilePath = targetFile,
                };

            // Blocks until the progress form closes, so the package file exists before the caller
            // goes on to the delivery job.
            ClientJobExecuter.ExecuteWithProgressForm_WaitForProgressFormClose(job, ownerForm);
        }

        private static void exportSdlPackage(ProjectDocument projectDocument, ProjectTranslationDocumentInfo[] selectedDocuments, string targetFile, IParentForm ownerForm)
        {
            // Unlike the handoff and TIPP exporters, this one is called directly rather than
            // through ClientJobExecuter, so no progress form is shown and ownerForm is not passed
            // on; only the document GUIDs are handed over.
            LocalSDLPackageExportController.ExportPackage(
                projectDocument,
                selectedDocuments.Select(d => d.DocumentGuid).ToArray(),
                new ExportUnfinishedDocumentOptions(false, false, false, false),
                targetFile);
        }

        private static void exportTippPackage(ProjectDocument projectDocument, ProjectTranslationDocumentInfo[] selectedDocuments, string targetFile, IParentForm ownerForm)
        {

            var job = new TIPPPackageExportController(
                projectDocument,
                selectedDocuments.Select(d => d.DocumentGuid).ToArray(),
                new ExportUnfinishedDocumentOptions(false, false, false, false))
                {
                    ExportPath = targetFile,
                };


            ClientJobExecuter.ExecuteWithProgressForm_WaitForProgressFormClose(job, ownerForm);
        }

        private static void exportTransitPackage(ProjectDocument projectDocument, ProjectTranslationDocumentInfo[] selectedDocuments, string targetFile, IParentForm ownerForm)
        {
            // Exports the complete project to the target file; the selected documents and
            // ownerForm are not passed to the exporter.
            LocalTransitPackageExportController.ExecuteExportCompleteProject(
                projectDocument,
                targetFile,
                true);
        }

        /// <summary>
        /// Returns null when the user cancels, and otherwise the settings from
        /// getProjectDeliverySettings with ReturnPackagePath possibly changed by the user.
        /// </summary>
        private static TrackingProjectDeliverySettings askUserAboutTrackingProjectDeliverySettings(ProjectDocument projectDocument, ProjectTranslationDocumentInfo[] selectedDocuments, System.Windows.Forms.IWin32Window ownerForm)
        {
            LTConnectedProjectInfo info = projectDocument.ProjectInfo.LTConnectedProjectInfo;

            TrackingProjectDeliverySettings settings = getProjectDeliverySettings(projectDocument, selectedDocuments);

            // Package project types get the dialog that also asks for the return package path, and
            // Regular gets the plain file-choice dialog.
            if (settings.ProjectType == ProjectTypes.HandoffPackage ||
                settings.ProjectType == ProjectTypes.SdlPackage ||
                settings.ProjectType == ProjectTypes.TippPackage ||
                settings.ProjectType == ProjectTypes.TransitPackage
                )
            {
                settings.ReturnPackagePath = askUserWhichFilesAndPackageToDeliver(settings.ReturnPackagePath, info.DeliverySettings, ownerForm);
                // A null path, whether from Cancel or from the dialog itself, is treated as
                // cancelling the whole delivery.
                if (settings.ReturnPackagePath != null)
                {
                    return settings;
                }
            }
            else
            {
                if (askUserWhichFilesToDeliver(info.DeliverySettings, ownerForm))
                {
                    return settings;
                }
            }

            return null;
        }

        /// <summary>
        /// Seeds the dialog from the stored delivery settings and copies all four flags back only
        /// on OK, so Cancel leaves deliverySettings untouched and returns null.
        /// </summary>
        private static string askUserWhichFilesAndPackageToDeliver(string defaultReturnPackagePath, LTDeliverySettings deliverySettings, System.Windows.Forms.IWin32Window ownerForm)
        {
            string returnPackagePath = defaultReturnPackagePath;

            using (DeliverPackageToLTForm dialog = new DeliverPackageToLTForm(
                defaultReturnPackagePath))
            {
                dialog.DeliverBilinguals = deliverySettings.DeliverBilinguals;
                dialog.DeliverExportedTranslations = deliverySettings.DeliverExportedTranslations;
                dialog.DeliverReturnPackage = deliverySettings.DeliverReturnPackage;
                dialog.DeliverSourceDocuments = deliverySettings.DeliverSourceDocuments;

                DialogResult result = dialog.ShowDialog(ownerForm);
                if (result != DialogResult.OK)
                {
                    return null;
                }

                deliverySettings.DeliverBilinguals = dialog.DeliverBilinguals;
                deliverySettings.DeliverExportedTranslations = dialog.DeliverExportedTranslations;
                deliverySettings.DeliverReturnPackage = dialog.DeliverReturnPackage;
                deliverySettings.DeliverSourceDocuments = dialog.DeliverSourceDocuments;
                returnPackagePath = dialog.ReturnPackagePath;
            }

            return returnPackagePath;
        }

        /// <summary>
        /// Same pattern as the package dialog but without the return package option: only three
        /// flags are read and written, and DeliverReturnPackage keeps its stored value.
        /// </summary>
        private static bool askUserWhichFilesToDeliver(LTDeliverySettings deliverySettings, System.Windows.Forms.IWin32Window ownerForm)
        {
            using (DeliverToLTForm dialog = new DeliverToLTForm())
            {
                dialog.DeliverBilinguals = deliverySettings.DeliverBilinguals;
                dialog.DeliverExportedTranslations = deliverySettings.DeliverExportedTranslations;
                dialog.DeliverSourceDocuments = deliverySettings.DeliverSourceDocuments;

                DialogResult result = dialog.ShowDialog(ownerForm);
                if (result != DialogResult.OK)
                {
                    return false;
                }

                deliverySettings.DeliverBilinguals = dialog.DeliverBilinguals;
                deliverySettings.DeliverExportedTranslations = dialog.DeliverExportedTranslations;
                deliverySettings.DeliverSourceDocuments = dialog.DeliverSourceDocuments;
            }

            return true;
        }

        private static void deliverFromTrackingProjects(
            ProjectDocument projectDocument, 
            ProjectTranslationDocumentInfo[] selectedDocuments, 
            Form ownerForm)
        {
            deliverFromTrackingProjects(
                projectDocument, 
                selectedDocuments, 
                ParentForm.CreateParentForm(ownerForm));
        }

        private static void deliverFromTrackingProjects(
            ProjectDocument projectDocument, 
            ProjectTranslationDocumentInfo[] selectedDocuments, 
            IParentForm ownerForm)
        {
            // A null result means the user cancelled, and in that case nothing is saved, exported
            // or delivered.
            TrackingProjectDeliverySettings deliverySettings = askUserAboutTrackingProjectDeliverySettings(projectDocument, selectedDocuments, ownerForm);
            if (deliverySettings == null)
                return;

            // The auto-save happens only after the user has confirmed, and before any package is
            // written or the delivery job runs.
            projectDocument.AutoSave();

            {
                // At most one exporter runs, chosen by the type from getProjectDeliverySettings,
                // and it receives only the filtered documents; Regular matches none of these
                // branches, so nothing is exported.
                if (deliverySettings.ProjectType == ProjectTypes.HandoffPackage)
                {
                    exportHandoffPackage(projectDocument, deliverySettings.DocumentsToExportPackageFrom, deliverySettings.ReturnPackagePath, ownerForm);
                }
                else if (deliverySettings.ProjectType == ProjectTypes.SdlPackage)
                {
                    exportSdlPackage(projectDocument, deliverySettings.DocumentsToExportPackageFrom, deliverySettings.ReturnPackagePath, ownerForm);
                }
                else if (deliverySettings.ProjectType == ProjectTypes.TippPackage)
                {
                    exportTippPackage(projectDocument, deliverySettings.DocumentsToExportPackageFrom, deliverySettings.ReturnPackagePath, ownerForm);
                }
                else if (deliverySettings.ProjectType == ProjectTypes.TransitPackage)
                {
                    exportTransitPackage(projectDocument, deliverySettings.DocumentsToExportPackageFrom, deliverySettings.ReturnPackagePath, ownerForm);
                }
            }

            // The job gets the full selection, not the filtered subset, plus the return package
            // path, which stays null for Regular projects.
            LocalTrackingProjectDeliveryJob job = new LocalTrackingProjectDeliveryJob(projectDocument, selectedDocuments)
                {
                    ReturnPackagePath = deliverySettings.ReturnPackagePath,
                };

            ClientJobExecuter.ExecuteWithProgressForm_WaitForProgressFormClose(job, ownerForm);
        }

        /// <summary>
        /// The checks run in a fixed order, so the first match wins: a Handoff or
        /// HandoffPackageLocalCopy project type comes first, then any SDL, TIPP and Transit
        /// document in the selection. For example, a selection of one SDL and two TIPP documents
        /// gives SdlPackage with only the SDL document, and the TIPP documents are not exported. An
        /// empty selection matches no document test and gives Regular, unless the project is a
        /// handoff.
        /// </summary>
        private static TrackingProjectDeliverySettings getProjectDeliverySettings(ProjectDocument projectDocument, ProjectTranslationDocumentInfo[] selectedDocuments)
        {
            TrackingProjectDeliverySettings settings = new TrackingProjectDeliverySettings();

            if (projectDocument.ProjectInfo.CoreInfo.Type == ProjectType.Handoff || 
                projectDocument.ProjectInfo.CoreInfo.Type == ProjectType.HandoffPackageLocalCopy)
            {
                settings.ProjectType = ProjectTypes.HandoffPackage;
                settings.DocumentsToExportPackageFrom = selectedDocuments;
                // The default path lies in the user's Personal folder and is named after the
                // project, so a project named Alpha gives Alpha.mqback there; the whole selection
                // is used.
                settings.ReturnPackagePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), projectDocument.Name + ".mqback");
            }
            else if (selectedDocuments.FirstOrDefault(d => d.IsSDLPackageDocument) != null)
            {
                settings.ProjectType = ProjectTypes.SdlPackage;
                // The filtered array has at least one element, because FirstOrDefault found a
                // match, so indexing [0] is safe here and the default export path comes from the
                // first matching document's GUID.
                settings.DocumentsToExportPackageFrom = selectedDocuments.Where(d => d.IsSDLPackageDocument).ToArray();
                settings.ReturnPackagePath = LocalSDLPackageExportController.GetExportPath(projectDocument, settings.DocumentsToExportPackageFrom[0].DocumentGuid);
            }
            else if (selectedDocuments.FirstOrDefault(d => d.IsTIPPPackageDocument) != null)
            {
                settings.ProjectType = ProjectTypes.TippPackage;
                settings.DocumentsToExportPackageFrom = selectedDocuments.Where(d => d.IsTIPPPackageDocument).ToArray();
                // Same rule as for SDL: the default path comes from the first TIPP document in the
                // selection.
                settings.ReturnPackagePath = TIPPPackageExportController.GetExportPath(projectDocument, settings.DocumentsToExportPackageFrom[0].DocumentGuid);
            }
            else if (selectedDocuments.FirstOrDefault(d => d.IsTransitDocument) != null)
            {
                settings.ProjectType = ProjectTypes.TransitPackage;
                settings.DocumentsToExportPackageFrom = selectedDocuments.Where(d => d.IsTransitDocument).ToArray();
                // Transit uses a fixed file name in the Personal folder rather than one derived
                // from the project or a document.
                settings.ReturnPackagePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "ReturnPackage.tpf"); ;
            }
            else
            {
                // Regular leaves ReturnPackagePath null, which in turn leads to the dialog without
                // a package option and to no export.
                settings.ProjectType = ProjectTypes.Regular;
                settings.DocumentsToExportPackageFrom = selectedDocuments;
            }

            return settings;
        }

        /// <summary>
        /// Internal classification that picks the dialog and the exporter; every value except
        /// Regular has a return package file.
        /// </summary>
        enum ProjectTypes
        {
            Regular,
            HandoffPackage,
            SdlPackage,
            TippPackage,
            TransitPackage
        }

        /// <summary>
        /// Carries one delivery decision from getProjectDeliverySettings through the dialog step to
        /// the export and delivery job.
        /// </summary>
        class TrackingProjectDeliverySettings
        {
            public ProjectTypes ProjectType;
            /// <summary>
            /// Holds the subset of the selection that belongs in the package; for Regular and
            /// handoff it is the whole selection.
            /// </summary>
            public ProjectTranslationDocumentInfo[] DocumentsToExportPackageFrom = null;
            /// <summary>
            /// Holds the default path first and is then replaced by the user's choice in the
            /// package dialog; it stays null for Regular.
            /// </summary>
            public string ReturnPackagePath = null;
        }
    }
}

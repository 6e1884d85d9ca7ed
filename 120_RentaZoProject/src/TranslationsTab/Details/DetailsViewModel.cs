using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using RentaZo.Controls.WPF.Common;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project.TranslationsTab.Local.ViewModel;
using RentaZo.Project.TranslationsTab.Online.ViewModel;

namespace RentaZo.Project.TranslationsTab.Details
{
    /// <summary>
    /// The details panel of the Translations list: Apply picks what the panel shows for the selection (one
    /// document, one image, one package, or the totals of several items) and holds the commands of the panel's
    /// buttons, which the tab sets once with SetCommands.
    /// (In no part of the first commit; written from its callers: TranslationsTabHierarchicalListViewViewModel,
    /// LocalProjectSourceFilesControl, LocalProjectViewsControl and ServerProjectSourceFilesControl.)
    /// </summary>
    internal class DetailsViewModel : ViewModelBase, IDisposable
    {
        private object details;

        #region Commands

        // The tabs pass null for a button they do not offer.
        public ICommand OpenCommand { get; private set; }
        public ICommand AssignCommand { get; private set; }
        public ICommand PreTranslateCommand { get; private set; }
        public ICommand ExportImageLocalizationPackCommand { get; private set; }
        public ICommand TranscribeImagesCommand { get; private set; }

        public void SetCommands(ICommand openCommand, ICommand assignCommand, ICommand preTranslateCommand, ICommand exportImageLocalizationPackCommand, ICommand transcribeImagesCommand)
        {
            OpenCommand = openCommand;
            AssignCommand = assignCommand;
            PreTranslateCommand = preTranslateCommand;
            ExportImageLocalizationPackCommand = exportImageLocalizationPackCommand;
            TranscribeImagesCommand = transcribeImagesCommand;
            RaisePropertyChanged(nameof(OpenCommand));
            RaisePropertyChanged(nameof(AssignCommand));
            RaisePropertyChanged(nameof(PreTranslateCommand));
            RaisePropertyChanged(nameof(ExportImageLocalizationPackCommand));
            RaisePropertyChanged(nameof(TranscribeImagesCommand));
        }

        #endregion

        /// <summary>
        /// What the panel shows: a DocumentDetailsViewModel, ImageDetailsViewModel, PackageDetailsViewModel or
        /// SelectionDetailsViewModel; null while nothing is selected.
        /// </summary>
        public object Details
        {
            get { return details; }
            private set
            {
                if (ReferenceEquals(details, value))
                    return;
                (details as IDisposable)?.Dispose();
                details = value;
                RaisePropertyChanged(nameof(Details));
            }
        }

        /// <summary>
        /// Local project: selectedDocuments are the selected documents (rows below a selected language or folder
        /// included), allDocuments every document of the project (where the embedded documents of a document are
        /// looked up).
        /// </summary>
        public void Apply(ProjectTranslationDocumentInfoCollection selectedDocuments, ProjectTranslationDocumentInfoCollection allDocuments,
            LocalTranslationDocumentSelectionManager selectionManager, string sourceLangCode, string projectDirectory)
        {
            if (selectionManager != null && selectionManager.SinglePhysicallySelectedPackage
                && selectionManager.PhisicallySelectedItem is LocalTranslationPackageViewModel package && package.Details != null)
            {
                var packageDetails = new PackageDetailsViewModel();
                packageDetails.Apply(package.Details);
                Details = packageDetails;
                return;
            }
            if (selectedDocuments == null || selectedDocuments.Count == 0)
            {
                Details = null;
                return;
            }
            if (selectedDocuments.Count == 1 && (selectionManager == null || selectionManager.SelectedFolderCount == 0))
            {
                ProjectTranslationDocumentInfo document = selectedDocuments[0];
                if (document.IsImage)
                {
                    Details = new ImageDetailsViewModel(document, sourceLangCode);
                    return;
                }
                Guid birthId = document.DocumentInfo.StaticInfo.BirthId;
                ProjectTranslationDocumentInfo[] embeddedDocs = (allDocuments ?? new ProjectTranslationDocumentInfoCollection())
                    .Where(d => d.DocumentInfo.StaticInfo.ParentDocumentBirthId == birthId && d.TargetLangCode == document.TargetLangCode)
                    .ToArray();
                var documentDetails = new DocumentDetailsViewModel();
                documentDetails.Apply(document, embeddedDocs, projectDirectory, selectionManager?.ServerProjectInfo);
                Details = documentDetails;
                return;
            }
            var selectionDetails = new SelectionDetailsViewModel();
            selectionDetails.Apply(selectedDocuments.ToList(), selectionManager?.SelectedFolderCount ?? 0, null);
            Details = selectionDetails;
        }

        /// <summary>
        /// Online project: as the local Apply, with the server project's documents and the connection the document
        /// details read their filter information through.
        /// </summary>
        public void Apply(IEnumerable<ServerProjectTranslationDocInfo2> selectedDocuments, IEnumerable<ServerProjectTranslationDocInfo2> allDocuments,
            ServerTranslationDocumentSelectionManager selectionManager, string sourceLangCode, Guid? serverProjectGuid,
            IServerProjectManager serverProjectManager, ServerProjectInfo serverProjectInfo)
        {
            if (selectionManager != null && selectionManager.SinglePhysicallySelectedPackage
                && selectionManager.PhisicallySelectedItem is ServerTranslationPackageViewModel package && package.Details != null)
            {
                var packageDetails = new PackageDetailsViewModel();
                packageDetails.Apply(package.Details);
                Details = packageDetails;
                return;
            }
            List<ServerProjectTranslationDocInfo2> selected = selectedDocuments?.ToList() ?? new List<ServerProjectTranslationDocInfo2>();
            if (selected.Count == 0)
            {
                Details = null;
                return;
            }
            if (selected.Count == 1 && (selectionManager == null || selectionManager.SelectedFolderCount == 0))
            {
                ServerProjectTranslationDocInfo2 document = selected[0];
                if (document.DocumentInfo.IsImage)
                {
                    Details = new ImageDetailsViewModel(document, sourceLangCode);
                    return;
                }
                Guid birthId = document.DocumentInfo.StaticInfo.BirthId;
                ServerProjectTranslationDocInfo2[] embeddedDocs = (allDocuments ?? Enumerable.Empty<ServerProjectTranslationDocInfo2>())
                    .Where(d => d.DocumentInfo.StaticInfo.ParentDocumentBirthId == birthId && d.TargetLangCode == document.TargetLangCode)
                    .ToArray();
                var documentDetails = new DocumentDetailsViewModel();
                documentDetails.Apply(document, embeddedDocs, serverProjectGuid ?? Guid.Empty, serverProjectManager, serverProjectInfo);
                Details = documentDetails;
                return;
            }
            var selectionDetails = new SelectionDetailsViewModel();
            selectionDetails.Apply(selected, selectionManager?.SelectedFolderCount ?? 0, null);
            Details = selectionDetails;
        }

        public void Dispose()
        {
            Details = null;
        }
    }
}

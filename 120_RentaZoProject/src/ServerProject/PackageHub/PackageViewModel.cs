/*
 * Tree node for one handoff package: it shows the package's version and status and downloads it on
 * request. InitializeDocuments compares the package's documents with a CurrentDocuments record
 * shared across calls. It labels each entry as new, modified or removed and updates that record,
 * so the result depends on which packages were processed earlier. The labels are then counted into
 * a localized summary in ContentText.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using RentaZo.Addins.Common.DataStructures;
using RentaZo.Common;
using RentaZo.Controls.WPF;
using RentaZo.Networking.Common.PackageHub;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;

namespace RentaZo.Project.ServerProject.PackageHub
{
    internal class PackageViewModel : PackageViewModelBase
    {
        #region ctor

        public PackageViewModel(
            PackageOverviewViewModel parentViewModel,
            string userName,
            IProjectHandoffInformationAccessLayer projectDocument,
            ServerPackageInfo package)
            : base(parentViewModel, userName, string.Format(RentaZoResourceManager.Instance.GetTrickyString("PackageView.Title", null), package.Version + 1), NodeTypeEnum.PackageNode)
        {
            this.projectDocument = projectDocument;
            this.package = package;
        }

        #endregion ctor 

        #region public interface

        public ObservableCollection<PackageDocumentViewModel> Documents { get; protected set; }

        #endregion public interface

        #region protected

        protected readonly IProjectHandoffInformationAccessLayer projectDocument;
        protected ServerPackageInfo package;

        public override void InitializeDocuments(CurrentDocuments currentDocuments)
        {
            initializeDocuments(package.Content, currentDocuments);
        }

        /// <summary>
        /// Classifies each document against currentDocuments and writes the result back. A document
        /// whose guid is new counts as Modified if it replaces a known document with the same name,
        /// language and source path, and as New otherwise. A known guid whose role changed gets a
        /// name-only entry followed by a New entry. Any other known guid is Modified. Each document
        /// then becomes the current version and is taken out of AlreadyDeliveredDocuments.
        /// </summary>
        protected void initializeDocuments(ServerPackageContent content, CurrentDocuments currentDocuments)
        {
            Documents = new ObservableCollection<PackageDocumentViewModel>();
            HashSet<System.Guid> modifiedDocuments = new HashSet<System.Guid>();
            foreach (ServerPackageContentDocument document in content.Documents)
            {
                // Add returns false when the guid was already assigned by an earlier call, which
                // sends it to the role and modified branches.
                if (currentDocuments.AssignedDocuments.Add(document.DocumentGuid))
                {
                    ServerPackageContentDocument replacedDocument = currentDocuments.Documents.Values.FirstOrDefault(doc => isReimportedVersion(doc, document));
                    if (replacedDocument != null)
                    {
                        Documents.Add(new PackageDocumentViewModel(document, PackageDocumentType.Modified));
                        modifiedDocuments.Add(replacedDocument.DocumentGuid);
                    }
                    else
                    {
                        Documents.Add(new PackageDocumentViewModel(document, PackageDocumentType.New));
                    }
                }
                else if (currentDocuments.Documents[document.DocumentGuid].Role != document.Role)
                {
                    Documents.Add(new PackageDocumentViewModel(document.DocumentName, document.TargetLanguage));
                    Documents.Add(new PackageDocumentViewModel(document, PackageDocumentType.New));
                }
                else
                {
                    Documents.Add(new PackageDocumentViewModel(document, PackageDocumentType.Modified));
                }

                currentDocuments.Documents[document.DocumentGuid] = document;
                currentDocuments.AlreadyDeliveredDocuments.Remove(document.DocumentGuid);
            }

            IEnumerable<System.Guid> removedDocuments = content.RemovedDocuments.Select(doc => doc.DocumentGuid);
            // A guid listed both as removed and as a current document is not treated as removed.
            IEnumerable<System.Guid> removedDocumentsGuids = Enumerable.Except(removedDocuments, content.Documents.Select(doc => doc.DocumentGuid));
            currentDocuments.AssignedDocuments.ExceptWith(removedDocumentsGuids);
            currentDocuments.AlreadyDeliveredDocuments.ExceptWith(removedDocumentsGuids);

            // Removed documents that were replaced by a reimport are skipped, since they already
            // appear as Modified. The indexer below expects every other removed guid to have been
            // recorded earlier.
            foreach (System.Guid removedDocumentGuid in removedDocumentsGuids.Except(modifiedDocuments))
            {
                ServerPackageContentDocument removedDocument = currentDocuments.Documents[removedDocumentGuid];
                Documents.Add(new PackageDocumentViewModel(removedDocument.DocumentName, removedDocument.TargetLanguage));
            }

            ContentText = getContentText();
            RaisePropertyChanged("Documents");
        }

        /// <summary>
        /// Requires a non-empty source path, so documents without one never count as reimports. For
        /// example, two entries named "a.docx" for "de" with the same non-empty path match, but two
        /// with empty paths do not.
        /// </summary>
        private static bool isReimportedVersion(ServerPackageContentDocument original, ServerPackageContentDocument update)
        {
            return original.DocumentName == update.DocumentName
                && original.TargetLanguage == update.TargetLanguage
                && !string.IsNullOrEmpty(original.SourceFilePath)
                && original.SourceFilePath == update.SourceFilePath;
        }

        /// <summary>
        /// Builds the summary in the order new, modified, removed. The first category present uses
        /// its ".First" resource and later ones use ".NotFirst"; new always uses the same key.
        /// hasMultipleDocuments is overwritten by each nonzero category, so the closing singular or
        /// plural word follows the count of the last category appended. For example, new 3 and
        /// removed 1 gives the single ending.
        /// </summary>
        private string getContentText()
        {
            int newContentCount = Documents.Count(doc => doc.DocumentType == PackageDocumentType.New);
            int modifiedContentCount = Documents.Count(doc => doc.DocumentType == PackageDocumentType.Modified);
            int removedContentCount = Documents.Count(doc => doc.DocumentType == PackageDocumentType.Removed);

            bool hasMultipleDocuments = false;
            StringBuilder contentText = new StringBuilder();
            if (newContentCount > 0)
            {
                contentText.AppendFormat(RentaZoResourceManager.Instance.GetTrickyString("PackageView.ContentText.New", null), newContentCount);
                hasMultipleDocuments = newContentCount > 1;
            }

            if (modifiedContentCount > 0)
            {
                string resourceKey = newContentCount > 0
                    ? "PackageView.ContentText.Modified.NotFirst"
                    : "PackageView.ContentText.Modified.First";
                contentText.AppendFormat(RentaZoResourceManager.Instance.GetTrickyString(resourceKey, null), modifiedContentCount);
                hasMultipleDocuments = modifiedContentCount > 1;
            }

            if (removedContentCount > 0)
            {
                string resourceKey = newContentCount > 0 || modifiedContentCount > 0
                    ? "PackageView.ContentText.Removed.NotFirst"
                    : "PackageView.ContentText.Removed.First";
                contentText.AppendFormat(RentaZoResourceManager.Instance.GetTrickyString(resourceKey, null), removedContentCount);
                hasMultipleDocuments = removedContentCount > 1;
            }

            string endText = hasMultipleDocuments
                ? RentaZoResourceManager.Instance.GetTrickyString("PackageView.ContentText.Documents.Multiple", null)
                : RentaZoResourceManager.Instance.GetTrickyString("PackageView.ContentText.Documents.Single", null);
            contentText.Append(endText);

            return contentText.ToString();
        }

        #endregion protected

        #region PackageViewModelBase overrides

        public override PackageStatus Status
        {
            get
            {
                // Any server status not listed falls back to NotCreatedYet.
                switch (package.Status)
                {
                    case ServerPackageStatus.NotCreatedYet:
                        return PackageStatus.NotCreatedYet;
                    case ServerPackageStatus.Created:
                        return PackageStatus.Created;
                    case ServerPackageStatus.Downloaded:
                        return PackageStatus.Downloaded;
                    default:
                        return PackageStatus.NotCreatedYet;
                }
            }
        }
        public override System.DateTime StatusTimeStamp
        {
            get
            {
                // Packages not created yet, or with an unlisted status, report DateTime.MaxValue
                // instead of a real time. Other statuses use the server time of that status,
                // converted to local time.
                switch (package.Status)
                {
                    case ServerPackageStatus.NotCreatedYet:
                        return System.DateTime.MaxValue;
                    case ServerPackageStatus.Created:
                        return package.Created.AsLocalDateTime();
                    case ServerPackageStatus.Downloaded:
                        return package.Downloaded.AsLocalDateTime();
                    default:
                        return System.DateTime.MaxValue;
                }
            }
        }
        public override bool CanDownload => true;
        /// <summary>
        /// Ignores the download result; doDownload returns it for callers that need it.
        /// </summary>
        public override void downloadExecute()
        {
            doDownload();
        }

        /// <summary>
        /// The request copies server, project, user and package identity from the current package
        /// info.
        /// </summary>
        protected PackageDownloadController.PackageDownloadResult doDownload()
        {
            PackageDownloadController.PackageDownloadRequest request = new PackageDownloadController.PackageDownloadRequest
            {
                ServerUrl = this.projectDocument.ServerURLForServerProject,
                ProjectGuid = this.projectDocument.ServerProjectGuid,
                UserGuid = this.package.UserGuid,
                UserName = this.package.UserName,
                PackageId = this.package.PackageId,
                PackageVersion = this.package.Version,
            };

            PackageDownloadController.PackageDownloadResult result =
                PackageDownloadController.Execute(request, projectDocument.Name, projectDocument.ParentForm);
            return result;
        }

        #endregion PackageViewModelBase overrides 
    }
}

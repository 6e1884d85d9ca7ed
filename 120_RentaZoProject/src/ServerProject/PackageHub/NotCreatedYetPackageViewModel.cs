/*
 * Represents a handoff package that does not exist on the server yet. Its documents are fetched
 * the first time it is shown, and downloading it can turn it into a real server package.
 * InitializeDocuments must run before showContentHandler, because that method clones the stored
 * currentDocuments. A successful download swaps the refreshed package into
 * projectDocument.Packages and sets alreadyDownloaded, so later downloads use the base behaviour.
 */
using System;
using System.Linq;
using RentaZo.Controls;
using RentaZo.Networking.Common.PackageHub;
using RentaZo.Common;
using System.Windows;
using RentaZo.Common.Remoting;

namespace RentaZo.Project.ServerProject.PackageHub
{
	class NotCreatedYetPackageViewModel : PackageViewModel
	{
		UserPackagesViewModel userPackages;

		bool alreadyDownloaded;

		CurrentDocuments currentDocuments;

		public NotCreatedYetPackageViewModel(PackageOverviewViewModel parentViewModel, string userName, IProjectHandoffInformationAccessLayer projectDocument, ServerPackageInfo package, UserPackagesViewModel userPackages)
			: base(parentViewModel, userName, projectDocument, package)
		{
			this.userPackages = userPackages;
			this.alreadyDownloaded = false;
		}

		public override void InitializeDocuments(CurrentDocuments currentDocuments)
		{
			this.currentDocuments = currentDocuments;
			ContentText = "...";
		}

		public async override void showContentHandler()
		{
			//if there are documents in the collection, or the package is known to be empty, just show the content.
			if(Documents != null || LoadedState == PackageViewModelLoadedState.EmptyPackage)
			{
				parentViewModel.ShowContent(this);
				return;   
			}

            // The view is shown in the Loading state first, so the pane is visible while the fetch
            // is awaited.
            LoadedState = PackageViewModelLoadedState.Loading;
            parentViewModel.ShowContent(this);

            ServerPackageContent serverPackageContent = null;

            try
            {
                serverPackageContent = await projectDocument.FetchNotCreatedYetPackageContent(package.UserGuid);
                // A null result, or one with neither documents nor removed documents, counts as
                // empty. That state then short-circuits later calls at the top of this method.
                if (serverPackageContent == null || (serverPackageContent.Documents.Count == 0 && serverPackageContent.RemovedDocuments.Count == 0))
                {
                    LoadedState = PackageViewModelLoadedState.EmptyPackage;
                    ContentText = RentaZoResourceManager.Instance.GetTrickyString("PackageView.ContentText.EmptyPackage", null);
                    return;
                }

                initializeDocuments(serverPackageContent, currentDocuments.Clone());
                LoadedState = PackageViewModelLoadedState.SuccessfullyLoaded;
            }
            catch
            {
                // Any exception ends in FailedToLoad, which the check at the top does not
                // short-circuit, so showing the content again retries the fetch while Documents is
                // still null.
                LoadedState = PackageViewModelLoadedState.FailedToLoad;
            }            
		}

		public override void downloadExecute()
		{
			if (alreadyDownloaded)
			{
				base.downloadExecute();
				return;
			}

			PackageDownloadController.PackageDownloadResult result = doDownload();

			if (!result.Cancelled)
			{
				if (result.PackageExists && result.Success)
				{
					reInitFromServer();
					userPackages.OnLatestPackageUpdated();
				}
				else if (!result.PackageExists)
				{
					if (parentViewModel.IsContentVisible == true && parentViewModel.CurrentPackage == this)
					{
						parentViewModel.IsContentVisible = false;
						parentViewModel.CurrentPackage = null;
					}

					userPackages.RemoveLatestPackage();
				}
			}
		}

		private void reInitFromServer()
		{
            RentaZo.Networking.Common.ServerProject.IServerProjectManager projectManagerService = RemotingObjectFactory.GetServerProjectManager(projectDocument.ServerURLForServerProject, RemotingGuiBehavior.ShowErrorMessageBox);
            package = projectManagerService.GetHandoffPackageInfo(projectDocument.ServerProjectGuid, package.PackageId);
			initializeDocuments(package.Content, currentDocuments);
			RaisePropertyChanged("Status");
			RaisePropertyChanged("StatusTimeStamp");

			// Single throws unless exactly one package has this id. Replacing at the found index
			// keeps the package's position in the list.
			int index = projectDocument.Packages.IndexOf(projectDocument.Packages.Single(p => p.PackageId.Equals(package.PackageId)));
			projectDocument.Packages.RemoveAt(index);
			projectDocument.Packages.Insert(index, package);
			alreadyDownloaded = true;
		}
	}
}

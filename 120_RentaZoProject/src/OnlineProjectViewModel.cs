/*
 * Holds one server project offered for checkout and exposes its details, a proposed local name and
 * folder, and five commands bound by the view. Each command's can-execute check reuses the
 * matching visibility property, so a link is shown exactly when its command can run. Editing the
 * local name or path raises a change for every property, which re-evaluates all link visibilities
 * at once. Checkout, package download and opening an existing copy are not done here; they are
 * handed to delegates supplied by the owning list view model. Opening in the browser goes through
 * the server's configuration and the auth token helper.
 */
using System;
using System.Diagnostics;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.WPF.Common;
using RentaZo.Networking.Common.Security;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project.LogicAndData;
using GalaSoft.MvvmLight.Command;
using RentaZo.Security;

namespace RentaZo.Project
{
	public class OnlineProjectViewModel : ViewModelBase
	{
		private readonly ServerProjectInfoForCheckout projectInfo;
		private readonly string userName;
		private readonly LocalCopyCreator localCopyCreator;
		private readonly UserPackageWorkflowType userPackageWorkflowType;
		private readonly OpenExistingLocalCopyDelegate openExistingLocalCopy;
		private readonly CheckoutOnlineProjectDelegate checkoutOnlineProject;
		private readonly ChangeProjectPathDelegate changeProjectPath;
		private readonly string serverUrl;
		private string localProjectName;
		private string localProjectPath;
		/// <summary>
		/// Path of an existing local copy of this project for this server, looked up once in the
		/// constructor; a null or empty value hides the open link.
		/// </summary>
		private readonly string existingProjectFilePath;
		private bool visible;

		public Guid ProjectGuid { get { return this.projectInfo.Guid; } }
		public string Name { get { return this.projectInfo.Name; } }
		public string Description { get { return this.projectInfo.Description ?? string.Empty; } }
		public bool HasDescription { get { return !String.IsNullOrEmpty(this.projectInfo.Description); } }
		public DateTime Deadline { get {return this.projectInfo.Deadline;} }
		public DateTime CreationTime { get {return this.projectInfo.CreationTime;} }
		public string LocalProjectName
		{
			get { return this.localProjectName; }
			set
			{
				this.localProjectName = value;
				// An empty property name tells bindings that all properties changed, so the
				// visibility flags that depend on the name are recomputed.
				RaisePropertyChanged(string.Empty);
			}
		}
		public string LocalProjectPath
		{
			get { return this.localProjectPath; }
			set
			{
				this.localProjectPath = value;
				RaisePropertyChanged(string.Empty);
			}
		}
		public bool IsVisible
		{
			get { return this.visible; }
			set
			{
				this.visible = value;
				RaisePropertyChanged("IsVisible");
			}
		}
		public RelayCommand OpenProjectCommand { get; private set; }
		public RelayCommand CheckoutProjectCommand { get; private set; }
		public RelayCommand DownloadAsPackageCommand { get; private set; }
		public RelayCommand ChangeProjectPathCommand { get; private set; }
		public RelayCommand OpenInWebCommand { get; private set; }
		public bool OpenProjectIsVisible { get { return !string.IsNullOrEmpty(this.existingProjectFilePath) && this.ShowOpenLink; } }
		public bool CheckoutProjectIsVisible
		{
			get
			{
				// The name is judged as it will be used: whitespace and then leading or trailing
				// dots are removed, so ".." or "  " count as empty and hide the link.
				string name = this.localProjectName.Trim().Trim('.');
				return this.userPackageWorkflowType != UserPackageWorkflowType.ReadOnly
					&& !string.IsNullOrEmpty(name)
					&& !TextTools.HasInvalidCharsOrReservedNames(name)
					&& this.ShowCheckoutLink;
			}
		}
		public bool DownloadAsPackageIsVisible
		{
			get
			{
				string name = this.localProjectName.Trim().Trim('.');
				// Package download needs the server to allow package creation and a workflow other
				// than Disabled, while checkout only excludes ReadOnly.
				return this.projectInfo.PackageCreationIsEnabled
					&& this.userPackageWorkflowType != UserPackageWorkflowType.Disabled
					&& !string.IsNullOrEmpty(name)
					&& !TextTools.HasInvalidCharsOrReservedNames(name)
					&& this.ShowDownloadLink;
			}
		}
		public bool OpenInWebIsVisible
		{
			get
			{
				string name = this.localProjectName.Trim().Trim('.');
				return this.userPackageWorkflowType != UserPackageWorkflowType.ReadOnly
					&& !string.IsNullOrEmpty(name)
					&& !TextTools.HasInvalidCharsOrReservedNames(name)
					&& this.ShowOpenInWebLink;
			}
		}

		/// <summary>
		/// These flags let the owner suppress a link even when its other conditions hold; the
		/// constructor sets checkout and open-in-web from the project's checkout setting.
		/// </summary>
		public bool ShowOpenInWebLink { get; set; }
		public bool ShowDownloadLink { get; set; } = true;
		public bool ShowCheckoutLink { get; set; } = true;
		public bool ShowOpenLink { get; set; } = true;

		public OnlineProjectViewModel(string serverUrl, ServerProjectInfoForCheckout projectInfo, string userName, LocalCopyCreator localCopyCreator, UserPackageWorkflowType userPackageWorkflowType, OpenExistingLocalCopyDelegate openExistingLocalCopy, CheckoutOnlineProjectDelegate checkoutOnlineProject, ChangeProjectPathDelegate changeProjectPath, bool readOnlyCheckOut = false)
		{
			this.projectInfo = projectInfo;
			this.userName = userName;
			this.localCopyCreator = localCopyCreator;
			this.userPackageWorkflowType = userPackageWorkflowType;
			this.openExistingLocalCopy = openExistingLocalCopy;
			this.checkoutOnlineProject = checkoutOnlineProject;
			this.changeProjectPath = changeProjectPath;
			this.serverUrl = serverUrl;
			if (!readOnlyCheckOut)
			{
				// Default local name is the trimmed project name, a dash and the user name, e.g.
				// "Alpha" and "user1" give "Alpha - user1"; the read-only branch uses the project
				// name alone, so " Report. " becomes "Report".
				this.localProjectName = string.Format("{0} - {1}", projectInfo.Name.Trim(), userName).Trim().Trim('.');
			}
			else
			{
				this.localProjectName = string.Format("{0}", projectInfo.Name.Trim()).Trim().Trim('.');
			}
			this.localProjectPath = UserApplicationData.Instance.ProjectsPath;
            this.existingProjectFilePath = ConnectServerProjectWorker.GetExistingProjectFilePath(serverUrl, projectInfo.Guid);
			this.visible = true;

            // Exactly one of checkout and open-in-web is offered: when the server disables
            // checkout, the web link replaces it.
            ShowCheckoutLink = !projectInfo.CheckoutIsDisabled;
            ShowOpenInWebLink = projectInfo.CheckoutIsDisabled;

            this.OpenProjectCommand = new RelayCommand(this.OpenProjectExecute, this.OpenProjectCanExecute);
			this.CheckoutProjectCommand = new RelayCommand(this.CheckoutProjectExecute, this.CheckoutProjectCanExecute);
			this.DownloadAsPackageCommand = new RelayCommand(this.DownloadAsPackageExecute, this.DownloadAsPackageCanExecute);
			this.ChangeProjectPathCommand = new RelayCommand(this.ChangeProjectPathExecute, this.ChangeProjectPathCanExecute);
			this.OpenInWebCommand = new RelayCommand(this.OpenInWebExecute, this.OpenInWebCanExecute);
		}

		private void OpenProjectExecute()
		{
			this.openExistingLocalCopy(this.existingProjectFilePath);
		}

		private bool OpenProjectCanExecute()
		{
			return this.OpenProjectIsVisible;
		}

		private void CheckoutProjectExecute()
		{
			RentaZo.Project.ServerProjectCheckoutParams checkoutParams = new ServerProjectCheckoutParams();
			checkoutParams.ProjectGuid = this.projectInfo.Guid;
			// Sends the same trimmed name that the visibility check validated, not the raw text
			// from the text box.
			checkoutParams.ProjectName = this.localProjectName.Trim().Trim('.');
			checkoutParams.ProjectPath = this.localProjectPath;
			checkoutParams.UserName = this.userName;
			checkoutParams.Creator = this.localCopyCreator;
			checkoutParams.CheckOutAsPackage = false;

			this.checkoutOnlineProject(checkoutParams);
		}

		private bool CheckoutProjectCanExecute()
		{
			return this.CheckoutProjectIsVisible;
		}

		private void DownloadAsPackageExecute()
		{
			RentaZo.Project.ServerProjectCheckoutParams checkoutParams = new ServerProjectCheckoutParams();
			checkoutParams.ProjectGuid = this.projectInfo.Guid;
			checkoutParams.ProjectName = this.localProjectName.Trim().Trim('.');
			checkoutParams.ProjectPath = this.localProjectPath;
			checkoutParams.UserName = this.userName;
			// Same request as checkout, flagged as a package download.
			checkoutParams.CheckOutAsPackage = true;

			this.checkoutOnlineProject(checkoutParams);
		}

		private bool DownloadAsPackageCanExecute()
		{
			return this.DownloadAsPackageIsVisible;
		}

		private void ChangeProjectPathExecute()
		{
			// A null or empty result from the delegate keeps the current path; assigning through
			// the property refreshes all bindings.
			string projectPath = this.changeProjectPath();
			if (!string.IsNullOrEmpty(projectPath))
			{
				this.LocalProjectPath = projectPath;
			}
		}

		private bool ChangeProjectPathCanExecute()
		{
			return true;
		}

		private void OpenInWebExecute()
		{
			// get the address of the web server
			string ws = RemotingObjectFactory.GetServerMainConfigManager(this.serverUrl).GetServerInfo().QTermWebAddress;

            // The web path selects the ongoing online tasks filtered by this project's guid.
            string onlineTranslationPath = $"/webpm/webtrans/online-tasks/ongoing?projectId={this.projectInfo.Guid}";

            // If the server's web address is not valid, the command does nothing.
            if (AuthTokenHelper.MiroNexAddressIsValid(ws))
			{
				string url = AuthTokenHelper.GetMQWebUrlWithAuthToken(this.serverUrl, ws, onlineTranslationPath);
				Process.Start(url);
			}
		}

		private bool OpenInWebCanExecute()
		{
			return this.OpenInWebIsVisible;
		}
	}
}

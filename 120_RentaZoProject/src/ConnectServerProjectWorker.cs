/*
 * Drives the connect/check-out flow for server projects. OnServerSelected logs into the chosen
 * server, checks the server's licensing requirements and fills the view model with the user's
 * projects, using whichever list call the server's version supports. The constructor hands the
 * view model three callbacks, so the user's actions come back into checkoutOnlineProject,
 * openExistingLocalCopy or changeProjectPath. The paths that complete store either the checkout
 * parameters or an existing local copy path and then raise Finished(true); callers read the stored
 * result through the public properties. checkoutOnlineProject relies on serverAddress and
 * serverIsUsingELMLicensing, which a prior OnServerSelected call sets.
 */
using System;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Common.Remoting;
using RentaZo.Networking.Client;
using RentaZo.Security;
using RentaZo.Networking.Common.ServerConfig;
using RentaZo.ActivatorGUI;
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Project.Synchronization;
using RentaZo.Utils.Gui.CommonControls;
using System.Windows.Forms;
using RentaZo.Project.LogicAndData;
using System.IO;
using RentaZo.Controls.Application;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls;
using RentaZo.Security.Client;
using RentaZo.Security.Client.Login;
using RentaZo.Activator.Common;
using RentaZo.Common.Activation;
using RentaZo.Networking.Common.Security;
using RentaZo.Licensing.Common;
using RentaZo.TranslationEnvironment;
using System.Linq;
using RemotingObjectFactory = RentaZo.Controls.RemotingObjectFactory;

namespace RentaZo.Project
{
	/// <summary>
	/// Class representing the main worker of connect/check out project process.
	/// </summary>
	public class ConnectServerProjectWorker
	{
		#region member data
		#region private member data
		private Networking.Common.ServerProject.IServerProjectManager serverProjectManager = null;
		private ServerProjectImportParams importParams = null;
		private ServerProjectCheckoutParams checkoutParams = null;
		/// <summary>
		/// Set only by openExistingLocalCopy. A non-empty value is what makes OpenExistingLocalCopy
		/// report true.
		/// </summary>
		private string existingLocalCopyProjectFilePath = null;
		private string userName = null;
		/// <summary>
		/// Built from the server info of the selected server. It is null when ClientSessionManager
		/// has no server info for that address. It is passed to session validation and to the view
		/// model.
		/// </summary>
		private LocalCopyCreator localCopyCreator = null;
		/// <summary>
		/// Recorded by OnServerSelected. When true, checkoutOnlineProject skips the project CAL
		/// license request entirely.
		/// </summary>
		private bool serverIsUsingELMLicensing = false;
		/// <summary>
		/// Passed to the view model on each Update in OnServerSelected. A change made through the
		/// property takes effect only at the next server selection.
		/// </summary>
		private bool readOnlyCheckOut = false;
		private OnlineProjectsForUserViewModel viewModel;
		/// <summary>
		/// The last address passed to OnServerSelected. It is exposed as ServerName and used for
		/// every later server call, including the CAL license requests.
		/// </summary>
		private string serverAddress = null;
		/// <summary>
		/// Owner window for every message box, wizard and folder dialog this worker shows.
		/// </summary>
		private IWin32Window ownerForm = null;
		#endregion
		#endregion

		#region constructor
		/// <summary>
		/// Creates an instance of the Connect/Check Out server project worker. The worker is responsible for processing
		/// the user interaction, doing the actual import, launching the progress dialog etc.
		/// </summary>
		/// <param name="ownerForm">parent window</param>
		public ConnectServerProjectWorker(IWin32Window ownerForm)
		{
			this.ownerForm = ownerForm;
			// The view model calls back into these private methods when the user acts on the list,
			// so the worker decides what each choice does and when Finished is raised.
			viewModel = new OnlineProjectsForUserViewModel(
				new OpenExistingLocalCopyDelegate(openExistingLocalCopy),
				new CheckoutOnlineProjectDelegate(checkoutOnlineProject),
				new ChangeProjectPathDelegate(changeProjectPath));
		}

		/// <summary>
		/// Creates an instance of the Connect/Check Out server project worker. The worker is responsible for processing
		/// the user interaction, doing the actual import, launching the progress dialog etc.
		/// </summary>
		/// <param name="ownerForm">parent window</param>
		public ConnectServerProjectWorker(bool readOnlyCheckout, IWin32Window ownerForm)
			: this(ownerForm)
		{
			// The chained constructor runs first and creates the view model. Only then is the
			// read-only flag set.
			this.readOnlyCheckOut = readOnlyCheckout;
		}
		#endregion

		#region public properties
		/// <summary>
		/// Server project import params filled after calling ProcessUserInterraction
		/// </summary>
		public ServerProjectImportParams ServerProjectImportParams
		{
			get { return importParams; }
		}

		/// <summary>
		/// Server project check out params filled after calling ProcessUserInterraction
		/// </summary>
		public ServerProjectCheckoutParams ServerProjectCheckoutParams
		{
			get { return checkoutParams; }
		}

		/// <summary>
		/// True if the user selected to open an existing local copy.
		/// </summary>
		public bool OpenExistingLocalCopy
		{
			// Checkout parameters and this path are filled by different callbacks, so this flag
			// tells which of the two results applies after Finished.
			get { return !String.IsNullOrEmpty(existingLocalCopyProjectFilePath); }
		}

		/// <summary>
		/// Path to the project file of existing project file if the user selected open existing project.
		/// </summary>
		public string ExistingLocalCopyProjectFilePath
		{
			get { return existingLocalCopyProjectFilePath; }
		}
		/// <summary>
		/// Selected server name
		/// </summary>
		public string ServerName
		{
			get { return serverAddress; }
		}
		public bool ReadOnlyCheckOut
		{
			get { return readOnlyCheckOut; }
			set { readOnlyCheckOut = value; }
		}
		/// <summary>
		/// View model for the online project list
		/// </summary>
		public OnlineProjectsForUserViewModel ViewModel
		{
			get { return viewModel; }
		}
		#endregion

		#region Evetns
		/// <summary>
		/// Event triggering when the user either cancels or successfully completes the interaction
		/// </summary>
		public event Action<bool> Finished;
		#endregion

		#region private methods
		/// <summary>
		/// Gets server project manager for a given serverName.
		/// </summary>
		private Networking.Common.ServerProject.IServerProjectManager getProjectManagerForServer()
		{
			// Fetches a manager for the current ServerName on every call and caches it in
			// serverProjectManager. Remoting calls made through it use
			// RemotingGuiBehavior.UseWaitingDialogs.
			serverProjectManager = RemotingObjectFactory.GetServerProjectManager(ServerName, RemotingGuiBehavior.UseWaitingDialogs);
			return serverProjectManager;
		}
		#endregion

		#region public methods

		/// <summary>
		/// Call this method when the user selects a server from the combo box.
		/// </summary>
		/// <param name="serverAddress">server name</param>
		/// <returns>true if it was ok returning to the previously selected server; false otherwise</returns>
		public bool OnServerSelected(string serverAddress)
		{
			// The previous server's list is cleared first. A failed login or licensing check below
			// therefore leaves the list empty instead of showing another server's projects.
			if (viewModel != null && viewModel.Projects != null)
			{
				viewModel.Projects.Clear();
			}


			if (serverAddress != this.serverAddress)
			{
				// The creator is rebuilt here only when the address changes, so session validation
				// below receives one that belongs to this server.
				this.localCopyCreator = getLocalCopyCreator(serverAddress);
			}
			// The address is stored before login. Even when this method returns false, ServerName
			// reports the newly chosen server.
			this.serverAddress = serverAddress;


			try
			{
				// Validates or opens a session and allows a login prompt if the user is not logged
				// in. A refused login surfaces as NotAuthenticatedSecurityException, and the
				// method then returns false with the list left empty.
				ClientSessionManager.Instance.ValidateAndGetUserSession(
					serverAddress, RemotingGuiBehavior.UseWaitingDialogs, localCopyCreator, false, false, false, SessionLookupMode.AllowLoginIfNotLoggedIn);
				userName = ClientSessionManager.Instance.GetUserName(serverAddress);

				// Built again after validation, so the creator uses the server info available once
				// the session exists.
				localCopyCreator = getLocalCopyCreator(serverAddress);
			}
			catch (Security.NotAuthenticatedSecurityException)
			{
				return false;
			}

			// The server's licensing type picks the branch. For ELM, the client's edition must
			// allow project connect. For other types the flag is cleared, and
			// checkoutOnlineProject may request a CAL license later.
			if (RemotingObjectFactory.GetServerMainConfigManager(serverAddress).GetServerConfig().LicensingType == ServerLicensingTypes.ELM)
			{
				serverIsUsingELMLicensing = true;
				// if we dont have enough clients edition for connecting then we have to go back to activation pane.
				if (!ELMClientFunctions.IsEditionOkForProjectConnect())
				{
					// In remote-client deployment the user only gets an error and false is
					// returned. Other modes open the activation wizard and then refresh license
					// info in the main window.
					if (DeploymentMode.MultiUserDeploymentMode == MultiUserDeploymentModes.RemoteClient)
					{
						// and client dont have the right edition for import, we have to exit. 
						MessageBox.Show(ownerForm,
							RentaZoResourceManager.Instance.GetString("RentaZo.MultiUserDeployment.ServerProject.ELMNotAvailable.Text"),
							RentaZoResourceManager.Instance.GetString("ActivationWizard.NeedActivtion.Caption"),
							MessageBoxButtons.OK,
							MessageBoxIcon.Error);
						return false;
					}
					else
					{
						using (ActivatorGUI.ActivationWizard.ActivationWizardForm wizard = ActivatorGUI.ActivationWizard.ActivationWizardForm.CreateForConnectProject(serverAddress))
						{
							wizard.ShowDialog(this.ownerForm);
						}

						// update licence infos because we changed the license currently in use
						MainWindowManager.Instance.OnLicensesUpdated();
					}
				}

				// if still doesn't have connect to server edition 
				if (!ELMClientFunctions.IsEditionOkForProjectConnect())
				{
					// Checked again after the wizard closes, because the wizard may end without a
					// suitable edition. Without this check, projects would still be listed.
					return false;
				}
			}
			else
				serverIsUsingELMLicensing = false;

			// The checks run from the newest minimum version down. Servers supporting
			// AllowDisableCheckout return checkout infos and the user's package workflow type
			// directly. From 6.7.0, older infos are wrapped in ServerProjectInfoForCheckout. Older
			// servers only offer the connect list, and the workflow type defaults to Both.
			if (ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.AllowDisableCheckout, serverAddress))
			{
				ListServerProjectsOfCallingUserForCheckoutResult projects = getProjectManagerForServer().ListServerProjectsOfCallingUserForCheckout();
				// Display project list
				viewModel.Update(serverAddress, projects.Projects, userName, localCopyCreator, projects.CurrentUsersPackageWorkflowType, readOnlyCheckOut);
			}
			else if (ClientSessionManager.Instance.IsServerVersionMinimum(new RentaZoVersion(6, 7, 0), serverAddress))
			{
				ListServerProjectOfCallingUserForCheckoutResult res = getProjectManagerForServer().ListServerProjectOfCallingUserForCheckout();
				// Display project list
				viewModel.Update(serverAddress,
					res.Projects.Select(p => { return new ServerProjectInfoForCheckout(p); }),
					userName, localCopyCreator, res.CurrentUsersPackageWorklfowType, readOnlyCheckOut);
			}
			else
			{
				ServerProjectInfoCollecion projects = getProjectManagerForServer().ListServerProjectOfCallingUserForConnect();
				// Display project list
				viewModel.Update(serverAddress,
					projects.Select(p => { return new ServerProjectInfoForCheckout(p); }),
					userName, localCopyCreator, UserPackageWorkflowType.Both, readOnlyCheckOut);
			}
			
			// Reached only after the list has been handed to the view model.
			return true;
		}

		private LocalCopyCreator getLocalCopyCreator(string serverAddress)
		{
			Security.ServerInfo raGlobalServerData = ClientSessionManager.Instance.GetServerInfo(serverAddress);
			// A null creator is allowed and is passed on as is to session validation and the view
			// model.
			return raGlobalServerData != null ? new LocalCopyCreator(raGlobalServerData) : null;
		}

		private void openExistingLocalCopy(string existingLocalCopyProjectFilePath)
		{
			// Also reached from checkoutOnlineProject when the user chooses to open a copy that is
			// already checked out.
			this.existingLocalCopyProjectFilePath = existingLocalCopyProjectFilePath;
			Finished(true);
		}
		
		private void checkoutOnlineProject(ServerProjectCheckoutParams checkoutParams)
		{
			// A CAL license is requested only when the server is not on ELM and the CAL manager
			// requires one. A failed request returns without raising Finished.
			if (!serverIsUsingELMLicensing &&
				ClientCALManager.Instance.ShouldRequireProjectCALLicense() && !tryGetProjectCALLicense(checkoutParams))
			{
				return;
			}

			// Stored in importParams before the checks below. ServerProjectImportParams can
			// therefore be non-null while ServerProjectCheckoutParams stays null.
			importParams = LocalCopyHelper.DownloadProjectImportParams(serverAddress, checkoutParams.ProjectGuid);
			
			// Version check
			if (!VersionsAreOk(this.ownerForm, serverAddress, importParams.ServerProjectInfo))
				return;

				// The target folder is ProjectPath joined with ProjectName. For example,
				// C:\Projects and Demo give C:\Projects\Demo. If that folder already exists, a
				// fresh checkout is blocked.
				string projectFolder = Path.Combine(checkoutParams.ProjectPath, checkoutParams.ProjectName);

				if (Directory.Exists(projectFolder))
				{
					// Non-null only when the first registry entry for this folder is this user's
					// copy of the same server project. Otherwise the name collides with another
					// project, and the user is only informed.
					ProjectAdminInfoBlock existingProjectAdminInfo = GetExistingProjectAdminInfoBlock(projectFolder, serverAddress, importParams.ServerProjectInfo.Guid);

					if (existingProjectAdminInfo != null)
					{
						string caption = RentaZoResourceManager.Instance.GetString("ServerProjectImport.ProjectAlreadyCheckedOut.Caption");
						string message = RentaZoResourceManager.Instance.GetString("ServerProjectImport.ProjectAlreadyCheckedOut.Message");

						DialogResult result = MessageBox.Show(ownerForm, message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question);

						// Yes opens the registered copy and raises Finished. No leaves the
						// interaction without a result.
						if (result == DialogResult.Yes)
							openExistingLocalCopy(ProjectDocument.GetProjectFilePath(existingProjectAdminInfo.ProjectFolderFullPath));
					}
					else
						MessageBox.Show(ownerForm, RentaZoResourceManager.Instance.GetString("ServerProjectImport.ProjectWithSameNameExists"), AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
				else
				{
					// Only a folder that does not yet exist leads to storing the parameters and
					// finishing.
					this.checkoutParams = checkoutParams;
					Finished(true);
				}
		}

		/// <summary>
		/// Returns the chosen folder to the view model, or null if the user cancels. The dialog
		/// starts at the user's projects path.
		/// </summary>
		private string changeProjectPath()
		{
			using (OpenFolderDialog dlg = new OpenFolderDialog())
			{
				dlg.InitialFolder = UserApplicationData.Instance.ProjectsPath;

				if (dlg.ShowDialog(ownerForm) == System.Windows.Forms.DialogResult.OK)
					return dlg.SelectedPath;
				else
					return null;
			}
		}

		private bool tryGetProjectCALLicense(ServerProjectCheckoutParams checkoutParams)
		{
			// Works in two stages. The request may be rejected outright, which is handled in the
			// else branch. A successful request returns activation data that must still be
			// processed by the client.
			LicenseRequestClientResult requestResult = ClientCALManager.Instance.GetProjectCALLicense(this.ServerName, checkoutParams.ProjectGuid);

			string caption = RentaZoResourceManager.Instance.GetString("CAL.CheckoutProject.GetProjectCALLicense.Caption");
			if (requestResult.Success)
			{
				// Processing yields null for invalid activation data and Guid.Empty when the
				// client does not accept the license. Any other Guid is stored with the project's
				// license info.
				Guid? calServerResponse = ClientCALManager.Instance.ProcessServerResponse(this.ServerName, requestResult.ActivationData);
				if (!calServerResponse.HasValue)
				{
					string message = RentaZoResourceManager.Instance.GetString("CAL.CheckoutProject.GetProjectCALLicense.InvalidActivationData.Text");
					System.Windows.Forms.MessageBox.Show(ownerForm, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

					return false;
				}
				else if (calServerResponse.Value.Equals(System.Guid.Empty))
				{
					// The rejection reason is queried separately after processing. A reason not
					// listed below throws ApplicationException instead of showing a message.
					LicenseRequestRejectionReason reason = ClientCALManager.Instance.GetLicenseNotAcceptedByClientReason();
					
					string message = null;
					switch (reason)
					{
						case LicenseRequestRejectionReason.ExpiredClientCredentialInActivation:
							message = RentaZoResourceManager.Instance.GetString("CAL.CheckoutProject.GetProjectCALLicense.LicenseIsNotAcceptedExpiredCredential.Text");
							break;
						case LicenseRequestRejectionReason.URLDoesNotMatchActivatorInActivation:
							message = RentaZoResourceManager.Instance.GetString("CAL.CheckoutProject.GetProjectCALLicense.LicenseIsNotAcceptedDifferentUrl.Text");
							break;
						case LicenseRequestRejectionReason.ExpiredLicenseInActivator:
							message = RentaZoResourceManager.Instance.GetString("CAL.CheckoutProject.GetProjectCALLicense.LicenseIsNotAcceptedExpiredLicense.Text");
							break;
						case LicenseRequestRejectionReason.CALServerOlderThanActivatingClientInActivator:
							message = RentaZoResourceManager.Instance.GetString("CAL.CheckoutProject.GetProjectCALLicense.LicenseIsNotAcceptedOldCALServer.Text");
							break;
						case LicenseRequestRejectionReason.ErrorInActivator:
							message = RentaZoResourceManager.Instance.GetString("CAL.CheckoutProject.GetProjectCALLicense.LicenseIsNotAcceptedByActivator.Text");
							break;
						default:
							throw new ApplicationException("Unexpected case.");
					}

					
					System.Windows.Forms.MessageBox.Show(ownerForm, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

					return false;
				}
				else
				{
					// The license is recorded for this server, project GUID and name. Only this
					// branch lets checkoutOnlineProject go on.
					ClientCALManager.Instance.SetProjectCALLicenseInfo(
						new ProjectCALLicenseInfo(this.ServerName, checkoutParams.ProjectGuid, checkoutParams.ProjectName),
						calServerResponse.Value);
					return true;
				}
			}
			else
			{
				string message = null;

				// Each request-stage rejection maps to its own message and false. A reason not
				// listed throws NotImplementedException, which propagates out of
				// checkoutOnlineProject.
				switch (requestResult.RejectionReason)
				{
					case LicenseRequestRejectionReason.InvalidAddressFormat:
						message = RentaZoResourceManager.Instance.GetString("CAL.CheckoutProject.GetProjectCALLicense.InvalidAddress.Text");
						System.Windows.Forms.MessageBox.Show(ownerForm, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

						return false;
					case LicenseRequestRejectionReason.NoServerAnswer:
						message = RentaZoResourceManager.Instance.GetString("CAL.CheckoutProject.GetProjectCALLicense.NoServerAnswer.Text");
						System.Windows.Forms.MessageBox.Show(ownerForm, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

						return false;
					case LicenseRequestRejectionReason.NotUsingCALLicenses:
						message = RentaZoResourceManager.Instance.GetString("CAL.CheckoutProject.GetProjectCALLicense.RentaZoServerDoesNotUseCAL.Text");
						System.Windows.Forms.MessageBox.Show(ownerForm, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

						return false;
					case LicenseRequestRejectionReason.UnauthenticatedInActivation:
						message = RentaZoResourceManager.Instance.GetString("CAL.CheckoutProject.GetProjectCALLicense.NoValidCredential.Text");
						System.Windows.Forms.MessageBox.Show(ownerForm, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

						return false;
					case LicenseRequestRejectionReason.NoLicense:
						message = RentaZoResourceManager.Instance.GetString("CAL.CheckoutProject.GetProjectCALLicense.NoLicenseForTheClient.Text");
						System.Windows.Forms.MessageBox.Show(ownerForm, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

						return false;
					case LicenseRequestRejectionReason.ErrorInActivation:
						message = RentaZoResourceManager.Instance.GetString("CAL.CheckoutProject.GetProjectCALLicense.UnknownError.Text");
						System.Windows.Forms.MessageBox.Show(ownerForm, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

						return false;
					default:
						throw new NotImplementedException();
				}
			}
		}

		/// <summary>
		/// Returns whether the server's version is right or not
		/// </summary>
		public static bool VersionsAreOk(IWin32Window parentForm, string serverUrl, ServerProjectInfo projectInfo)
		{
			return true;
		}

		/// <summary>
		/// Finds the first registry entry, other than InProject, whose folder matches while
		/// ignoring case. Only that entry decides the result. It is returned if it is this user's
		/// copy of the given server project, and null is returned otherwise without looking at
		/// later entries.
		/// </summary>
		public static ProjectAdminInfoBlock GetExistingProjectAdminInfoBlock(string existingProjectFolder, string serverUrl, Guid serverProjectGuid)
		{
			// Entries created under another user name never match, so another user's copy in the
			// same folder counts as a name collision.
			string myUserName = ClientSessionManager.Instance.GetUserName(serverUrl);

			foreach (ProjectAdminInfoBlock pair in ProjectRegisty.projectList)
			{
				if (pair.CoreInfo.Type != ProjectType.InProject &&
					pair.ProjectFolderFullPath.Equals(existingProjectFolder, StringComparison.InvariantCultureIgnoreCase))
				{
					// Matches through LocalCopyInfo, which holds the server name and server
					// project GUID.
					if (pair.LocalCopyInfo != null &&
						pair.LocalCopyInfo.ServerName == serverUrl &&
						pair.LocalCopyInfo.ServerProjectGuid == serverProjectGuid &&
						pair.CoreInfo.CreatedBy == myUserName)
					{// Local copy of an online project OR an existing online project
						return pair;
					}
					else if (pair.CoreInfo.Type == ProjectType.LocalCopy &&
						pair.CoreInfo.MasterProjectGuid == serverProjectGuid &&
						pair.CoreInfo.ServerURL == serverUrl &&
						pair.CoreInfo.CreatedBy == myUserName)
					{
						return pair;
					}
					else
					{// Another project but with the same name and not the one that is indicated by the parameters --> OR just a local project
						return null;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Uses the same two match rules as GetExistingProjectAdminInfoBlock but without a folder
		/// filter. The first matching entry anywhere in the registry wins, and null is returned
		/// when none matches.
		/// </summary>
		public static string GetExistingProjectFilePath(string serverUrl, Guid serverProjectGuid)
		{
			string myUserName = ClientSessionManager.Instance.GetUserName(serverUrl);

			foreach (ProjectAdminInfoBlock pair in ProjectRegisty.projectList)
			{
				if (pair.CoreInfo.Type != ProjectType.InProject)
				{
					if (pair.LocalCopyInfo != null &&
						pair.LocalCopyInfo.ServerName == serverUrl &&
						pair.LocalCopyInfo.ServerProjectGuid == serverProjectGuid &&
						pair.CoreInfo.CreatedBy == myUserName)
					{
						return ProjectDocument.GetProjectFilePath(pair.ProjectFolderFullPath);
					}
					else if (pair.CoreInfo.Type == ProjectType.LocalCopy &&
						pair.CoreInfo.MasterProjectGuid == serverProjectGuid &&
						pair.CoreInfo.ServerURL == serverUrl &&
						pair.CoreInfo.CreatedBy == myUserName)
					{
						return ProjectDocument.GetProjectFilePath(pair.ProjectFolderFullPath);
					}
				}
			}

			return null;
		}
		#endregion
	}
}

/*
 * Opens a project from its project file and brings it into a usable state, and provides helpers
 * used during and after opening. OnOpenDocument first loads the XML project info. For local copies
 * of server projects it then runs login and licence checks, and it checks the edition for
 * multilingual projects. Next it loads document headers, reports, versioning, handoff data,
 * templates, and review and TEX data, then shows the document and connects to the server. CAL
 * licence outcomes are turned into user messages by tryGetProjectCALLicense and
 * showMessageBoxWithCALCaption. A cancel or early return makes the finally block dispose the
 * storage service, and registry attach and telemetry run only after a complete open.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.Serialization;
using DevExpress.XtraBars;
using Bridarix.Utils;
using Bridarix.Utils.Application;
using HashHelper = Bridarix.Telemetry.Utils.HashHelper;
using RentaZo.Activator.Common;
using RentaZo.ActivatorGUI;
using RentaZo.Application;
using RentaZo.Common;
using RentaZo.Common.Activation;
using RentaZo.Common.Telemetry;
using RentaZo.Common.Telemetry.AppInsights;
using RentaZo.Controls;
using RentaZo.Controls.WPF.Common;
using RentaZo.Licensing.Common;
using RentaZo.MonolingualReview;
using RentaZo.Project.LogicAndData;
using RentaZo.Project.LogicAndData.ContentSource;
using RentaZo.Project.LogicAndData.HandoffDelivery;
using RentaZo.Project.LogicAndData.POVReports;
using RentaZo.Project.MinorStore;
using RentaZo.Project.TabDocuments.Telemetry;
using RentaZo.QA;
using RentaZo.Security;
using RentaZo.Security.Model;
using RentaZo.TEX;
using RentaZo.Termbase;
using RentaZo.Termbase.GUI;
using RentaZo.Termbase.TBAddin;
using RentaZo.TranslationEnvironment;
using RentaZo.TranslationEnvironment.GUI;
using RentaZo.TranslationEnvironment.MT;
using RentaZo.TranslationEnvironment.MT.Handlers;
using RentaZo.TranslationEnvironment.TMPlugin;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;
using Button = DevExpress.XtraEditors.SimpleButton;
using HorzAlignment = DevExpress.Utils.HorzAlignment;
using Keys = System.Windows.Forms.Keys;
using Label = DevExpress.XtraEditors.LabelControl;
using Log = Bridarix.Utils.Log;
using MessageBox = System.Windows.Forms.MessageBox;
using Process = System.Diagnostics.Process;
using UserException = RentaZo.Common.UserException;

#nullable enable
namespace RentaZo.Project
{
   /// <summary>
   /// The class for the project document.
   /// </summary>
   public partial class ProjectDocument : 
         ProjectDocumentBase, 
         IRentaZoProject, RentaZo.Common.Interfaces.IProject, RentaZo.Common.Interfaces.IProjectDiscussionContext,
         RentaZo.ApplicationFramework.IAddTermSource, IProjectDocument,
         ProjectInfoWithInternalID, IProjectInfo,
         LogicAndData.HandoffDelivery.IHandoffImportProjectContext
   {
      #region Methods of ClientDocument

      /// <summary>
      /// Fill the project information from the given file.
      /// </summary>
      private void OnOpenDocument(object openParam, bool showProject)
      {
         // Set only as the last step of the try block; the finally block relies on it to tell a
         // complete open from an early return or an exception, both of which leave it false.
         bool openPerformedSuccessfully = false;
         try
         {
            // Forces a full garbage collection and blocks until pending finalizers have run,
            // before any data of the new project is loaded.
            GC.Collect();
            GC.WaitForPendingFinalizers();

            // The open parameter must be the project file path; any other type makes this cast
            // throw, while null gives a null directory and then fails the existence check below.
            var file = (string) openParam;

            //Save the project directory
            projectDirectory = Path.GetDirectoryName(file);

            //Open the project file
            if (System.IO.File.Exists(file))
            {
               // LoadProjectInfo reports its own deserialization errors and returns null, which
               // the check below turns into a silent cancel.
               ProjectInfo = LoadProjectInfo(file);
            }
            else
            {
               // A missing project file is not opened; the user gets a resource-based error
               // instead.
               throw new UserException(ExceptionMessageSources.App, "ProjectDocument.MigrationNotSupported");
            }

            if (ProjectInfo == null)
            {
               // ProcessingCancelledException aborts the open; the finally block still runs and
               // disposes the storage service if one exists.
               throw new ProcessingCancelledException();
            }

            //harvest some more info
            if (IsLocalCopyProject)
            {
               // The configured CAL server URL, or an empty string when none is set, is reduced to
               // its server key so it can be compared with the URL of the project's server entry
               // below.
               var url = (ClientCALManager.Instance.ServerUrl ?? string.Empty);
               url = RentaZo.Security.Client.WCF.WcfClientHelper.WCFPolicy.GetServerKey(url);
               var sessMgr = (ClientSessionManagerLogic)ClientSessionManager.Instance;
               var cserver = sessMgr.GetServerInfo(ProjectInfo.ServerProjectConnectInfo.ServerName);
               
               // Compares the login forced for this server with the user who created the local
               // copy; a mismatch means opening requires switching login.
               var sameUser = ClientSessionManagerLogic.IsForcedLoginUserEqualsWithStored(cserver, LocalCopyCreator); 
               if (!sameUser)
               {
                  //need to change user! but is this project changed in the last 5 minutes?
                  if (!canChangeLogin(LocalCopyCreator))
                  {
                     // The login may not be switched now, so the open stops quietly: no message is
                     // shown, and the finally block treats this as a failed open.
                     return;
                  }
               }

               // A CAL licence for the local copy creator is requested only when all four hold: a
               // permanent CAL is configured, the CAL server is not standalone, the CAL server
               // matches the project's server, and the login has to change.
               if (ClientCALManager.Instance.PermanentCALConfigured && !ClientCALManager.Instance.StandaloneCALServer && url.Equals(cserver.Url, StringComparison.InvariantCultureIgnoreCase) && !sameUser)
               {
                  var calResult = ClientCALManager.Instance.GetCALLicense(ProjectInfo.ServerProjectConnectInfo.ServerName, ActivationHandler.GetLocalDataForCAL(), CreatedBy, null, LocalCopyCreator);

                  var activationOk = false;
                  var okToContinueWithFallback = true;
                  
                  // Success from the server is not enough: ProcessServerResponse must also yield a
                  // non-empty licence id.
                  if (calResult.Success)
                  {
                     var resultGuid = ClientCALManager.Instance.ProcessServerResponse(ProjectInfo.ServerProjectConnectInfo.ServerName, calResult.ActivationData);
                     if (resultGuid == null || resultGuid.Value.Equals(Guid.Empty))
                     {
                        activationOk = false; 
                     }
                     else
                     {
                        activationOk = true;
                        // The old CAL server info is cleared before the new one is stored, and the
                        // session manager then gets the server info returned with the licence.
                        ClientCALManager.Instance.ClearCALServerInfo(false);
                        ClientCALManager.Instance.SetCALServerInfo(new CALServerInfo(ProjectInfo.ServerProjectConnectInfo.ServerName, false), resultGuid, null);
                        sessMgr.AddOrUpdateServerInfo(calResult.ServerInfo);
                     }
                  }
                  else
                  {
                     activationOk = false;                     
                     // When the request failed because login to the server failed, no further
                     // message is shown here; any other rejection reason leads to the change-login
                     // message below.
                     okToContinueWithFallback = calResult.RejectionReason != LicenseRequestRejectionReason.LoginToServerFailed;

                  }
                  
                  if (!activationOk)
                  {
                     if (okToContinueWithFallback)
                     {
                        var caption = RentaZoResourceManager.Instance.GetString("CAL.OpenLocalCopy.FailedChangeLogin.Caption");
                        var text = RentaZoResourceManager.Instance.GetString("CAL.OpenLocalCopy.FailedChangeLogin.Text");
                        // The message text is formatted with CreatedBy as its single argument.
                        MessageBox.Show(parentForm, string.Format(text, CreatedBy), caption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                     }
                     // Any failed activation cancels the open, whether or not the message was
                     // shown.
                     throw new ProcessingCancelledException();
                  }
               }

               // Only the two connection-related exceptions below are absorbed, so the local copy
               // still opens offline; a ProcessingCancelledException thrown inside this block
               // still propagates and cancels the open.
               try
               {
                  sessMgr.ValidateAndGetUserSession(ProjectInfo.ServerProjectConnectInfo.ServerName,
                     RentaZo.Common.Remoting.RemotingGuiBehavior.Auto, LocalCopyCreator, true);

                  //-- e.g. If ServerInfo is present, but the license service is expired, missing, etc. the License.Type can be NULL.
                  // This block can handle this situation.

                  var isLicensedByServer =
                     RemotingObjectFactory.GetServerMainConfigManager(ProjectInfo.ServerProjectConnectInfo.ServerName)
                        .GetServerConfig().LicensingType ==
                     RentaZo.Networking.Common.ServerConfig.ServerLicensingTypes.ServerLicensing;
                  // With server licensing the client edition is checked; with client licensing a
                  // project CAL may be needed first.
                  if (isLicensedByServer)
                  {
                     if (!ELMClientFunctions.IsEditionOkForProjectConnect())
                     {
                        //If we use the client license, we need Desktop Premium. If we use the server license, the server need Premium edition and single deployment ELM.
                        // We sholdn't get here unless the single deployment mode.
                        if (DeploymentMode.MultiUserDeploymentMode == MultiUserDeploymentModes.AutonomousServer)
                        {
                           // In the autonomous server deployment mode no activation wizard is
                           // offered; the user is told ELM is unavailable and the open is
                           // cancelled.
                           MessageBox.Show(parentForm, RentaZoResourceManager.Instance.GetString("RentaZo.MultiUserDeployment.ServerProject.ELMNotAvailable.Text"), RentaZoResourceManager.Instance.GetString("ActivationWizard.NeedActivtion.Caption"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                           throw new ProcessingCancelledException();
                        }

                        // Otherwise the activation wizard for connecting to this server is shown
                        // modally, and afterwards the main window is told that licences may have
                        // changed.
                        using (var awizard = RentaZo.ActivatorGUI.ActivationWizard.ActivationWizardForm.CreateForConnectProject(ProjectInfo.ServerProjectConnectInfo.ServerName))
                           awizard.ShowDialog(parentForm);

                        ApplicationFramework.MainWindowManager.Instance.OnLicensesUpdated();
                     }
                  }
                  else
                  {
                     // When a project CAL is required, tryGetProjectCALLicense shows its own
                     // message on failure, so the cancel here needs none.
                     if (ClientCALManager.Instance.ShouldRequireProjectCALLicense() && !tryGetProjectCALLicense(ProjectInfo.ServerProjectConnectInfo.ServerName, ProjectInfo.ServerProjectConnectInfo.ServerProjectGuid, ProjectInfo.CoreInfo.Name))
                     {
                        throw new ProcessingCancelledException();
                     }
                     if (!ELMClientFunctions.IsEditionOkForProjectConnect())
                     {
                        MessageBox.Show(parentForm, RentaZoResourceManager.Instance.GetString("RentaZo.MultiUserDeployment.ServerProject.ELMNotAvailable.Text"), RentaZoResourceManager.Instance.GetString("ActivationWizard.NeedActivtion.Caption"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        throw new ProcessingCancelledException();
                     }
                  }

                  // Recheck
                  if (!ELMClientFunctions.IsEditionOkForProjectConnect())
                  {
                     // The edition is checked again, after the wizard may have run; if it is still
                     // not sufficient, the open is cancelled without another message.
                     throw new ProcessingCancelledException();
                  }
               }
               catch (Security.NotAuthenticatedSecurityException)
               {
                  //A new task started in the background: in the case of an incorrectly configured licence server this leads to an exception.
               }
               catch (System.ServiceModel.CommunicationException)
               {
                  //If the connection is not available, we don't need to stop opening as local copy, we will ask the user when we still are offline.
               }
            }

            // The database connection is prepared only after all licence checks and before
            // document headers are read from StorageService.
            PrepareDBConnection();

            // The strongest activated edition of the client product decides below whether a
            // multilingual project may open; it is null-checked because there may be none.
            var stEdition = ActivationHandler.GetStrongestEdition(new Product(Product.ProductTypes.RentaZoClient));

            //do the language pair check
            if (ProjectInfo.CoreInfo.TargetLangCodes.Count > 1)
            {
               // Beta editions may open multilingual projects only of these three types.
               bool isTranslationProject = ProjectInfo.CoreInfo.Type == ProjectType.Translation ||
                   ProjectInfo.CoreInfo.Type == ProjectType.OfflineTranslation ||
                   ProjectInfo.CoreInfo.Type == ProjectType.Managed;

               //multilingual!
               if (stEdition == null || stEdition.EditionType == Edition.EditionTypes.Community || stEdition.EditionType == Edition.EditionTypes.FreeTrial || (stEdition.EditionType == Edition.EditionTypes.Beta && !isTranslationProject))
               {
                  // Multilingual projects are blocked when there is no edition, or when it is
                  // Community or FreeTrial, or Beta with any other project type. Example: a Beta
                  // edition opening a multilingual Translation project passes, while the same
                  // edition with a project of another type is blocked.
                  if (RentaZo.Controls.Application.ActivationChecker.PermanentCALConfigured)
                  {
                     // With a permanent CAL the user is offered to reclaim a licence; if that form
                     // returns true, opening continues, otherwise the name is cleared and the open
                     // stops.
                     if (!(RentaZo.Controls.Application.ActivationChecker.ShowReclaimCALLicenseForm()))
                     {
                        name = null;
                        return;
                     }
                  }
                  else
                  {
                     // Without a permanent CAL there is no way to proceed: the user gets the
                     // activation message and the open stops with a null name.
                     string caption = RentaZoResourceManager.Instance.GetString("Common.NeedActivation.Caption");
                     string text = RentaZoResourceManager.Instance.GetString("Common.NeedActivation.Multilingual.Text");
                     MessageBoxEx.ShowFromTheThreadOfSpecifiedOwnerControl(parentForm, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                     name = null;
                     return;
                  }
               }
            }

            // Name and description are set only once every check above has passed.
            name = ProjectInfo.CoreInfo.Name;
            description = ProjectInfo.CoreInfo.Description;

            //why not on demand? to get all translation source and template languages
            this.CurrentTargetLang = new Languages.Language(ProjectInfo.CoreInfo.TargetLangCodes[0]);

            //Pass the project info to the document manager
            this.translationEnvironments.Init(ProjectInfo.CoreInfo, MTHandler);

            // Document headers are read after the translation environments are initialised with
            // the core info and MT handler, and before the report and version controllers are
            // created for this document.
            loadDocumentHeadersOnProjectOpen();

            CheckLicenceRestrictions(ProjectInfo);

            this.ReportController = ReportsManager.CreateForLocalProject(this);

            this.VersionController = DocumentVersionController.CreateLocal(this);

            //Load data from the project directory - after everything is initialized correctly (but before showing the project)
            var handoffDataFilePath = Path.Combine(projectDirectory, "HandoffData.bin");
            // Handoff data is restored from HandoffData.bin in the project directory when present;
            // otherwise an empty HandoffInfo is used, so handoffInfo is never left null after this
            // step.
            if (Bridarix.Utils.SafeSaveLoadFileStream.FileExists(handoffDataFilePath))
            {
               handoffInfo = (HandoffInfo)SerializationHelper.DeserializeBinary(typeof(HandoffInfo), handoffDataFilePath);
            }
            else
            {
               handoffInfo = new HandoffInfo();
            }

            this.automatedActionManager.Initialize(this);
            this.templateManager.Initialize(this, false);
            LoadProjectPackageDetails();

            //Show the project
            if (showProject)
            {
               // The project is shown and made current only when the caller asked for it; loading
               // of review, TEX and heavy resources below happens either way.
               ClientApplication.Instance.WindowManager.OnShowDocument(this, false);
               ClientApplication.Instance.CurrentProjectDocument = this;
            }

            this._monoLingReviewSessionsManager.LoadProjectMRInfo(this.ProjectDirectory);
            this._monoLingReviewCorpusManager.Initialize(this.MonoLingReviewSessionsManager.ReviewDocCorpusInfo);

            initProjectResourcesOnOpenProject(this.ProjectDirectory);

            this.texSessionManager.LoadProjectTEXInfo(this.ProjectDirectory);
            initHeavyResourceManagers();
            
            //Connect the remote project
            if (IsLocalCopyProject)
            {
               //here we ask the user whether he wants to upload his changes to the server or not
               // THIS COULD RESULT in a set of pending jobs - this way we can start this code prior to pending job processing
               bool canceled = false;
               // ConnectProject may ask whether local changes should be uploaded and can queue
               // pending jobs; if the user cancels, the project stops being current and the open
               // is cancelled.
               ConnectProject(true, out canceled);
               if (canceled)
               {
                  ClientApplication.Instance.CurrentProjectDocument = null;
                  throw new ProcessingCancelledException();
               }

               // The first-accept warning is considered only for local copies, and only while the
               // user setting still allows it.
               if (RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance.ShowFirstAcceptWarningMessage)
               {
                  ShowFirstAcceptWarningMessage();
               }
            }
            else if (this.ProjectInfo.CoreInfo.Type == ProjectType.OfflineTranslation)
            {
               // Offline translation projects are also connected, through the overload that
               // returns no cancel result.
               ConnectProject(true);
            }

            // Plugin disabled flags are applied again after connecting, as connecting may have
            // changed the project info.
            UpdatePluginDisabledStates(); //they possibly changed
            // Starts background checks; the open does not wait for them.
            initProjectResources();

            InitializeWebSearch();

            // For a content-source connected project that is not a local copy, the user is asked
            // whether to import changes now; import failures are swallowed and the open goes on.
            if (!IsLocalCopyProject && ProjectInfo.IsSourceConnected)
            {
               string caption = RentaZoResourceManager.Instance.GetString("Project.GetChangesFromContentSource.Confirm.Caption");
               string message = RentaZoResourceManager.Instance.GetString("Project.GetChangesFromContentSource.Confirm.Message");

               if (MessageBox.Show(parentForm, message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
               {
                  try
                  {
                     RentaZo.Project.LogicAndData.ContentSource.ImportFromContentSourceJob.GetChangesFromSource(parentForm, this, false);
                     // Translation lists are rebuilt only after a successful import.
                     DocumentControl.ReInitTranslationLists();
                  }
                  catch (System.Exception)
                  {
                  }
               }
            }

            // The auto-save timer is created only once per document object; a repeated open keeps
            // the existing timer.
            if (autoSaveTimer == null)
            {
               autoSaveTimer = new System.Windows.Forms.Timer();
               // 5 * 60 * 1000 = 300000 milliseconds, so TimerEventProcessor runs every five
               // minutes.
               autoSaveTimer.Interval = 5 * 60 * 1000;
               autoSaveTimer.Enabled = true;
               autoSaveTimer.Start();
               autoSaveTimer.Tick += TimerEventProcessor;
            }
            // An auto-save runs once right away, before the open is marked successful.
            AutoSave();
            openPerformedSuccessfully = true;
         }
         finally
         {
            // On any failed or cancelled open, including early returns, the storage service is
            // disposed if it was created.
            if (!openPerformedSuccessfully && StorageService != null)
            {
               StorageService.Dispose();
            }

            // ProjectInfo can be set even when the open failed, for example after a cancel in the
            // licence checks. In that case the status bar is updated, and event handlers are
            // removed only when no project info was loaded.
            if (ProjectInfo != null)
            {
               UpdateStatusBarText();
            }
            else
               RemoveEventHandlers();
         }

         // Reached only when the try block completes; early returns and exceptions skip the
         // registry attach, the dialog reset and telemetry.
         ProjectRegisty.Attach(RefreshProjectAdminInfoBlock());

         // Reset last open dialog type after project open.
         AddTBEntryFormManager.ResetLastOpenDialogType();

         // Records that the registry attach has happened for this document.
         this.projectRegAttachCalled = true;

         collectTelemetryOnTBTypes();
      }

      /// <summary>
      /// Shows at most one first-accept dialog per call: the method returns after the first
      /// document where a dialog was shown, whatever the user chose.
      /// </summary>
      private void ShowFirstAcceptWarningMessage()
      {
         foreach (var pti in this.TranslationInfos)
         {
            // Documents where the current user cannot bid are skipped.
            if (!pti.WorkflowInfo.UserCanBid())
            {
               continue;
            }

            string caption = RentaZoResourceManager.Instance.GetString("FirstAccept.ProjectOpenBeTheFirst.Caption");
            string message = string.Empty;
            // Single requires exactly one assignment the user can bid on; none or several make it
            // throw. That assignment's role picks the message, and any role other than translator,
            // first reviewer or second reviewer moves on to the next document.
            switch (pti.WorkflowInfo.MultiUserAssignmentInfo.Single(ai => ai.UserCanBid).Role)
            {
                case RentaZo.Networking.Common.ServerProject.DocumentUserRoles.Translator:
                    message = RentaZoResourceManager.Instance.GetString("FirstAccept.ProjectOpenBeTheFirstTR.Message");
                    break;
                case RentaZo.Networking.Common.ServerProject.DocumentUserRoles.Reviewer1:
                    message = RentaZoResourceManager.Instance.GetString("FirstAccept.ProjectOpenBeTheFirstR1.Message");
                    break;
                case RentaZo.Networking.Common.ServerProject.DocumentUserRoles.Reviewer2:
                    message = RentaZoResourceManager.Instance.GetString("FirstAccept.ProjectOpenBeTheFirstR2.Message");
                    break;
                default:
                    continue;
            }

            WarningMessageDialogViewModel viewModel = new WarningMessageDialogViewModel(message, caption, isNotShowAgainVisible: true);
            WarningMessageDialog warningMessageDialog = new WarningMessageDialog(viewModel)
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen
            };

            // A dialog closed without confirmation, with a false or null result, leaves the
            // setting unchanged.
            if (!warningMessageDialog.ShowDialog().GetValueOrDefault())
            {
                return;
            }

            // Ticking the do-not-show-again box turns the warning off and saves the user data at
            // once.
            if (viewModel.IsChecked)
            {
                RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance.ShowFirstAcceptWarningMessage = false;
                RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance.saveUserAppData();
            }

            return;
        }
      }

      /// <summary>
      /// Sends one telemetry event per termbase of the project, carrying its type and a hash of the
      /// project and termbase GUIDs joined by a slash rather than the GUIDs themselves. A failure
      /// for one termbase is logged as a warning and the loop continues.
      /// </summary>
      private void collectTelemetryOnTBTypes()
      {
         foreach (RentaZo.Termbase.Common.TBProjectInfo tbproject in ProjectInfo.TBProjectInfos)
         {
            try
            {
               var tbTypeEvent = new ProjectTBTypeEvent()
               {
                  TbType = tbproject.GlobalInfo.TBType.ToString(),
                  ProjectTbHash = HashHelper.ComputeHash(
                     $"{ProjectGuid}/{tbproject.Guid}")
               };
               this.telemetryLogger.TrackEvent(tbTypeEvent);
            }
            catch (Exception e)
            {
               Log.WriteWarning("Failed to collect telemetry data on project TB type. " + e.Message);
            }
         }
      }

      /// <summary>
      /// Starts four independent background tasks and returns without waiting; only the first is
      /// kept in resourceRefreshTask, so only that one can be observed later.
      /// </summary>
      private void initProjectResources()
      {
         //checks - these can be done by a background thread
         resourceRefreshTask = Task.Factory.StartNew(
            () =>
            {
                  // The refresh calls run one after another, in this order, on a single task.
                  RefreshVeldeViklationRules(true);
                  RefreshNonTranslatables(true);
                  RefreshAutoCorrect(true);
                  RefreshExportPathRules(true);
                  RefreshQAConfigs(true);
                  RefreshMTSettings(true);
                  RefreshTMSettings(true);
               }
         );

         Task.Factory.StartNew(
            () =>
            {
                  foreach (TMProjectInfo tm in ProjectInfo.TMProjectInfos)
                  {
                     try
                     {
                        // Every TM has its filters checked, and default-property checks run only
                        // for primary or master TMs; an exception for one TM still leaves the
                        // others checked.
                        ProjectTMManager.Instance.CheckTMAndTMFilters(tm.GlobalInfo);

                        if (tm.IsPrimary || tm.IsMaster)
                        {
                              ProjectTMManager.Instance.CheckTMAndProjectDefaultTMProperties(tm.GlobalInfo);
                        }
                     }
                     catch (Exception)
                     {
                        //nothing to do - it is only an appended check
                     }
                  }
               }
         );

         //checking of TB Filters
         Task.Factory.StartNew(
            () =>
            {
                  foreach (RentaZo.Termbase.Common.TBProjectInfo tb in TBProjectInfos)
                  {
                     // Only QTerm termbases that have a filter set are validated; a filter that
                     // fails validation is reported as a mailbox message, and exceptions are
                     // ignored.
                     if (tb.GlobalInfo.IsQTerm && (tb.FilterGuid != Guid.Empty))
                     {
                        try
                        {
                           if (!ValidateTBFilterInfo(tb))
                           {
                              string message = RentaZoResourceManager.Instance.GetString("Project.TBFilterNotFound.Text");
                              RentaZo.Controls.MailBox.MailBox.Instance.AddNewMessage(message);
                           }
                        }
                        catch (Exception)
                        {
                              //nothing to do
                           }
                     }
                  }
               }
         );

         Task.Factory.StartNew(() => {
            try
            {
               // Server rights of resource project infos are updated in the background; any
               // exception is swallowed.
               updateServerRightsOnResourceProjectInfos(true);
            }
            catch (Exception) { }
         });
      }

        /// <summary>
        /// Delegates to the reserved login registry for this project's server; the dashboard's
        /// document control serves as owner, or null when no dashboard document exists.
        /// </summary>
        private bool canChangeLogin(
             LocalCopyCreator creatorUser)
        {
            //is this project changed in the last 5 minutes?
            var dashboarddoc = ApplicationFramework.MainWindowManager.Instance.DashboardDocument;
            var owner = (dashboarddoc == null) ? null : dashboarddoc.DocumentControl;
            var serverName = this.ProjectInfo.ServerProjectConnectInfo.ServerName;
            
            // yes, I know that it is not ok to pass an owner from a control here
            // however, here there is no other better solution.
            bool canChangeLogin = RentaZo.Controls.ServerSelector.ReservedLoginRegistry.Instance.CanChangeLogin(
                         serverName, owner, creatorUser);
            return canChangeLogin;
        }

        /// <summary>
        /// Creates a ProjectOverviewControl and disposes it immediately; nothing from it is kept.
        /// </summary>
        public static void CreateSomeFakeControlsForFasterOpenLater()
      {
         //hacky
         ProjectOverviewControl oc = new ProjectOverviewControl();
         oc.Dispose();
      }

      /// <summary>
      /// Requests a project CAL licence and turns every outcome into a message. It returns true
      /// only when the server answered and the processed response is a non-empty licence id, which
      /// is then stored for this project. OnOpenDocument passes the server name as serverUrl.
      /// </summary>
      private bool tryGetProjectCALLicense(string serverUrl, Guid projectGuid, string projectName)
      {
         LicenseRequestClientResult result = ClientCALManager.Instance.GetProjectCALLicense(serverUrl, projectGuid);
         if (result.Success)
         {
            // A null id means the activation data could not be used; Guid.Empty means the client
            // did not accept the licence, and the reason is then fetched separately.
            Guid? licenseId = ClientCALManager.Instance.ProcessServerResponse(serverUrl, result.ActivationData);
            if (licenseId == null)
            {
               showMessageBoxWithCALCaption("CAL.OpenProject.GetProjectCALLicense.InvalidActivationData.Text");
               return false;
            }
            else if (licenseId.Value.Equals(Guid.Empty))
            {
               LicenseRequestRejectionReason rejectionReason = ClientCALManager.Instance.GetLicenseNotAcceptedByClientReason();
               switch (rejectionReason)
               {
                  case LicenseRequestRejectionReason.ExpiredCredential:
                     showMessageBoxWithCALCaption("CAL.OpenProject.GetProjectCALLicense.LicenseIsNotAcceptedExpiredCredential.Text");
                     break;
                  case LicenseRequestRejectionReason.IncorrectUrl:
                     showMessageBoxWithCALCaption("CAL.OpenProject.GetProjectCALLicense.LicenseIsNotAcceptedDifferentUrl.Text");
                     break;
                  case LicenseRequestRejectionReason.ExpiredLicense:
                     showMessageBoxWithCALCaption("CAL.OpenProject.GetProjectCALLicense.LicenseIsNotAcceptedExpiredLicense.Text");
                     break;
                  case LicenseRequestRejectionReason.OldCALServer:
                     showMessageBoxWithCALCaption("CAL.OpenProject.GetProjectCALLicense.LicenseIsNotAcceptedOldCALServer.Text");
                     break;
                  case LicenseRequestRejectionReason.ActivatorError:
                     showMessageBoxWithCALCaption("CAL.OpenProject.GetProjectCALLicense.LicenseIsNotAcceptedByActivator.Text");
                     break;
                  default:
                     // Rejection reasons without a message here throw instead of returning false.
                     throw new ApplicationException("Unexpected case.");
               }
               return false;
            }
            else
            {
               ClientCALManager.Instance.SetProjectCALLicenseInfo(new ProjectCALLicenseInfo(serverUrl, projectGuid, projectName), licenseId.Value);
               return true;
            }
         }
         else
         {
            // Each listed rejection reason shows its own message and returns false; any other
            // reason throws NotImplementedException.
            switch (result.RejectionReason)
            {
               case LicenseRequestRejectionReason.InvalidAddress:
                  showMessageBoxWithCALCaption("CAL.OpenProject.GetProjectCALLicense.InvalidAddress.Text");
                  return false;
               case LicenseRequestRejectionReason.NoListeningService:
                  showMessageBoxWithCALCaption("CAL.OpenProject.GetProjectCALLicense.NoServerAnswer.Text");
                  return false;
               case LicenseRequestRejectionReason.ServerNotInCALMode:
                  showMessageBoxWithCALCaption("CAL.OpenProject.GetProjectCALLicense.RentaZoServerDoesNotUseCAL.Text");
                  return false;
               case LicenseRequestRejectionReason.InvalidCredential:
                  showMessageBoxWithCALCaption("CAL.OpenProject.GetProjectCALLicense.NoValidCredential.Text");
                  return false;
               case LicenseRequestRejectionReason.NoLicense:
                  showMessageBoxWithCALCaption("CAL.OpenProject.GetProjectCALLicense.NoLicenseForTheClient.Text");
                  return false;
               case LicenseRequestRejectionReason.LoginToServerFailed:
                  showMessageBoxWithCALCaption("CAL.OpenProject.GetProjectCALLicense.LoginToServerFailed.Text");
                  return false;
               case LicenseRequestRejectionReason.UnknownError:
                  showMessageBoxWithCALCaption("CAL.OpenProject.GetProjectCALLicense.UnknownError.Text");
                  return false;
               default:
                  throw new NotImplementedException();
            }
         }
      }

      /// <summary>
      /// Shows the resource text in an information box with the shared CAL caption and returns the
      /// text; the callers here ignore the return value.
      /// </summary>
      private string showMessageBoxWithCALCaption(string textResourceID)
      {
         string message = RentaZoResourceManager.Instance.GetString(textResourceID);
         MessageBox.Show(parentForm, message, msgBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Information);
         return message;
      }

      /// <summary>
      /// Opens the translation document into the main window and jumpt to the segment
      /// </summary>
      /// <param name="documentGuid"></param>
      public void OpenDocumentAndJumpToSegment(Guid documentGuid, int rowIndex)
      {
         // Before the document is shown, every open view of it is closed. The user confirms once,
         // at the first open view found, and answering No leaves everything as it was.
         string caption = RentaZoResourceManager.Instance.GetString("ProjectDocument.JumpToSegment.Caption");
         string message = RentaZoResourceManager.Instance.GetString("ProjectDocument.JumpToSegment.Message");

         ProjectTranslationDocumentInfo info = TranslationInfos[documentGuid];
         // This is true until the question has been asked and false afterwards, so the question is
         // asked only once.
         bool messageBoxShown = true;
         foreach (ProjectTranslationDocumentInfo paginfo in GetViewsOfTranslationDocument(info.DocumentInfo.DocumentGuid))
         {
            if (paginfo.Document != null)
            {
               if (messageBoxShown)
               {
                  if (MessageBox.Show(ThreadParentFormHelper.CurrentThreadsParentForm, message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                  {
                     return;
                  }
                  messageBoxShown = false;
               }

               // A view with a window is closed in the window manager first, then closed as a
               // document.
               if (paginfo.Document.DocumentControl != null)
               {
                  ClientApplication.Instance.WindowManager.OnCloseDocument(paginfo.Document, false);
               }
               CloseDocument(paginfo.Document);
            }
         }

         // Shows the translation document, then jumps to the requested row through its
         // TranslationControl.
         this.ShowTranslationDocument(info);
         ((info.Document.DocumentControl) as RentaZo.Translation.TranslationControl).JumpToRow(rowIndex);
      }

      #endregion

      /// <summary>
      /// Copies the project's MT, TB and TM plugin disabled flags into the shared plugin managers,
      /// so the flags of the project applied last are in effect.
      /// </summary>
      public void UpdatePluginDisabledStates()
      {
         MTHandler.MTPluginsDisabledInProject = ProjectInfo.CoreInfo.MTPluginsDisabled;
         TBAddinManager.Instance.TBPluginsDisabledInProject = ProjectInfo.CoreInfo.TBPluginsDisabled;
         TMPluginManager.Instance.TMPluginsDisabledInProject = ProjectInfo.CoreInfo.TMPluginsDisabled;
      }

      /// <summary>
      /// Rebuilds the three document lists from storage. A deleted document goes to the deleted
      /// list even if it is a view, other views go to the view list, and the rest are translation
      /// documents.
      /// </summary>
      private void loadDocumentHeadersOnProjectOpen()
      {
         TranslationInfos.Clear();
         ViewInfos.Clear();
         DeletedTranslationInfos.Clear();

         // The collection handler is detached during the rebuild and attached again afterwards;
         // removing before adding also keeps a single subscription when this runs more than once.
         ProjectInfo.TranslationInfos.CollectionChanged -= TranslationInfos_CollectionChanged;
         foreach (var documentInfo in StorageService.ListDocuments())
         {
            var workflowInfo = new WorkflowInfo(StorageService.LoadDocumentWorkflowInfo(documentInfo));
            if (workflowInfo.IsDeleted)
            {
               DeletedTranslationInfos.Add(new ProjectTranslationDocumentInfo(documentInfo, workflowInfo));
            }
            else if (documentInfo.IsView)
            {
               ViewInfos.Add(new ProjectTranslationDocumentInfo(documentInfo, workflowInfo));
            }
            else
            {
               TranslationInfos.Add(new ProjectTranslationDocumentInfo(documentInfo, workflowInfo));
            }
         }
         ProjectInfo.TranslationInfos.CollectionChanged += TranslationInfos_CollectionChanged;

         // The common path base and qualified names are recomputed from the freshly loaded
         // translation documents.
         RefreshRelativePathBase();
      }

      public string RelativePathBase { get; private set; }

      public void RefreshRelativePathBase()
      {
         // Only translation documents, not views or deleted ones, feed the common source path, and
         // every qualified name is then recalculated from the new base.
         RelativePathBase = TranslationInfos.GetLongestCommonSourcePath();
         RefreshDocumentQualifiedNames();
      }

      private void RefreshDocumentQualifiedNames()
      {
         foreach (var doc in TranslationInfos)
         {
            // Yeah, this is a property, but we're updating it in the end so that we don't have to call the getters of the UI elements after each row.
            doc.CalculateAndSetQualifiedName(RelativePathBase);
         }
      }

      /// <summary>
      /// Returns false, after telling the user, when the project file cannot be loaded or its
      /// version is below 6.0.0. For example, a project with version 5.9.0 is rejected and one with
      /// 6.0.0 passes. A failed load is also reported by LoadProjectInfo itself.
      /// </summary>
      public static bool IsProjectFoundAndVersionValid(string projFileName)
      {
         ProjectInfo projectInfo = LoadProjectInfo(projFileName);
         if (projectInfo == null)
         {
            string caption = RentaZoResourceManager.Instance.GetString("Project.Open.NotFound.Caption");
            string text = string.Format(RentaZoResourceManager.Instance.GetString("Project.Open.NotFound.Text"), projFileName);
            MessageBoxEx.ShowFromUIThread(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            return false;
         }

         if (projectInfo.CoreInfo.Version.IsPointVersionLessThan(new RentaZoVersion(6, 0, 0)))
         {
            string caption = RentaZoResourceManager.Instance.GetString("Project.Open.BadVersion.Caption");
            string text = RentaZoResourceManager.Instance.GetString("Project.Open.BadVersion.Text");
            MessageBoxEx.ShowFromUIThread(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            return false;
         }

         return true;
      }

      /// <summary>
      /// Deserializes the project file as XML; any exception is passed to the exception handler and
      /// null is returned, so callers must treat null as a failed load.
      /// </summary>
      public static ProjectInfo LoadProjectInfo(string filePath)
      {
         ProjectInfo projectInfo = null;
         try
         {
            projectInfo = (ProjectInfo)SerializationHelper.DeserializeXML(typeof(ProjectInfo), filePath);
         }
         catch (Exception ex)
         {
            ExceptionHandler.Instance.ProcessException(ex, true);
            return null;
         }
         return projectInfo;
      }
   }
}

/*
 * A WinForms user control lists TMs in a grid, whether local, offline or remote, and runs the
 * commands a user picks on them. InitCommandTable binds each command to an execute wrapper, and
 * each wrapper hands a handler to the base class's executeCommand. Most handlers check activation,
 * show a dialog and call TMFunctions, the server manager or a job controller. Afterwards they
 * reload the list with InitList and fire a TMsAndTBs change event, so other views refresh too. The
 * filter overrides decide which rows appear and which are flagged as reverse items, using the
 * language filters and the active project. Share and remove jobs park their TM info in
 * GlobalInfosInJobs until the job-finished handler uses it and removes it.
 */
using RentaZo.TranslationMemory.GUI.Management.Testability;
using RentaZo.TranslationMemory.GUI.Testability;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Extensions.DependencyInjection;
using RentaZo.CoreStructures;
using RentaZo.Activator.Common;
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Common.Activation;
using RentaZo.Common.Application;
using RentaZo.Common.Job;
using RentaZo.Common.Remoting;
using RentaZo.Common.ResFx;
using RentaZo.Common.ResFx.Heavy;
using RentaZo.Common.Telemetry.AppInsights;
using RentaZo.Controls;
using RentaZo.Controls.Application;
using RentaZo.Controls.Application.GlobalSettings;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.Job;
using RentaZo.Controls.ResFx;
using RentaZo.Controls.Security;
using RentaZo.Controls.Telemetry;
using RentaZo.Controls.WPF;
using RentaZo.Languages;
using RentaZo.Security;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory.GUI;
using RentaZo.TranslationMemory.GUI.Export;
using RentaZo.TranslationMemory.GUI.Import;
using RentaZo.TranslationMemory.GUI.Management;
using RentaZo.TranslationMemory.GUI.NGTMConvert;
using RentaZo.TranslationMemory.GUI.NGTMMigration;
using RentaZo.TranslationMemory.Import;
using RentaZo.Utils.Gui;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;
using Bridarix.Utils.Threading;
using NGTM.Exceptions;
using ExceptionHandler = RentaZo.Controls.Application.ExceptionHandler;
using Language = RentaZo.Languages.Language;
using SecurityHelper = RentaZo.Controls.Security.SecurityHelper;
using AppPreferences = RentaZo.Controls.Application.GlobalSettings.AppPreferences;

namespace RentaZo.TranslationMemory.GUI
{
	/// <summary>
	/// Grid-based resource page for TMs that plugs TM-specific creation, deletion, registration,
	/// property editing, conversion and filtering rules into the shared HeavyResourceControl
	/// workflow. It also acts as a selectable category tab page through BeforeSelected,
	/// AfterSelected and OnUnselected.
	/// </summary>
	[DesignerCategory("UserControl")]
	public class TMResourceControl : HeavyResourceControl, ISelectableCategoryTabPage
	{
		
		/// <summary>
		/// The default constructor shows the link command panel by passing true to the main
		/// constructor.
		/// </summary>
		public TMResourceControl()
			: this(true)
		{
		}

		/// <summary>
		/// The client TM manager singleton is handed to the base twice, once for each of the two
		/// roles the base constructor takes. Texts are localized first, then the grid columns and
		/// header are set up, and only then does the control start listening for TMsAndTBs refresh
		/// events with an empty GUID.
		/// </summary>
		public TMResourceControl(bool showLinks) : base(ClientTranslationMemoryManager.Instance, ClientTranslationMemoryManager.Instance, showLinks)
		{
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
			DisplayedRecordBase.AdaptGridViewColumns(dataGridView1, false, false, "TM", RetrainMuseMode, false);
			SetHeaderText(RentaZoResourceManager.Instance.GetString("Muse.ReTrainMuseForm.ControlHeader.TM"));
			StartListening(GUIRefreshCategories.TMsAndTBs, Guid.Empty);
		}

		/// <summary>
		/// Write-only hook that handleResourceEdit invokes to open the direct editor. It must be
		/// assigned before the Edit command runs, because the handler calls it without checking for
		/// null.
		/// </summary>
		public ShowTMDirectEdit ShowTMDirectEdit
		{
			set
			{
				showTMDirectEdit = value;
			}
		}

		/// <summary>
		/// Registry that is handed unchanged to SelectTMSettingsForTMForm when the Settings command
		/// runs.
		/// </summary>
		public ProjectResourceRegistry ProjectsTMSettingsResourceReg
		{
			set
			{
				projectsTMSettingsResourceReg = value;
			}
		}

		/// <summary>
		/// Read by SetReverseFlag and MatchesSpecificFilters. When it is false, a TM is shown only
		/// if its own direction matches the filters, and no row is ever marked as a reverse item.
		/// The backing field starts as true.
		/// </summary>
		public bool ShowReverseItems
		{
			get
			{
				return this.showReverseItems;
			}
			set
			{
				this.showReverseItems = value;
			}
		}

		/// <summary>
		/// When showLinks is false the commands go to the base CommandBindingTable, otherwise to
		/// linkCommandControl1. The order of the addCommand calls fixes the order of commands in
		/// each column, and each AddContextMenuSeparator call splits the context menu into groups
		/// at that point.
		/// </summary>
		protected override void InitCommandTable()
		{
			if (!showLinks)
			{
				commandBindingHelper = new CommandBindingHelper(CommandBindingTable, HeavyResourceTypes.TM);
			}
			else
			{
				commandBindingHelper = new CommandBindingHelper(linkCommandControl1, HeavyResourceTypes.TM);
			}
			addCommand(HeavyResourceCommands.SelectAll, LinkCommandControl.CommandColumn.Left, executeSelectAll, true);
			commandBindingHelper.AddContextMenuSeparator();
			addCommand(ResourceCommands.New, LinkCommandControl.CommandColumn.Left, executeNew, false);
			addCommand(HeavyResourceCommands.UseNew, LinkCommandControl.CommandColumn.Left, executeUseNew, false);
			addCommand(HeavyResourceCommands.Clone, LinkCommandControl.CommandColumn.Left, executeClone, false);
			addCommand(ResourceCommands.Delete, LinkCommandControl.CommandColumn.Left, executeDelete, false);
			addCommand(ResourceCommands.Edit, LinkCommandControl.CommandColumn.Left, executeResourceEdit, false);
			addCommand(ResourceCommands.Properties, LinkCommandControl.CommandColumn.Left, executeProperties, false);
			commandBindingHelper.AddContextMenuSeparator();
			addCommand(ResourceCommands.ProjectUse, LinkCommandControl.CommandColumn.Middle, executeProjectUse, false);
			addCommand(ResourceCommands.ProjectRemove, LinkCommandControl.CommandColumn.Middle, executeProjectRemove, false);
			addCommand(HeavyResourceCommands.SetPrimary, LinkCommandControl.CommandColumn.Middle, executePrimary, false);
			addCommand(HeavyResourceCommands.SetMaster, LinkCommandControl.CommandColumn.Middle, executeMaster, false);
			addCommand(ResourceCommands.Import, LinkCommandControl.CommandColumn.Middle, executeImport, false);
			addCommand(ResourceCommands.Export, LinkCommandControl.CommandColumn.Middle, executeExport, false);
			addCommand(ResourceCommands.Permissions, LinkCommandControl.CommandColumn.Middle, executePermissions, false);
			addCommand(ResourceCommands.RemoveFromServer, LinkCommandControl.CommandColumn.Middle, executeRemoveFromServer, false);
			commandBindingHelper.AddContextMenuSeparator();
			addCommand(HeavyResourceCommands.Settings, LinkCommandControl.CommandColumn.Right, executeSettings, false);
			addCommand(HeavyResourceCommands.SynchOffline, LinkCommandControl.CommandColumn.Right, executeSynchOffline, false);
			addCommand(HeavyResourceCommands.RegisterLocal, LinkCommandControl.CommandColumn.Right, executeRegisterLocal, false);
			addCommand(HeavyResourceCommands.RepairResource, LinkCommandControl.CommandColumn.Right, executeRepairResource, false);
			addCommand(ResourceCommands.ShareOnServer, LinkCommandControl.CommandColumn.Right, executeShareOnServer, false);
			addCommand(HeavyResourceCommands.ConvertToNGTM, LinkCommandControl.CommandColumn.Right, executeNGTMConvert, false);
			addCommand(HeavyResourceCommands.DowngradeNGTM, LinkCommandControl.CommandColumn.Right, executeNGTMMigration, false);
			commandBindingHelper.AddContextMenuSeparator();
			addCommand(ResourceCommands.Publish, LinkCommandControl.CommandColumn.Right, executePublish, true);
			addCommand(ResourceCommands.Unpublish, LinkCommandControl.CommandColumn.Right, executeUnpublish, true);
		}

		/// <summary>
		/// The first check runs only while GetAuthCode(28) returns 203. With a permanent CAL
		/// configured, the reclaim form must succeed and the code must no longer be 203 afterwards,
		/// or the removal is cancelled. Without one, a separate Yes/No warning must be accepted.
		/// Whichever path passes, the general "sure to remove" prompt still follows, and only a Yes
		/// there returns true.
		/// </summary>
		protected override bool askConfirmationToRemoveResourcesFromProject(IList<DisplayedRecordBaseTMTB> resources)
		{
			if (ActivationHandler.GetAuthCode(28) == 203)
			{
				if (ActivationChecker.PermanentCALConfigured)
				{
					if (!ActivationChecker.ShowReclaimCALLicenseForm() || ActivationHandler.GetAuthCode(28) == 203)
					{
						return false;
					}
				}
				else
				{
					string text = RentaZoResourceManager.Instance.GetString("HeavyResource.ConfirmRemoveTM4Free.Text");
					string caption = RentaZoResourceManager.Instance.GetString("HeavyResource.ConfirmRemoveTM4Free.Caption");
					if (MessageBox.Show(ParentForm, text, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
					{
						return false;
					}
				}
			}
			if (MessageBox.Show(ParentForm, RentaZoResourceManager.Instance.GetString("HeavyResourceManager.TranslationMemory.SureToRemove"), AppDefines.AppName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
			{
				return false;
			}
			return true;
		}

		private void selectAll()
		{
			dataGridView1.SelectAll();
		}

		/// <summary>
		/// New and UseNew both open the same blank-TM creation dialog through CreateNewTM.
		/// </summary>
		private void handleNew()
		{
			CreateNewTM();
		}

		private void handleUseNew()
		{
			CreateNewTM();
		}

		/// <summary>
		/// Requires the current row to be a TMDisplayedRecord; otherwise the user is asked to
		/// select a TM. Local and offline sources are copied through a local-mode dialog that
		/// commits via handleCommit. Remote sources are re-read from the server and cloned on the
		/// server by cloneRemoteTM. Unless an early return happens, the list is reloaded and a
		/// change event is fired at the end, even after an error has been reported.
		/// </summary>
		private void handleClone()
		{
			TMDisplayedRecord record = CurrentRecord as TMDisplayedRecord;
			if (record == null)
			{
				string text = RentaZoResourceManager.Instance.GetString("TranslationMemory.SelectTM.Text");
				string caption = RentaZoResourceManager.Instance.GetString("TranslationMemory.SelectTM.Caption");
				MessageBox.Show(ParentForm, text, caption);
				return;
			}
			try
			{
				if (ActivationChecker.NeedsActivation(16, null))
				{
					return;
				}
				// When the record no longer matches what the resource manager knows, the list is
				// reloaded and other views are notified so that they drop the stale entry, and
				// nothing is cloned.
				if (!ValidateInfoFromResourceManagager(record, "HeavyResource.TM.UnableToClone"))
				{
					InitList(false);
					GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.TMsAndTBs, myPreferredGuid, record.GetInfo().Url);
					return;
				}
				TMGlobalInfo tmToClone = record.GetInfo();
				switch (record.Location)
				{
					case LocationState.Local:
					case LocationState.Offline:
						// This dialog commits through handleCommit, the same path a new TM takes,
						// so the clone is created from the dialog's settings: the meta scheme and
						// engine type copied from the source TM, plus a default name.
						using (TMCreateForm form = new TMCreateForm(tmToClone, LanguageData.SourceLanguages, LanguageData.TargetLanguages, TMCreateFormType.NewCloned, true))
						{
							form.ServerUrl = tmToClone.Url;
							form.isPathSet = false;
							form.MetaScheme = TMFunctions.GetMetaScheme(tmToClone);
							// The name is reset to the default TM name so that the clone does not
							// start with the source TM's name.
							form.TMName = RentaZoResourceManager.Instance.GetString("TranslationMemory.TMCreateForm.DefaultName");
							form.TMEngineType = tmToClone.TMEngineType;
							form.HandleCommitForNew = new TMCreateForm.CommitDelegateForNew(handleCommit);
							form.ShowDialog();
						}
						break;
					case LocationState.Remote:
						try
						{
							// This throws when the user lacks the admin right or the admin role.
							// The inner catch reports the failure, and the list is still refreshed
							// afterwards.
							SecurityHelper.AssertGlobalRightOrAdminRole(record.PathURL, tmToClone.Guid, TranslationMemoryPCR.Permissions.Admin);
							// The info is fetched again so that the dialog shows the server's
							// current state. A null result means the TM is gone from the server,
							// and the method returns before the list is refreshed.
							tmToClone = TMFunctions.GetInfo(tmToClone.Url, tmToClone.Guid);
							if (tmToClone == null)
							{
								MessageBox.Show(ParentForm, RentaZoResourceManager.Instance.GetString("TranslationMemory.NotAvailableOnServer"), AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
								return;
							}
							using (TMCreateForm form = new TMCreateForm(tmToClone, LanguageData.SourceLanguages, LanguageData.TargetLanguages, TMCreateFormType.NewCloned, false))
							{
								form.ServerUrl = record.PathURL;
								form.UserCanChangeLocationSelection = false;
								form.MetaScheme = TMFunctions.GetMetaScheme(tmToClone);
								form.TMName = RentaZoResourceManager.Instance.GetString("TranslationMemory.TMCreateForm.DefaultName");
								form.TMEngineType = tmToClone.TMEngineType;
								// The lambda captures the source GUID, so the commit clones that
								// TM on the server instead of creating an empty one.
								form.HandleCommitForNew = new TMCreateForm.CommitDelegateForNew((TMCreateForm tmInfoFromDlg) => cloneRemoteTM(tmToClone.Guid, tmInfoFromDlg));
								// Project infos are reloaded only when the dialog was accepted and
								// the clone landed on the server this control is currently
								// showing.
								if (form.ShowDialog() == DialogResult.OK && form.ServerUrl == ServerURL)
								{
									projectInfos = getProjectInfos();
								}
							}
						}
						catch (Exception ex)
						{
							ExceptionHandler.Instance.ProcessExceptionWithResId(ex, "Common.OperationFailed", false);
						}
						break;
				}
			}
			catch (Exception ex)
			{
				ExceptionHandler.Instance.ProcessExceptionWithResId(ex, "Common.OperationFailed", false);
			}
			InitList(true);
			GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.TMsAndTBs, myPreferredGuid, record.GetInfo().Url);
		}

		/// <summary>
		/// The default meta scheme is looked up once and applied to the dialog only when one
		/// exists; otherwise the dialog keeps its own scheme. After the dialog closes, the list is
		/// reloaded and a change event is fired for ServerURL, whether or not a TM was created.
		/// </summary>
		private void CreateNewTM()
		{
			TMMetaScheme defaultScheme = DefaultTMSchemeHelper.GetDefaultTMScheme();
			// In local-client mode the dialog opens in local mode and its server URL is set to the
			// literal "local client". handleRegisterLocal uses the same literal when it fires its
			// change event.
			if (IsLocalClientInURL)
			{
				using (TMCreateForm form = new TMCreateForm(TMCreateFormType.NewBlank, true))
				{
					form.ServerUrl = "local client";
					form.SourceLanguages = LanguageData.SourceLanguages;
					form.TargetLanguages = LanguageData.TargetLanguages;
					form.AuthorInfo = SystemInformation.UserName;
					// When a project is active, its source language, current target language and
					// default metadata prefill the dialog.
					if (activeProjectInfos != null)
					{
						form.LanguagePair = new LanguagePair(activeProjectInfos.SourceLangCode, activeProjectInfos.CurrentTargetLangCode);
						form.DefaultDomain = activeProjectInfos.DefDomain;
						form.DefaultSubject = activeProjectInfos.DefSubject;
						form.ClientID = activeProjectInfos.DefClientID;
						form.ProjectID = activeProjectInfos.DefProjectID;
					}
					form.TMName = RentaZoResourceManager.Instance.GetString("TranslationMemory.TMCreateForm.DefaultName");
					form.HandleCommitForNew = new TMCreateForm.CommitDelegateForNew(handleCommit);
					if (defaultScheme != null)
					{
						form.MetaScheme = defaultScheme;
					}
					form.ShowDialog();
				}
			}
			else
			{
				using (TMCreateForm form = new TMCreateForm(TMCreateFormType.NewBlank, false))
				{
					// A non-local active project locks the location choice, so a TM created for it
					// stays on the server.
					if (activeProjectInfos != null && !activeProjectInfos.IsLocal)
					{
						form.UserCanChangeLocationSelection = false;
					}
					form.ServerUrl = ServerURL;
					form.SourceLanguages = LanguageData.SourceLanguages;
					form.TargetLanguages = LanguageData.TargetLanguages;
					form.AuthorInfo = SystemInformation.UserName;
					if (activeProjectInfos != null)
					{
						form.LanguagePair = new LanguagePair(activeProjectInfos.SourceLangCode, activeProjectInfos.CurrentTargetLangCode);
						form.DefaultDomain = activeProjectInfos.DefDomain;
						form.DefaultSubject = activeProjectInfos.DefSubject;
						form.ClientID = activeProjectInfos.DefClientID;
						form.ProjectID = activeProjectInfos.DefProjectID;
						// In the server branch the project's default author replaces the Windows
						// user name that was set a few lines earlier.
						form.AuthorInfo = activeProjectInfos.DefAuthor;
					}
					form.HandleCommitForNew = new TMCreateForm.CommitDelegateForNew(handleCommit);
					if (defaultScheme != null)
					{
						form.MetaScheme = defaultScheme;
					}
					// Project infos are refreshed only after an accepted dialog that has a server
					// URL.
					if (form.ShowDialog() == DialogResult.OK && form.ServerUrl != null)
					{
						projectInfos = getProjectInfos();
					}
				}
			}
			InitList(true);
			GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.TMsAndTBs, myPreferredGuid, ServerURL);
		}

		/// <summary>
		/// Commit callback for both blank and locally cloned TMs. It returns true on success and
		/// false after an error has been reported. A request for reverse lookup is dropped with a
		/// warning when the target language cannot act as a source: IsOnlyTarget decides this for
		/// NGTM and IsLegacyOnlyTarget for Legacy. For example, an NGTM TM whose target
		/// IsOnlyTarget rejects is created with AllowReverseLookup false.
		/// </summary>
		private bool handleCommit(TMCreateForm dlg)
		{
			if (dlg.AllowReverseLookup)
			{
				if ((dlg.TMEngineType == TMEngineType.NGTM && LanguageData.IsOnlyTarget(dlg.LanguagePair.Target)) || (dlg.TMEngineType == TMEngineType.Legacy && LanguageData.IsLegacyOnlyTarget(dlg.LanguagePair.Target)))
				{
					string text = RentaZoResourceManager.Instance.GetString("TranslationMemory.NoReverseLookupForTarget.Text");
					string caption = RentaZoResourceManager.Instance.GetString("TranslationMemory.NoReverseLookupForTarget.Caption");
					MessageBox.Show(ParentForm, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					dlg.AllowReverseLookup = false;
				}
			}
			if (dlg.LocalMode)
			{
				// The creation and modification times are both set to the current UTC time.
				TMGlobalInfo tmInfo = new TMGlobalInfo(TMType.Local, dlg.TMName, dlg.Directory, "", dlg.LanguagePair, dlg.DefaultDomain, dlg.DefaultSubject, dlg.Description, dlg.AuthorInfo, dlg.ClientID, dlg.ProjectID, dlg.AllowMultipleTranslations, dlg.UseContext, dlg.IceSpiceContext, dlg.AllowReverseLookup, dlg.ReadOnly, dlg.StoreDocumentName, dlg.StoreFullPath, DateTime.UtcNow, DateTime.UtcNow, dlg.TMEngineType, DBSchemaState.Current);
				try
				{
					TMFunctions.CreateLocal(tmInfo);
					// A scheme is stored only when it is not the default one, so default-scheme
					// TMs get no explicit scheme.
					if (dlg.MetaScheme != null && !dlg.MetaScheme.IsDefault())
					{
						TMFunctions.SetMetaScheme(tmInfo, dlg.MetaScheme);
					}
					bool addToProject = false;
					// The TM is linked to the active project only if the language check passes,
					// which shows a message on a mismatch, and only if the project has a current
					// target language.
					if (activeProjectInfos != null && CheckResourceBeforeAddingToProject(tmInfo, false))
					{
						addToProject = activeProjectInfos.CurrentTargetLangCode != null;
						Edition edition = ActivationHandler.GetStrongestEdition(new Product(Product.ProductTypes.Client));
						// With no client edition, or an edition type below 2, a project that
						// already has at least one TM does not receive another. For example, with
						// edition type 1 and one project TM, addToProject turns false.
						if (edition == null || (int)edition.EditionType < 2)
						{
							if (activeProjectInfos.ProjectTMList != null && activeProjectInfos.ProjectTMList.Count > 0)
							{
								addToProject = false;
							}
						}
						if (addToProject)
						{
							ProjectTMManager.Instance.AddToProject(tmInfo, activeProjectInfos.CurrentTargetLangCode);
							ProjectTMManager.Instance.CheckTMAndTMFilters(tmInfo);
						}
					}
					// forceLastselection makes the new TM the selected row when the list is next
					// rebuilt.
					forceLastselection = new TMDisplayedRecord(tmInfo, PublishState.NotPublished, PinState.NotPinned, true, null, null, DisplayMode, false);
					return true;
				}
				catch (ResouceAlreadyExistsException ex)
				{
					// A duplicate TM goes to the exception handler with its own flag. Every other
					// failure is reported under the "error creating TM" message.
					ExceptionHandler.Instance.ProcessException(ex, true);
				}
				catch (Exception ex)
				{
					ExceptionHandler.Instance.ProcessExceptionWithResId(ex, "TranslationMemory.ErrorCreatingTM.Text", false);
				}
				return false;
			}
			else
			{
				TMGlobalInfo tmInfo = new TMGlobalInfo(TMType.Local, dlg.TMName, dlg.Directory, "", dlg.LanguagePair, dlg.DefaultDomain, dlg.DefaultSubject, dlg.Description, dlg.AuthorInfo, dlg.ClientID, dlg.ProjectID, dlg.AllowMultipleTranslations, dlg.UseContext, dlg.IceSpiceContext, dlg.AllowReverseLookup, dlg.ReadOnly, dlg.StoreDocumentName, dlg.StoreFullPath, DateTime.UtcNow, DateTime.UtcNow, dlg.TMEngineType, DBSchemaState.Current);
				try
				{
					// The directory is cleared because the server chooses the storage location.
					// Servers older than 2.1.0 get a TM marked as version 2.
					tmInfo.Directory = null;
					if (!ClientSessionManager.Instance.IsServerVersionMinimum(new RentaZoVersion(2, 1, 0), dlg.ServerUrl))
					{
						tmInfo.Version = 2;
					}
					// The server creates and publishes the TM and returns its new GUID, which the
					// rest of this block relies on.
					tmInfo.Guid = TMFunctions.CreateRemoteAndPublish(dlg.ServerUrl, tmInfo);
					IServerTranslationMemoryManager serverTMManager = RemotingObjectFactory.GetServerTranslationMemoryManager(dlg.ServerUrl, RemotingGuiBehavior.Default);
					if (dlg.MetaScheme != null && !dlg.MetaScheme.IsDefault())
					{
						// The meta scheme is serialized with ByteBuffer and sent separately, and
						// only when it is not the default one.
						serverTMManager.SetMetaScheme(tmInfo.Guid, ByteBuffer.CompactSaveAndGetBytes(dlg.MetaScheme));
					}
					// The info is turned into a remote entry for this server only after creation,
					// so that it can be added to the project and selected as a remote TM.
					tmInfo.TMType = TMType.Remote;
					tmInfo.Url = dlg.ServerUrl;
					if (activeProjectInfos != null)
					{
						AddToProject(tmInfo, false);
					}
					TMGlobalInfo selectedInfo = tmInfo.Clone();
					selectedInfo.TMType = TMType.Remote;
					forceLastselection = new TMDisplayedRecord(selectedInfo, PublishState.NotPublished, PinState.NotPinned, true, null, null, displayMode, false);
					return true;
				}
				catch (Exception ex)
				{
					ExceptionHandler.Instance.ProcessException(ex, false);
					if (ex is ResouceAlreadyExistsException)
					{
						// On a name clash the dialog highlights the name field, and false keeps
						// the user in the dialog so the name can be changed.
						dlg.HighlightName();
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Commit callback for cloning a remote TM on its server. Local mode is rejected with
		/// NotSupportedException, and handleClone offers this callback only for remote sources with
		/// the location choice locked. Unlike handleCommit, reverse lookup is checked with
		/// IsOnlyTarget whatever the engine type.
		/// </summary>
		private bool cloneRemoteTM(Guid guidOfTMToClone, TMCreateForm dlg)
		{
			if (dlg.LocalMode)
			{
				throw new NotSupportedException();
			}
			if (dlg.AllowReverseLookup && LanguageData.IsOnlyTarget(dlg.LanguagePair.Target))
			{
				string text = RentaZoResourceManager.Instance.GetString("TranslationMemory.NoReverseLookupForTarget.Text");
				string caption = RentaZoResourceManager.Instance.GetString("TranslationMemory.NoReverseLookupForTarget.Caption");
				MessageBox.Show(ParentForm, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				dlg.AllowReverseLookup = false;
			}
			TMGlobalInfo tmInfo = new TMGlobalInfo(TMType.Local, dlg.TMName, dlg.Directory, "", dlg.LanguagePair, dlg.DefaultDomain, dlg.DefaultSubject, dlg.Description, dlg.AuthorInfo, dlg.ClientID, dlg.ProjectID, dlg.AllowMultipleTranslations, dlg.UseContext, dlg.IceSpiceContext, dlg.AllowReverseLookup, dlg.ReadOnly, dlg.StoreDocumentName, dlg.StoreFullPath, DateTime.UtcNow, DateTime.UtcNow, dlg.TMEngineType, DBSchemaState.Current);
			try
			{
				tmInfo.Directory = null;
				IServerTranslationMemoryManager serverTMManager = RemotingObjectFactory.GetServerTranslationMemoryManager(dlg.ServerUrl, RemotingGuiBehavior.Default);
				// The new TM's settings and optional meta scheme are serialized into a
				// CloneTMParams package. The server clones the source TM by GUID and returns the
				// new TM's GUID.
				Guid newGuid = serverTMManager.CloneTM(guidOfTMToClone, ByteBuffer.CompactSaveAndGetBytes(new CloneTMParams
				{
					TMInfo = new TMCreateInfo(tmInfo),
					TMMetaScheme = (dlg.MetaScheme != null && !dlg.MetaScheme.IsDefault()) ? dlg.MetaScheme : null
				}));
				tmInfo.Guid = newGuid;
				tmInfo.TMType = TMType.Remote;
				tmInfo.Url = dlg.ServerUrl;
				if (activeProjectInfos != null)
				{
					AddToProject(tmInfo, false);
				}
				TMGlobalInfo selectedInfo = tmInfo.Clone();
				selectedInfo.TMType = TMType.Remote;
				forceLastselection = new TMDisplayedRecord(selectedInfo, PublishState.NotPublished, PinState.NotPinned, true, null, null, displayMode, false);
				return true;
			}
			catch (Exception ex)
			{
				ExceptionHandler.Instance.ProcessException(ex, false);
				if (ex is ResouceAlreadyExistsException)
				{
					dlg.HighlightName();
				}
			}
			return false;
		}

		/// <summary>
		/// Activation is checked first. A selection of more than one row goes to the batch path;
		/// otherwise only the current record is deleted, after confirmation.
		/// </summary>
		private void handleDelete()
		{
			if (ActivationChecker.NeedsActivation(17, null))
			{
				return;
			}
			if (SelectedRecords.Count > 1)
			{
				handleDeleteMultiple();
				return;
			}
			DisplayedRecordBaseTMTB record = CurrentRecord;
			if (record == null)
			{
				return;
			}
			DeleteTM(record, false);
		}

		/// <summary>
		/// Deletion is refused while any project info carries this TM's GUID. The message then uses
		/// TM or TB wording depending on the project info's type. Otherwise the branch for the
		/// record's location runs: local TMs are unregistered and deleted on disk, offline copies
		/// are unregistered, and remote TMs are deleted on the server. Each branch then clears the
		/// stored last-active row and refreshes the list.
		/// </summary>
		private void DeleteTM(DisplayedRecordBaseTMTB rec, bool silentmode)
		{
			GlobalInfo info = rec.GetInfo();
			foreach (ResourceProjectInfo projectInfo in ResourceProjectManager.GetProjectinfos())
			{
				if (projectInfo.Guid == rec.GetInfo().Guid)
				{
					string message;
					if (projectInfo is TMProjectInfo)
					{
						message = string.Format(ResourceUI.GetMessageRT(ResourceUI.Msgs.UsedInProject, "TM"), rec.Name);
					}
					else
					{
						message = string.Format(ResourceUI.GetMessageRT(ResourceUI.Msgs.UsedInProject, "TB"), rec.Name);
					}
					MessageBox.Show(ParentForm, message, rec.Name, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return;
				}
			}
			string caption = ResourceUI.GetMessageRT(ResourceUI.Msgs.DeleteCaption, "AllResources");
			// The local confirmation defaults to No, so pressing Enter does not delete. Silent
			// mode skips the prompt.
			if (rec.Location == LocationState.Local)
			{
				string message = ResourceUI.GetMessageRT(ResourceUI.Msgs.ConfirmDeleteLocal, "TM");
				message = string.Format(message, info.Name, info.Directory);
				if (silentmode || DialogResult.Yes == MessageBox.Show(ParentForm, message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2))
				{
					// The selection moves to the next row before deleting, so that no row stays
					// selected for a TM that no longer exists.
					MakeNextItemActiveAfterOperation();
					try
					{
						TMFunctions.UnregisterAndDeleteLocal(info.Guid, true, true);
					}
					catch (ExclusionException)
					{
						if (!silentmode)
						{
							string text = RentaZoResourceManager.Instance.GetString("TranslationMemory.TMDeleteFailed.Text");
							string failCaption = RentaZoResourceManager.Instance.GetString("TranslationMemory.TMDeleteFailed.Caption");
							MessageBox.Show(ParentForm, text, failCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
						}
					}
					catch (TMExclusionException)
					{
						if (!silentmode)
						{
							string text = RentaZoResourceManager.Instance.GetString("TranslationMemory.TMDeleteFailed.Text");
							string failCaption = RentaZoResourceManager.Instance.GetString("TranslationMemory.TMDeleteFailed.Caption");
							MessageBox.Show(ParentForm, text, failCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
						}
					}
					catch (Exception ex)
					{
						if (!silentmode)
						{
							ExceptionHandler.Instance.ProcessExceptionWithResId(ex, "TranslationMemory.ErrorDeletingTM", true);
						}
					}
					// This cleanup and the refresh run even when deletion failed, so the grid then
					// shows what actually remains.
					removeTMFromUserSettings(info.Guid);
					InitList(false);
					GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.TMsAndTBs, myPreferredGuid, rec.GetInfo().Url);
					return;
				}
			}
			if (rec.Location == LocationState.Offline)
			{
				string message = ResourceUI.GetMessageRT(ResourceUI.Msgs.ConfirmDeleteOffline, "TM");
				message = string.Format(message, info.Name, info.Directory);
				if (silentmode || DialogResult.Yes != MessageBox.Show(ParentForm, message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2))
				{
					return;
				}
				MakeNextItemActiveAfterOperation();
				// The offline copy is unregistered through the client TM manager, which receives
				// the parent form.
				ClientTranslationMemoryManager.Instance.UnregisterOffline(ParentForm, info.Guid, true);
				removeTMFromUserSettings(info.Guid);
				InitList(false);
				GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.TMsAndTBs, myPreferredGuid, rec.GetInfo().Url);
				return;
			}
			if (rec.Location == LocationState.Remote)
			{
				string message;
				// The archived-project check is made only for servers at 2.4.17 or later. The
				// wording then steps down from "used in an archived project" to "used in a server
				// project" to the plain remote confirmation.
				if (ClientSessionManager.Instance.IsServerVersionMinimum(new RentaZoVersion(2, 4, 17), info.Url) && ServerManager.IsUsedInArchiveServerProject(info.Guid))
				{
					message = ResourceUI.GetMessageRT(ResourceUI.Msgs.ConfirmDeleteRemoteUsedInArchivedProject, "TM");
				}
				else if (ServerManager.IsUsedInServerProject(info.Guid))
				{
					message = ResourceUI.GetMessageRT(ResourceUI.Msgs.ConfirmDeleteRemoteUsedInProject, "TM");
				}
				else
				{
					message = ResourceUI.GetMessageRT(ResourceUI.Msgs.ConfirmDeleteRemote, "TM");
				}
				message = string.Format(message, info.Name, info.Url);
				if (silentmode || DialogResult.Yes == MessageBox.Show(ParentForm, message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2))
				{
					MakeNextItemActiveAfterOperation();
					// Exceptions from the server delete are not caught in this method.
					ServerManager.DeleteResource(info.Guid);
					removeTMFromUserSettings(info.Guid);
					InitList(true);
					GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.TMsAndTBs, myPreferredGuid, rec.GetInfo().Url);
					return;
				}
			}
		}

		/// <summary>
		/// The selection is split into local and remote maps keyed by GUID. The batch helper then
		/// prepares the remote deletions and may cancel the whole operation. When it asks for an
		/// export first, the batch export job handles the deletion and reports the failures.
		/// Otherwise remote and local TMs are deleted directly. Failures from either path are shown
		/// together in one dialog.
		/// </summary>
		private void handleDeleteMultiple()
		{
			Dictionary<Guid, HeavyResourceRecordInfo> localRecords;
			Dictionary<Guid, HeavyResourceRecordInfo> remoteRecords;
			getSelectedRecords(out localRecords, out remoteRecords);
			// This query is lazy: it runs each time it is enumerated, here in the export union and
			// in the ToList for local deletion.
			IEnumerable<TMGlobalInfo> localInfos = localRecords.Select(r => getResourceInfo<TMGlobalInfo>(r.Value));
			HeavyResourceBatchOperationsHelper batchHelper = new HeavyResourceBatchOperationsHelper(myResourceType, ServerURL, remoteRecords, localRecords.Values.ToList());
			if (!batchHelper.PrepareToDeleteMultipleRemoteResources(ParentForm))
			{
				return;
			}
			Dictionary<Guid, HeavyResourceRecordInfo> remoteRecordsToDelete = batchHelper.GetRemoteRecordsForDeletion();
			// Returns when the helper left no remote TM to delete and nothing local was selected.
			if (remoteRecordsToDelete.Count == 0 && localRecords.Count == 0)
			{
				return;
			}
			List<HeavyResourceRecordInfo> failedRecords = new List<HeavyResourceRecordInfo>();
			if (batchHelper.NeedExport)
			{
				IEnumerable<TMGlobalInfo> infosToExport = remoteRecordsToDelete.Select(r => getResourceInfo<TMGlobalInfo>(r.Value)).Union(localInfos);
				BatchExportJobBaseResult exportResult;
				bool exported = TMXExportExecuter.ExportTMXInBatch(ParentForm, infosToExport, out exportResult, true);
				if (!exported)
				{
					return;
				}
				if (exportResult?.FailedToDeleteResources != null)
				{
					// Failed deletions and failed exports are merged. Each GUID is looked up in
					// the remote map first, then the local map, and GUIDs found in neither are
					// ignored.
					foreach (Guid guid in exportResult.FailedToDeleteResources.Union(exportResult.NotExportedResources))
					{
						HeavyResourceRecordInfo failedRecord;
						if (remoteRecords.TryGetValue(guid, out failedRecord) || localRecords.TryGetValue(guid, out failedRecord))
						{
							failedRecords.Add(failedRecord);
						}
					}
				}
			}
			else
			{
				if (remoteRecordsToDelete.Count > 0)
				{
					// Both delete calls return a GUID-to-message map of failures; a null or empty
					// map means every TM was deleted.
					Dictionary<Guid, string> remoteFailures = serverManager.DeleteMultipleResources(remoteRecordsToDelete).ResourceList;
					if (remoteFailures != null && remoteFailures.Count > 0)
					{
						foreach (KeyValuePair<Guid, string> failure in remoteFailures)
						{
							failedRecords.Add(remoteRecords[failure.Key]);
						}
					}
				}
				if (localRecords.Any())
				{
					Dictionary<Guid, string> localFailures = TMFunctions.UnregisterAndDeleteLocalMultiple(localInfos.ToList(), true).ResourceList;
					if (localFailures != null && localFailures.Count > 0)
					{
						foreach (KeyValuePair<Guid, string> failure in localFailures)
						{
							failedRecords.Add(localRecords[failure.Key]);
						}
					}
				}
			}
			if (failedRecords.Count > 0)
			{
				CoudNotBeDeletedErrorViewModel errorViewModel = new CoudNotBeDeletedErrorViewModel(failedRecords);
				CoudNotBeDeletedErrorView errorView = new CoudNotBeDeletedErrorView(errorViewModel);
				errorView.ShowDialog();
			}
			// The argument is true only when the selection contained remote TMs.
			InitList(remoteRecords.Any());
			GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.TMsAndTBs, myPreferredGuid, ServerURL);
		}

		/// <summary>
		/// LookupSettings is saved only when an entry was actually removed, so deleting a TM that
		/// had no stored row does not write the settings.
		/// </summary>
		private void removeTMFromUserSettings(Guid guid)
		{
			if (LookupSettings.Instance.TMLastActiveRows.ContainsKey(guid))
			{
				LookupSettings.Instance.TMLastActiveRows.Remove(guid);
				LookupSettings.Instance.Save();
			}
		}

		/// <summary>
		/// Repair goes through the client TM manager with this control and the current server URL.
		/// The list is reloaded only on success. An exclusive-open failure gets its own message,
		/// and any other error is shown with the exception text appended.
		/// </summary>
		private void handleRepairResource()
		{
			DisplayedRecordBaseTMTB record = CurrentRecord;
			if (record == null)
			{
				return;
			}
			try
			{
				ClientTranslationMemoryManager.Instance.RepairTM(record.GetInfo(), this, ServerURL);
				InitList(true);
			}
			catch (ExclusionException)
			{
				string text = RentaZoResourceManager.Instance.GetString("TranslationMemory.TMRepairFailedExclusion.Text");
				string caption = AppDefines.AppName;
				MessageBox.Show(ParentForm, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
			catch (TMExclusionException)
			{
				string text = RentaZoResourceManager.Instance.GetString("TranslationMemory.TMRepairFailedExclusion.Text");
				string caption = AppDefines.AppName;
				MessageBox.Show(ParentForm, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
			catch (Exception ex)
			{
				string text = RentaZoResourceManager.Instance.GetString("TranslationMemory.TMReindexError.Text") + "\n" + ex.Message;
				string caption = RentaZoResourceManager.Instance.GetString("TranslationMemory.TMReindexError.Caption");
				MessageBox.Show(ParentForm, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
		}

		/// <summary>
		/// Registers a server TM for use by this client. Without global Read permission the user is
		/// asked whether to register anyway; Yes continues and No returns false. Any exception is
		/// reported and false is returned.
		/// </summary>
		protected override bool RegisterRemote(GlobalInfo info)
		{
			if (ActivationChecker.NeedsActivation(13, null))
			{
				return false;
			}
			try
			{
				if (!getSecurityManager(info.Url).HasGlobalPermission(info.Guid, TranslationMemoryPCR.Permissions.Read))
				{
					string text = string.Format(RentaZoResourceManager.Instance.GetString("TM.NoGlobalPermission"), info.Name);
					if (MessageBox.Show(ParentForm, text, AppDefines.AppName, MessageBoxButtons.YesNo) != DialogResult.Yes)
					{
						return false;
					}
				}
				// The info is cast with as, so a GlobalInfo that is not a TMGlobalInfo reaches the
				// registry as null.
				TMFunctions.Registry.RegisterResource(info as TMGlobalInfo);
				return true;
			}
			catch (Exception ex)
			{
				ExceptionHandler.Instance.ProcessExceptionWithResId(ex, "TranslationMemory.ErrorCreatingTM.Text", false);
			}
			return false;
		}

		/// <summary>
		/// Registers an offline copy of a server TM. Read right is required. Without Write right
		/// the user may accept a read-only copy. A second offline copy of the same server TM is
		/// refused: for example, a registered Offline entry whose OriginalGuid equals info.Guid
		/// stops the registration with the "already exists" message.
		/// </summary>
		protected override bool RegisterOffline(GlobalInfo info)
		{
			if (ActivationChecker.NeedsActivation(13, null))
			{
				return false;
			}
			try
			{
				bool readOnly = false;
				if (!getSecurityManager(info.Url).HasRight(info.Guid, TranslationMemoryPCR.Permissions.Read))
				{
					string text = RentaZoResourceManager.Instance.GetString("TranslationMemory.NoAccess");
					MessageBox.Show(ParentForm, string.Format(text, info.Name, info.Url), AppDefines.AppName, MessageBoxButtons.OK);
					return false;
				}
				if (!getSecurityManager(info.Url).HasRight(info.Guid, TranslationMemoryPCR.Permissions.Write))
				{
					string text = RentaZoResourceManager.Instance.GetString("TranslationMemory.RegisterOfflineNoRightCreateReadonly");
					if (MessageBox.Show(ParentForm, string.Format(text, info.Name, info.Url), AppDefines.AppName, MessageBoxButtons.YesNo) != DialogResult.Yes)
					{
						return false;
					}
					readOnly = true;
				}
				foreach (TMGlobalInfo registeredInfo in TMFunctions.Registry.GetAllInfos())
				{
					if (registeredInfo.Type == ResourceType.Offline && registeredInfo.OriginalGuid == info.Guid)
					{
						string caption = RentaZoResourceManager.Instance.GetString("TranslationMemory.TMRegisterOffline.Caption");
						string text = RentaZoResourceManager.Instance.GetString("TranslationMemory.TMRegisterOfflineAlreadyExists.Text");
						MessageBox.Show(ParentForm, text, caption, MessageBoxButtons.OK);
						return false;
					}
				}
				ClientTranslationMemoryManager.RegisterOffline(FindForm(), info as TMGlobalInfo, readOnly);
				return true;
			}
			catch (Exception ex)
			{
				ExceptionHandler.Instance.ProcessExceptionWithResId(ex, "TranslationMemory.ErrorCreatingTM.Text", false);
			}
			return false;
		}

		/// <summary>
		/// The user picks a TM file; only its directory is used. The path length is checked before
		/// the directory is read. Legacy TMs whose version is not 5 must be converted first: on Yes
		/// the existing registration is removed and conversion runs, on No nothing happens. A
		/// version-5 Legacy TM keeps converted as true and is registered directly. Every other
		/// engine type goes through the NGTM register wrapper.
		/// </summary>
		private void handleRegisterLocal()
		{
			if (ActivationChecker.NeedsActivation(81, null))
			{
				return;
			}
			try
			{
				bool converted = true;
				string directory = "";
				// The dialog object is a reused field, so it is reset before each use to drop the
				// previous call's settings.
				ofd.reset();
				ofd.InitialDirectory = AppPreferences.Instance.TMPath;
				ofd.Multiselect = false;
				ofd.CheckFileExists = true;
				ofd.CheckPathExists = true;
				ofd.RestoreDirectory = true;
				ofd.ShowHelp = false;
				ofd.DereferenceLinks = true;
				string filter = RentaZoResourceManager.Instance.GetString("TranslationMemory.TMGlobalSettingsControl.RegisterLocal.ofdFilter.912");
				// The localized filter template takes three file-type patterns: .rox, .mtm and all
				// files.
				ofd.Filter = string.Format(filter, "(*.rox)|*.rox|", "(*.mtm)|*.mtm|", "(*.*)|*.*");
				if (ofd.ShowDialog() == DialogResult.OK)
				{
					if (ofd.FileNames.Length == 0)
					{
						return;
					}
					directory = ofd.GetDirectoryName();
				}
				else
				{
					return;
				}
				// A directory that is too long throws ResourceDirectoryPathTooLongException, which
				// is caught below and reported without a resource ID.
				ResourceDirectoryNameLimit.AssertPathFits(directory, HeavyResourceTypes.TM, "TranslationMemory.RegisterLocal.PathTooLong");
				TMEngineType engineType = tmOperationsWrapper.GetTMEngineTypeBasedOnDir(directory);
				if (engineType == TMEngineType.Legacy)
				{
					TMInfo tmInfo = tmOperationsWrapper.GetInfoFromEngineBasedOnDir(directory, true);
					if (tmInfo.Version != 5)
					{
						string caption = RentaZoResourceManager.Instance.GetString("TranslationMemory.TMRegisterLocalBadVersion.Caption");
						string text = RentaZoResourceManager.Instance.GetString("TranslationMemory.TMRegisterLocalBadVersion.Text");
						if (MessageBox.Show(ParentForm, text, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
						{
							TMFunctions.UnregisterAndDeleteLocal(tmInfo.Guid, false, true);
							converted = AsyncTMMigrater.Convert(tmInfo, FindForm());
						}
						else
						{
							return;
						}
					}
					// converted is false only when the migration reported failure, and then
					// nothing is registered.
					if (converted)
					{
						TMFunctions.RegisterLocal(TMGlobalInfo.CreateFromTMInfo(tmInfo, TMType.Local, ""), null);
					}
				}
				else
				{
					NGTMRegisterCommandWrapper.handleNGTMRegisterLocal(ofd, tmOperationsWrapper);
				}
				InitList(false);
				GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.TMsAndTBs, myPreferredGuid, "local client");
			}
			catch (ResouceAlreadyExistsException ex)
			{
				ExceptionHandler.Instance.ProcessExceptionWithResId(ex, "", false);
			}
			catch (ResourceDirectoryPathTooLongException ex)
			{
				ExceptionHandler.Instance.ProcessExceptionWithResId(ex, "", false);
			}
			catch (Exception ex)
			{
				ExceptionHandler.Instance.ProcessExceptionWithResId(ex, "TranslationMemory.ErrorImportingTM.Text", false);
			}
		}

		/// <summary>
		/// Opens the direct editor for the current TM. Remote TMs are refused with a warning when
		/// their server's point version is below 7.5.0; local TMs skip that check. TMException code
		/// 50 shows the "already in use" message, and any other TMException goes to the generic
		/// handler.
		/// </summary>
		private void handleResourceEdit()
		{
			if (ActivationChecker.NeedsActivation(14, null))
			{
				return;
			}
			TMDisplayedRecord record = CurrentRecord as TMDisplayedRecord;
			if (record != null)
			{
				TMGlobalInfo info = record.GetInfo();
				RentaZoVersion serverVersion = ClientSessionManager.Instance.GetServerVersion(info.Url);
				if (!info.IsLocal() && serverVersion.IsPointVersionLessThan(new RentaZoVersion(7, 5, 0)))
				{
					string text = RentaZoResourceManager.Instance.GetString("TranslationMemory.ServerVersionCheck");
					string caption = RentaZoResourceManager.Instance.GetString("MessageBox.Warning.Caption");
					MessageBox.Show(ParentForm, text, caption);
					return;
				}
				try
				{
					showTMDirectEdit.Invoke(new DirectEditOpenParam(info, 0, Roles.None, null));
				}
				catch (TMException ex)
				{
					if (ex.Code == 50)
					{
						string text = RentaZoResourceManager.Instance.GetString("TranslationMemory.TMIsAlreadyInUse");
						MessageBoxEx.ShowFromUIThread(text, AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					}
					else
					{
						ExceptionHandler.Instance.ProcessExceptionWithResId(ex, "Common.OperationFailed", false);
					}
				}
			}
		}

		/// <summary>
		/// The flow matches handleClone. Local and offline TMs open the local property dialog.
		/// Remote TMs need server 3.0.25 or later to show anything, and they are editable only on
		/// 3.2.0 or later and only when published; otherwise the dialog is read-only. The list is
		/// reloaded and a change event fired unless a branch returned early.
		/// </summary>
		private void handleProperties()
		{
			TMDisplayedRecord record = CurrentRecord as TMDisplayedRecord;
			if (record == null)
			{
				string text = RentaZoResourceManager.Instance.GetString("TranslationMemory.SelectTM.Text");
				string caption = RentaZoResourceManager.Instance.GetString("TranslationMemory.SelectTM.Caption");
				MessageBox.Show(ParentForm, text, caption);
				return;
			}
			try
			{
				if (ActivationChecker.NeedsActivation(16, null))
				{
					return;
				}
				if (!ValidateInfoFromResourceManagager(record, "HeavyResource.TM.UnableToGetProperties"))
				{
					InitList(false);
					GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.TMsAndTBs, myPreferredGuid, record.GetInfo().Url);
					return;
				}
				TMGlobalInfo info = record.GetInfo();
				switch (record.Location)
				{
					case LocationState.Local:
					case LocationState.Offline:
						try
						{
							openLocalTMProperties(info, record.Location);
						}
						catch (TMException ex)
						{
							// Only TMException code 50 is shown to the user here.
							if (ex.Code == 50)
							{
								string text = RentaZoResourceManager.Instance.GetString("TranslationMemory.TMIsAlreadyInUse");
								MessageBoxEx.ShowFromUIThread(text, AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
							}
						}
						break;
					case LocationState.Remote:
						try
						{
							TMGlobalInfo serverInfo = record.GetInfo();
							if (serverInfo == null)
							{
								string text = RentaZoResourceManager.Instance.GetString("TranslationMemory.SelectTM.Text");
								string caption = RentaZoResourceManager.Instance.GetString("TranslationMemory.SelectTM.Caption");
								MessageBox.Show(ParentForm, text, caption);
								return;
							}
							bool serverSupportsProperties = ClientSessionManager.Instance.IsServerVersionMinimum(new RentaZoVersion(3, 0, 25), record.PathURL);
							if (!serverSupportsProperties)
							{
								return;
							}
							bool serverSupportsEditing = ClientSessionManager.Instance.IsServerVersionMinimum(new RentaZoVersion(3, 2, 0), record.PathURL);
							// Fresh server data is fetched, pushed into the project TM info and
							// copied onto the record's own info. Invalidating the selected row
							// repaints it with the refreshed values.
							serverInfo = TMFunctions.GetInfo(serverInfo.Url, serverInfo.Guid);
							if (serverInfo == null)
							{
								MessageBox.Show(ParentForm, RentaZoResourceManager.Instance.GetString("TranslationMemory.NotAvailableOnServer"), AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
								return;
							}
							ProjectTMManager.Instance.UpdateProjectTMInfo(serverInfo);
							serverInfo.CopyTo(record.GetInfo(), true);
							if (dataGridView1.SelectedRows.Count > 0)
							{
								dataGridView1.InvalidateRow(dataGridView1.SelectedRows[0].Index);
							}
							using (TMCreateForm form = new TMCreateForm(serverInfo, LanguageData.SourceLanguages, LanguageData.TargetLanguages, TMCreateFormType.Properties, false))
							{
								form.ServerUrl = info.Url;
								form.MetaScheme = TMFunctions.GetMetaScheme(info);
								form.UpdatableGlobalInfo = serverInfo;
								form.HandleCommitForUpdate = new TMCreateForm.CommitDelegateForUpdate(handlePropertyEditCommit_ForRemoteTM);
								if (serverSupportsEditing && record.PubState == PublishState.Published)
								{
									form.ShowDialog(true);
								}
								else
								{
									form.ShowDialogReadonly();
								}
							}
						}
						catch (Exception ex)
						{
							ExceptionHandler.Instance.ProcessExceptionWithResId(ex, "Common.OperationFailed", false);
						}
						break;
				}
			}
			catch (Exception ex)
			{
				ExceptionHandler.Instance.ProcessExceptionWithResId(ex, "Common.OperationFailed", false);
			}
			InitList(true);
			GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.TMsAndTBs, myPreferredGuid, record.GetInfo().Url);
		}

		/// <summary>
		/// The dialog is filled from the TM's current settings, and its engine-type checkbox is
		/// disabled so the engine cannot be changed here. Offline copies open read-only; local TMs
		/// open editable and commit through handlePropertyEditCommit_ForLocalTM.
		/// </summary>
		private void openLocalTMProperties(TMGlobalInfo tm, LocationState location)
		{
			using (TMCreateForm form = new TMCreateForm(TMCreateFormType.Properties, true))
			{
				form.ServerUrl = tm.Url;
				form.LocalMode = true;
				form.SourceLanguages = LanguageData.SourceLanguages;
				form.TargetLanguages = LanguageData.TargetLanguages;
				form.AuthorInfo = tm.AuthorInfo;
				form.ClientID = tm.ClientID;
				form.DefaultDomain = tm.DefaultDomain;
				form.DefaultSubject = tm.DefaultSubject;
				form.Description = tm.Description;
				form.Directory = tm.Directory;
				form.LanguagePair = tm.LanguagePair;
				form.TMName = tm.Name;
				form.TMPath = tm.Directory;
				form.isPathSet = true;
				form.AllowReverseLookup = tm.AllowReverseLookup;
				form.AllowMultipleTranslations = tm.AllowMultipleTranslations;
				form.ProjectID = tm.ProjectID;
				form.ReadOnly = tm.ReadOnly;
				form.SetContext(tm.UseContext, tm.IceSpice);
				form.EntryNumber = tm.EntryNumber;
				form.StoreDocumentName = tm.StoreDocumentName;
				form.StoreFullPath = tm.StoreFullPath;
				form.MetaScheme = TMFunctions.GetMetaScheme(tm);
				form.bOK.Enabled = true;
				form.UpdatableGlobalInfo = tm;
				form.HandleCommitForUpdate = new TMCreateForm.CommitDelegateForUpdate(handlePropertyEditCommit_ForLocalTM);
				form.TMEngineType = tm.TMEngineType;
				form.DisableCBIsNGTM();
				if (location == LocationState.Offline)
				{
					form.ShowDialogReadonly();
					return;
				}
				form.ShowDialog(true);
			}
		}

		/// <summary>
		/// Returns whatever TryUpdateProperties reports. A TMAlreadyExistsException is turned into
		/// a ResouceAlreadyExistsException naming the TM. Scheme errors get their own message.
		/// Every failure returns false so that the dialog can stay open.
		/// </summary>
		private bool handlePropertyEditCommit_ForLocalTM(TMCreateForm dlg, TMGlobalInfo updatableGlobalInfo)
		{
			try
			{
				return UpdateCommandWrapper.TryUpdateProperties(new UpdateCommandWrapper.UpdateCommandParameters(updatableGlobalInfo, dlg.AuthorInfo, dlg.ClientID, dlg.ProjectID, dlg.DefaultDomain, dlg.DefaultSubject, dlg.Description, dlg.ReadOnly, dlg.Directory, dlg.TMName, dlg.StoreDocumentName, dlg.StoreFullPath), dlg.TMEngineType, dlg.MetaSchemeChanged, dlg.MetaScheme);
			}
			catch (TMAlreadyExistsException)
			{
				string text = RentaZoResourceManager.Instance.GetString("TranslationMemory.TMAlreadyExists.Text");
				ExceptionHandler.Instance.ProcessException(new ResouceAlreadyExistsException(ExceptionMessageSources.TranslationMemory, string.Format(text, dlg.TMName), (string[])null), true);
				return false;
			}
			catch (Exception ex)
			{
				if (handleInvalidSchemeError(ex))
				{
					return false;
				}
				ExceptionHandler.Instance.ProcessExceptionWithResId(ex, "TranslationMemory.ErrorUpdatingTM.Text", true);
				return false;
			}
		}

		/// <summary>
		/// Returns true and shows the message only for TMException code 140. Any other exception,
		/// or null, returns false and leaves reporting to the caller.
		/// </summary>
		private bool handleInvalidSchemeError(Exception ex)
		{
			TMException tmException = ex as TMException;
			if (tmException != null && tmException.Code == 140)
			{
				MessageBox.Show(ParentForm, RentaZoResourceManager.Instance.GetString("TranslationMemory.ErrorUpdatingTM.CustomFieldSchemeInvalid") + " \r\n" + ex.Message, AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Updates a server TM from the property dialog. The local cache is updated when either the
		/// description or the server URL changed. Server-side scheme errors arrive wrapped in an
		/// IdentifiedException, so its inner exception is passed to handleInvalidSchemeError.
		/// </summary>
		private bool handlePropertyEditCommit_ForRemoteTM(TMCreateForm dlg, TMGlobalInfo updatableGlobalInfo)
		{
			try
			{
				bool serverChanged = !updatableGlobalInfo.Url.Equals(dlg.ServerUrl);
				bool descriptionChanged = false;
				UpdateCommandWrapper.TryUpdateRemoteProperties(new UpdateCommandWrapper.UpdateCommandParameters(updatableGlobalInfo, dlg.AuthorInfo, dlg.ClientID, dlg.ProjectID, dlg.DefaultDomain, dlg.DefaultSubject, dlg.Description, dlg.ReadOnly, dlg.Directory, dlg.TMName, dlg.StoreDocumentName, dlg.StoreFullPath), dlg.TMEngineType, dlg.MetaSchemeChanged, dlg.MetaScheme, dlg.ServerUrl, out descriptionChanged);
				if (descriptionChanged | serverChanged)
				{
					UpdateDescriptionInLocalCache(updatableGlobalInfo);
				}
				return true;
			}
			catch (ExclusionException)
			{
				string text = RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.TMExclusiveOpen");
				string caption = AppDefines.AppName;
				MessageBox.Show(ParentForm, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return false;
			}
			catch (Exception ex)
			{
				if (ex is IdentifiedException && handleInvalidSchemeError(ex.InnerException))
				{
					return false;
				}
				ExceptionHandler.Instance.ProcessExceptionWithResId(ex, "", true);
				return false;
			}
		}

		private void handleImport()
		{
			if (ActivationChecker.NeedsActivation(19, null))
			{
				return;
			}
			// A null info passes both type checks, because a lifted comparison with null is false.
			// It is then caught by CheckTMinfoBeforeImportExport, which shows a message.
			TMGlobalInfo info = CurrentRecord?.GetInfo() as TMGlobalInfo;
			// Offline and LangTerm TMs are skipped without any message.
			if (info?.TMType == TMType.Offline)
			{
				return;
			}
			if (info?.TMType == TMType.LangTerm)
			{
				return;
			}
			if (CheckTMinfoBeforeImportExport(info))
			{
				lastWasLocal = info.IsLocal();
				TMImportExecuter.Import(ParentForm, info, TMImportSourceFormat.Any, false, true, ServerURL, activeProjectInfos);
				// Only local TMs have their info reloaded after the import; the four output values
				// are discarded.
				if (info.Type == ResourceType.Local)
				{
					RefreshInfo(info, out _, out _, out _, out _);
				}
				InitList(false);
				GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.TMsAndTBs, myPreferredGuid, info.Url);
			}
		}

		/// <summary>
		/// Activation is checked first. A selection of more than one row goes to the batch export.
		/// A single TM is exported after the same null and permission check that import uses.
		/// </summary>
		private void handleExport()
		{
			if (ActivationChecker.NeedsActivation(15, null))
			{
				return;
			}
			if (SelectedRecords.Count > 1)
			{
				handleExportMultiple();
				return;
			}
			if (CurrentRecord == null)
			{
				return;
			}
			TMGlobalInfo info = CurrentRecord.GetInfo() as TMGlobalInfo;
			if (CheckTMinfoBeforeImportExport(info))
			{
				TMXExportExecuter.ExportTMX(ParentForm, info, (IQueryWindow)null, false);
			}
		}

		/// <summary>
		/// Returns false only for a null info, after showing a message. For remote TMs the
		/// permission asserts throw instead of returning false. Servers at 6.0.57 or later accept
		/// the admin right or the GlobalAdmin or ProjMgr role; older servers require the admin
		/// right or the admin role. Local and offline TMs pass without a check.
		/// </summary>
		private static bool CheckTMinfoBeforeImportExport(TMGlobalInfo info)
		{
			if (info == null)
			{
				string text = RentaZoResourceManager.Instance.GetString("TranslationMemory.TMGlobalSettingsControl.TMXExport.Text");
				MessageBoxEx.ShowFromUIThread(text, AppDefines.AppName);
				return false;
			}
			if (info.IsRemote())
			{
				if (ClientSessionManager.Instance.IsServerVersionMinimum(6, 0, 57, info.Url))
				{
					SecurityHelper.AssertHasGlobalRightOrInRole(info.Url, info.Guid, TranslationMemoryPCR.Permissions.Admin, Role.GlobalAdmin, Role.ProjMgr);
				}
				else
				{
					SecurityHelper.AssertGlobalRightOrAdminRole(info.Url, info.Guid, TranslationMemoryPCR.Permissions.Admin);
				}
			}
			return true;
		}

		private void handleExportMultiple()
		{
			Dictionary<Guid, HeavyResourceRecordInfo> localRecords;
			Dictionary<Guid, HeavyResourceRecordInfo> remoteRecords;
			getSelectedRecords(out localRecords, out remoteRecords);
			HeavyResourceBatchOperationsHelper batchHelper = new HeavyResourceBatchOperationsHelper(HeavyResourceTypes.TM, ServerURL, remoteRecords, localRecords.Values.ToList());
			if (!batchHelper.PrepareToExportMultipleRemoteResources(ParentForm))
			{
				return;
			}
			Dictionary<Guid, HeavyResourceRecordInfo> exportableRemoteRecords = batchHelper.GetExportableRemoteRecords();
			// The remote entries the helper allows are combined with all local entries before
			// export. The export result is not inspected.
			IEnumerable<TMGlobalInfo> infosToExport = exportableRemoteRecords.Union(localRecords).Select(r => getResourceInfo<TMGlobalInfo>(r.Value));
			BatchExportJobBaseResult exportResult;
			TMXExportExecuter.ExportTMXInBatch(ParentForm, infosToExport, out exportResult, false);
		}

		private static bool isNGTMConvertible(TMGlobalInfo info)
		{
			return info.TMEngineType == TMEngineType.Legacy;
		}

		/// <summary>
		/// Precondition: the TM uses the Legacy engine; otherwise NotSupportedException is thrown.
		/// Local and offline TMs are unloaded in this client, and remote TMs on the server. Any
		/// other TMType throws. The result tells whether the TM could be released for conversion.
		/// </summary>
		private bool tryToUnloadTM(TMGlobalInfo info)
		{
			if (!isNGTMConvertible(info))
			{
				throw new NotSupportedException("TM is not convertible to TM+");
			}
			if (info.TMType == TMType.Local || info.TMType == TMType.Offline)
			{
				return TMFunctions.TryToUnloadTM(info.Guid);
			}
			if (info.TMType == TMType.Remote)
			{
				return serverManager.TryToUnloadResource(info.Guid);
			}
			throw new NotSupportedException("TMType unsupported");
		}

		/// <summary>
		/// The conversion warning is shown before the selection is checked. For more than one
		/// selected row the batch path runs, and the change event uses the first selected record's
		/// URL. For a single TM, conversion starts only after the TM has been unloaded. In both
		/// cases the list is reloaded afterwards.
		/// </summary>
		private void handleNGTMConvert()
		{
			if (ActivationChecker.NeedsActivation(15, null))
			{
				return;
			}
			string warningText = RentaZoResourceManager.Instance.GetString("JobManagement.JobDescription.NGTMConverter.WarningText");
			string warningCaption = RentaZoResourceManager.Instance.GetString("JobManagement.JobDescription.NGTMConverter.WarningCaption");
			DialogResult answer = MessageBox.Show(warningText, warningCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
			if (answer == DialogResult.No)
			{
				return;
			}
			if (SelectedRecords.Count > 1)
			{
				handleNGTMConvertMultiple();
				InitList(true);
				GlobalInfo firstInfo = SelectedRecords[0].GetInfo();
				GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.TMsAndTBs, myPreferredGuid, firstInfo.Url);
				return;
			}
			if (CurrentRecord == null)
			{
				return;
			}
			TMGlobalInfo info = CurrentRecord.GetInfo() as TMGlobalInfo;
			if (!tryToUnloadTM(info))
			{
				string text = RentaZoResourceManager.Instance.GetString("TranslationMemory.NGTMConvertFailed.Text");
				string caption = RentaZoResourceManager.Instance.GetString("TranslationMemory.NGTMConvertFailed.Caption");
				MessageBox.Show(ParentForm, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
			else
			{
				NGTMConverterExecuter.Convert(ParentForm, info);
			}
			InitList(true);
			GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.TMsAndTBs, myPreferredGuid, info.Url);
		}

		private void handleNGTMConvertMultiple()
		{
			// The compatibility checker is a lazily created static value shared by all instances
			// of this control.
			TMResourceControlServices controlServices = new TMResourceControlServices(serverNGTMCompatibilityChecker.Value);
			Dictionary<Guid, HeavyResourceRecordInfo> localRecords;
			Dictionary<Guid, HeavyResourceRecordInfo> remoteRecords;
			getSelectedRecords(out localRecords, out remoteRecords);
			HeavyResourceBatchOperationsHelper batchHelper = new HeavyResourceBatchOperationsHelper(HeavyResourceTypes.TM, ServerURL, remoteRecords, localRecords.Values.ToList());
			Dictionary<Guid, HeavyResourceRecordInfo> exportableRemoteRecords = batchHelper.GetExportableRemoteRecords();
			// This query is lazy and is enumerated twice, by the unload loop and by
			// ConvertInBatch, so the convertibility filter runs both times.
			IEnumerable<TMGlobalInfo> convertibleInfos = exportableRemoteRecords.Union(localRecords).Select(r => getResourceInfo<TMGlobalInfo>(r.Value)).Where(r => controlServices.IsTmNGTMConvertible(r, ServerURL));
			List<string> failedNames = new List<string>();
			foreach (TMGlobalInfo info in convertibleInfos)
			{
				if (!tryToUnloadTM(info))
				{
					failedNames.Add(info.Name);
				}
			}
			// If any TM cannot be unloaded, the whole batch stops and the failures are listed. For
			// example, failures on TMs named A and B list "A, B" in the message.
			string failedList = string.Join(", ", failedNames);
			if (failedNames.Count != 0)
			{
				string text = RentaZoResourceManager.Instance.GetString("TranslationMemory.NGTMConvertFailedMultiple.Text");
				string caption = RentaZoResourceManager.Instance.GetString("TranslationMemory.NGTMConvertFailed.Caption");
				MessageBox.Show(ParentForm, string.Format(text, failedList), caption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}
			NGTMConverterExecuter.ConvertInBatch(ParentForm, convertibleInfos);
		}

		/// <summary>
		/// Asks for OK/Cancel confirmation, with different wording for one TM and for several, then
		/// migrates the TMs. It refreshes only the command states, not the list. For more than one
		/// row, the same batch helper selection as export decides which remote TMs are migrated.
		/// </summary>
		private void handleNGTMMigration()
		{
			if (ActivationChecker.NeedsActivation(15, null))
			{
				return;
			}
			if (SelectedRecords.Count > 1)
			{
				string textMultiple = RentaZoResourceManager.Instance.GetString("TranslationMemory.NGTMMigration.DowngradeDialog.TextMultiple");
				string captionMultiple = RentaZoResourceManager.Instance.GetString("TranslationMemory.NGTMMigration.DowngradeDialog.CaptionMultiple");
				DialogResult answerMultiple = MessageBox.Show(ParentForm, textMultiple, captionMultiple, MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
				if (answerMultiple == DialogResult.Cancel)
				{
					return;
				}
				Dictionary<Guid, HeavyResourceRecordInfo> localRecords;
				Dictionary<Guid, HeavyResourceRecordInfo> remoteRecords;
				getSelectedRecords(out localRecords, out remoteRecords);
				HeavyResourceBatchOperationsHelper batchHelper = new HeavyResourceBatchOperationsHelper(HeavyResourceTypes.TM, ServerURL, remoteRecords, localRecords.Values.ToList());
				Dictionary<Guid, HeavyResourceRecordInfo> exportableRemoteRecords = batchHelper.GetExportableRemoteRecords();
				IEnumerable<TMGlobalInfo> infosToMigrate = exportableRemoteRecords.Union(localRecords).Select(r => getResourceInfo<TMGlobalInfo>(r.Value));
				NGTMMigrationExecuter.MigrateInBatch(ParentForm, infosToMigrate);
				this.handleUpdateCommandUI();
				return;
			}
			if (CurrentRecord == null)
			{
				return;
			}
			string text = RentaZoResourceManager.Instance.GetString("TranslationMemory.NGTMMigration.DowngradeDialog.TextSingle");
			string caption = RentaZoResourceManager.Instance.GetString("TranslationMemory.NGTMMigration.DowngradeDialog.CaptionSingle");
			DialogResult answer = MessageBox.Show(ParentForm, text, caption, MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
			if (answer == DialogResult.Cancel)
			{
				return;
			}
			TMGlobalInfo info = CurrentRecord.GetInfo() as TMGlobalInfo;
			NGTMMigrationExecuter.Migrate(ParentForm, info);
			this.handleUpdateCommandUI();
		}

		private void handleSettings()
		{
			TMDisplayedRecord record = CurrentRecord as TMDisplayedRecord;
			if (record == null)
			{
				string text = RentaZoResourceManager.Instance.GetString("TranslationMemory.SelectTM.Text");
				string caption = RentaZoResourceManager.Instance.GetString("TranslationMemory.SelectTM.Caption");
				MessageBox.Show(ParentForm, text, caption);
				return;
			}
			// The last argument tells the form the project lives on a server; it is read from
			// activeProjectInfos without a null check.
			using (SelectTMSettingsForTMForm form = new SelectTMSettingsForTMForm(projectsTMSettingsResourceReg, record.GetInfo().Guid, !activeProjectInfos.IsLocal, ServerURL))
			{
				form.ShowDialog();
			}
		}

		/// <summary>
		/// Builds a GUID-to-name map of the selection and one combined offline state. The state is
		/// a value when all selected TMs agree and null when they differ. For example, true, true,
		/// false gives null. The server URL is taken from the first record. Any exception here
		/// leads to the "not available on server" message.
		/// </summary>
		private void handlePermissions()
		{
			Dictionary<Guid, string> resources = new Dictionary<Guid, string>(SelectedRecords.Count);
			bool initialized = false;
			bool? availableOffline = null;
			string serverUrl = null;
			foreach (DisplayedRecordBaseTMTB record in SelectedRecords)
			{
				GlobalInfo info = record.GetInfo();
				// Dictionary.Add throws on a duplicate GUID, so each selected record must be a
				// different TM.
				resources.Add(info.Guid, info.Name);
				if (initialized)
				{
					if (info.AvailableOffline != availableOffline)
					{
						availableOffline = null;
					}
				}
				else
				{
					availableOffline = info.AvailableOffline;
					serverUrl = info.Url;
					initialized = true;
				}
			}
			if (resources.Count > 0)
			{
				try
				{
					RentaZoVersion serverVersion = ClientSessionManager.Instance.GetServerVersion(serverUrl);
					using (PermissionForm form = new PermissionForm(serverUrl, resources, PCREnum.TranslationMemory, true))
					{
						form.AvailableOffline = availableOffline;
						if (form.ShowDialog() == DialogResult.OK)
						{
							CollectSetPermissionTelemetryData();
							// Offline mode is changed only when the user changed it and chose a
							// definite value. Servers below 7.0.0 are updated one TM per call;
							// newer servers get a single EnableOfflineModeEx call with all
							// selected infos.
							if (form.OfflineChanged && form.AvailableOffline.HasValue)
							{
								if (serverVersion.IsPointVersionLessThan(new RentaZoVersion(7, 0, 0)))
								{
									foreach (DisplayedRecordBaseTMTB record in SelectedRecords)
									{
										serverManager.EnableOfflineMode(record.GetInfo(), form.AvailableOffline.Value);
									}
								}
								else
								{
									GlobalInfo[] infos = new GlobalInfo[SelectedRecords.Count];
									int index = 0;
									foreach (DisplayedRecordBaseTMTB record in SelectedRecords)
									{
										infos[index] = record.GetInfo();
										index++;
									}
									serverManager.EnableOfflineModeEx(infos, form.AvailableOffline.Value);
								}
							}
						}
					}
				}
				catch
				{
					MessageBox.Show(ParentForm, RentaZoResourceManager.Instance.GetString("TranslationMemory.NotAvailableOnServer"), AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}
			}
		}

		private void CollectSetPermissionTelemetryData()
		{
			// The logger is resolved with GetService, which returns null when no logger is
			// registered; the null-conditional call then does nothing.
			telemetryLogger?.TrackEvent(new SetPermissionOnResourceEvent
			{
				ResourceTypeName = "TranslationMemory"
			});
		}

		/// <summary>
		/// The TM info is stored under the job ID before the job runs, because the finished handler
		/// needs it to select the shared TM. Add throws if that job ID is already in the map. The
		/// finished handler is subscribed only when ExecuteShareOnServer returns true.
		/// </summary>
		private void handleShareOnServer()
		{
			DisplayedRecordBaseTMTB record = CurrentRecord;
			TMGlobalInfo info = record.GetInfo() as TMGlobalInfo;
			ShareTMOnServerController controller = new ShareTMOnServerController(info, ServerURL);
			GlobalInfosInJobs.Add(controller.JobInfo.JobId, info);
			if (controller.ExecuteShareOnServer())
			{
				ClientJobManager.Instance.SubsribeToJobFinished(controller.JobInfo.JobId, new ClientJobManager.JobChangedDelegate(handlerForShareFinished));
			}
		}

		/// <summary>
		/// The handler unsubscribes at once, so it runs only once per job. A disposed control skips
		/// the rest. A finished job selects the shared TM as a published remote copy built from the
		/// stored info. Project infos are reloaded and the job entry is then removed.
		/// </summary>
		private void handlerForShareFinished(JobInfo jobInfo)
		{
			ClientJobManager.Instance.UnsubscribeFromFinished(jobInfo.JobId, new ClientJobManager.JobChangedDelegate(handlerForShareFinished));
			if (IsDisposed)
			{
				return;
			}
			if (jobInfo.IsExecutionFinished)
			{
				TMGlobalInfo sharedInfo = GlobalInfosInJobs[jobInfo.JobId].Clone();
				sharedInfo.TMType = TMType.Remote;
				forceLastselection = new TMDisplayedRecord(sharedInfo, PublishState.Published, PinState.NotPinned, true, null, null, displayMode, false);
				InitList(true);
				GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.TMsAndTBs, myPreferredGuid, sharedInfo.Url);
			}
			projectInfos = getProjectInfos();
			GlobalInfosInJobs.Remove(jobInfo.JobId);
		}

		/// <summary>
		/// Read-only TMs are refused. Otherwise the row is marked in progress and the TM info is
		/// stored by job ID. The indexer replaces any existing entry where Add would throw.
		/// </summary>
		private void handleRemoveFromServer()
		{
			DisplayedRecordBaseTMTB record = CurrentRecord;
			TMGlobalInfo info = record.GetInfo() as TMGlobalInfo;
			if (info.ReadOnly)
			{
				string text = string.Format(RentaZoResourceManager.Instance.GetString("TM.RemoveFromServer.TMReadonly"), info.Name);
				MessageBox.Show(ParentForm, text, AppDefines.AppName);
				return;
			}
			record.OpState = OperationState.InProgress;
			RemoveTMFromServerController controller = new RemoveTMFromServerController(info);
			GlobalInfosInJobs[controller.JobInfo.JobId] = info;
			if (controller.ExecuteRemoveResourceFromServer())
			{
				ClientJobManager.Instance.SubsribeToJobFinished(controller.JobInfo.JobId, new ClientJobManager.JobChangedDelegate(handlerForRemoveFinished));
			}
		}

		/// <summary>
		/// Mirrors the share handler. The stored info's URL is read for the change event before the
		/// job entry is removed.
		/// </summary>
		private void handlerForRemoveFinished(JobInfo jobInfo)
		{
			ClientJobManager.Instance.UnsubscribeFromFinished(jobInfo.JobId, new ClientJobManager.JobChangedDelegate(handlerForRemoveFinished));
			if (IsDisposed)
			{
				return;
			}
			if (jobInfo.IsExecutionFinished)
			{
				InitList(true);
				GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.TMsAndTBs, myPreferredGuid, GlobalInfosInJobs[jobInfo.JobId].Url);
			}
			projectInfos = getProjectInfos();
			GlobalInfosInJobs.Remove(jobInfo.JobId);
		}

		/// <summary>
		/// Only a TM row that is in the project, not already primary and still valid is passed to
		/// the base handler; anything else returns without a message.
		/// </summary>
		protected override void handlePrimary()
		{
			TMDisplayedRecord record = CurrentRecord as TMDisplayedRecord;
			if (record == null)
			{
				return;
			}
			if (record.PartOfProject == ProjectState.InProject && !record.IsPrimary && ValidateInfoFromResourceManagager(record, "HeavyResource.TM.UnableToSetAsPrimary"))
			{
				base.handlePrimary();
			}
		}

		/// <summary>
		/// Same guard as handlePrimary, but for the master flag.
		/// </summary>
		protected override void handleMaster()
		{
			TMDisplayedRecord record = CurrentRecord as TMDisplayedRecord;
			if (record == null)
			{
				return;
			}
			if (record.PartOfProject == ProjectState.InProject && !record.IsMaster && ValidateInfoFromResourceManagager(record, "HeavyResource.TM.UnableToSetAsMaster"))
			{
				base.handleMaster();
			}
		}

		/// <summary>
		/// Must be paired with AfterSelected. List refreshes and layout stay suspended while the
		/// tab is being switched in, and AfterSelected resumes the layout and commits the held
		/// refresh.
		/// </summary>
		public void BeforeSelected()
		{
			SuspendListRefresh();
			SuspendLayout();
			Dock = DockStyle.Fill;
		}

		public void AfterSelected()
		{
			ResumeLayout();
			CommitListRefresh();
		}

		public void OnUnselected()
		{
			this.OnDeactivated();
		}
		
		/// <summary>
		/// The foreach casts every entry to TMDisplayedRecord, which holds because AddNewRecord
		/// adds only that type. Reverse rows and TMs with a master server URL are returned as
		/// unable to become primary or master.
		/// </summary>
		protected override List<Guid> getResourcesCannotSetAsPrimaryMaster()
		{
			List<Guid> list = new List<Guid>();
			foreach (TMDisplayedRecord tmdisplayedRecord in dataList)
			{
				TMGlobalInfo info = tmdisplayedRecord.GetInfo();
				if (tmdisplayedRecord.ReverseItem || !string.IsNullOrEmpty(info.MasterServerUrl))
				{
					list.Add(info.Guid);
				}
			}
			return list;
		}
		
		/// <summary>
		/// The rank argument is not used. ProjectState becomes a simple in-project flag for the
		/// record.
		/// </summary>
		protected override DisplayedRecordBaseTMTB AddNewRecord(GlobalInfo myinfo, PublishState st, PinState pin, ProjectState projectState, List<Guid> primaryGuids, int rank = 0, List<Guid> masterGuids = null, bool? usedInAnyProject = null)
		{
			TMDisplayedRecord tmdisplayedRecord = new TMDisplayedRecord(myinfo as TMGlobalInfo, st, pin, projectState == ProjectState.InProject, primaryGuids, masterGuids, displayMode, usedInAnyProject);
			dataList.Add(tmdisplayedRecord);
			return tmdisplayedRecord;
		}

		/// <summary>
		/// When server auth code 4400 is not 1, offline availability is switched off before
		/// publishing. The project info is added to projectInfos before the publish call. A missing
		/// TM on the server and an exclusive open each show a message and return false. Other
		/// exceptions propagate.
		/// </summary>
		protected override bool PublishResource(GlobalInfo tmInfo)
		{
			string country = "";
			string language = "";
			if (AuthCodeHandler.GetServerAuthCode(4400, tmInfo.Url) != 1)
			{
				tmInfo.AvailableOffline = false;
			}
			ResourceProjectInfo item = TMProjectInfo.CreateNewBasedOnGlobalInfo(country, language, tmInfo as TMGlobalInfo, "");
			projectInfos.Add(item);
			bool result = false;
			try
			{
				using (new CursorChanger(Cursors.WaitCursor))
				{
					serverManager.Publish(tmInfo.Guid);
				}
				result = true;
			}
			catch (ResourceNotFoundException)
			{
				// The {defaultNGTMFolder} placeholder is replaced with the parent folder of the
				// TM's directory.
				string text = RentaZoResourceManager.Instance.GetString("HeavyResourceManager.Publish.NGTMMissing.Text").Replace("{defaultNGTMFolder}", Directory.GetParent(tmInfo.Directory).FullName);
				MessageBox.Show(text, RentaZoResourceManager.Instance.GetString("HeavyResourceManager.Publish.NGTMMissing.Title"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
			catch (ExclusionException)
			{
				MessageBox.Show(this.ParentForm, RentaZoResourceManager.Instance.GetString("HeavyResourceManager.Publish.AlreadyOpen"), AppDefines.AppName);
			}
			return result;
		}

		/// <summary>
		/// Adds the TM's source and target languages to the filter combos, unless an item with the
		/// same display name is already there. This is skipped when there is no language pair,
		/// while a project is active, and for an empty language code. The ShowAll entry is ignored
		/// in the comparison because it is not a Language.
		/// </summary>
		protected override void InitSpecificFilters(GlobalInfo ginfo)
		{
			TMGlobalInfo tmginfo = ginfo as TMGlobalInfo;
			if (tmginfo.LanguagePair == null)
			{
				return;
			}
			if (activeProjectInfos != null)
			{
				return;
			}
			if (tmginfo.LanguagePair.Source.LangCode != "")
			{
				bool flag = false;
				foreach (object obj in cbFilterSource.Items)
				{
					if (!(obj.ToString() == ShowAll) && (obj as Language).DisplayName == tmginfo.LanguagePair.Source.DisplayName)
					{
						flag = true;
						break;
					}
				}
				if (!flag)
				{
					cbFilterSource.Items.Add(tmginfo.LanguagePair.Source);
				}
			}
			if (tmginfo.LanguagePair.Target.LangCode != "")
			{
				bool flag2 = false;
				foreach (object obj2 in cbFilterTarget.Items)
				{
					if (!(obj2.ToString() == ShowAll) && (obj2 as Language).DisplayName == tmginfo.LanguagePair.Target.DisplayName)
					{
						flag2 = true;
						break;
					}
				}
				if (!flag2)
				{
					cbFilterTarget.Items.Add(tmginfo.LanguagePair.Target);
				}
			}
		}

		/// <summary>
		/// Every row starts unflagged, so a flag left from an earlier filter is cleared. Filter
		/// values are reduced with GetMainLangCodeOrFullCodeForChinese, and ShowAll becomes null. A
		/// forward match returns unflagged. A row is flagged when the filters match the TM only
		/// with source and target swapped. For example, with the source filter equal to the TM's
		/// target and no target filter, the row is flagged. If a target filter is set that is not
		/// the TM's source, the row stays unflagged.
		/// </summary>
		protected override void SetReverseFlag(DisplayedRecordBaseTMTB rec, HeavyResourceGUIFilter guiFilter)
		{
			rec.ReverseItem = false;
			if (!this.showReverseItems)
			{
				return;
			}
			TMGlobalInfo tmginfo = (TMGlobalInfo)rec.GetInfo();
			if (!tmginfo.AllowReverseLookup)
			{
				return;
			}
			string text = null;
			string text2 = null;
			if (guiFilter.SourceLanguage != ShowAll)
			{
				text = LangCodeHelper.GetMainLangCodeOrFullCodeForChinese(guiFilter.SourceLanguage);
			}
			if (guiFilter.TargetLanguage != ShowAll)
			{
				text2 = LangCodeHelper.GetMainLangCodeOrFullCodeForChinese(guiFilter.TargetLanguage);
			}
			if (text != null && text == tmginfo.LanguagePair.Source.MajorLang && text2 == null)
			{
				return;
			}
			if (text2 != null && text2 == tmginfo.LanguagePair.Target.MajorLang && text == null)
			{
				return;
			}
			if (text != null && text == tmginfo.LanguagePair.Source.MajorLang && text2 != null && text2 == tmginfo.LanguagePair.Target.MajorLang)
			{
				return;
			}
			if (text != null && text == tmginfo.LanguagePair.Target.MajorLang && text2 == null)
			{
				rec.ReverseItem = true;
			}
			if (text2 != null && text2 == tmginfo.LanguagePair.Source.MajorLang && text == null)
			{
				rec.ReverseItem = true;
			}
			if (text != null && text == tmginfo.LanguagePair.Target.MajorLang && text2 != null && text2 == tmginfo.LanguagePair.Source.MajorLang)
			{
				rec.ReverseItem = true;
				return;
			}
		}

		/// <summary>
		/// With an active project, filter and TM codes are reduced and compared with
		/// Language.Similar. An unset source filter falls back to the project's source language,
		/// and an unset target filter to any project target. With reverse items shown and reverse
		/// lookup allowed, the same test is repeated with the TM's languages swapped.
		/// </summary>
		protected override bool MatchesSpecificFilters(GlobalInfo gInfo, HeavyResourceGUIFilter guiFilter)
		{
			TMGlobalInfo tmginfo = gInfo as TMGlobalInfo;
			if (this.activeProjectInfos != null)
			{
				string text = null;
				string text2 = null;
				if (guiFilter.SourceLanguage != ShowAll)
				{
					text = LangCodeHelper.GetMainLangCodeOrFullCodeForChinese(guiFilter.SourceLanguage);
				}
				if (guiFilter.TargetLanguage != ShowAll)
				{
					text2 = LangCodeHelper.GetMainLangCodeOrFullCodeForChinese(guiFilter.TargetLanguage);
				}
				string tmSrcLang = LangCodeHelper.GetMainLangCodeOrFullCodeForChinese(tmginfo.LanguagePair.Source.LangCode);
				string tmTrgLang = LangCodeHelper.GetMainLangCodeOrFullCodeForChinese(tmginfo.LanguagePair.Target.LangCode);
				bool flag = (text == null || tmSrcLang == text) && (text2 == null || tmTrgLang == text2);
				if (this.activeProjectInfos != null)
				{
					flag = ((text == null) ? Language.Similar(this.activeProjectInfos.SourceLangCode, tmSrcLang) : Language.Similar(text, tmSrcLang)) && ((text2 == null) ? this.activeProjectInfos.TargetLangCodes.Any((string tl) => Language.Similar(tl, tmTrgLang)) : Language.Similar(text2, tmTrgLang));
				}
				if (flag)
				{
					return true;
				}
				if (this.showReverseItems && tmginfo.AllowReverseLookup)
				{
					flag = (tmTrgLang == text && tmSrcLang == text2);
					if (this.activeProjectInfos != null)
					{
						flag = ((text == null) ? Language.Similar(this.activeProjectInfos.SourceLangCode, tmTrgLang) : Language.Similar(text, tmTrgLang)) && ((text2 == null) ? this.activeProjectInfos.TargetLangCodes.Any((string tl) => Language.Similar(tl, tmSrcLang)) : Language.Similar(text2, tmSrcLang));
					}
				}
				return flag;
			}
			// Without a project, the full codes are compared. A TM code is reduced only when the
			// filter value is one the helper returns unchanged, so such a filter also matches TMs
			// with more specific codes.
			string text3 = null;
			string text4 = null;
			if (guiFilter.SourceLanguage != ShowAll)
			{
				text3 = guiFilter.SourceLanguage;
			}
			if (guiFilter.TargetLanguage != ShowAll)
			{
				text4 = guiFilter.TargetLanguage;
			}
			string text5 = tmginfo.LanguagePair.Source.LangCode;
			if (text3 != null && text3 == LangCodeHelper.GetMainLangCodeOrFullCodeForChinese(text3))
			{
				text5 = LangCodeHelper.GetMainLangCodeOrFullCodeForChinese(tmginfo.LanguagePair.Source.LangCode);
			}
			string text6 = tmginfo.LanguagePair.Target.LangCode;
			if (text4 != null && text4 == LangCodeHelper.GetMainLangCodeOrFullCodeForChinese(text4))
			{
				text6 = LangCodeHelper.GetMainLangCodeOrFullCodeForChinese(tmginfo.LanguagePair.Target.LangCode);
			}
			bool flag2 = (text3 == null || text5 == text3) && (text4 == null || text6 == text4);
			if (flag2)
			{
				return true;
			}
			if (this.showReverseItems && tmginfo.AllowReverseLookup)
			{
				// An unset filter is null here, so with only one filter set this swapped test
				// cannot match a non-null TM code.
				flag2 = (text6 == text3 && text5 == text4);
			}
			return flag2;
		}

		protected override GlobalInfo getInfo(GlobalInfoCollection globalinfos, Guid guid, ResourceType type)
		{
			return (globalinfos as TMGlobalInfoCollection)[guid, type];
		}

		/// <summary>
		/// Always returns true. TMs that cannot be added, or whose languages do not fit the
		/// project, are collected in resourcesToSkip without showing a message.
		/// </summary>
		protected override bool checkResourcesBeforeAddingToProject(IList<GlobalInfo> globalInfos, out List<GlobalInfo> resourcesToSkip)
		{
			resourcesToSkip = new List<GlobalInfo>();
			foreach (GlobalInfo globalInfo in globalInfos)
			{
				if (!this.canAddToProject(globalInfo) || !checkResourceBeforeAddingToProject(globalInfo, true))
				{
					resourcesToSkip.Add(globalInfo);
				}
			}
			return true;
		}

		/// <summary>
		/// The alreadyAddedForSomeLanguages flag is ignored, and a language mismatch is reported to
		/// the user.
		/// </summary>
		protected override bool CheckResourceBeforeAddingToProject(GlobalInfo selectedGlobalInfo, bool alreadyAddedForSomeLanguages = false)
		{
			return checkResourceBeforeAddingToProject(selectedGlobalInfo, false);
		}

		/// <summary>
		/// Needs an active project. A TM fits when its source is similar to the project's source
		/// and its target matches the current target, or any project target when none is current. A
		/// reverse-lookup TM also fits with the two swapped. For example, for a project from
		/// language X to language Y, a reverse-lookup TM from Y to X passes.
		/// </summary>
		private bool checkResourceBeforeAddingToProject(GlobalInfo selectedGlobalInfo, bool silent)
		{
			TMGlobalInfo tmInfo = selectedGlobalInfo as TMGlobalInfo;
			bool targetMatches = (activeProjectInfos.CurrentTargetLangCode == null)
				? activeProjectInfos.TargetLangCodes.Any((string langCode) => Language.Similar(langCode, tmInfo.LangCodePair.TargetLangCode))
				: Language.Similar(activeProjectInfos.CurrentTargetLangCode, tmInfo.LangCodePair.TargetLangCode);
			if (Language.Similar(activeProjectInfos.SourceLangCode, tmInfo.LangCodePair.SourceLangCode) && targetMatches)
			{
				return true;
			}
			bool reverseTargetMatches = (activeProjectInfos.CurrentTargetLangCode == null)
				? activeProjectInfos.TargetLangCodes.Any((string langCode) => Language.Similar(langCode, tmInfo.LangCodePair.SourceLangCode))
				: Language.Similar(activeProjectInfos.CurrentTargetLangCode, tmInfo.LangCodePair.SourceLangCode);
			if (tmInfo.AllowReverseLookup && reverseTargetMatches && Language.Similar(activeProjectInfos.SourceLangCode, tmInfo.LangCodePair.TargetLangCode))
			{
				return true;
			}
			if (!silent)
			{
				MessageBox.Show(ParentForm, RentaZoResourceManager.Instance.GetString("TM.DifferentProjectLanguage"), AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
			return false;
		}

		/// <summary>
		/// Writes a two-line summary into the details box, which is cast to ResourceDetailsBox. The
		/// first line holds the name, a bracketed list of location, engine, read-only, context and
		/// translation mode, and the entry count for intact local TMs only, then source → target.
		/// The second line lists project, client, domain and subject, using the NoMeta text for
		/// empty values. One fixed color is used for values and another for labels.
		/// </summary>
		protected override void FillInDescriptionBox(RichTextBox rtb, GlobalInfo infoBase)
		{
			TMGlobalInfo tmginfo = infoBase as TMGlobalInfo;
			if (tmginfo == null)
			{
				rtb.Text = "";
				return;
			}
			ResourceDetailsBox resourceDetailsBox = rtb as ResourceDetailsBox;
			Color color = Color.FromArgb(79, 98, 40);
			Color color2 = Color.FromArgb(89, 89, 120);
			resourceDetailsBox.Text = "";
			resourceDetailsBox.AppendText(tmginfo.Name + "  ", resourceDetailsBox.BoldFont, Color.Black);
			resourceDetailsBox.AppendText("[ ", resourceDetailsBox.NormalFont, Color.Black);
			if (tmginfo.TMType == TMType.Local)
			{
				resourceDetailsBox.AppendText(RentaZoResourceManager.Instance.GetResFxString("HeavyResourceDetails.TM.local", null), resourceDetailsBox.NormalFont, Color.Green);
			}
			else if (tmginfo.TMType == TMType.Remote)
			{
				resourceDetailsBox.AppendText(RentaZoResourceManager.Instance.GetResFxString("HeavyResourceDetails.TM.remote", null), resourceDetailsBox.NormalFont, Color.Blue);
			}
			else if (tmginfo.TMType == TMType.Offline)
			{
				resourceDetailsBox.AppendText(RentaZoResourceManager.Instance.GetResFxString("HeavyResourceDetails.TM.offline", null), resourceDetailsBox.NormalFont, Color.Orange);
			}
			else
			{
				// Any TMType other than Local, Remote, Offline or LangTerm throws
				// InvalidOperationException.
				if (tmginfo.TMType != TMType.LangTerm)
				{
					throw new InvalidOperationException("Forgotten resource type");
				}
				resourceDetailsBox.AppendText(RentaZoResourceManager.Instance.GetResFxString("HeavyResourceDetails.TM.langterm", null), resourceDetailsBox.NormalFont, Color.Violet);
			}
			resourceDetailsBox.AppendText(" | ", resourceDetailsBox.NormalFont, Color.Black);
			if (tmginfo.TMEngineType == TMEngineType.NGTM)
			{
				resourceDetailsBox.AppendText(RentaZoResourceManager.Instance.GetResFxString("HeavyResourceDetails.TM.NGTM", null), resourceDetailsBox.NormalFont, Color.Black);
				resourceDetailsBox.AppendText(" | ", resourceDetailsBox.NormalFont, Color.Black);
			}
			if (tmginfo.ReadOnly)
			{
				resourceDetailsBox.AppendText(RentaZoResourceManager.Instance.GetResFxString("HeavyResourceDetails.TM.readonly", null), resourceDetailsBox.NormalFont, Color.Blue);
				resourceDetailsBox.AppendText(" | ", resourceDetailsBox.NormalFont, Color.Black);
			}
			if (tmginfo.UseContext)
			{
				resourceDetailsBox.AppendText(RentaZoResourceManager.Instance.GetResFxString("HeavyResourceDetails.TM.ContexTM", null), resourceDetailsBox.NormalFont, Color.Black);
			}
			else
			{
				resourceDetailsBox.AppendText(RentaZoResourceManager.Instance.GetResFxString("HeavyResourceDetails.TM.nocontext", null), resourceDetailsBox.NormalFont, Color.Black);
			}
			resourceDetailsBox.AppendText(" + ", resourceDetailsBox.NormalFont, Color.Black);
			if (tmginfo.AllowMultipleTranslations)
			{
				resourceDetailsBox.AppendText(RentaZoResourceManager.Instance.GetResFxString("HeavyResourceDetails.TM.multipletranslations", null), resourceDetailsBox.NormalFont, Color.Black);
			}
			else
			{
				resourceDetailsBox.AppendText(RentaZoResourceManager.Instance.GetResFxString("HeavyResourceDetails.TM.singletranslation", null), resourceDetailsBox.NormalFont, Color.Black);
			}
			if (tmginfo.TMType == TMType.Local && tmginfo.IsIntact)
			{
				resourceDetailsBox.AppendText(" | ", resourceDetailsBox.NormalFont, Color.Black);
				resourceDetailsBox.AppendText(RentaZoResourceManager.Instance.GetResFxString("HeavyResourceDetails.TM.entrynumber", null) + " ", resourceDetailsBox.NormalFont, Color.Black);
				resourceDetailsBox.AppendText(tmginfo.EntryNumber.ToString(), resourceDetailsBox.BoldFont, color);
			}
			resourceDetailsBox.AppendText(" ]  ", resourceDetailsBox.NormalFont, Color.Black);
			resourceDetailsBox.AppendText(tmginfo.LanguagePair.Source.DisplayName, resourceDetailsBox.BoldFont, color);
			resourceDetailsBox.AppendText(" → ", resourceDetailsBox.NormalFont, Color.Black);
			resourceDetailsBox.AppendText(tmginfo.LanguagePair.Target.DisplayName, resourceDetailsBox.BoldFont, color);
			resourceDetailsBox.AppendText("\r\n");
			string resFxString = RentaZoResourceManager.Instance.GetResFxString("HeavyResourceDetails.TMTB.NoMeta", null);
			resourceDetailsBox.AppendText(RentaZoResourceManager.Instance.GetResFxString("HeavyResourceDetails.TMTB.Project", null) + " ", resourceDetailsBox.BoldFont, color2);
			if (string.IsNullOrEmpty(tmginfo.ProjectID))
			{
				resourceDetailsBox.AppendText(resFxString, resourceDetailsBox.NormalFont, Color.Black);
			}
			else
			{
				resourceDetailsBox.AppendText(tmginfo.ProjectID, resourceDetailsBox.BoldFont, color);
			}
			resourceDetailsBox.AppendText("   ", resourceDetailsBox.NormalFont, Color.Black);
			resourceDetailsBox.AppendText(RentaZoResourceManager.Instance.GetResFxString("HeavyResourceDetails.TMTB.Client", null) + " ", resourceDetailsBox.BoldFont, color2);
			if (string.IsNullOrEmpty(tmginfo.ClientID))
			{
				resourceDetailsBox.AppendText(resFxString, resourceDetailsBox.NormalFont, Color.Black);
			}
			else
			{
				resourceDetailsBox.AppendText(tmginfo.ClientID, resourceDetailsBox.BoldFont, color);
			}
			resourceDetailsBox.AppendText("   ", resourceDetailsBox.NormalFont, Color.Black);
			resourceDetailsBox.AppendText(RentaZoResourceManager.Instance.GetResFxString("HeavyResourceDetails.TMTB.Domain", null) + " ", resourceDetailsBox.BoldFont, color2);
			if (string.IsNullOrEmpty(tmginfo.DefaultDomain))
			{
				resourceDetailsBox.AppendText(resFxString, resourceDetailsBox.NormalFont, Color.Black);
			}
			else
			{
				resourceDetailsBox.AppendText(tmginfo.DefaultDomain, resourceDetailsBox.BoldFont, color);
			}
			resourceDetailsBox.AppendText("   ", resourceDetailsBox.NormalFont, Color.Black);
			resourceDetailsBox.AppendText(RentaZoResourceManager.Instance.GetResFxString("HeavyResourceDetails.TMTB.Subject", null) + " ", resourceDetailsBox.BoldFont, color2);
			if (string.IsNullOrEmpty(tmginfo.DefaultSubject))
			{
				resourceDetailsBox.AppendText(resFxString, resourceDetailsBox.NormalFont, Color.Black);
				return;
			}
			resourceDetailsBox.AppendText(tmginfo.DefaultSubject, resourceDetailsBox.BoldFont, color);
		}

		/// <summary>
		/// Version 5 passes. Remote and offline TMs with any other version are refused with a
		/// message. A local TM returns true as soon as AsyncTMMigrater.Convert returns after the
		/// user accepts, without checking the conversion result. Declining returns false.
		/// </summary>
		protected override bool CheckResourceVersion(GlobalInfo info)
		{
			if (info.Version != 5)
			{
				if (info.Type != ResourceType.Local)
				{
					string caption = RentaZoResourceManager.Instance.GetString("TranslationMemory.TMAddToProjectBadVersion.Caption");
					string text = RentaZoResourceManager.Instance.GetString("TranslationMemory.TMAddToProjectBadVersionRemoteOrOffline.Text");
					MessageBox.Show(this.ParentForm, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return false;
				}
				string caption2 = RentaZoResourceManager.Instance.GetString("TranslationMemory.TMAddToProjectBadVersion.Caption");
				string text2 = RentaZoResourceManager.Instance.GetString("TranslationMemory.TMAddToProjectBadVersion.Text");
				if (MessageBox.Show(this.ParentForm, text2, caption2, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == System.Windows.Forms.DialogResult.Yes)
				{
					AsyncTMMigrater.Convert(new TMInfo((TMGlobalInfo)info), this.FindForm());
					return true;
				}
				return false;
			}
			return true;
		}

		/// <summary>
		/// Throws unless the user has Write right on the TM or the GlobalAdmin or ProjMgr role.
		/// </summary>
		protected override void checkSetPirmaryOrMasterPermission(string serverUrl, Guid resourceGuid)
		{
			SecurityHelper.AssertHasGlobalRightOrInRole(serverUrl, resourceGuid, TranslationMemoryPCR.Permissions.Write, Role.GlobalAdmin, Role.ProjMgr);
		}

		private void InitializeComponent()
		{
			base.SuspendLayout();
			base.AutoScaleDimensions = new SizeF(6f, 13f);
			base.Name = "TMResourceControl";
			base.ResumeLayout(false);
		}

		/// <summary>
		/// Each execute wrapper below passes its handler to the base executeCommand and returns
		/// that method's result. The command table binds these wrappers, not the handlers
		/// themselves.
		/// </summary>
		private bool executeSelectAll()
		{
			return executeCommand(new Action(selectAll));
		}

		private bool executeNew()
		{
			return executeCommand(new Action(handleNew));
		}

		private bool executeUseNew()
		{
			return executeCommand(new Action(handleUseNew));
		}

		private bool executeClone()
		{
			return executeCommand(new Action(handleClone));
		}

		private bool executeDelete()
		{
			return executeCommand(new Action(handleDelete));
		}

		private bool executeResourceEdit()
		{
			return executeCommand(new Action(handleResourceEdit));
		}

		private bool executeProperties()
		{
			return executeCommand(new Action(handleProperties));
		}

		private bool executeProjectUse()
		{
			// Project use and removal run the base class handlers directly.
			return executeCommand(new Action(base.handleProjectUse));
		}

		private bool executeProjectRemove()
		{
			return executeCommand(new Action(base.handleProjectRemove));
		}

		/// <summary>
		/// this.handlePrimary and this.handleMaster bind the overrides above, so the TM-specific
		/// guards apply.
		/// </summary>
		private bool executePrimary()
		{
			return executeCommand(new Action(this.handlePrimary));
		}

		private bool executeMaster()
		{
			return executeCommand(new Action(this.handleMaster));
		}

		private bool executeImport()
		{
			return executeCommand(new Action(handleImport));
		}

		private bool executeExport()
		{
			return executeCommand(new Action(handleExport));
		}

		private bool executePermissions()
		{
			return executeCommand(new Action(handlePermissions));
		}

		private bool executeRemoveFromServer()
		{
			return executeCommand(new Action(handleRemoveFromServer));
		}

		private bool executeSettings()
		{
			return executeCommand(new Action(handleSettings));
		}

		private bool executeSynchOffline()
		{
			return executeCommand(new Action(base.handleSynchOffline));
		}

		private bool executeRegisterLocal()
		{
			return executeCommand(new Action(handleRegisterLocal));
		}

		private bool executeRepairResource()
		{
			return executeCommand(new Action(handleRepairResource));
		}

		private bool executeShareOnServer()
		{
			return executeCommand(new Action(handleShareOnServer));
		}

		private bool executeNGTMConvert()
		{
			return executeCommand(new Action(handleNGTMConvert));
		}

		private bool executeNGTMMigration()
		{
			return executeCommand(new Action(handleNGTMMigration));
		}

		/// <summary>
		/// Publish and unpublish use the base handlers, and the base calls back into
		/// PublishResource for the actual publish.
		/// </summary>
		private bool executePublish()
		{
			return executeCommand(new Action(base.handlePublish));
		}

		private bool executeUnpublish()
		{
			return executeCommand(new Action(base.handleUnpublish));
		}

		/// <summary>
		/// Resolved from the dependency container when the control is constructed; it may be null.
		/// </summary>
		private readonly IRentazoTelemetryLogger telemetryLogger = MSDependencyContainer.Instance.ServiceProvider.GetService<IRentazoTelemetryLogger>();

		private static readonly Lazy<IServerNGTMCompatibilityChecker> serverNGTMCompatibilityChecker;

		/// <summary>
		/// One file dialog wrapper is reused for every local registration and reset at the start of
		/// each use.
		/// </summary>
		private IFileDialog ofd = new OpenFileDialogWrapper();

		/// <summary>
		/// Reads the engine type and legacy TM info from a TM directory during local registration.
		/// </summary>
		private ITMOperationsHelper tmOperationsWrapper = new TMOperationsWrapper();

		private bool lastWasLocal;

		/// <summary>
		/// Set through the ShowTMDirectEdit property and invoked by handleResourceEdit.
		/// </summary>
		private ShowTMDirectEdit showTMDirectEdit;

		private ProjectResourceRegistry projectsTMSettingsResourceReg;

		/// <summary>
		/// Holds the TM info for each running share or remove job, keyed by job ID. It is filled
		/// when a job starts and emptied by the matching finished handler.
		/// </summary>
		private Dictionary<Guid, TMGlobalInfo> GlobalInfosInJobs = new Dictionary<Guid, TMGlobalInfo>();

		/// <summary>
		/// Starts as true, so reverse-lookup TMs are included until ShowReverseItems turns them
		/// off.
		/// </summary>
		private bool showReverseItems = true;
	}
}

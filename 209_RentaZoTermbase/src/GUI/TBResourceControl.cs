using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.IO;
using System.Text;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;

using RentaZo.Controls;
using RentaZo.Controls.Application;
using RentaZo.Controls.ResFx;
using RentaZo.Controls.Security;
using RentaZo.Controls.Job;
using RentaZo.Controls.Telemetry;
using RentaZo.Controls.WPF;
using RentaZo.ApplicationFramework;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.GUI.DirectEdit;
using RentaZo.Termbase.GUI.Export;
using RentaZo.Termbase.GUI.Management;
using RentaZo.Termbase.GUI.TBAddin;
using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Common.Framework;
using RentaZo.Common.Remoting;
using RentaZo.Utils.Gui;
using RentaZo.Security;
using RentaZo.Languages;
using RentaZo.Common.ResFx;
using RentaZo.Common.Job;
using RentaZo.Common.Telemetry.AppInsights;
using RentaZo.Networking.Common;
using RentaZo.Activator.Common;
using Bridarix.Utils.Serialization;
using Microsoft.Extensions.DependencyInjection;
using GlobalInfo = RentaZo.Common.ResFx.GlobalInfo;
using ExceptionHandler = RentaZo.Controls.Application.ExceptionHandler;
using SecurityHelper = RentaZo.Controls.Security.SecurityHelper;
using GlobalSettings = RentaZo.Controls.Application.GlobalSettings;

namespace RentaZo.Termbase.GUI
{
	using TBExporter = RentaZo.Termbase.GUI.Export.TBExporter; // 044's older RentaZo.Termbase.TBExporter is built too
	/// <summary>
	/// Termbase-specific heavy resource control; the base class owns the grid, the records and the
	/// refresh cycle, and this class supplies the TB rules for licensing, languages, ranking, QA
	/// usage and the description box, and implements the tab-page selection callbacks.
	/// </summary>
	[DesignerCategory("UserControl")]
	public class TBResourceControl : HeavyResourceControl, ISelectableCategoryTabPage
	{	
		public static StringCollection SupportedLanguages;
		/// <summary>
		/// Split on ';' by IsNativeTBFileName and compared to a bare file name as a whole string,
		/// so these are exact names, not wildcards.
		/// </summary>
		private const string NativeTBFileNamePatterns = "MemoQTB.mtb2;MemoQTB.mtb";

		/// <summary>
		/// True if global ranking is defined for terbases. This is a shortcut of "projectStatesForTBs" ('ProjectState' is in the DB for each TB)
		/// </summary>
		protected bool isGlobalRankingOnForTBs = false;
		/// <summary>
		/// Only defined in multilingual. key = guid, value = TB is in every target. If TB is in no target, TB is excluded from the dictionary
		/// </summary>
		protected Dictionary<Guid, ProjectState> projectStatesForTBs = null;

	    //We are caching the terminal description.
	    //When the user is navigatin in the filterlist with a key and choosing the next item, there can be perceivable delay from heavy dataaccess operation that is changing
	    //the resourcedetailsbox contents.
	    //(Usually the terminal is present on the remote server and it translates to HTTPS roundtrip, sometimes not quick enough.)
	    //So we cache the terminal info, and determine before updating the box if it worths the hassle.
	    private TBDetailsCacheInfo tbDetailsCache;

		/// <summary>
		/// Separate context menu that dataGridView1_SelectionChanged puts on the grid in place of
		/// the normal command menu while a TaasTerminal row is selected.
		/// </summary>
		private ContextMenuStripEx taasContextMenu;
		/// <summary>
		/// Kept disabled while the TaasTerminal TB is already the target for new terms; both
		/// setTaasCommandsEnabledState and the item's own click handler keep it that way.
		/// </summary>
		private ToolStripMenuItem setTaasTargetForNewTerms;
		private ToolStripMenuItem taasProperties;

	    /// <summary>
	    /// Resolved once per instance from the DI container; GetService returns null when no logger
	    /// is registered, which is why CollectSetPermissionTelemetryData calls it through ?.
	    /// </summary>
	    private readonly IRentazoTelemetryLogger telemetryLogger =
	        MSDependencyContainer.Instance.ServiceProvider.GetService<IRentazoTelemetryLogger>();

	    /// <summary>
	    /// Holds the info of each share or remove-from-server job from the moment it starts until
	    /// its finished handler runs, because the handler only receives a JobInfo and needs the
	    /// TB's Url and settings back.
	    /// </summary>
	    private Dictionary<Guid, TBGlobalInfo> GlobalInfosInJobs = new Dictionary<Guid, TBGlobalInfo>();

        /// <summary>
        /// Both manager arguments of the base are the same ClientTermbaseManager singleton. The
        /// TaaS menu is built first, and the two filter labels are set after the localizer so that
        /// its generic texts do not overwrite them.
        /// </summary>
        public TBResourceControl(bool showLinks = true) : base(ClientTermbaseManager.Instance, 
                                                               ClientTermbaseManager.Instance, 
                                                               showLinks)
		{
			createTaasContextMenu();

			ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
			lblFilterSource.Text = RentaZoResourceManager.Instance.GetString("HeavyResourceManager.Language1");
			lblFilterTarget.Text = RentaZoResourceManager.Instance.GetString("HeavyResourceManager.Language2");
            DisplayedRecordBase.AdaptGridViewColumns(dataGridView1, false, false, "TB");
			// Subscribes to the same TermbasesChanged category that every handler here fires after
			// a change, so other open views and this one stay in step.
			StartListening(GUIRefreshCategories.TermbasesChanged, Guid.Empty);
        }

        /// <summary>
        /// Builds the two-item menu used for TaasTerminal rows: Properties opens the project-level
        /// TaaS settings form and Primary makes the TB the target for new terms. The enabled state
        /// of the items is set later, on selection.
        /// </summary>
        private void createTaasContextMenu()
        {
			this.taasContextMenu = new ContextMenuStripEx();
			this.taasProperties = new ToolStripMenuItem(RentaZoResourceManager.Instance.GetTrickyString("Commands.Properties.TB"), null,
			                                         new EventHandler(taasPropertiesClick));
			this.taasContextMenu.Items.Add(this.taasProperties);

			this.setTaasTargetForNewTerms = new ToolStripMenuItem(RentaZoResourceManager.Instance.GetTrickyString("Commands.Primary.TB"), null,
			                                         new EventHandler(setTaasTargetForNewTerms_Click));
			this.taasContextMenu.Items.Add(this.setTaasTargetForNewTerms);
		}

		/// <summary>
		/// Registers a server TB in the local registry after three gates, in order: activation, a
		/// moderated-TB licence when the TB is moderated, and global Read permission. Each failed
		/// gate shows a message and returns false; any exception is reported and also yields false,
		/// so true means the registry call completed.
		/// </summary>
		protected override bool RegisterRemote(GlobalInfo info)
		{
			if (ActivationChecker.NeedsActivation(80))
				return false;
			try
			{
				TBGlobalInfo tbInfo = info as TBGlobalInfo;
				// The licence check runs only for moderated TBs, and any auth code other than 1
				// counts as not licensed.
				if ((tbInfo.IsModerated) && (AuthCodeHandler.GetServerAuthCode(RentaZoApplicationAction.ModeratedTermbases, info.Url) != 1))
				{
					string caption = RentaZoResourceManager.Instance.GetString("Termbase.TBRegisterOffline.Caption");
					string message = RentaZoResourceManager.Instance.GetString("Termbase.NoModeratedTBLicence.Text");
					MessageBox.Show(ParentForm, message, caption);
					return false;
				}
				if (!getSecurityManager(info.Url).HasGlobalPermission(info.Guid, TermbasePCR.Permissions.Read))
				{
					string message = string.Format(RentaZoResourceManager.Instance.GetString("TB.NoGlobalPermission"), info.Name);
					MessageBox.Show(ParentForm, message, AppDefines.AppName);
					return false;
				}
				TBFunctions.Registry.RegisterResource(tbInfo);
				return true;
			}
			catch (Exception ex)
			{
				ExceptionHandler.Instance.ProcessExceptionWithResId(ex, "Termbase.ErrorCreatingTB.Text", false);
			}
			return false;
		}

		/// <summary>
		/// Creates an offline copy of a server TB. The gates run in this order: offline licence,
		/// moderated licence, Read permission, Offline permission, then no existing mirror. The
		/// first failure stops the method with a message. Exceptions are reported and return false.
		/// </summary>
		protected override bool RegisterOffline(GlobalInfo info)
		{
			TBGlobalInfo tbInfo = info as TBGlobalInfo;
			try
			{
				if (AuthCodeHandler.GetServerAuthCode(RentaZoApplicationAction.OfflineTermbases, info.Url) != 1)
				{
					string caption = RentaZoResourceManager.Instance.GetString("Termbase.TBRegisterOffline.Caption");
					string message = RentaZoResourceManager.Instance.GetString("Termbase.NoOfflineTBLicence.Text");
					MessageBox.Show(ParentForm, message, caption, MessageBoxButtons.OK);
					return false;
				}

				if ((tbInfo.IsModerated) && (AuthCodeHandler.GetServerAuthCode(RentaZoApplicationAction.ModeratedTermbases, info.Url) != 1))
				{
					string caption = RentaZoResourceManager.Instance.GetString("Termbase.TBRegisterOffline.Caption");
					string message = RentaZoResourceManager.Instance.GetString("Termbase.NoModeratedTBLicence.Text");
					MessageBox.Show(ParentForm, message, caption);
					return false;
				}
				
				if (!getSecurityManager(info.Url).HasGlobalPermission(info.Guid, TermbasePCR.Permissions.Read))
				{
					string message = string.Format(RentaZoResourceManager.Instance.GetString("TB.NoGlobalPermission"), info.Name);
					MessageBox.Show(ParentForm, message, AppDefines.AppName);
					return false;
				}
                
				bool copyFromReadonly = false;

				// Without the Offline permission the user may still choose a read-only copy; any
				// answer other than Yes cancels, and Yes switches copyFromReadonly on for the
				// final call.
				if (!getSecurityManager(info.Url).HasGlobalPermission(info.Guid, TermbasePCR.Permissions.Offline))
				{
					string question = RentaZoResourceManager.Instance.GetString("Termbase.RegisterOfflineNoRightCreateReadonly");
					if (MessageBox.Show(ParentForm, string.Format(question, info.Name, info.Url), AppDefines.AppName, MessageBoxButtons.YesNo) != DialogResult.Yes)
						return false;
					copyFromReadonly = true;
				}

				// Only one offline mirror per server TB is allowed: any LocalMirror whose
				// OriginalGuid equals this TB's Guid stops the registration.
				foreach (TBGlobalInfo existingInfo in TBFunctions.Registry.GetAllInfos())
					if (existingInfo.Type == ResourceType.LocalMirror && existingInfo.OriginalGuid == tbInfo.Guid)
					{
						string caption = RentaZoResourceManager.Instance.GetString("Termbase.TBRegisterOffline.Caption");
						string message = RentaZoResourceManager.Instance.GetString("Termbase.TBRegisterOfflineAlreadyExists.Text");
						MessageBox.Show(ParentForm, message, caption, MessageBoxButtons.OK);
						return false;
					}

				// The actual copy is made by ClientTermbaseManager with this control's form as
				// owner; reaching the next line counts as success.
				TBGlobalInfo offlineCopyInfo = ClientTermbaseManager.RegisterOffline(FindForm(), tbInfo, copyFromReadonly);
				return true;
			}
			catch (Exception ex)
			{
				ExceptionHandler.Instance.ProcessExceptionWithResId(ex, "Termbase.ErrorCreatingTB.Text", false);
			}
			return false;
		}

		/// <summary>
		/// Without links the commands go into a CommandBindingTable, created on the first call and
		/// reused afterwards; with links they go into the link control. Every handler is wrapped in
		/// executeCommand, and the order of the addCommand and separator calls is the order in
		/// which items and separators appear.
		/// </summary>
		protected override void InitCommandTable()
		{
			if (!showLinks)
			{
				if (commandBindingTable == null)
					commandBindingTable = new CommandBindingTable();
				commandBindingHelper = new CommandBindingHelper(commandBindingTable, HeavyResourceTypes.TB);
			}
			else
				commandBindingHelper = new CommandBindingHelper(this.linkCommandControl1, HeavyResourceTypes.TB);

			this.addCommand(HeavyResourceCommands.SelectAll, LinkCommandControl.CommandColumn.Left, 
			                new Func<bool>(() => executeCommand(selectAll)), true);
			commandBindingHelper.AddContextMenuSeparator();
			base.addCommand(ResourceCommands.New, LinkCommandControl.CommandColumn.Left, 
			                new Func<bool>(() => executeCommand(handleNew)), false);
			base.addCommand(HeavyResourceCommands.UseNew, LinkCommandControl.CommandColumn.Left, 
			                new Func<bool>(() => executeCommand(handleUseNew)), false);
			this.addCommand(ResourceCommands.Delete, LinkCommandControl.CommandColumn.Left, 
			                new Func<bool>(() => executeCommand(handleDelete)), false);
			this.addCommand(ResourceCommands.Edit, LinkCommandControl.CommandColumn.Left, 
			                new Func<bool>(() => executeCommand(handleResourceEdit)), false);
			base.addCommand(ResourceCommands.Properties, LinkCommandControl.CommandColumn.Left, 
			                new Func<bool>(() => executeCommand(handleProperties)), false);
			commandBindingHelper.AddContextMenuSeparator();
			base.addCommand(ResourceCommands.ProjectUse, LinkCommandControl.CommandColumn.Centre, 
			                new Func<bool>(() => executeCommand(this.handleProjectUse)), false);
			base.addCommand(ResourceCommands.ProjectRemove, LinkCommandControl.CommandColumn.Centre, 
			                new Func<bool>(() => executeCommand(this.handleProjectRemove)), false);
			this.addCommand(HeavyResourceCommands.SetPrimary, LinkCommandControl.CommandColumn.Centre,
			                new Func<bool>(() => executeCommand(this.handlePrimary)), false);
			this.addCommand(HeavyResourceCommands.MoveUpRanking, LinkCommandControl.CommandColumn.Centre, 
			                new Func<bool>(() => executeCommand(this.handleMoveUpRanking)), false);
			this.addCommand(HeavyResourceCommands.MoveDownRanking, LinkCommandControl.CommandColumn.Centre, 
			                new Func<bool>(() => executeCommand(this.handleMoveDownRanking)), false);
			addCommand(ResourceCommands.Import, LinkCommandControl.CommandColumn.Centre, 
			           new Func<bool>(() => executeCommand(handleImport)), false);
			addCommand(ResourceCommands.Export, LinkCommandControl.CommandColumn.Centre, 
			           new Func<bool>(() => executeCommand(handleExport)), false);
			addCommand(ResourceCommands.Permissions, LinkCommandControl.CommandColumn.Centre, 
			           new Func<bool>(() => executeCommand(handlePermissions)), false);
			commandBindingHelper.AddContextMenuSeparator();
			addCommand(ResourceCommands.RemoveFromServer, LinkCommandControl.CommandColumn.Right, 
			           new Func<bool>(() => executeCommand(handleRemoveFromServer)), false);
			addCommand(HeavyResourceCommands.SynchOffline, LinkCommandControl.CommandColumn.Right, 
			           new Func<bool>(() => executeCommand(handleSynchOffline)), false);
			addCommand(HeavyResourceCommands.RegisterLocal, LinkCommandControl.CommandColumn.Right, 
			           new Func<bool>(() => executeCommand(handleRegisterLocal)), false);
			addCommand(HeavyResourceCommands.RepairResource, LinkCommandControl.CommandColumn.Right, 
			           new Func<bool>(() => executeCommand(handleRepairResource)), false);
			addCommand(ResourceCommands.ShareOnServer, LinkCommandControl.CommandColumn.Right, 
			           new Func<bool>(() => executeCommand(handleShareOnServer)), false);
            commandBindingHelper.AddContextMenuSeparator();
			addCommand(ResourceCommands.Publish, LinkCommandControl.CommandColumn.Right, 
			           new Func<bool>(() => executeCommand(handlePublish)), true);
			addCommand(ResourceCommands.Unpublish, LinkCommandControl.CommandColumn.Right, 
			           new Func<bool>(() => executeCommand(handleUnpublish)), true);
		}
				
		private void selectAll()
		{
			dataGridView1.SelectAll();
		}
		
		/// <summary>
		/// New and UseNew share CreateNewTB; whether the new TB also joins a project is decided in
		/// handleCommit by whether activeProjectInfos is set, not by which command was used.
		/// </summary>
		private void handleNew()
		{
			CreateNewTB();
		}

		private void handleUseNew()
		{
			CreateNewTB();
		}
	
		/// <summary>
		/// Collects defaults from the active project, falling back to the Windows user name as
		/// author when there is none, then opens TBCreateForm in local or server mode according to
		/// IsLocalClientInURL. The actual creation happens in handleCommit, which the dialog calls
		/// back.
		/// </summary>
		private void CreateNewTB()
		{
			string defDomain = "";
			string defSubject = "";
			string defAuthor = SystemInformation.UserName;
			string defClientID = "";
			string defProjectID = "";

			// The source language goes first and the targets follow, and the list is handed to the
			// dialog as the preselected languages.
			var langs = new List<string>();
			if (activeProjectInfos != null)
			{
				langs.Add(activeProjectInfos.SourceLangCode);
				foreach (var lang in activeProjectInfos.TargetLangCodes)
					langs.Add(lang);

				defDomain = activeProjectInfos.DefDomain;
				defSubject = activeProjectInfos.DefSubject;
				defAuthor = activeProjectInfos.DefAuthor;
				defClientID = activeProjectInfos.DefClientID;
				defProjectID = activeProjectInfos.DefProjectID;
			}

			if (IsLocalClientInURL)
			{
				if (ActivationChecker.NeedsActivation(RentaZoApplicationAction.CreateLocalTBorTM)) //Needs a Local activation
					return;

				// The local info has an empty Url, while the server branch below puts
				// base.ServerURL in the same position.
				TBGlobalInfo newInfo = new TBGlobalInfo(ResourceType.LocalMaster, RentaZoResourceManager.Instance.GetString("Termbase.TBCreateForm.DefaultName"), "", "", defDomain, defSubject, "", defAuthor, defClientID, defProjectID, false, false, true, false);
				using (TBCreateForm dlg = new TBCreateForm())
				{
					dlg.LocalMode = true;
					dlg.ServerUrl = "local client";
					dlg.HandleCommit = handleCommit;
					dlg.ShowDialog(false, true, newInfo, LanguageData.Languages, langs.ToArray());
				}
			}
			else
			{
				TBGlobalInfo newInfo = new TBGlobalInfo(ResourceType.RemoteMaster, RentaZoResourceManager.Instance.GetString("Termbase.TBCreateForm.DefaultName"), "", base.ServerURL, defDomain, defSubject, "", defAuthor, defClientID, defProjectID, false, false, true, false);
				using (TBCreateForm dlg = new TBCreateForm())
				{
					dlg.LocalMode = false;
					if (activeProjectInfos != null && !activeProjectInfos.IsLocal)
						//Creating new TB from server projec --> not local TB must be created!!!
						dlg.UserCanChangeSelection = false;
					
					dlg.ServerUrl = base.ServerURL;
					dlg.HandleCommit = handleCommit;
					bool permForModeratedTB = false;
					//Check the licenses for the current server
					try
					{
						// The moderated licence is queried before the dialog opens; an exception
						// here is taken as an unreachable server and returns before the dialog, so
						// the list refresh at the end of the method is skipped too.
						permForModeratedTB = AuthCodeHandler.GetServerAuthCode(RentaZoApplicationAction.ModeratedTermbases, base.ServerURL) == 1;
					}
					catch(Exception) //cannot connect to server
					{
						string caption = RentaZoResourceManager.Instance.GetString("Project.CantConnectToServer.Caption");
						string message = RentaZoResourceManager.Instance.GetString("Project.CantConnectToServer.Text");
						MessageBox.Show(ParentForm, message, caption,
						                MessageBoxButtons.OK, MessageBoxIcon.Error);
						return; //no new tb is created
					}

					// projectInfos is reloaded only on OK; a cancelled dialog still reaches the
					// refresh below.
					if (dlg.ShowDialog(false, permForModeratedTB, newInfo, LanguageData.Languages, langs.ToArray()) == DialogResult.OK)
					{
						//if the server is the same as the current projects server update it
						projectInfos = getProjectInfos();
					}
				}
			}
			// Runs after either branch whatever the dialog result; only the activation check and
			// the connection failure return before it.
			InitList(true);
			GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.TermbasesChanged, myPreferredGuid, ServerURL);
		}

		/// <summary>
		/// Commit callback for TBCreateForm; returning true accepts the dialog. Local mode creates
		/// the TB on disk and adds it to the active project only when the language check passes.
		/// Server mode creates and publishes it on dlg.ServerUrl. Both branches set
		/// forceLastselection so the new TB is selected after the list reloads, and any exception
		/// is reported and returns false.
		/// </summary>
		private bool handleCommit(TBCreateForm dlg)
		{
			if (dlg.LocalMode)
			{
				try
				{
					TBGlobalInfo info = TBFunctions.CreateLocal(dlg.Info);
					forceLastselection = new TBDisplayedRecord(info, PublishState.NotPublished, default(PinState), ProjectState.In, false, 0, displayMode, false, CheckState.Unchecked, null);
					// CheckResourceBeforeAddingToProject can show language-mismatch dialogs and
					// add missing languages before the add.
					if (activeProjectInfos != null)
						if (CheckResourceBeforeAddingToProject(info))
							ProjectTBManager.Instance.AddToProject(info, activeProjectInfos.CurrentTargetLangCode);
					return true;
				}
				catch (Exception ex)
				{
					ExceptionHandler.Instance.ProcessExceptionWithResId(ex);
				}
				return false;
			}
			try
			{
				// infoToSave is a reference cast of dlg.Info, not a copy, so the Guid returned by
				// the server and the TBType changes below are all seen through dlg.Info.
				TBGlobalInfo infoToSave = (TBGlobalInfo)dlg.Info;
				infoToSave.TBType = TBType.Master;
				IServerTermbaseManager manager = RemotingObjectFactory.GetServerTermbaseManager(dlg.ServerUrl, RemotingGuiBehavior.WithAllStandardGuiHandlers);
				// The server creates the TB and returns its new Guid, which replaces whatever Guid
				// the dialog info held.
				infoToSave.Guid = manager.CreateAndPublish(infoToSave);							
				// Once on the server, the local view treats the TB as RemoteMaster; the Master
				// value above exists only for the CreateAndPublish call.
				dlg.Info.TBType = TBType.RemoteMaster;

				forceLastselection = new TBDisplayedRecord(dlg.Info, PublishState.Published, default(PinState), ProjectState.In, false, 0, displayMode, false, CheckState.Unchecked, null);

				if (activeProjectInfos != null)
					AddToProject(dlg.Info, false);
				return true;
			}
			catch (Exception ex)
			{
				ExceptionHandler.Instance.ProcessExceptionWithResId(ex);
			}
			return false;
		}
		
        /// <summary>
        /// Matches a bare file name against each pattern as a whole string, ignoring case: a name
        /// that differs from a pattern only in letter case matches, while a full path never does,
        /// so callers pass Path.GetFileName.
        /// </summary>
        private static bool IsNativeTBFileName(string fileName)
        {
            foreach (string pattern in NativeTBFileNamePatterns.Split(';'))
            {
                if (String.Equals(fileName, pattern, StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            return false;
        }

		/// <summary>
		/// Registers an existing TB folder on the local client. The user picks a file and its
		/// folder becomes the TB directory. For a native file name the engine reads the TB info and
		/// checks its version. Outdated or legacy TBs can be converted, their images are migrated,
		/// the TB is registered, and the list and other views are refreshed. Any exception ends in
		/// the import error message.
		/// </summary>
		private void handleRegisterLocal()
		{
			if (ActivationChecker.NeedsActivation(RentaZoApplicationAction.LoadResources)) //local tb can be only loaded on local client
				return;
            
            try
            {
                OpenFileDialog dlg = new OpenFileDialog();

                dlg.InitialDirectory = GlobalSettings.AppPreferences.Instance.TBPath;
                
				dlg.Multiselect = false;
                dlg.CheckFileExists = true;
				dlg.CheckPathExists = true;
				dlg.RestoreDirectory = true;
				dlg.ShowHelp = false;
				dlg.DereferenceLinks = true;
				
				var ofdFilter = RentaZoResourceManager.Instance.GetString("Termbase.TBGlobalSettingsControl.ImportFromFile.ofdFilter");
				// The resource string holds three placeholders that receive, in order, the
				// combined entry, the native-file entry and the info.xml entry of the filter.
				ofdFilter = string.Format(ofdFilter, "|MemoQTB.mtb2;MemoQTB.mtb;info.xml|", "(MemoQTB.mtb2;MemoQTB.mtb)|MemoQTB.mtb2;MemoQTB.mtb|", "(info.xml)|info.xml");

				dlg.Filter = ofdFilter;
                // OpenFileDialog.FilterIndex is 1-based, so this selects the first, combined
                // entry.
                dlg.FilterIndex = 1;

                if(dlg.ShowDialog() == DialogResult.OK)
                {
                    if (dlg.FileNames.Length == 0)
                        return;

                    string dir = Path.GetDirectoryName(dlg.FileName);

                    // Only a native file name causes the TB info and version to be read from the
                    // folder; the info.xml entry skips that block.
                    bool isNative = IsNativeTBFileName(Path.GetFileName(dlg.FileName));

                    TBInfo tbInfo = null;
                    bool isLegacy = false;
                    if (isNative)
                    {
                        try
                        {
                            tbInfo = TBOperationsHelper.GetInfoFromEngineBasedOnDir(dir, true);
                            TBOperationsHelper.AssertCompatibleVersion(dir);
                        }
                        catch (TBVersionException e1)
                        {
                            // Version errors that are not marked legacy are rethrown to the outer
                            // catch; legacy ones only set the flag that leads to the conversion
                            // offer below.
                            if (!e1.Legacy)
                                throw;
                            isLegacy = true;
                        }
                    }
                    TBGlobalInfo ginfo = TBGlobalInfo.CreateFromTBInfo(tbInfo, null, ResourceType.LocalMaster, Guid.Empty);
                    bool isCurrentVersion = tbInfo.Version == TBGlobalInfo.CurrentVersion;
                    // A version different from TBGlobalInfo.CurrentVersion or a legacy flag
                    // triggers the prompt. Yes starts the conversion and then carries on with the
                    // registration below; No ends the method without registering.
                    if (!isCurrentVersion || isLegacy)
                    {
                        string caption = RentaZoResourceManager.Instance.GetString("Termbase.TBRegisterLocalBadVersion.Caption");
                        string message = RentaZoResourceManager.Instance.GetString("Termbase.TBRegisterLocalBadVersion.Text");

                        if (MessageBox.Show(ParentForm, message, caption,
                            MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                        {
                            // open it in rentaZo 2 for conversion
                            AsyncTBMigrater.Convert(ginfo, this.FindForm());
                        }
                        else
                            return;
                    }
                    // Image migration runs to completion, with no progress form, before the TB is
                    // registered.
                    ClientJobExecuter.ExecuteWithoutProgressForm(new MigrateTBImagesJob(ginfo), FindForm());
                    TBFunctions.RegisterLocal(ginfo);
                    // After purely local changes the list is reloaded with false; the handlers for
                    // server-side changes pass true.
                    InitList(false);
                    GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.TermbasesChanged, myPreferredGuid, ginfo.Url);
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.Instance.ProcessExceptionWithResId(ex, "Termbase.ErrorImportingTB.Text", false);
            }
		}

		/// <summary>
		/// Starts a share-on-server job for the current record. The info is stored under the job id
		/// before the job runs so that the finished handler can find it. The handler is subscribed
		/// only when ExecuteShareOnServer reports that a refresh is needed.
		/// </summary>
		private void handleShareOnServer()
		{
			DisplayedRecordBaseTMTB dr = CurrentRecord;
			TBGlobalInfo gInfo = dr.GetInfo() as TBGlobalInfo;
			
			ShareTBOnServerController controller = new ShareTBOnServerController(gInfo, this.ServerURL);
			// Dictionary.Add throws if the job id is already present, unlike the indexer
			// assignment used in handleRemoveFromServer.
			GlobalInfosInJobs.Add(controller.JobInfo.JobId, gInfo);

			bool refreshList = controller.ExecuteShareOnServer();
			if (refreshList)
			{
				ClientJobManager.Instance.SubsribeToJobFinished(controller.JobInfo.JobId, this.handlerForShareFinished);
			}

		}

		/// <summary>
		/// Unsubscribes first so that it runs once per job, and does nothing more if the control is
		/// already disposed. On success it selects the now remote TB and reloads the list; in every
		/// case that passes the disposed check it drops the stored info and reloads projectInfos.
		/// </summary>
		private void handlerForShareFinished(JobInfo jobInfo)
		{
			ClientJobManager.Instance.UnsubscribeFromFinished(jobInfo.JobId, this.handlerForShareFinished);
			if (this.IsDisposed)
				return;

			if (jobInfo.IsExecutionFinished)
			{
				// The stored info is cloned so that changing TBType to RemoteMaster leaves the
				// object shown in the original row untouched.
				TBGlobalInfo info = GlobalInfosInJobs[jobInfo.JobId].Clone();
				info.TBType = TBType.RemoteMaster;
				forceLastselection = new TBDisplayedRecord(info, PublishState.Published, default(PinState), ProjectState.In, false, 0, displayMode, false, CheckState.Unchecked, null);
                InitList(true);
				GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.TermbasesChanged, myPreferredGuid, info.Url);
			}
			GlobalInfosInJobs.Remove(jobInfo.JobId);
			projectInfos = getProjectInfos();
		}

		/// <summary>
		/// Read-only TBs are refused with a message. Otherwise the row is marked WaitingToDelete
		/// and the job starts, with the finished handler subscribed only when the controller asks
		/// for a refresh.
		/// </summary>
		private void handleRemoveFromServer()
		{
			DisplayedRecordBaseTMTB dr = CurrentRecord;
			TBGlobalInfo gInfo = dr.GetInfo() as TBGlobalInfo;

			if (gInfo.ReadOnly)
			{
				string message = string.Format(RentaZoResourceManager.Instance.GetString("TB.RemoveFromServer.TBReadonly"), gInfo.Name);
				MessageBox.Show(ParentForm, message, AppDefines.AppName);
				return;
			}

			dr.OpState = OperationState.WaitingToDelete;
			RemoveTBFromServerController controller = new RemoveTBFromServerController(gInfo);
			// The indexer assignment replaces any info already stored under this job id instead of
			// throwing.
			GlobalInfosInJobs[controller.JobInfo.JobId] = gInfo;
			bool refreshList = controller.ExecuteRemoveResourceFromServer();
			if (refreshList)
			{
				ClientJobManager.Instance.SubsribeToJobFinished(controller.JobInfo.JobId, handlerForRemoveFinished);
			}
		}

		/// <summary>
		/// Same shape as handlerForShareFinished. The Url must be read from GlobalInfosInJobs
		/// before the Remove call below, because the entry is gone afterwards.
		/// </summary>
		private void handlerForRemoveFinished(JobInfo jobInfo)
		{
			ClientJobManager.Instance.UnsubscribeFromFinished(jobInfo.JobId, handlerForRemoveFinished);
			if (this.IsDisposed)
				return;

			if (jobInfo.IsExecutionFinished)
			{
				InitList(true);
				GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.TermbasesChanged, myPreferredGuid, GlobalInfosInJobs[jobInfo.JobId].Url);
			}
			GlobalInfosInJobs.Remove(jobInfo.JobId);
			projectInfos = getProjectInfos();
		}

		private void handleMoveUpRanking()
		{
			moveUpOrDownRanking(true);
		}

		private void handleMoveDownRanking()
		{
			moveUpOrDownRanking(false);
		}

		/// <summary>
		/// direction is true for up and false for down, as the two callers pass it. Records on the
		/// server go through the server project collection when one exists; all others go through
		/// the local ProjectTBManager. Both paths change the rank only for CurrentTargetLangCode.
		/// </summary>
		private void moveUpOrDownRanking(bool direction)
		{
			TBDisplayedRecord dr = CurrentRecord as TBDisplayedRecord;
			if (dr == null)
				return;

			// With several targets, a single target in view and a ranking that is currently
			// identical for all targets, moving one TB for this target alone makes the ranks
			// differ between targets, which is what defineTBGlobalRanking tests; the user confirms
			// that first.
			if (!activeProjectInfos.AllLanguagesMode && activeProjectInfos.TargetLangCodes.Count > 1 && this.isGlobalRankingOnForTBs)
			{
				var confirmMessage = RentaZoResourceManager.Instance.GetString("HeavyResource.TB.ChangeToLanguageDependantRankingConfirm.Text");
				var confirmCaption = RentaZoResourceManager.Instance.GetString("HeavyResource.TB.ChangeToLanguageDependantRankingConfirm.Caption");
				if (MessageBox.Show(confirmMessage, confirmCaption, MessageBoxButtons.OKCancel) != DialogResult.OK)
					return;
			}

			if (dr.Location == LocationState.OnRemoteServer && serverProjectResourceCollection != null)             
				serverProjectResourceCollection.MoveUpOrDownRanking(dr.GetInfo().Guid, direction, activeProjectInfos.CurrentTargetLangCode, true, getResourcesCannotSetAsPrimaryMaster());
			else
				ProjectTBManager.Instance.MoveRankingUpDown(dr.GetInfo().Guid, direction, activeProjectInfos.CurrentTargetLangCode);
			// The project settings are announced before the list reloads, so the reload sees the
			// new ranks.
			activeProjectInfos.FireProjectSettingsChanged(this);
			InitList(true); //Refresh the list of records.
		}

		/// <summary>
		/// For a TaasTerminal TB this makes it the target for new terms instead. Other TBs reach
		/// the base handler only when they are fully in the project (ProjectState.In, not
		/// PartiallyIn), are not already primary and pass ValidateInfoFromResourceManagager.
		/// </summary>
		protected override void handlePrimary()
		{
			TBDisplayedRecord dr = CurrentRecord as TBDisplayedRecord;
			if (dr == null)
				return;

			if (dr.GetInfo().TBType == TBType.TaasTerminal)
			{
				this.setTaasTargetForNewTerms_Click(this, new EventArgs());
				return;
			}

			if(dr.PartOfProject == ProjectState.In && !dr.IsPrimary && ValidateInfoFromResourceManagager(dr, "HeavyResource.TB.UnableToSetAsPrimary"))
				base.handlePrimary();
		}

		/// <summary>
		/// Returns true only when the user answers Yes.
		/// </summary>
		protected override bool askConfirmationToRemoveResourcesFromProject(IList<DisplayedRecordBaseTMTB> resources)
		{
			if (MessageBox.Show(ParentForm, RentaZoResourceManager.Instance.GetString("HeavyResourceManager.TermBase.SureToRemove"), AppDefines.AppName,
				MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
				return false;
			return true;
		}

		/// <summary>
		/// Deletes the current TB, or passes a multi-row selection to handleDeleteMultiple. Each
		/// location has its own confirmation, with No as the default button. Local and offline TBs
		/// are unregistered and deleted from disk, while server TBs are deleted through
		/// serverManager. A record in any other location leads to no action.
		/// </summary>
		private void handleDelete()
		{
			if (ActivationChecker.NeedsActivation(RentaZoApplicationAction.DeleteResources))
				return;

			if (SelectedRecords.Count > 1)
			{
                handleDeleteMultiple();
				return;
			}

			DisplayedRecordBaseTMTB dr = CurrentRecord;
			if (dr == null)
				return;
			TBGlobalInfo gInfo = dr.GetInfo() as TBGlobalInfo;

			// One caption is shared by the three confirmation dialogs below.
			string caption =  ResourceUI.GetMessageRT(ResourceUI.Msgs.ConfirmDlgCaption, "AllResources");
			if (dr.Location == LocationState.OnDesktop)
			{
				string message = ResourceUI.GetMessageRT(ResourceUI.Msgs.TB_ConfirmationDlgTextLocalOnly, "TB");
				message = string.Format(message, dr.Name, gInfo.Directory);
				if (DialogResult.Yes != MessageBox.Show(ParentForm, message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2 ))
					return;
				// Called before the deletion so that the selection can move on to the next row
				// once this one disappears.
				MakeNextItemActiveAfterOperation();
				try
				{
					TBFunctions.UnregisterAndDeleteLocal(gInfo.Guid, true);
				}
				catch (Exception ex)
				{
					ProcessException(ex);
				}
				// Runs even when the deletion failed, because ProcessException has already
				// reported the error and the list should show the real state.
				InitList(false);
				GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.TermbasesChanged, myPreferredGuid, dr.GetInfo().Url);
				return;
			}

			if (dr.Location == LocationState.RegisteredOffline)
			{
				string message = ResourceUI.GetMessageRT(ResourceUI.Msgs.TB_ConfirmationDlgTextOfflineOnly, "TB");
				message = string.Format(message, gInfo.Name, gInfo.Directory);
				
				if (DialogResult.Yes != MessageBox.Show(ParentForm, message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2))
					return;
				MakeNextItemActiveAfterOperation();
				try
				{
					TBFunctions.UnregisterAndDeleteLocal(gInfo.Guid, true);
				}
				catch (Exception ex)
				{
					ProcessException(ex);
				}
				InitList(false);
				GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.TermbasesChanged, myPreferredGuid, dr.GetInfo().Url);
				return;
			}

			if (dr.Location == LocationState.OnRemoteServer)
			{
                string message;
                // The choice of message follows a fixed order: a TB used only in an archive server
                // project (checked only on servers that meet the minimum version), then a TB used
                // in any server project, then an unused TB.
                if (ClientSessionManager.Instance.IsServerVersionMinimum(new RentaZoVersion(2, 4, 17), gInfo.Url) && ServerManager.IsUsedInArchiveServerProject(gInfo.Guid))
                {
                    // it is on a server we know and the TB is used only in an archive server project, so informing the user about this is safe
                    message = ResourceUI.GetMessageRT(ResourceUI.Msgs.TB_ConfirmationDlgTextRemoteOnlyInArchiveProject, "TB");
                }
                else if (serverManager.IsUsedInServerProject(gInfo.Guid))
                {
                    message = ResourceUI.GetMessageRT(ResourceUI.Msgs.TB_ConfirmationDlgTextRemoteOnlyInUse, "TB");
                }
                else
                {
                    message = ResourceUI.GetMessageRT(ResourceUI.Msgs.TB_ConfirmationDlgTextRemoteOnlyNotInUse, "TB");
                }
                message = string.Format(message, gInfo.Name, gInfo.Url);

                if (DialogResult.Yes != MessageBox.Show(ParentForm, message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2))
					return;
				
				MakeNextItemActiveAfterOperation();
				try
				{
					serverManager.DeleteResource(gInfo.Guid);
				}
				catch (Exception ex)
				{
					ProcessException(ex);
				}
				InitList(true);
				GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.TermbasesChanged, myPreferredGuid, dr.GetInfo().Url);
				return;
			}

		}

		/// <summary>
		/// Deletes several selected TBs in one batch. getSelectedRecords splits the selection into
		/// two dictionaries keyed by Guid. The batch helper may cancel, or may require an export
		/// first, in which case BatchExportTB does the work and reports failures. Otherwise the
		/// server and local deletions run directly. The TBs that could not be deleted are collected
		/// from either path and shown in one dialog.
		/// </summary>
		private void handleDeleteMultiple()
		{
		    Dictionary<Guid, HeavyResourceRecordInfo> remoteResources, localResources;
            getSelectedRecords(out remoteResources, out localResources);

		    // A deferred LINQ query: getResourceInfo runs again each time it is enumerated, here
		    // in the Union below and in the ToList call further down.
		    IEnumerable<TBGlobalInfo> resourcesToDelete = remoteResources.Select(r => getResourceInfo<TBGlobalInfo>(r.Value));

            HeavyResourceBatchOperationsHelper helper = new HeavyResourceBatchOperationsHelper(myResourceType, this.ServerURL, localResources, remoteResources.Values.ToList());
		    if (!helper.PrepareToDeleteMultipleRemoteResources(this.ParentForm))
		        return;

            Dictionary<Guid, HeavyResourceRecordInfo> newRemoteResourcesToDelete = helper.GetRemoteRecordsForDeletion();
            List<HeavyResourceRecordInfo> cantBeDeletedResources = new List<HeavyResourceRecordInfo>();
			if (helper.NeedExport)
			{
                IEnumerable<TBGlobalInfo> resourcesToExport = newRemoteResourcesToDelete.Select(r => getResourceInfo<TBGlobalInfo>(r.Value)).Union(resourcesToDelete);
				// Returning false means the export did not go ahead, and the method stops without
				// reloading the list.
				bool exportSignal = TBExporter.BatchExportTB(this.ParentForm, resourcesToExport, null, out BatchExportJobBaseResult jobResult, true);
				if (!exportSignal)
                    return;

                // Without a job result or a failure list nothing is collected. Otherwise each Guid
                // that failed deletion or was not exported is looked up in localResources first
                // and in remoteResources second.
                if (jobResult?.FailedToDeleteResources != null )
					foreach (var guid in jobResult.FailedToDeleteResources.Union(jobResult.NotExportedResources))
					{
						if (localResources.TryGetValue(guid, out HeavyResourceRecordInfo resource) || remoteResources.TryGetValue(guid, out resource))
							cantBeDeletedResources.Add(resource);
					}
			}
			else
			{
                if (newRemoteResourcesToDelete.Count > 0)
				{
                    // Entries in the returned ResourceList are treated as deletions that failed
                    // and are looked up by key.
                    var resourceListForRemoteDeleting = serverManager.DeleteMultipleResources(newRemoteResourcesToDelete).ResourceList;
				    if (resourceListForRemoteDeleting != null && resourceListForRemoteDeleting.Count > 0)
				    {
				        foreach (var resource in resourceListForRemoteDeleting)
				        {
				            cantBeDeletedResources.Add(localResources[resource.Key]);
				        }
				    }

                }

                if (remoteResources.Any())
                {
                    var resouceListForLocalDeleting = TBFunctions.UnregisterAndDeleteLocalMultiple(resourcesToDelete.ToList(), true).ResourceList;

                    if (resouceListForLocalDeleting != null && resouceListForLocalDeleting.Count > 0)
                    {
                        foreach (var resource in resouceListForLocalDeleting)
                        {
                            cantBeDeletedResources.Add(remoteResources[resource.Key]);
                        }
                    }
                }
			}

			if (cantBeDeletedResources.Count > 0)
			{
				var viewModel = new CoudNotBeDeletedErrorViewModel(cantBeDeletedResources);
				var dialog = new CoudNotBeDeletedErrorView(viewModel);
				dialog.ShowDialog();
			}

			// The list is reloaded with true only when localResources is not empty.
			InitList(localResources.Any());
            GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.TermbasesChanged, myPreferredGuid, this.ServerURL);
        }

		/// <summary>
		/// Exclusion exceptions of either kind, thrown while another user holds the TB, get a short
		/// warning shown from the UI thread. Every other exception goes to the general handler with
		/// the delete error text.
		/// </summary>
		private static void ProcessException(Exception e)
		{
			if (e is TBExclusionException || e is Bridarix.Utils.Threading.ExclusionException)
			{
				string message = RentaZoResourceManager.Instance.GetString("TermBase.TBDeleteFailed.Text");
				string caption = AppDefines.AppName;
				MessageBoxEx.ShowFromUIThread(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			else
				ExceptionHandler.Instance.ProcessExceptionWithResId(e, "Termbase.ErrorDeletingTB.Text");
		}

		/// <summary>
		/// Opens the current TB for editing. Offline TBs first have their offline right checked,
		/// and the info is refreshed. TBs with IsQTerm set open in the browser at a URL that
		/// carries an auth token; every other TB goes to the showTBDirectEdit delegate with no
		/// ad-hoc editor form.
		/// </summary>
		private void handleResourceEdit()
		{
			if (ActivationChecker.NeedsActivation(RentaZoApplicationAction.EditResources))
				return;

			TBDisplayedRecord dr = CurrentRecord as TBDisplayedRecord;
			if (dr != null)
			{
				Form adhoceditor = null;
                
				TBGlobalInfo gInfo = dr.GetInfo();
				if (gInfo.TBType == TBType.Offline)
					TBOperationsHelper.AssertOfflineRight(gInfo.Directory, 2);

				bool urlChanged, changed; //changed may be true while urlChanged is false!
				bool readOnlyChanged, moderatedChanged;

				gInfo = TBFunctions.RefreshInfo(gInfo, out urlChanged, out changed, out readOnlyChanged, out moderatedChanged);
				if (gInfo.IsQTerm)
				{
					//get URL dynamically because it could be changed
					string qTermSrvUrl = gInfo.Url;
					string qTermWebAddr = RemotingObjectFactory.GetServerMainConfigManager(qTermSrvUrl).GetServerInfo().QTermWebAddress;
					if (AuthTokenHelper.MiroNexAddressIsValid(qTermWebAddr))
					{
						// The TB Guid is passed as the tbid query value. The URL is built only
						// when the server reports a valid web address; otherwise the user gets a
						// warning instead.
						string relativeUrl = "/qterm/browseTerms?tbid=" + gInfo.Guid;
						String url = AuthTokenHelper.GetMQWebUrlWithAuthToken(qTermSrvUrl, qTermWebAddr, relativeUrl);
						System.Diagnostics.Process.Start(url);
					}
					else
					{
						var title = RentaZoResourceManager.Instance.GetString("EditQtermEntry.WebAddressIsUnknown.Caption");
						var msg = RentaZoResourceManager.Instance.GetString("EditQtermEntry.WebAddressIsUnknown.Message");
						MessageBox.Show(msg, title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					}
				}
				else
					showTBDirectEdit(new DirectEditOpenParam(gInfo, adhoceditor));
			}
		}

		private void taasPropertiesClick(object sender, EventArgs e)
		{
			using (TaasProjectLevelSettingsForm frm = new TaasProjectLevelSettingsForm())
			{
				frm.ShowDialog(this);
			}
		}

		/// <summary>
		/// Makes the TaasTerminal TB the target for new terms in the current target language and
		/// disables the menu item. handlePrimary also calls it directly, with this as sender.
		/// </summary>
		private void setTaasTargetForNewTerms_Click(object sender, EventArgs e)
		{
			TaasProjectLevelManager.Instance.SetTargetForNewTerms(activeProjectInfos.CurrentTargetLangCode, true);
			this.setTaasTargetForNewTerms.Enabled = false;
			this.InitList(false);
		}

		ShowTBDirectEdit showTBDirectEdit;
		/// <summary>
		/// Write-only; the host supplies the direct-edit opener here.
		/// </summary>
		public ShowTBDirectEdit ShowTBDirectEdit { set { showTBDirectEdit = value; } }

		/// <summary>
		/// Collects every listed TB whose MasterServerUrl is set; the list is passed to ranking and
		/// rank recalculation calls as the TBs that cannot be made primary. The foreach casts each
		/// dataList item to TBDisplayedRecord and throws InvalidCastException for any other type.
		/// </summary>
		protected override List<Guid> getResourcesCannotSetAsPrimaryMaster()
		{
			List<Guid> guids = new List<Guid>();
			foreach (TBDisplayedRecord dr in this.dataList)
			{
				TBGlobalInfo gInfo = dr.GetInfo();
				if (!String.IsNullOrEmpty(gInfo.MasterServerUrl))
					guids.Add(gInfo.Guid);
			}
			return guids;
		}

		private void handleRepairResource()
		{
			DisplayedRecordBaseTMTB dr = CurrentRecord;
			// Repair is delegated to the client manager with this control as the UI owner, and the
			// list is then reloaded with true.
			ClientTermbaseManager.Instance.RepairTB(dr.GetInfo() as TBGlobalInfo, this, this.ServerURL);
			InitList(true);
		}

		/// <summary>
		/// For a TaasTerminal TB this opens the TaaS settings form. Other TBs must pass
		/// ValidateInfoFromResourceManagager; if they fail, only the list and the description box
		/// are refreshed. If they pass, the properties dialog runs, the description cache is
		/// updated, and the list reload asks for server data only for RemoteMaster TBs.
		/// </summary>
		private void handleProperties()
		{
			DisplayedRecordBaseTMTB dr = CurrentRecord;
			TBDisplayedRecord tbrecord = dr as TBDisplayedRecord;
			if (tbrecord != null && tbrecord.GetInfo().TBType == TBType.TaasTerminal)
			{
				this.taasPropertiesClick(this, new EventArgs());
				return;
			}

			if (!ValidateInfoFromResourceManagager(dr, "HeavyResource.TB.UnableToGetProperties"))
			{
				InitList(false);
				GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.RefreshCurrentItemDescription, myPreferredGuid, dr.GetInfo().Url);
				return;
			}
			
			ChangeProperties(dr, null);
			UpdateDescriptionInLocalCache(dr.GetInfo());
			InitList(dr.GetInfo().Type == ResourceType.RemoteMaster); 
			GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.TermbasesChanged, myPreferredGuid, dr.GetInfo().Url);
		}

		/// <summary>
		/// Has two modes. With languagesToAdd null it shows the properties dialog and commits
		/// through its HandleUpdate callback. With a list it adds those language codes to the info
		/// and commits at once with no dialog; addMissingLanguagesToTB and
		/// CheckResourceBeforeAddingToProject use this mode.
		/// </summary>
		private void ChangeProperties(DisplayedRecordBaseTMTB rec, List<Language> languagesToAdd)
		{
			TBGlobalInfo oldTbInfo = rec.GetInfo() as TBGlobalInfo;
			if (oldTbInfo == null)
			{
				string message = RentaZoResourceManager.Instance.GetString("Termbase.SelectTB.Text");
				string caption = RentaZoResourceManager.Instance.GetString("Termbase.SelectTB.Caption");
				MessageBoxEx.ShowFromUIThread(message, caption);
				return;
			}

			// The clone is taken before any change and is passed to the commit handlers as the
			// original state; the remote handler compares it byte for byte with the edited info.
			TBGlobalInfo tbInfo = oldTbInfo.Clone();
			if (rec.Location == LocationState.OnDesktop || rec.Location == LocationState.RegisteredOffline)
			{
				using (TBCreateForm dlg = new TBCreateForm())
				{
				dlg.LocalMode = true;
				dlg.ServerUrl = oldTbInfo.Url;
				// The languages are added to the record's own info object, not to the clone, so
				// the clone keeps the language list from before the change.
				if (languagesToAdd != null)
				{
					foreach (var lang in languagesToAdd)
						oldTbInfo.Languages.Add(lang.LangCode);
					handlePropertyEditCommit_ForLocalTB(dlg, oldTbInfo, tbInfo);
				}
				else
				{
					dlg.HandleUpdate = handlePropertyEditCommit_ForLocalTB;
					dlg.ShowDialog(true, true, oldTbInfo, LanguageData.Languages, null);
				}
				}
			}
			else if (rec.Location == LocationState.OnRemoteServer)
			{
				// Servers below the metadata version end the method with no message. The
				// character-check version decides further down whether editing is allowed or the
				// dialog is read-only.
				var metaDataSupported = ClientSessionManager.Instance.IsServerVersionMinimum(new RentaZoVersion(3, 0, 25), rec.PathURL);
				if (!metaDataSupported)
					return;
				var characterCheckSupported = ClientSessionManager.Instance.IsServerVersionMinimum(new RentaZoVersion(3, 2, 0), rec.PathURL);

				//Retrive the TBinfo from the server (so reuse the GlobalInfo's ServerUrl before updation not to use the old server!:)
				String urlBefore = oldTbInfo.Url;
				try
				{
					// Reloads the info from the server and writes it into both the project's TB
					// info and the record's own info, then repaints the selected row. If the call
					// throws, the error is reported and oldTbInfo keeps the cached value.
					oldTbInfo = TBFunctions.GetInfo(oldTbInfo.Url, oldTbInfo.Guid); //in case the user has rights to update current tb properties
					ProjectTBManager.Instance.UpdateProjectTBInfo(oldTbInfo);
					oldTbInfo.CopyTo(rec.GetInfo() as TBGlobalInfo, true);
					if (this.dataGridView1.SelectedRows.Count > 0)
						dataGridView1.InvalidateRow(dataGridView1.SelectedRows[0].Index);
				}
				catch (Exception ex)
				{
					ExceptionHandler.Instance.ProcessExceptionWithResId(ex, "Termbase.ErrorUpdatingTB.Text");
				}

				// Covers TBFunctions.GetInfo returning null, taken to mean the TB is gone from the
				// server.
				if (oldTbInfo == null)
				{
					MessageBoxEx.ShowFromUIThread(RentaZoResourceManager.Instance.GetString("TermBase.NotAvailableOnServer"),
					                              AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}

				using (TBCreateForm dlg = new TBCreateForm())
				{
					dlg.LocalMode = false;
					dlg.ServerUrl = urlBefore; //see above!				
					
					// Editing is offered only for published TBs on servers that support the
					// character check; all others get the read-only dialog.
					if (characterCheckSupported && rec.PubState == PublishState.Published)
					{
						if (languagesToAdd != null)
						{
							foreach (var lang in languagesToAdd)
								oldTbInfo.Languages.Add(lang.LangCode);
							handlePropertyEditCommit_ForRemoteTB(dlg, oldTbInfo, tbInfo);
						}
						else
						{
							dlg.HandleUpdate = handlePropertyEditCommit_ForRemoteTB;
							dlg.ShowDialog(true,
							               AuthCodeHandler.GetServerAuthCode(RentaZoApplicationAction.ModeratedTermbases, rec.PathURL) == 1,
							               oldTbInfo, LanguageData.Languages, null);
                        }
                        // Runs after the edit dialog whatever its result, and after a direct
                        // language commit, so the record and the description cache take the info
                        // fetched from the server.
                        rec.SetInfo(oldTbInfo);
                        UpdateDescriptionInLocalCache(oldTbInfo);
                    }
					else
						dlg.ShowDialogReadonly(oldTbInfo, LanguageData.Languages, null);
				}
			}
		}

		/// <summary>
		/// Commits local property changes. nameChanged is true only when the dialog has an Info
		/// whose Name differs from OriginalName; on a direct commit without a dialog, dlg.Info is
		/// checked for null first, and with a null Info nameChanged stays false. UpdateLocal runs
		/// in every case.
		/// </summary>
		private bool handlePropertyEditCommit_ForLocalTB(TBCreateForm dlg, TBGlobalInfo tbinfo, TBGlobalInfo originalTbInfo)
		{
			try
			{
				bool nameChanged = false;
				if (dlg.Info != null)
					nameChanged = !string.Equals(dlg.Info.Name, dlg.OriginalName);
				//do an update each time. nothing is lost!
				TBFunctions.UpdateLocal(tbinfo, nameChanged);
				return true;
			}
			catch(Exception ex)
			{
				// && binds tighter than ||, so the third case is a TBIdentifiedException whose
				// inner exception is a TBExclusionException; all three mean the TB is locked by
				// another user.
				if ( ex is Bridarix.Utils.Threading.ExclusionException ||
					ex is TBExclusionException || 
					ex is RentaZo.Common.Application.TBIdentifiedException && ex.InnerException is TBExclusionException) // another user is using the resource
				{
					string message = RentaZoResourceManager.Instance.GetString("TBProperties.ExclusionError");
					string caption = RentaZoResourceManager.Instance.GetString("TBProperties.Caption");
					MessageBoxEx.ShowFromUIThread(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				} else
				// General Exception handling
					ExceptionHandler.Instance.ProcessExceptionWithResId(ex, "Termbase.ErrorUpdatingTB.Text");
				return false;
			}
		}

		/// <summary>
		/// Commits server-side property changes only when the serialized info differs from the
		/// original. The Type is set to LocalMaster just for the UpdateProperties call and restored
		/// to RemoteMaster before a clone goes into the local registry. A lock held by another user
		/// shows a warning; any other error goes to the general handler.
		/// </summary>
		private bool handlePropertyEditCommit_ForRemoteTB(TBCreateForm dlg, TBGlobalInfo newtbinfo, TBGlobalInfo originalTbInfo)
		{
			try //dlg.Info = settings on dlg
			{
				IServerTermbaseManager manager = RemotingObjectFactory.GetServerTermbaseManager(newtbinfo.Url, RemotingGuiBehavior.WithAllStandardGuiHandlers);

				//server will always check that anyway.
				byte[] originalTBData = ByteBuffer.CompactSaveAndGetBytes(originalTbInfo);
				if (hasChanges(newtbinfo, originalTBData))
				{
					newtbinfo.Type = ResourceType.LocalMaster;
					manager.UpdateProperties(newtbinfo);
					newtbinfo.Type = ResourceType.RemoteMaster;
					TBFunctions.Registry.Update(newtbinfo.Clone());
				}
				return true;
			}
			catch(Bridarix.Utils.Threading.ExclusionException) // another user is using the resource
			{
				string message = RentaZoResourceManager.Instance.GetString("TBProperties.ExclusionError");
				string caption = RentaZoResourceManager.Instance.GetString("TBProperties.Caption");
				MessageBoxEx.ShowFromUIThread(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}
            catch(Exception ex) // Another error
			{
				ExceptionHandler.Instance.ProcessExceptionWithResId(ex);
				return false;
			}
		}

		/// <summary>
		/// Serializes the new info and compares it with the original bytes: different lengths
		/// return true at once, otherwise the first differing byte returns true, and identical
		/// arrays return false. For example 10 bytes against 12 is a change, while 12 equal bytes
		/// is not. This relies on equal content always serializing to the same bytes.
		/// </summary>
		private static bool hasChanges(TBGlobalInfo newInfo, byte[] originalTBData)
		{
			byte[] newtbdata = ByteBuffer.CompactSaveAndGetBytes(newInfo);
			if (newtbdata.Length != originalTBData.Length)
				return true;
			for (int i = 0; i < newtbdata.Length; ++i)
				if (newtbdata[i] != originalTBData[i])
					return true;
			return false;
		}

		/// <summary>
		/// Imports into the current TB after the shared import/export checks. For a LocalMaster TB
		/// the info is refreshed afterwards (the out flags are not used), and other views are
		/// notified, but this list is not reloaded here.
		/// </summary>
		private void handleImport()
		{
			if (ActivationChecker.NeedsActivation(RentaZoApplicationAction.AddEditTerms))
				return;

			TBGlobalInfo info = CurrentRecord.GetInfo() as TBGlobalInfo;
			if (CheckTBinfoBeforeImportExport(info))
			{
				TBImporter.Import(this.ParentForm, info);

				if (info.Type == ResourceType.LocalMaster)
				{
					bool urlChanged, changed, readOnlyChanged, moderatedChanged;
					RefreshInfo(info, out urlChanged, out changed, out readOnlyChanged, out moderatedChanged);
				}

				GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.TermbasesChanged, myPreferredGuid, base.ServerURL);
			}
		}

		/// <summary>
		/// Shared gate for import and export, which returns true when every check passes. A null
		/// info shows the select message, and a version below 3 is refused. Server TBs need a new
		/// enough server and the ExportImport right, and offline TBs need their offline right. The
		/// location is read from CurrentRecord, so info must belong to the current record.
		/// </summary>
		private bool CheckTBinfoBeforeImportExport(TBGlobalInfo info)
		{
			if (info == null)
			{
				string caption = RentaZoResourceManager.Instance.GetString("TranslationMemory.TMGlobalSettingsControl.lblTMXImport_LinkClicked.Message");
				MessageBox.Show(this.ParentForm, caption, AppDefines.AppName);
				return false;
			}

			if (info.Version < 3)
			{
				string caption = RentaZoResourceManager.Instance.GetString("Termbase.Incompatibility.Caption");
				string message = RentaZoResourceManager.Instance.GetString("Termbase.Incompatibility.SelectionBadVersion.Text");
				MessageBox.Show(this.ParentForm, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return false;
			}

			if (CurrentRecord.Location == LocationState.OnRemoteServer)
			{
				if (!ClientSessionManager.Instance.IsServerVersionMinimum(new RentaZoVersion(3, 0, 0), info.Url))
				{
					string caption = RentaZoResourceManager.Instance.GetString("Termbase.Incompatibility.Caption");
					string message = RentaZoResourceManager.Instance.GetString("Termbase.Incompatibility.SelectionBadServerVersion.Text");
					MessageBox.Show(this.ParentForm, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
					return false;
				}

				SecurityHelper.AssertGlobalRight(info.Url, info.Guid, TermbasePCR.Permissions.ExportImport);
			}
			
			if (CurrentRecord.Location == LocationState.RegisteredOffline)
			{
				TBOperationsHelper.AssertOfflineRight(info.Directory, 1000);
			}
			return true;
		}

		/// <summary>
		/// Exports the current TB, or passes a multi-row selection to the batch export. Activation
		/// and a missing current record stop it first.
		/// </summary>
		private void handleExport()
		{
			if (ActivationChecker.NeedsActivation(RentaZoApplicationAction.AddEditTerms)
				|| CurrentRecord == null)
				return;
            
			if (SelectedRecords.Count > 1)
			{
				handleExportMultiple();
				return;
			}

			TBGlobalInfo info = CurrentRecord.GetInfo() as TBGlobalInfo;
			if ( CheckTBinfoBeforeImportExport(info))			
			{	
				TBExporter.ExportTB(this.ParentForm, info, null, true);
			}
		}

		/// <summary>
		/// Batch export of the selection. Any TB below version 3 stops it silently, as does a
		/// server below the minimum version when localResources is not empty. The helper can cancel
		/// or add further exportable server records, which are merged with remoteResources before
		/// BatchExportTB runs. BatchExportTB gets false in the position where handleDeleteMultiple
		/// passes true.
		/// </summary>
		private void handleExportMultiple()
		{
            Dictionary<Guid, HeavyResourceRecordInfo> remoteResources, localResources;
            getSelectedRecords(out remoteResources, out localResources);

            if (localResources.Select(i => getResourceInfo<TBGlobalInfo>(i.Value)).Union(remoteResources.Select(i => getResourceInfo<TBGlobalInfo>(i.Value))).Any(i => i.Version < 3))
                return;

            if (localResources.Count > 0 && !ClientSessionManager.Instance.IsServerVersionMinimum(new RentaZoVersion(3, 0, 0), this.ServerURL))
				return;

		    HeavyResourceBatchOperationsHelper helper = new HeavyResourceBatchOperationsHelper(HeavyResourceTypes.TB, this.ServerURL, localResources, remoteResources.Values.ToList());
		    if (!helper.PrepareToExportMultipleRemoteResources(this.ParentForm))
		        return;

            Dictionary<Guid, HeavyResourceRecordInfo> newRemoteResourcesToDelete = helper.GetExportableRemoteRecords();

		    // Union on KeyValuePair entries drops pairs whose key and value both compare equal.
		    IEnumerable<TBGlobalInfo> resourcesToExport = newRemoteResourcesToDelete.Union(remoteResources).Select(r => getResourceInfo<TBGlobalInfo>(r.Value));
            
		    TBExporter.BatchExportTB(this.ParentForm, resourcesToExport, null, out var jobResult, false);

        }

		/// <summary>
		/// Opens the permission form for every selected TB on the first record's server. The
		/// AvailableOffline value passed in is a tri-state: it keeps the common value when all
		/// selected TBs agree and becomes null when they differ. For example [true, true] gives
		/// true and [true, false, true] gives null. ids.Add throws if the same Guid is selected
		/// twice.
		/// </summary>
		private void handlePermissions()
		{
			Dictionary<Guid, string> ids = new Dictionary<Guid, string>(SelectedRecords.Count);
			bool first = false;
			bool? offline = null;
			string firstUrl = null;
			foreach (var rec in SelectedRecords)
			{
				var info = rec.GetInfo();
				ids.Add(info.Guid, info.Name);
				if (first)
				{
					if (info.AvailableOffline != offline)
						offline = null;
				}
				else
				{
					offline = info.AvailableOffline;
					firstUrl = info.Url;
					first = true;
				}
			}

			if (ids.Count > 0)
			{
				// The version of the first record's server decides below whether offline mode is
				// switched per record or in one batch call.
				var version = ClientSessionManager.Instance.GetServerVersion(firstUrl);
				try
				{
					using (var dlg = new PermissionForm(firstUrl, ids, PCREnum.Termbase, true))
					{
						dlg.AvailableOffline = offline;
						if (dlg.ShowDialog() == DialogResult.OK)
						{
							CollectSetPermissionTelemetryData();

							// Offline mode changes only when the dialog reports a change and a
							// definite value; a null value, which stands for a mixed selection,
							// changes nothing.
							if (dlg.OfflineChanged)
							{
								if (dlg.AvailableOffline != null)
								{
									if (version.IsPointVersionLessThan(new RentaZoVersion(7, 0, 0)))
									{
										foreach (var rec in SelectedRecords)
											serverManager.EnableOfflineMode(rec.GetInfo(), dlg.AvailableOffline.Value);
									}
									else
									{
										var arr = new GlobalInfo[SelectedRecords.Count];
										int i = 0;
										foreach (var rec in SelectedRecords)
											arr[i++] = rec.GetInfo();
										serverManager.EnableOfflineModeEx(arr, dlg.AvailableOffline.Value);
									}
								}
							}
						}
					}
				}
				catch
				{
					MessageBox.Show(this.ParentForm, RentaZoResourceManager.Instance.GetString("TermBase.NotAvailableOnServer"),
									AppDefines.AppName,
					MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
			}
		}

        private void CollectSetPermissionTelemetryData()
        {
            telemetryLogger?.TrackEvent(new SetPermissionOnResourceEvent()
            {
                ResourceTypeName = "TermBase"
            });
        }

        /// <summary>
        /// A published TB with IsQTerm set is never unpublished from here; the user gets an
        /// information message instead. All other TBs use the base handler.
        /// </summary>
        protected override void handlePublishUnpublish(RentaZo.Controls.ResFx.DisplayedRecordBaseTMTB rec)
		{
			TBGlobalInfo gInfo = rec.GetInfo() as TBGlobalInfo;
			if (gInfo.IsQTerm && rec.PubState == PublishState.Published)
			{
				var message = RentaZoResourceManager.Instance.GetResFxString("Message.UnpublishQTermTB");
				MessageBox.Show(this.ParentForm, message, RentaZo.Common.AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
			else
				base.handlePublishUnpublish(rec);
		}

		/// <summary>
		/// Adds several TBs in two passes. The first pass picks a filter for each TB with IsQTerm
		/// set; cancelling one filter dialog aborts the whole add before anything has changed. The
		/// second pass matches languages and either queues local project entries or adds entries to
		/// the server project collection. Local entries, except the TaaS TB, are committed in one
		/// call at the end, and server projects get their ranks recalculated and a settings-changed
		/// event.
		/// </summary>
		protected override void AddToProjectCore(IList<GlobalInfo> globalInfos)
		{
			ClientTermbaseManager myManager = myResourceGlobalManager as ClientTermbaseManager;
			List<AddTBToProjectParams> addLocalTbsParams = new List<AddTBToProjectParams>();

			Dictionary<Guid, Guid> localTbsFilterGuids = new Dictionary<Guid, Guid>();
			Dictionary<Guid, TBFilterInfo> remoteTbsFilterInfos = new Dictionary<Guid, TBFilterInfo>();
			HeavyResourceInfo[] qTermResources = null;
			
			foreach (TBGlobalInfo globalInfo in globalInfos)
			{
				//QTerm
				if (globalInfo.IsQTerm)
				{
					IServerTermbaseManager tbmgr = RemotingObjectFactory.GetServerTermbaseManager(globalInfo.Url, RemotingGuiBehavior.WithAllStandardGuiHandlers);

					// A local project linked to a server project reuses the filter already chosen
					// in that server project when the TB is on the same server; the server's TB
					// list is fetched at most once per call and kept in qTermResources.
					if (activeProjectInfos.IsLocal && ServerProjectGuid.HasValue) //adding to local projet
					{
						if (globalInfo.Url.Equals(GlobalServiceManager.Instance.BaseServices.Application?.CurrentProject?.ServerURLForServerProject, StringComparison.InvariantCultureIgnoreCase))
						{
							if (qTermResources == null)
							{
								var serverPM = RemotingObjectFactory.GetServerProjectManager(globalInfo.Url, RemotingGuiBehavior.WithAllStandardGuiHandlers);
								qTermResources = serverPM.ListServerProjectTBs(ServerProjectGuid.Value);
							}
							// FirstOrDefault on Guid gives Guid.Empty when the TB is not in the
							// server project, and then the user is asked to pick a filter below.
							Guid qTermFilter = qTermResources.Where(tb => tb.Guid == globalInfo.Guid).Select(p => p.FilterGuid).FirstOrDefault();
							if (qTermFilter != Guid.Empty)
							{
								localTbsFilterGuids[globalInfo.Guid] = qTermFilter;
								continue;
							}
						}
					}

					TBFilterInfo[] filters = tbmgr.GetTBFilters(globalInfo.Guid, new RentaZo.Termbase.Common.Server.GetTBFiltersParams(false));
					using (SelectTBFilterForm filterForm = new SelectTBFilterForm(filters))
					{
						if (filterForm.ShowDialog() == DialogResult.OK)
						{
							if (activeProjectInfos.IsLocal)
								localTbsFilterGuids[globalInfo.Guid] = filterForm.GetSelectedFilter().Guid;
							else
								remoteTbsFilterInfos[globalInfo.Guid] = filterForm.GetSelectedFilter();
						}
						else
							return;
					}
				}
			}

			foreach (TBGlobalInfo globalInfo in globalInfos)
			{
				if (activeProjectInfos.IsLocal)
				{
					Guid filterGuid;
					// TBs without a chosen filter leave filterGuid as Guid.Empty.
					localTbsFilterGuids.TryGetValue(globalInfo.Guid, out filterGuid);

					// Only target languages are matched here, with null passed for the source,
					// because the source was already checked before AddToProjectCore.
					TBLanguagesHelper.MatchTBLangsWithProjectLangsResult matchingResult = TBLanguagesHelper.MatchTBLangsWithProjectLangs(null, activeProjectInfos.TargetLangCodes, globalInfo.LanguagesAsArray);

					if (matchingResult.CanTBAddedToProject)
					{
						if (activeProjectInfos.AllLanguagesMode)
						{
							foreach (string lang in matchingResult.MatchedTargetLangs)
							{
								// The TaaS TB is added at once through the client manager instead
								// of being queued with the others.
								if (globalInfo.Guid != TaasProjectLevelManager.TaasTbGuid)
									addLocalTbsParams.Add(ProjectTBManager.CreateAddTBToProjectParams(globalInfo, lang, filterGuid));
								else
									myManager.AddToProject(globalInfo, lang, filterGuid);
							}
						}
						else if (matchingResult.MatchedTargetLangs.Contains(activeProjectInfos.CurrentTargetLangCode))
						{
							if (globalInfo.Guid != TaasProjectLevelManager.TaasTbGuid)
								addLocalTbsParams.Add(ProjectTBManager.CreateAddTBToProjectParams(globalInfo, activeProjectInfos.CurrentTargetLangCode, filterGuid));
							else
								myManager.AddToProject(globalInfo, activeProjectInfos.CurrentTargetLangCode, filterGuid);
						}
					}
				}
				else
				{
					TBFilterInfo selectedFilter;
					remoteTbsFilterInfos.TryGetValue(globalInfo.Guid, out selectedFilter);

					addTBToServerProject(globalInfo, selectedFilter != null ? selectedFilter.Guid : Guid.Empty, selectedFilter != null ? selectedFilter.Name : null);
				}
			}
			if (activeProjectInfos.IsLocal)
				myManager.AddToProject(addLocalTbsParams); // add all in a single project transaction!
			else
			{ 
				serverProjectResourceCollection.RecalculateRanks(getResourcesCannotSetAsPrimaryMaster());
				activeProjectInfos.FireProjectSettingsChanged(this);
			}
		}

		protected override void AddToProjectCore(GlobalInfo selectedGlobalInfo)
		{
			string filterName = null;
			Guid filterGuid = Guid.Empty;
			TBGlobalInfo newInfo = (TBGlobalInfo)selectedGlobalInfo;
			if (newInfo.IsQTerm)
			{
				IServerTermbaseManager tbmgr = RemotingObjectFactory.GetServerTermbaseManager(selectedGlobalInfo.Url, RemotingGuiBehavior.WithAllStandardGuiHandlers);
				TBFilterInfo[] filters = tbmgr.GetTBFilters(selectedGlobalInfo.Guid, new RentaZo.Termbase.Common.Server.GetTBFiltersParams(false));
				using (SelectTBFilterForm filterForm = new SelectTBFilterForm(filters))
				{
					if (filterForm.ShowDialog() == DialogResult.OK)
					{
						TBFilterInfo filterInfo = filterForm.GetSelectedFilter();
						filterGuid = filterInfo.Guid;
						filterName = filterInfo.Name;
					}
					else
						return;
				}
			}

			if (activeProjectInfos.IsLocal)
			{
				ClientTermbaseManager myManager = myResourceGlobalManager as ClientTermbaseManager;
				TBLanguagesHelper.MatchTBLangsWithProjectLangsResult matchingResult = TBLanguagesHelper.MatchTBLangsWithProjectLangs(null, activeProjectInfos.TargetLangCodes, newInfo.LanguagesAsArray);

				if (matchingResult.CanTBAddedToProject)
				{
					if (activeProjectInfos.AllLanguagesMode)
					{
						foreach (string lang in matchingResult.MatchedTargetLangs)
							myManager.AddToProject(selectedGlobalInfo, lang, filterGuid);
					}
					else if (matchingResult.MatchedTargetLangs.Contains(activeProjectInfos.CurrentTargetLangCode))
						myManager.AddToProject(selectedGlobalInfo, activeProjectInfos.CurrentTargetLangCode, filterGuid);
				}
			}
			else
			{
				addTBToServerProject(newInfo, filterGuid, filterName);
				serverProjectResourceCollection.RecalculateRanks(getResourcesCannotSetAsPrimaryMaster());
				activeProjectInfos.FireProjectSettingsChanged(this);
			}

        }

        /// <summary>
        /// Adds server project entries for one TB with rank 0 and leaves rank recalculation to the
        /// callers. In all-languages mode it adds one entry per matched target not yet present for
        /// this Guid: with matches de and fr and an existing de entry, only fr is added. Otherwise
        /// it adds only the current target, and it throws when the TB cannot be added.
        /// </summary>
        private void addTBToServerProject(TBGlobalInfo tbGlobalInfo, Guid filterGuid, string filterName)
        {
            // Whether the new entries are primary is decided once, by the base class, and applies
            // to every language added below.
            bool isPrimary = base.setPrimaryBeforeAddingToServerProject(tbGlobalInfo, "");
            TBLanguagesHelper.MatchTBLangsWithProjectLangsResult matchingResult = TBLanguagesHelper.MatchTBLangsWithProjectLangs(activeProjectInfos.SourceLangCode, activeProjectInfos.TargetLangCodes, tbGlobalInfo.LanguagesAsArray);
            if (activeProjectInfos.AllLanguagesMode)
            {
                if (matchingResult.CanTBAddedToProject)
                {
                    List<string> resourceLanguages = new List<string>();
                    for (int i = 0; i < serverProjectResourceCollection.Count; i++)
                    {
                        HeavyResourceInfo existingResourceInfo = serverProjectResourceCollection[i];
                        if (existingResourceInfo.Guid == tbGlobalInfo.Guid)
                            resourceLanguages.Add(existingResourceInfo.LanguageCode);
                    }
                    foreach (string lang in matchingResult.MatchedTargetLangs)
                    {
                        if (!resourceLanguages.Contains(lang))
                        {
                            HeavyResourceInfo heavyResourceInfo = new HeavyResourceInfo(tbGlobalInfo.Guid, isPrimary, 0, lang, filterGuid, false, false, false, filterName);
                            serverProjectResourceCollection.Add(heavyResourceInfo);
                        }
                    }
                }
                else
                    throw new Exception("TB cannot be added to project");
            }
            else if (matchingResult.CanTBAddedToProject && matchingResult.MatchedTargetLangs.Contains(activeProjectInfos.CurrentTargetLangCode))
            {
                HeavyResourceInfo heavyResourceInfo = new HeavyResourceInfo(tbGlobalInfo.Guid, isPrimary, 0, activeProjectInfos.CurrentTargetLangCode, filterGuid, false, false, false, filterName);
                serverProjectResourceCollection.Add(heavyResourceInfo);
            }
            else
                throw new Exception("TB cannot be added to project");
        }

        /// <summary>
        /// Must be paired with AfterSelected: refreshes and layout stay suspended while the tab is
        /// being switched in, and AfterSelected resumes both in reverse order.
        /// </summary>
        public void BeforeSelected()
		{
			SuspendListRefresh();
			this.SuspendLayout();

			this.Dock = DockStyle.Fill;
		}

		public void AfterSelected()
		{
			this.ResumeLayout();
			CommitListRefresh();
		}

		public void OnUnselected() // Actually this method is called AFTER OnDeactivated
		{
			this.OnDeactivated();
		}

		/// <summary>
		/// Decides whether ranking is the same for all targets. It returns false without a TB
		/// project, and true for a single-target project. Otherwise each target's list must hold
		/// the same TB ids with the same ranks as the first target. For example A{X:1,Y:2} with
		/// B{X:1,Y:2} is global, B{X:2,Y:1} is not, and B{X:1} fails the count check. A null list
		/// returns false.
		/// </summary>
		private bool defineTBGlobalRanking()
		{
			if (myResourceType != HeavyResourceTypes.TB || activeProjectInfos == null) //what if a tb is selected => global mode!!!
				return false;
			if (!activeProjectInfos.IsMultilingual)
				return true; // not used!

			// global if resources are the same or are currently not used in any target
			
			//init: take the tbs from the first target
			Dictionary<Guid, int> ranks = new Dictionary<Guid, int>();
			bool isFirstTarget = true;

			foreach (string langCode in activeProjectInfos.TargetLangCodes)
			{
				List<ResourceEntry> list = this.resourcesInCurrentProject.GetResourceList(langCode);
				//if some error occured and list is null => no global permission (even if ranks are equal).
				if (list == null)
					return false;
				if (isFirstTarget)
				{
					foreach (ResourceEntry entry in list)
						ranks.Add(entry.Id, entry.Rank);
					isFirstTarget = false;
				}
				else
				{
					if (list.Count != ranks.Count)
					{
						return false;
					}
					foreach (ResourceEntry entry in list)
					{
						if (!ranks.ContainsKey(entry.Id) || ranks[entry.Id] != entry.Rank)
							return false;
					}
				}
			}
			return true; //no more, all langs are the same
		}

		/// <summary>
		/// Counts in how many target lists each TB appears: a count equal to the number of targets
		/// gives In, and any smaller count gives PartiallyIn. For example, with three targets, X in
		/// all three is In and Y in one is PartiallyIn. TBs in no list are left out, and
		/// DefineProjectState turns them into Out; null lists are skipped.
		/// </summary>
		private Dictionary<Guid, ProjectState> defineTBProjectStates()
		{
			if (myResourceType != HeavyResourceTypes.TB || activeProjectInfos == null) //what if a tb is selected => global mode!!!
				return null;
			if (!activeProjectInfos.IsMultilingual)
				return null; // not used!

			var count = new Dictionary<Guid, int>();
			foreach (string langCode in activeProjectInfos.TargetLangCodes)
			{
				List<ResourceEntry> list = this.resourcesInCurrentProject.GetResourceList(langCode);
				if (list != null)
				{
					foreach (ResourceEntry entry in list)
					{
						int countValue;
						if (count.TryGetValue(entry.Id, out countValue))
							count[entry.Id] = countValue + 1;
						else
							count[entry.Id] = 1;
					}
				}
			}

			return count
				.ToDictionary(
					t => t.Key,
					t => t.Value == activeProjectInfos.TargetLangCodes.Count ? ProjectState.In : ProjectState.PartiallyIn);
		}

		/// <summary>
		/// In all-languages mode without a shared ranking a single rank does not exist, so -1 is
		/// returned instead, except when the base rank is 1000, which passes through unchanged.
		/// </summary>
		protected override int GetResourceRankInCurrentProject(GlobalInfo g)
		{
			var rank = base.GetResourceRankInCurrentProject(g);
			if (rank != 1000 && myResourceType == HeavyResourceTypes.TB)
			{
				if (activeProjectInfos.AllLanguagesMode)
				{
					if (!isGlobalRankingOnForTBs)
						return -1; //language dependat ranking => number of langs!
					else
						return rank;
				}
			}
			return rank;
		}

		/// <summary>
		/// Ranking is locked only in the multilingual all-languages view without a shared ranking;
		/// single-target views and shared rankings can be reordered.
		/// </summary>
		protected override bool CanRankingBeChanged()
		{
			//resource maybe has no reorder permission only in the global mode!
			bool ranking = activeProjectInfos != null &&
				activeProjectInfos.IsMultilingual &&
				activeProjectInfos.AllLanguagesMode;
			return !ranking || this.isGlobalRankingOnForTBs;
		}

		/// <summary>
		/// Only the multilingual all-languages view uses the counts from defineTBProjectStates;
		/// every other case, and a missing dictionary, falls back to the base rule.
		/// </summary>
		protected override ProjectState DefineProjectState(int rank, Guid guid)
		{
			if (myResourceType != HeavyResourceTypes.TB || activeProjectInfos == null) //what if a tb is selected => global mode!!!
				return base.DefineProjectState(rank, guid);
			if (!activeProjectInfos.IsMultilingual || !activeProjectInfos.AllLanguagesMode)
				return base.DefineProjectState(rank, guid); //calculated rank is OK => predefined in records = no problemes with modal dialog!

			if (projectStatesForTBs == null)
				return base.DefineProjectState(rank, guid);

			ProjectState st;
			if (projectStatesForTBs.TryGetValue(guid, out st))
				return st;
				
			return ProjectState.Out;
		}

		/// <summary>
		/// TBs with IsQTerm set but no Url are skipped and return null, which callers check. For
		/// server projects the entries for this Guid in the current target language feed both the
		/// QA check state and the filter name of the new record, which is appended to dataList.
		/// </summary>
		protected override DisplayedRecordBaseTMTB AddNewRecord(GlobalInfo myinfo, PublishState st, PinState pin, ProjectState projectState, List<Guid> primaryGuids,
			int rank = 0, List<Guid> masterGuids = null, bool? usedInAnyProject = null)
		{
			bool isQTerm = (myinfo as TBGlobalInfo).IsQTerm;
			if (isQTerm && String.IsNullOrEmpty(myinfo.Url))
				return null;

            IEnumerable<HeavyResourceInfo> serverProjectResourceInfos = null;
			if (activeProjectInfos != null && !activeProjectInfos.IsLocal)
                serverProjectResourceInfos = serverProjectResourceCollection.Cast<HeavyResourceInfo>().FindAllByGuidAndLang(myinfo.Guid, this.activeProjectInfos.CurrentTargetLangCode);

            TBDisplayedRecord dr = CreateNewRecord(myinfo, st, pin, projectState, primaryGuids.Contains(myinfo.Guid), rank, getQAUsageForTB(myinfo.Guid, serverProjectResourceInfos), displayMode, usedInAnyProject, getFilterNameForTB(myinfo.Guid, serverProjectResourceInfos, isQTerm));
			dataList.Add(dr);
			return dr;
		}

		/// <summary>
		/// The parameter order differs from TBDisplayedRecord's constructor (checkState and
		/// usedInAnyProject trade places), so this factory reorders them.
		/// </summary>
		protected static TBDisplayedRecord CreateNewRecord(GlobalInfo myinfo, PublishState st, PinState pin, ProjectState projectState, bool isPrimary, int rank, CheckState checkState, 
			DisplayModes mode, bool? usedInAnyProject = null, string filterName = null)
		{
			return new TBDisplayedRecord(myinfo as TBGlobalInfo, st, pin, projectState, isPrimary, rank, mode, usedInAnyProject, checkState, filterName);
		}

        /// <summary>
        /// Without an offline licence on the TB's server the TB is published with AvailableOffline
        /// turned off. A project info entry is added to projectInfos before publishing is
        /// attempted. Only the exclusion exception is caught, as the TB is already open elsewhere;
        /// other exceptions propagate to the caller.
        /// </summary>
        protected override bool PublishResource(GlobalInfo gInfo)
		{
			string projectID = "";
			string projectName = "";

			if (AuthCodeHandler.GetServerAuthCode(RentaZoApplicationAction.OfflineTermbases, gInfo.Url) != 1) //turn off offline mode
			{
				gInfo.AvailableOffline = false;
			}

			ResourceProjectInfo pi = TBProjectInfo.CreateNewBasedOnGlobalInfo(projectID, projectName, gInfo as TBGlobalInfo,
				string.Empty,
				0, false, false);
			this.projectInfos.Add(pi);
            bool publishSucceeded = false;
            try
            {
                using (new CursorChanger(Cursors.WaitCursor))
					serverManager.Publish(gInfo.Guid);
				publishSucceeded = true;
            }
            catch (Bridarix.Utils.Threading.ExclusionException)
            {
                MessageBox.Show(ParentForm, RentaZoResourceManager.Instance.GetString("HeavyResourceManager.Publish.AlreadyOpen"), AppDefines.AppName);
            }
			return publishSucceeded;
		}
		
		/// <summary>
		/// Without an active project, each language of the TB is added to both filter combos unless
		/// an entry with the same DisplayName is already there; the ShowAll entry is skipped in the
		/// comparison.
		/// </summary>
		protected override void InitSpecificFilters(GlobalInfo ginfo)
		{
			TBGlobalInfo info = ginfo as TBGlobalInfo;
			if (info.Languages == null)
				return;

			if (activeProjectInfos != null)
				return;

			foreach (string lang in info.Languages)
			{
				Language l = new Language(lang);
				bool exists = false;
				foreach (object 	langItem in cbFilterSource.Items)
				{
					if (langItem.ToString() == ShowAll) 
						continue;

					if ((langItem as Language).DisplayName == l.DisplayName)
					{
						exists = true;
						break;
					}
				}
				if (!exists)
				{
					cbFilterSource.Items.Add(l);
					cbFilterTarget.Items.Add(l);
				}
			}
		}

		/// <summary>
		/// Additional filtering. Langs are handled by base.
		/// </summary>
		/// <param name="gInfo">T.B.</param>
		/// <param name="guiFilter"></param>
		/// <returns>True if tb must be shown in the list</returns>
		protected override bool MatchesSpecificFilters(GlobalInfo gInfo, HeavyResourceGUIFilter guiFilter)
		{
			List<string> langs = ((gInfo as TBGlobalInfo).Languages).Cast<string>().ToList();

			bool nothing;
			if (guiFilter.SourceLanguage != ShowAll && !TBLanguagesHelper.TBContainsMainLanguage(langs, guiFilter.SourceLanguage, out nothing))
				return false;

			if (guiFilter.TargetLanguage == ShowAll)
				return true;

            if (guiFilter.TargetLanguage == ShowProjectTargetLangs && activeProjectInfos != null && activeProjectInfos.IsMultilingual)
            {
                var matching = TBLanguagesHelper.MatchTBLangsWithProjectLangs(activeProjectInfos.SourceLangCode, activeProjectInfos.TargetLangCodes, (gInfo as TBGlobalInfo).Languages.Cast<string>());
                return matching.TargetLangsAnyMatch;
            }
            
            return TBLanguagesHelper.TBContainsMainLanguage(langs, guiFilter.TargetLanguage, out nothing);
		}

		protected override GlobalInfo getInfo(GlobalInfoCollection globalinfos, Guid guid, ResourceType type)
		{
			// The collection indexer looks the TB up by both Guid and ResourceType.
			return (globalinfos as TBGlobalInfoCollection)[guid, type];
		}

        /// <summary>
        /// Checks each TB before it joins the project. TBs that cannot be added, or that fail the
        /// source language, go into resourcesToSkip. Target mismatches are handled by TB kind:
        /// TaaS, TBs with IsQTerm set, offline, and ordinary. Each warning or dialog appears at
        /// most once per call, and the answer to it applies to the TBs that follow. Returning false
        /// means the user cancelled and nothing is added.
        /// </summary>
        protected override bool checkResourcesBeforeAddingToProject(IList<GlobalInfo> globalInfos, out List<GlobalInfo> resourcesToSkip)
		{

            resourcesToSkip = new List<GlobalInfo>();
			bool addingMissingLanguagesNotOffered = false;

			TBLangsMismatchViewModel langMismatchViewModel = new TBLangsMismatchViewModel();
			bool showQTermMismatchWarning = true;
            bool showMissingSublanguageForQTerm = true;

			bool showTaaSTargetLanguageWarn = true;
			bool showOfflineMismatchWarning = true;

			foreach (var globalInfo in globalInfos)
			{
				TBGlobalInfo tbinfo = globalInfo as TBGlobalInfo;
                if (!canAddToProject(globalInfo))
				{
					resourcesToSkip.Add(globalInfo);
					continue;
				}

				List<string> tbLangs = tbinfo.Languages.Cast<string>().ToList();

				string caption = RentaZoResourceManager.Instance.GetString("MessageBox.Warning.Caption");

				// In all-languages mode every project target counts; otherwise only the target
				// currently in view.
				List<string> projectLangs = activeProjectInfos.AllLanguagesMode ? activeProjectInfos.TargetLangCodes : new List<string>() { activeProjectInfos.CurrentTargetLangCode };
				var matchingResult = TBLanguagesHelper.MatchTBLangsWithProjectLangs(activeProjectInfos.SourceLangCode, projectLangs, tbLangs);

				if (!matchingResult.SourceLangAnyMatch)
				{
					resourcesToSkip.Add(globalInfo);
					continue;
				}

				if (matchingResult.LazyMatchedTargetLangs.Any() || matchingResult.NotMatchedTargetLangs.Any())
				{
                    bool isTaasTerminal = globalInfo.Guid == TBAddin.TaasProjectLevelManager.TaasTbGuid;
                    if (isTaasTerminal)
					{
						if (matchingResult.MatchedTargetLangs.Any() == false)
						{
							if (isTaasTerminal && showTaaSTargetLanguageWarn)
							{
								MessageBox.Show(
									ParentForm,
									RentaZoResourceManager.Instance.GetString("TB.LanguageMismatchConfirm.AddTargetLanguage.TaaS"),
									caption,
									MessageBoxButtons.OK,
									MessageBoxIcon.Warning);
								showTaaSTargetLanguageWarn = false;
							}

							// A TaaS TB with no matched target is skipped only when a single
							// target is in view; with any matched target it is always kept.
							if (!activeProjectInfos.AllLanguagesMode)
								resourcesToSkip.Add(globalInfo);
								
						}
						continue;
					}
					if (((TBGlobalInfo)globalInfo).IsQTerm)
					{
						if (matchingResult.LazyMatchedTargetLangs.Any())
						{
                            if (showMissingSublanguageForQTerm)
                            {
                                showMissingSublanguageForQTerm = false;
                                // The first lazy match on a TB with IsQTerm set asks once;
                                // cancelling aborts the whole add, and later lazy matches pass
                                // without asking.
                                var sublanguageWarningConfimed = showMissingSublanguageWarningForQTerm(globalInfos, caption, matchingResult);
                                if (sublanguageWarningConfimed)
                                {
                                    continue;
                                }
                                else
                                {
                                    return false;
                                }
                            }
                            else
                            {
                                continue;
                            }
                        }
                        else
                        {
                            if (showQTermMismatchWarning)
                                showLangsMismatchQTerm(globalInfos, caption);

                            showQTermMismatchWarning = false;

                            //=> not selected, dialog not shown (warning is shown in this case)
                            if (!activeProjectInfos.AllLanguagesMode)
                                resourcesToSkip.Add(globalInfo);
                        }
					}
					else if (globalInfo.Type == ResourceType.LocalOffline) //only TBs on server can be offline
					{
						if (showOfflineMismatchWarning)
							showLangsMismatchOffline(globalInfos, caption);

						showOfflineMismatchWarning = false;

						//=> not selected, dialog not shown (warning is shown in this case)
						if (!activeProjectInfos.AllLanguagesMode)
							resourcesToSkip.Add(globalInfo);
					}
					else
					{
						if (!addingMissingLanguagesNotOffered)
						{
							addingMissingLanguagesNotOffered = true;
							// Only the first ordinary mismatching TB opens the dialog; the choices
							// stored in langMismatchViewModel then decide for every later ordinary
							// TB.
							var accepted = showTBLangsMismatchDialog(globalInfos, langMismatchViewModel, matchingResult);
							if (!accepted)
								return false;
                            
						}
						// With both AddAllTbs and AddMissingLanguages set, the TB gets the missing
						// languages. With AddAllTbs alone it is kept only if some target matches.
						// Without AddAllTbs it is skipped.
						if (langMismatchViewModel.AddAllTbs && langMismatchViewModel.AddMissingLanguages)
						{
                            addMissingLanguagesToTB(globalInfo, tbinfo, matchingResult);
                        }
                        else if (!(langMismatchViewModel.AddAllTbs && matchingResult.TargetLangsAnyMatch))
                        {
                            resourcesToSkip.Add(globalInfo);
                        }
                    }
				}
			}
			return true;
		}

		/// <summary>
		/// A single TB gets the confirmation form, and only its AddMissingLanguages answer is
		/// copied into the view model. Several TBs get the WPF window bound to the shared view
		/// model, owned by the current thread's parent form.
		/// </summary>
		private bool showTBLangsMismatchDialog(IList<GlobalInfo> globalInfos, TBLangsMismatchViewModel langMismatchViewModel, 
			TBLanguagesHelper.MatchTBLangsWithProjectLangsResult tbLangsMatchResult)
		{
            if (globalInfos.Count == 1)
            {
				var msgBoxConfirmResult = TBLangsMismatchConfirmForm.ConfirmAddTBToProject(tbLangsMatchResult.MatchedTargetLangs.Any(), 
					tbLangsMatchResult.LazyMatchedTargetLangs, 
					tbLangsMatchResult.NotMatchedTargetLangs, 
					qTermTB: false,
					allLanguageMode: activeProjectInfos.AllLanguagesMode, 
					alreadyAddedForSomeLanguages: false);

				langMismatchViewModel.AddMissingLanguages = msgBoxConfirmResult.AddMissingLanguages;
                return msgBoxConfirmResult.Confirmed;
            }
			var langMismtachMessageBox = new TBLangsMismatchWindow();
			langMismatchViewModel.IsAllLanguagesMode = activeProjectInfos.AllLanguagesMode;
			langMismtachMessageBox.DataContext = langMismatchViewModel;
			return WpfWindowHelper.ShowDialog(langMismtachMessageBox, ThreadParentFormHelper.CurrentThreadsParentForm.AsForm());
        }

        /// <summary>
        /// Picks the message by view mode and by whether one or several TBs are being added; it
        /// only informs and returns nothing.
        /// </summary>
        private void showLangsMismatchQTerm(IList<GlobalInfo> globalInfos, string caption)
		{
			string message = string.Empty;
				
			if (activeProjectInfos.AllLanguagesMode)
			{
				message = globalInfos.Count == 1 ?
					RentaZoResourceManager.Instance.GetString("TB.LanguageMismatchConfirm.AddTargetLanguage.QTerm.Single") :
					RentaZoResourceManager.Instance.GetString("TB.LanguageMismatchConfirm.AddTargetLanguage.QTerm");
			}
			else
			{
				message = globalInfos.Count == 1 ?
					RentaZoResourceManager.Instance.GetString("TB.QTerm.MissingProjectLanguage.TargetLanguageChosen") :
					RentaZoResourceManager.Instance.GetString("TB.LanguageMismatchConfirm.AddTargetLanguage.QTerm.TargetLanguageChosen");
			}

			MessageBox.Show(this, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}

        /// <summary>
        /// A single TB gets the confirmation form flagged for a TB with IsQTerm set; several TBs
        /// get an OK/Cancel box. OK or a confirmation returns true.
        /// </summary>
        private bool showMissingSublanguageWarningForQTerm(IList<GlobalInfo> globalInfos, string caption, TBLanguagesHelper.MatchTBLangsWithProjectLangsResult tbLangsMatchResult)
        {
            string message = string.Empty;
            if (globalInfos.Count == 1)
            {
                var msgBoxConfirmResult = TBLangsMismatchConfirmForm.ConfirmAddTBToProject(tbLangsMatchResult.MatchedTargetLangs.Any(), tbLangsMatchResult.LazyMatchedTargetLangs, tbLangsMatchResult.NotMatchedTargetLangs, qTermTB: true,
                                                                                           allLanguageMode: activeProjectInfos.AllLanguagesMode, alreadyAddedForSomeLanguages: false);
                return msgBoxConfirmResult.Confirmed;
            }
            if (activeProjectInfos.AllLanguagesMode)
                message = RentaZoResourceManager.Instance.GetString("TB.LanguageMismatchConfirm.LazyMatch.QTerm.AllLanguagesMode");
            else
                message = RentaZoResourceManager.Instance.GetString("TB.LanguageMismatchConfirm.LazyMatch.QTerm");

            return MessageBox.Show(this, message, caption, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK;
        }

		private void showLangsMismatchOffline (IList<GlobalInfo> globalInfos, string caption)
		{
			string message = string.Empty;
				
			if (activeProjectInfos.AllLanguagesMode)
			{
				message = globalInfos.Count == 1 ?
					RentaZoResourceManager.Instance.GetString("Termbase.AddOfflineToProject.MissingLanguageWarning.Text") :
					RentaZoResourceManager.Instance.GetString("TB.LanguageMismatchConfirm.AddTargetLanguage.Offline");
			}
			else
			{
				message = globalInfos.Count == 1 ?
					RentaZoResourceManager.Instance.GetString("Termbase.AddOfflineToProject.MissingLanguageWarning.TargetLanguageChosen.Text") :
					RentaZoResourceManager.Instance.GetString("Termbase.AddOfflineToProject.MissingLanguageWarning.TargetLanguageChosen.Multiple.Text");
			}

			MessageBox.Show(this, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}

		/// <summary>
		/// Creates a pinned In record for the TB, with rank -1 in all-languages mode and 0
		/// otherwise, then commits the missing target languages through ChangeProperties without a
		/// dialog and mirrors them into tbinfo. The record is also appended to dataList by
		/// AddNewRecord.
		/// </summary>
		private void addMissingLanguagesToTB(GlobalInfo globalInfo, TBGlobalInfo tbinfo, 
			TBLanguagesHelper.MatchTBLangsWithProjectLangsResult tbLangsMatchResult)
		{
			PublishState isPublished = PublishState.NotPublished;
			if (!globalInfo.IsLocal())
				isPublished = PublishState.Published;		// Remote
            DisplayedRecordBaseTMTB newRec = AddNewRecord(
               globalInfo,
               isPublished,
               PinState.Pinned,
               ProjectState.In,
               primaryResourceGuids,
               activeProjectInfos.AllLanguagesMode ? -1 : 0);
			if (newRec != null)
			{
				ChangeProperties(newRec, tbLangsMatchResult.NotMatchedTargetLangs.Select(s => new Language(s)).ToList());
				tbinfo.Languages.AddRange(tbLangsMatchResult.NotMatchedTargetLangs.ToArray());
			}
		}

		/// <summary>
		/// Single-TB version of the language check. It returns false when the source language does
		/// not match and true when every target matches. A TaaS TB passes only with some matched
		/// target. An offline TB passes after a warning. An ordinary TB needs the user's
		/// confirmation and, if asked for, gets the missing languages added.
		/// </summary>
		protected override bool CheckResourceBeforeAddingToProject(GlobalInfo selectedGlobalInfo, bool alreadyAddedForSomeLanguages = false)
		{
			TBGlobalInfo newinfo = (TBGlobalInfo)selectedGlobalInfo;
			List<string> tblangs = newinfo.Languages.Cast<string>().ToList();

			List<string> projectLangs = activeProjectInfos.AllLanguagesMode ? activeProjectInfos.TargetLangCodes : new List<string>() { activeProjectInfos.CurrentTargetLangCode };
			var matchingResult = TBLanguagesHelper.MatchTBLangsWithProjectLangs(activeProjectInfos.SourceLangCode, projectLangs, tblangs);
			
			if (!matchingResult.SourceLangAnyMatch)
				return false;

			if (!matchingResult.LazyMatchedTargetLangs.Any() && !matchingResult.NotMatchedTargetLangs.Any())
				return true;

			if (selectedGlobalInfo.Guid == TBAddin.TaasProjectLevelManager.TaasTbGuid || selectedGlobalInfo.Type == ResourceType.TaasTerminal)
			{
                if (matchingResult.MatchedTargetLangs.Any()) //the earlier loop prohibites the adding when no counterpath language is present
					return true;
				//Fail
				string resId = selectedGlobalInfo.Guid == TaasProjectLevelManager.TaasTbGuid ? "Termbase.AddTaaSToProject.MissingLanguageWarning.Text" : "Termbase.AddLanguageTerminalTBToProject.MissingLanguageWarning.Text";
				MessageBox.Show(this.ParentForm, RentaZoResourceManager.Instance.GetString(resId), AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}
			else if (selectedGlobalInfo.Type == ResourceType.LocalOffline)
			{
				MessageBox.Show(this.ParentForm, RentaZoResourceManager.Instance.GetString("Termbase.AddOfflineToProject.MissingLanguageWarning.Text"), AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return true;			
			}
			else
			{
				TBLangsMismatchConfirmResult msgBoxConfirmResult = 
					TBLangsMismatchConfirmForm.ConfirmAddTBToProject(matchingResult.MatchedTargetLangs.Any(), matchingResult.LazyMatchedTargetLangs, 
					                                                 matchingResult.NotMatchedTargetLangs, false, 
																	 activeProjectInfos.AllLanguagesMode, false);
				if (!msgBoxConfirmResult.Confirmed)
					return false;
				if (msgBoxConfirmResult.AddMissingLanguages)
				{
					PublishState isPublished = PublishState.NotPublished;
					if (!selectedGlobalInfo.IsLocal())
						isPublished = PublishState.Published;		// Remote

                    DisplayedRecordBaseTMTB newRec = AddNewRecord(
                        selectedGlobalInfo,
                        isPublished,
                        PinState.Pinned,
                        ProjectState.In,
                        primaryResourceGuids,
                        activeProjectInfos.AllLanguagesMode ? -1 : 0);
					if (newRec != null)
					{
						ChangeProperties(newRec, matchingResult.NotMatchedTargetLangs.Select(s => new Language(s)).ToList());
						newinfo.Languages.AddRange(matchingResult.NotMatchedTargetLangs.ToArray());
					}
				}
				return true;
			}
		}

		/// <summary>
		/// Clears the box for a null info and draws the TaaS layout for TaasTerminal TBs. For the
		/// rest it redraws only when the TB details or the current record's FilterName differ from
		/// the cached ones, so moving through the list with the keyboard skips repeated identical
		/// redraws. The cache is replaced on every call.
		/// </summary>
		protected override void FillInDescriptionBox(RichTextBox rtb, GlobalInfo infoBase)
		{
			TBGlobalInfo info = infoBase as TBGlobalInfo;
			if (info == null)
			{
				rtb.Text = "";
				return;
			}

			ResourceDetailsBox rdb = rtb as ResourceDetailsBox;
			Color lblColor = Color.FromArgb(79, 98, 40);
			Color dataColor = Color.FromArgb(89, 89, 120);

			if (info.TBType == TBType.TaasTerminal)
			{
				rdb.Text = "";
				fillTaasDescriptionBox(rdb, info, dataColor, lblColor);
				return;
			}

			var displayRecord = this.CurrentRecord as TBDisplayedRecord;
			var newTBDetailsCacheInfo   = new TBDetailsCacheInfo(info, displayRecord.FilterName); 
			if (shouldUpdateDescriptionBox(this.tbDetailsCache, newTBDetailsCacheInfo))
				fillInDescriptionBox(rdb, newTBDetailsCacheInfo, lblColor, dataColor);
			this.tbDetailsCache = newTBDetailsCacheInfo;
		}

		/// <summary>
		/// Draws a bracketed status line with the type, read-only, moderation and, for intact
		/// Master TBs, the entry count, followed by the language list. A second line shows project,
		/// client, domain and subject, using the no-meta text for empty values, and the filter name
		/// only when it is set. A type outside the four handled ones throws
		/// InvalidOperationException.
		/// </summary>
		private void fillInDescriptionBox(ResourceDetailsBox rdb, TBDetailsCacheInfo info, Color dataColor, Color lblColor)
		{
			rdb.Text = "";
			if (info == null)
				return;

			rdb.AppendText(info.Name + "  ", rdb.BoldFont, Color.Black);

			rdb.AppendText("[ ", rdb.NormalFont, Color.Black);
			if (info.TBType == TBType.Master)
				rdb.AppendText(RentaZoResourceManager.Instance.GetResFxString(@"HeavyResourceDetails.TB.local"), rdb.NormalFont, Color.Green);
			else if (info.TBType == TBType.RemoteMaster)
				rdb.AppendText(RentaZoResourceManager.Instance.GetResFxString(@"HeavyResourceDetails.TB.remote"), rdb.NormalFont, Color.Blue);
			else if (info.TBType == TBType.Offline)
				rdb.AppendText(RentaZoResourceManager.Instance.GetResFxString(@"HeavyResourceDetails.TB.offline"), rdb.NormalFont, Color.Orange);
			else if (info.TBType == TBType.QTerm)
				rdb.AppendText(RentaZoResourceManager.Instance.GetResFxString(@"HeavyResourceDetails.TB.langterm"), rdb.NormalFont, Color.Violet);
			else
				throw new InvalidOperationException("Forgotten resource type");

			rdb.AppendText(" | ", rdb.NormalFont, Color.Black);

			if (info.ReadOnly)
			{
				rdb.AppendText(RentaZoResourceManager.Instance.GetResFxString(@"HeavyResourceDetails.TB.readonly"), rdb.NormalFont, Color.Blue);
				rdb.AppendText(" | ", rdb.NormalFont, Color.Black);
			}

			if (!info.IsModerated)
				rdb.AppendText(RentaZoResourceManager.Instance.GetResFxString(@"HeavyResourceDetails.TB.notmoderated"), rdb.NormalFont, Color.Black);
			else if (info.ModLateDisclosure)
				rdb.AppendText(RentaZoResourceManager.Instance.GetResFxString(@"HeavyResourceDetails.TB.moderatedlate"), rdb.NormalFont, Color.Black);
			else
				rdb.AppendText(RentaZoResourceManager.Instance.GetResFxString(@"HeavyResourceDetails.TB.moderatedearly"), rdb.NormalFont, Color.Black);

			if (info.TBType == TBType.Master && info.IsIntact)
			{
				rdb.AppendText(" | ", rdb.NormalFont, Color.Black);
				rdb.AppendText(RentaZoResourceManager.Instance.GetResFxString(@"HeavyResourceDetails.TM.entrynumber") + " ", rdb.NormalFont, Color.Black); //Entries: x, 
				rdb.AppendText(info.NumberOfEntries.ToString(), rdb.BoldFont, dataColor);
			}

			rdb.AppendText(" ]  ", rdb.NormalFont, Color.Black);

			rdb.AppendText(RentaZoResourceManager.Instance.GetResFxString(@"HeavyResourceDetails.TB.Languages") + " ", rdb.BoldFont, lblColor);
			// Languages are listed in stored order, comma-separated, with no comma before the
			// first.
			for (int i = 0; i != info.Languages.Count; ++i)
			{
				if (i > 0)
					rdb.AppendText(", ", rdb.NormalFont, Color.Black);
				Language l = new Language(info.Languages[i]);//[0] is the source lang
				rdb.AppendText(l.DisplayName, rdb.BoldFont, dataColor);
			}

			rdb.AppendText("\r\n");
			var noMeta = RentaZoResourceManager.Instance.GetResFxString(@"HeavyResourceDetails.TMTB.NoMeta");
			rdb.AppendText(RentaZoResourceManager.Instance.GetResFxString(@"HeavyResourceDetails.TMTB.Project") + " ", rdb.BoldFont, lblColor);
			if (String.IsNullOrEmpty(info.ProjectID))
				rdb.AppendText(noMeta, rdb.NormalFont, Color.Black);
			else
				rdb.AppendText(info.ProjectID, rdb.BoldFont, dataColor);
			rdb.AppendText("   ", rdb.NormalFont, Color.Black);
			rdb.AppendText(RentaZoResourceManager.Instance.GetResFxString(@"HeavyResourceDetails.TMTB.Client") + " ", rdb.BoldFont, lblColor);
			if (String.IsNullOrEmpty(info.ClientID))
				rdb.AppendText(noMeta, rdb.NormalFont, Color.Black);
			else
				rdb.AppendText(info.ClientID, rdb.BoldFont, dataColor);
			rdb.AppendText("   ", rdb.NormalFont, Color.Black);
			rdb.AppendText(RentaZoResourceManager.Instance.GetResFxString(@"HeavyResourceDetails.TMTB.Domain") + " ", rdb.BoldFont, lblColor);
			if (String.IsNullOrEmpty(info.DefaultDomain))
				rdb.AppendText(noMeta, rdb.NormalFont, Color.Black);
			else
				rdb.AppendText(info.DefaultDomain, rdb.BoldFont, dataColor);
			rdb.AppendText("   ", rdb.NormalFont, Color.Black);
			rdb.AppendText(RentaZoResourceManager.Instance.GetResFxString(@"HeavyResourceDetails.TMTB.Subject") + " ", rdb.BoldFont, lblColor);
			if (String.IsNullOrEmpty(info.DefaultSubject))
				rdb.AppendText(noMeta, rdb.NormalFont, Color.Black);
			else
				rdb.AppendText(info.DefaultSubject, rdb.BoldFont, dataColor);

            if (!String.IsNullOrEmpty(info.FilterName))
            {
                rdb.AppendText("   ", rdb.NormalFont, Color.Black);
                rdb.AppendText(RentaZoResourceManager.Instance.GetResFxString("HeavyResourceDetails.TB.Filter") + " ", rdb.BoldFont, lblColor);
                rdb.AppendText(info.FilterName, rdb.BoldFont, dataColor);
            }
		}

		/// <summary>
		/// A missing old or new cache entry always forces a redraw; otherwise
		/// TBDetailsCacheInfo.IsTheSame decides.
		/// </summary>
		private bool shouldUpdateDescriptionBox(TBDetailsCacheInfo oldTBDetailsCacheInfo, TBDetailsCacheInfo newTBDetailsCacheInfo )
		{
			if (newTBDetailsCacheInfo == null || oldTBDetailsCacheInfo == null)
				return true;
			if (TBDetailsCacheInfo.IsTheSame(oldTBDetailsCacheInfo, newTBDetailsCacheInfo))
				return false;
			else
				return true;
		}

		/// <summary>
		/// Both values are recomputed whenever the project's resource list changes, before
		/// DefineProjectState, GetResourceRankInCurrentProject and CanRankingBeChanged read them.
		/// </summary>
		protected override void OnResourceListChanged()
		{
			//Update isGlobalRankingOnForTBs and projectStatesForTBs
			this.isGlobalRankingOnForTBs = defineTBGlobalRanking();
			this.projectStatesForTBs = defineTBProjectStates();
		}

        /// <summary>
        /// Toggles the QA check of the current TB. A TB outside the project is left alone and
        /// returns false. A partially included TB toggles between Unchecked and Indeterminate, and
        /// a fully included one between Unchecked and Checked. Any state other than Unchecked is
        /// then stored as used for QA.
        /// </summary>
        protected override bool handleQACheckEvent()
        {
            DisplayedRecordBaseTMTB currentrecord = CurrentRecord;

            if (currentrecord.ProjectStateImage == CheckState.Unchecked)
                return false;

            if (currentrecord.ProjectStateImage == CheckState.Indeterminate)
            {
                if (currentrecord.UsedForQA == CheckState.Unchecked)
                    currentrecord.UsedForQA = CheckState.Indeterminate;
                else
                    currentrecord.UsedForQA = CheckState.Unchecked;
            }
            else if (currentrecord.ProjectStateImage == CheckState.Checked)
            {
                if (currentrecord.UsedForQA == CheckState.Checked)
                    currentrecord.UsedForQA = CheckState.Unchecked;
                else
                    currentrecord.UsedForQA = CheckState.Checked;
            }

            bool usedForQA = currentrecord.UsedForQA != CheckState.Unchecked;
            setQAUsageForTB(currentrecord.GetInfo().Guid, usedForQA);
            return true;
        }

		/// <summary>
		/// Shorter layout for TaasTerminal TBs: name, plugin tag and languages, with no metadata
		/// line.
		/// </summary>
		private void fillTaasDescriptionBox(ResourceDetailsBox rdb, TBGlobalInfo info, Color lblColor, Color dataColor)
		{
			rdb.AppendText(info.Name + "  ", rdb.BoldFont, Color.Black);

			rdb.AppendText("[ ", rdb.NormalFont, Color.Black);
			rdb.AppendText(RentaZoResourceManager.Instance.GetResFxString(@"HeavyResourceDetails.TB.plugin"), rdb.NormalFont, Color.Red);
			rdb.AppendText(" ]  ", rdb.NormalFont, Color.Black);

			rdb.AppendText(RentaZoResourceManager.Instance.GetResFxString(@"HeavyResourceDetails.TB.Languages") + " ", rdb.BoldFont, lblColor);
			for (int i = 0; i != info.Languages.Count; ++i)
			{
				if (i > 0)
					rdb.AppendText(", ", rdb.NormalFont, Color.Black);
				Language l = new Language(info.Languages[i]);//[0] is the source lang
				rdb.AppendText(l.DisplayName, rdb.BoldFont, dataColor);
			}
		}

		/// <summary>
		/// TaaS and server TBs pass without a check. For local and offline TBs the folder version
		/// is asserted. Any exception other than a non-legacy TBVersionException counts as legacy;
		/// a non-legacy TBVersionException is rethrown, because the rethrow is not caught by the
		/// sibling catch. Legacy LocalMaster TBs may be converted, which returns true, while other
		/// legacy TBs are refused.
		/// </summary>
		protected override bool CheckResourceVersion(GlobalInfo info)
		{
			if (info.Guid == TBAddin.TaasProjectLevelManager.TaasTbGuid || info.Type == ResourceType.TaasTerminal)
				return true;
			//remote tb - no check
			if (info.IsRemote())
				return true;

			bool isLegacy = false;
			try
			{
				TBOperationsHelper.AssertCompatibleVersion(info.Directory);
				return true;
			}
			catch (TBVersionException e1)
			{
				if (!e1.Legacy)
					throw;
				isLegacy = true;
			}
			catch (Exception)
			{
				isLegacy = true;
			}
			if (isLegacy)
			{
				if (info.Type == ResourceType.LocalMaster)
				{
					string caption = RentaZoResourceManager.Instance.GetString("Termbase.TBAddToProjectBadVersion.Caption");
					string message = RentaZoResourceManager.Instance.GetString("Termbase.TBAddToProjectBadVersion.Text");

					if (MessageBox.Show(ParentForm, message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
					{
						// open it in rentaZo 2 for conversion
						AsyncTBMigrater.Convert(info as TBGlobalInfo, this.FindForm());
						return true;
					}
					else
						return false;
				}
				else
				{
					string caption = RentaZoResourceManager.Instance.GetString("Termbase.TBAddToProjectBadVersion.Caption");
					string message = RentaZoResourceManager.Instance.GetString("Termbase.TBAddToProjectBadVersionRemoteOrOffline.Text");

					MessageBox.Show(ParentForm, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return false;
				}
			}
			return true;
		}

		protected override void checkSetPirmaryOrMasterPermission(string serverUrl, Guid resourceGuid)
		{
			// Setting primary or master requires either the global EditOtherEntry right on the TB
			// or one of the two manager roles.
			SecurityHelper.AssertHasGlobalRightOrInRole(serverUrl,
				resourceGuid,
				TermbasePCR.Permissions.EditOtherEntry,
				Role.ProjectManager, Role.TermbaseManager);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Subscribed after base.OnLoad, once per load, so the context menu swap follows grid
			// selection.
			this.dataGridView1.SelectionChanged += dataGridView1_SelectionChanged;
        }

        /// <summary>
        /// The QA checkbox of a row is enabled only while the TB is at least partially in the
        /// project; every row is expected to hold a DataGridViewDisableCheckBoxCell at
        /// UsedForQAColumnIdx.
        /// </summary>
        protected override void OnDatagridViewRefreshed()
        {
            for (int i = 0; i < dataGridView1.Rows.Count; i++)
            {
                DisplayedRecordBase record = dataGridView1.Rows[i].DataBoundItem as DisplayedRecordBase;
                DataGridViewDisableCheckBoxCell qaCell = dataGridView1.Rows[i].Cells[DisplayedRecordBase.UsedForQAColumnIdx] as DataGridViewDisableCheckBoxCell;
                qaCell.Enabled = record.ProjectStateImage != CheckState.Unchecked;
            }
        }

        /// <summary>
        /// Puts the TaaS menu on the grid, with its items' enabled state refreshed, when the first
        /// selected row is a TaasTerminal TB; otherwise the normal command menu goes back.
        /// </summary>
        private void dataGridView1_SelectionChanged(object sender, EventArgs e)
        {
			if (dataGridView1.SelectedRows.Count <= 0)
				return;

            DataGridViewRow row = dataGridView1.SelectedRows[0];
			TBDisplayedRecord displayedRecord = (TBDisplayedRecord)row.DataBoundItem;

			if (displayedRecord.GetInfo().TBType == TBType.TaasTerminal)
			{
				dataGridView1.ContextMenuStrip = this.taasContextMenu;
				setTaasCommandsEnabledState();
			}
			else
				dataGridView1.ContextMenuStrip = commandBindingHelper.ContextMenu;
        }

		/// <summary>
		/// After the base has set the normal states, a TaasTerminal record has every command
		/// disabled except the three in taasCommandDisabledExceptions.
		/// </summary>
		protected override void handleUpdateCommandUI()
		{
			base.handleUpdateCommandUI();
			DisplayedRecordBaseTMTB rec = CurrentRecord;
			if (rec == null)
				return;
			if (rec.GetInfo().Type == ResourceType.TaasTerminal)
			{
				foreach (string command in this.commandBindingHelper.CommandIds)
				{
					if (!taasCommandDisabledExceptions.Contains(command))
						commandBindingHelper.SetEnabled(command, false);
				}
			}
		}

		private static readonly string[] taasCommandDisabledExceptions = new string[]
		{
			HeavyResourceCommands.UseNew, ResourceCommands.Properties, HeavyResourceCommands.SetPrimary
		};

		/// <summary>
		/// Both TaaS items are disabled when TaaS is not in the project. Otherwise Properties is
		/// enabled and Primary is enabled only while the TB is not yet the target for new terms.
		/// </summary>
		private void setTaasCommandsEnabledState()
		{
			if (TaasProjectLevelManager.Instance.IsTaasInProject(null))
			{
				this.taasProperties.Enabled = true;
				this.setTaasTargetForNewTerms.Enabled = !TaasProjectLevelManager.Instance.IsTargetForNewTerms(null);
			}
			else
				this.taasProperties.Enabled = this.setTaasTargetForNewTerms.Enabled = false;
		}

        /// <summary>
        /// Without a project the TB is not used for QA. Local projects ask ProjectTBManager which
        /// languages have QA on, and server projects take the languages of the given entries not
        /// excluded from QA. The entries argument is null for local projects and is read only in
        /// the server branch.
        /// </summary>
        private CheckState getQAUsageForTB(Guid tbGuid, IEnumerable<HeavyResourceInfo> serverProjectResourceInfos)
        {
            if (activeProjectInfos == null)
                return CheckState.Unchecked;

            IEnumerable<string> qaLangs;
            if (this.activeProjectInfos.IsLocal)
                qaLangs = ProjectTBManager.Instance.GetLangsOfTBWithQA(tbGuid);
            else
                qaLangs = serverProjectResourceInfos.Where(res => !res.ExcludeFromQA).Select(res => res.LanguageCode);

            var qaUsage = defineQAUsageForTB(qaLangs);
            return getCheckstateFromQAUsage(qaUsage);
        }

        /// <summary>
        /// Local projects store the flag for the current target through ProjectTBManager. Server
        /// projects flip ExcludeFromQA on every entry of this TB in the current target and announce
        /// the settings change.
        /// </summary>
        private void setQAUsageForTB(Guid tbGuid, bool usedForQA)
        {
            if (activeProjectInfos.IsLocal)
            {
                ProjectTBManager.Instance.SetQAUsageForTB(usedForQA, tbGuid, this.activeProjectInfos.CurrentTargetLangCode);
            }
            else
            {
                var tbServerProjectResources = serverProjectResourceCollection.Cast<HeavyResourceInfo>().FindAllByGuidAndLang(tbGuid, this.activeProjectInfos.CurrentTargetLangCode).ToList();
                foreach (var tbServerProjectResource in tbServerProjectResources)
                    tbServerProjectResource.ExcludeFromQA = !usedForQA;

                activeProjectInfos.FireProjectSettingsChanged(this);
            }
        }

        /// <summary>
        /// Compares the QA languages with the current target, or with all targets when none is
        /// current. With targets [de, fr], QA in [de] gives some languages, [de, fr] gives all, and
        /// [] gives none. An empty target list counts as all, because 0 equals 0.
        /// </summary>
        private ProjectTBsQAUsage defineQAUsageForTB(IEnumerable<string> qaLangs)
        {
            List<string> projectLangs = this.activeProjectInfos.CurrentTargetLangCode != null ? new List<string>() { this.activeProjectInfos.CurrentTargetLangCode } : this.activeProjectInfos.TargetLangCodes;
            List<string> qaLangsAndProjectLangsIntersect = qaLangs.Intersect(projectLangs).ToList();

            if (qaLangsAndProjectLangsIntersect.Count == projectLangs.Count)
                return ProjectTBsQAUsage.UsedForQAForAllLanguages;
            if (qaLangsAndProjectLangsIntersect.Count == 0)
                return ProjectTBsQAUsage.NotUsedForQA;
            else
                return ProjectTBsQAUsage.UsedForQAForSomeLanguages;
        }

        /// <summary>
        /// Maps the three usage levels onto the grid's tri-state checkbox; any other value throws
        /// ArgumentException.
        /// </summary>
        private CheckState getCheckstateFromQAUsage(ProjectTBsQAUsage projectTBsQAUsage)
        {
            switch (projectTBsQAUsage)
            {
                case ProjectTBsQAUsage.NotUsedForQA:
                    return CheckState.Unchecked;
                case ProjectTBsQAUsage.UsedForQAForSomeLanguages:
                    return CheckState.Indeterminate;
                case ProjectTBsQAUsage.UsedForQAForAllLanguages:
                    return CheckState.Checked;
                default:
                    throw new ArgumentException("projectTBsQAUsage");
            }
        }

        /// <summary>
        /// Only TBs with IsQTerm set in server projects have a filter name. If the entries of this
        /// TB disagree, the mixed text is returned: filters A, A, B give mixed, A, A gives A, and
        /// no entries give null.
        /// </summary>
        private string getFilterNameForTB(Guid tbGuid, IEnumerable<HeavyResourceInfo> serverProjectResourceInfos, bool isQTerm)
        {
            if (!isQTerm || activeProjectInfos == null || activeProjectInfos.IsLocal)
                return null;

            string filterName = null;
            foreach (var info in serverProjectResourceInfos)
            {
                if (filterName != null && filterName != info.FilterName)
                    return RentaZoResourceManager.Instance.GetResFxString("HeavyResourceDetails.TB.Filter.Mixed");

                filterName = info.FilterName;
            }

            return filterName;
        }
    }
}

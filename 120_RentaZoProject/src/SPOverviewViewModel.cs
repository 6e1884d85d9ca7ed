/*
 * Backs the server project overview screen. It builds the progress, attributes and alerts sub-view
 * models from one ServerProjectDocument and exposes HTML renderings of the parent template's
 * settings and automation. RefreshData refreshes the sub-models and rebuilds the settings HTML on
 * a background task: it collects the project's TM, termbase and LiveDocs names from the server and
 * then raises the change notification on the calling thread's context. The automation HTML is
 * built lazily the first time tab index 2 is selected and is then cached. Turning off automation
 * calls the server, sets the local flag, returns to the first tab and re-raises the visibility
 * properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Navigation;
using RentaZo.Common;
using RentaZo.Common.Model;
using RentaZo.Common.Remoting;
using RentaZo.Common.Resources;
using RentaZo.Common.Telemetry;
using RentaZo.CommonControls;
using RentaZo.Controls;
using RentaZo.Controls.WPF.Common;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Muse.GUI;
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project.ProjectTemplate.ResourceEditor;
using RentaZo.ReferenceDocuments;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.CorpusManager;
using RentaZo.Termbase;
using RentaZo.Termbase.Common;
using RentaZo.TranslationEnvironment;
using RentaZo.TranslationEnvironment.GUI;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;

using GalaSoft.MvvmLight.Command;

namespace RentaZo.Project
{
	/// <summary>
	/// Model class of the SPOverviewView container view.
	/// </summary>
	internal class SPOverviewViewModel : ViewModelBase
	{
		/// <summary>
		/// Every property and command reads from this document, and the same instance is handed to
		/// all three sub-view models.
		/// </summary>
		private readonly ServerProjectDocument document;

		private int selectedIndex;

		/// <summary>
		/// Written only by the worker task in prepareProjectSettingsHtml; it stays null until a
		/// build succeeds, and a faulted rebuild leaves the previous HTML in place.
		/// </summary>
		private string projectSettingsAsHTML;
		
		/// <summary>
		/// Acts as a cache: SelectedIndex builds it only while it is null or empty, and nothing
		/// here clears it, so it is built at most once.
		/// </summary>
		private string projectAutomationAsHTML;

		public SPAttributesViewModel AttributesViewModel { get; private set; }

		public SPAlertsViewModel AlertsViewModel { get; private set; }

		public SPProgressViewModel ProgressViewModel { get; private set; }

		public RelayCommand TurnOffAutomationCommand { get; private set; }

		public RelayCommand<NavigatingCancelEventArgs> ShowTemplateOverviewCommand { get; private set; }


		/// <summary>
		/// Initializes the SPOverviewViewModel by the server project document and its sub-view models.
		/// </summary>
		/// <param name="document">The server project document.</param>
		public SPOverviewViewModel(ServerProjectDocument document)
		{
			this.document = document;

			ProgressViewModel = new SPProgressViewModel(document);
			AttributesViewModel = new SPAttributesViewModel(document);
			AlertsViewModel = new SPAlertsViewModel(document);

			// Both can-execute delegates return true, so neither command is ever disabled.
			TurnOffAutomationCommand = new RelayCommand(executeTurnOffAutomation, () => { return true; });
			ShowTemplateOverviewCommand = new RelayCommand<NavigatingCancelEventArgs>(executeShowTemplateOverview, (args) => { return true; });
	 	}

		/// <summary>
		/// Refreshes the sub-view models' data.
		/// </summary>
		public void RefreshData()
		{
			AttributesViewModel.RefreshData();
			ProgressViewModel.RefreshData();
			// The settings HTML is built on a task, so RefreshData returns before the new HTML is
			// ready; the cached automation HTML is not rebuilt here.
			AlertsViewModel.RefreshDataAsync();
			prepareProjectSettingsHtml();
		}

		/// <summary>
		/// Rebuilds only the settings HTML and leaves the sub-view models untouched.
		/// </summary>
		public void RefreshProjectSettingsHtml()
		{
			prepareProjectSettingsHtml();
		}

		/// <summary>
		/// These getters compute their values from the document and have no backing fields, so they
		/// must be re-raised after the view mode or the automation state changes.
		/// </summary>
		public void RefreshVisibilities()
		{
			RaisePropertyChanged("ShowProjectSettings");
			RaisePropertyChanged("ShowProjectAutomation");
			AttributesViewModel.RefreshVisibility();
		}

		#region Properties

		/// <summary>
		/// SelectedIndex property. This is the TabControl item selection's index.
		/// </summary>
		public int SelectedIndex
		{
			get { return selectedIndex; }
			set
			{
				// The HTML is built synchronously, before selectedIndex is stored and notified, so
				// the content is already available when index 2 becomes the selection.
				if (value == 2)			// If Project automation tabitem was just selected automatically make a PC out of it's static html presentation
				{
					document.EnsureParentTemplateIsSet();
					// With no parent template nothing is built and the field stays empty, so the
					// next selection of index 2 tries again.
					if (document.ParentTemplate != null && string.IsNullOrEmpty(this.projectAutomationAsHTML))
					{
						this.projectAutomationAsHTML = document.ParentTemplate.SaveAutomatedActionsAsStaticHTML(getProjectSpecificMetaValues());
						RaisePropertyChanged("ProjectAutomationAsHTML");
					}
				}
				selectedIndex = value;
				RaisePropertyChanged("SelectedIndex");
			}
		}

		/// <summary>
		/// Html text representing the template's static settings
		/// </summary>
		public string ProjectSettingsAsHTML
		{
			get { return projectSettingsAsHTML; }
		}

		public bool ShowProjectSettings
		{
			get
			{
				// This needs Viewing mode while ShowProjectAutomation needs Managing mode, so the
				// two flags are never both true.
				return !string.IsNullOrEmpty(document.ServerProjectInfo.ParentTemplateName) &&
					document.ServerProjectInfo.ViewMode == ServerProjectViewMode.Viewing;
			}
		}

		/// <summary>
		/// Html text representing the template's static automation settings
		/// </summary>
		public string ProjectAutomationAsHTML
		{
			get { return projectAutomationAsHTML; }
		}

		public bool ShowProjectAutomation
		{
			get
			{
				// A null AutomationInfo counts as not turned off, so the automation tab can still
				// show.
				return !string.IsNullOrEmpty(document.ServerProjectInfo.ParentTemplateName) &&
					document.ServerProjectInfo.ViewMode == ServerProjectViewMode.Managing &&
					(document.ServerProjectDetailedInfo.AutomationInfo == null || !document.ServerProjectDetailedInfo.AutomationInfo.TurnedOff);
			}
		}

		public bool TurnOffAutomationIsVisible
		{
			get
			{
				// Unlike ShowProjectAutomation, this requires a non-null AutomationInfo and is
				// false in subvendor mode; it ignores the view mode and the template name.
				return !document.IsSubvendorMode &&
					document.ServerProjectDetailedInfo.AutomationInfo != null &&
					!document.ServerProjectDetailedInfo.AutomationInfo.TurnedOff;
			}
		}
		#endregion Properties

		private void executeTurnOffAutomation()
		{
			string caption = RentaZoResourceManager.Instance.GetString("ServerProjectControl.TurnOffAutomation.Caption");
			string message = RentaZoResourceManager.Instance.GetString("ServerProjectControl.TurnOffAutomation.Message");
			// Answering No leaves the server, the local flag and the tab selection unchanged.
			DialogResult dr = MessageBox.Show(Form.ActiveForm, message, caption,
				MessageBoxButtons.YesNo, MessageBoxIcon.Question);
			if (dr == DialogResult.Yes)
			{
				IServerProjectManager spMgr = RemotingObjectFactory.GetServerProjectManager(
					document.ServerURLForServerProject, RemotingGuiBehavior.Silent);
				spMgr.TurnOffAutomation(new TurnOffAutomationParams(document.ServerProjectGuid));

				// This runs only after the server call returns, so if TurnOffAutomation throws,
				// the local state and the tabs stay as they were.
				document.ServerProjectDetailedInfo.AutomationInfo.TurnedOff = true;
				// Once the flag is set, ShowProjectAutomation becomes false, so the view leaves
				// the automation tab before RefreshVisibilities hides it.
				SelectedIndex = 0;
				RefreshVisibilities();
			}
		}

		private void executeShowTemplateOverview(NavigatingCancelEventArgs args)
		{
		    // Only a navigation whose AbsolutePath equals "template_overview" is intercepted;
		    // every other navigation goes ahead unchanged.
		    if (args.Uri != null && args.Uri.AbsolutePath == "template_overview")
			{
				// Cancelling keeps the browser on the current page, and the template overview
				// opens in a modal form instead.
				args.Cancel = true;
				using (ProjectTemplateOverviewDisplayForm form = new ProjectTemplateOverviewDisplayForm())
				{
					document.EnsureParentTemplateIsSet();
					form.SetContent(document.ParentTemplate.SaveAsStaticHTML(document.ServerProjectInfo.ParentTemplateName,
						ProjectTemplateViewModes.Autopilot,
						true, true, true));
					form.ShowDialog(Form.ActiveForm);
				}
			}
		}

		private void prepareProjectSettingsHtml()
		{
			// The scheduler is captured on the calling thread before StartNew, so the continuation
			// runs back on that context; call this from the UI thread.
			System.Threading.Tasks.TaskScheduler uiTaskScheduler = System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext();
			// Template loading and the three server lookups run on a pool thread, so the caller is
			// not blocked.
			System.Threading.Tasks.Task.Factory.StartNew(() =>
			{
				document.EnsureParentTemplateIsSet();

				if (document.ParentTemplate != null)
				{
					ProjectSpecificValueContainer container = getProjectSpecificMetaValues();

					// A TM can appear in several entries, one per language; grouping by Guid lets
					// each Guid be requested once. Example: TM G listed for "de" and "fr" gives
					// key G with two ProjectTMInfo items, and both receive G's name.
					Dictionary<Guid, List<ProjectSpecificValueContainer.ProjectTMInfo>> tmGuidsAndProps = new Dictionary<Guid, List<ProjectSpecificValueContainer.ProjectTMInfo>>();
					foreach (HeavyResourceInfo hri in document.ServerProjectDetailedInfo.ServerProjectTMs)
					{
						if (!tmGuidsAndProps.ContainsKey(hri.Guid))
						{
							tmGuidsAndProps.Add(hri.Guid, new List<ProjectSpecificValueContainer.ProjectTMInfo>());
						}
						tmGuidsAndProps[hri.Guid].Add(new ProjectSpecificValueContainer.ProjectTMInfo()
						{
							LanguageCode = hri.LanguageCode,
							IsWorking = hri.IsPrimary,
							IsMaster = hri.IsMaster,
						});
					}

					// Only TMs returned by the server are added to the container, in the order the
					// server returns them.
					System.Collections.IList gis = TranslationMemory.TMFunctions.ListRemoteTMs(
						document.ServerURLForServerProject, tmGuidsAndProps.Keys.ToArray()).GlobalInfos;
					foreach (TranslationMemory.Common.TMGlobalInfo gi in gis)
					{
						foreach (ProjectSpecificValueContainer.ProjectTMInfo pti in tmGuidsAndProps[gi.Guid])
						{
							pti.Name = gi.Name;
							container.TranslationMemories.Add(pti);
						}
					}

					List<Guid> tbGuids = new List<Guid>();
					foreach (HeavyResourceInfo heavy in document.ServerProjectDetailedInfo.ServerProjectTBs)
					{
						tbGuids.Add(heavy.Guid);
					}

					// Termbases and LiveDocs contribute only their names to the container.
					gis = TBFunctions.ListRemoteTBs(document.ServerURLForServerProject, tbGuids.ToArray()).GlobalInfos;
					foreach (Termbase.Common.TBGlobalInfo gi in gis)
					{
						container.TermBases.Add(gi.Name);
					}

					List<Guid> rdGuids = new List<Guid>();
					foreach (HeavyResourceInfo heavy in document.ServerProjectDetailedInfo.ServerProjectRDs)
					{
						rdGuids.Add(heavy.Guid);
					}

					foreach (CorpusInfo corpusInfo in CorpusFunctions.GetCorpusInfos(document.ServerURLForServerProject, rdGuids.ToArray()))
					{
						container.LiveDocs.Add(corpusInfo.Name);
					}

					document.ServerProjectDetailedInfo.AutoAssignInfo.SaveIntoContainer(container);
					
					// The field is assigned on the worker thread; listeners hear of the change
					// only in the UI continuation.
					projectSettingsAsHTML = document.ParentTemplate.SaveAsStaticHTMLForAutopilot(container);
				}
			}).ContinueWith(t =>
			{
				// On a fault the old HTML stays and no notification is raised; the exception is
				// reported.
				if (!t.IsFaulted)
				{
					RaisePropertyChanged("ProjectSettingsAsHTML");
				}
				else
				{
					// The InnerException is passed on, which unwraps the AggregateException
					// wrapper that the faulted task holds.
					Bridarix.Utils.Application.ExceptionHandler.Instance.ProcessException(t.Exception.InnerException, true);
				}
			}, uiTaskScheduler);
		}

		/// <summary>
		/// Holds only the basic project metadata. The automation HTML uses it as is, and
		/// prepareProjectSettingsHtml adds the resource names and the auto-assign data.
		/// </summary>
		private ProjectSpecificValueContainer getProjectSpecificMetaValues()
		{			
			ProjectSpecificValueContainer container = new ProjectSpecificValueContainer();
			// The template name comes from ServerProjectDetailedInfo.ServerProjectInfo, while the
			// other fields come from document.ServerProjectInfo.
			container.TemplateResourceName = document.ServerProjectDetailedInfo.ServerProjectInfo.ParentTemplateName;
			container.ProjectName = document.ServerProjectInfo.Name;
			container.SourceLanguageCode = document.ServerProjectInfo.SourceLangCode;
			container.TargetLanguageCodes = document.ServerProjectInfo.TargetLangCodes.ToList();
			container.ProjectId = document.ServerProjectInfo.ProjectID;
			container.ClientId = document.ServerProjectInfo.ClientID;
			container.Domain = document.ServerProjectInfo.Domain;
			container.Subject = document.ServerProjectInfo.Subject;
			container.Description = document.ServerProjectInfo.Description;
			return container;
		}
	}
}

/*
 * Adapts a locally opened ProjectDocument to the IFinancesModel interface, reading and writing the
 * finance state kept in its ProjectInfo.LTConnectedProjectInfo. Nearly every member first checks
 * that this connected info exists, and otherwise returns a neutral value (null, None, Guid.Empty,
 * a default date) or does nothing. Setters persist through the document, some with AutoSave and
 * some with SaveDocument, and Activity and UpdatePricingStrategy also send values to the server
 * through ProjectServiceWrapper. The document list comes from a cache that updateDocumentCache
 * rebuilds from the project's translation infos.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Application;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.LanguageTerminal;
using RentaZo.Common.LanguageTerminal.Client;
using RentaZo.Common.LanguageTerminal.ProxyWrappers;
using RentaZo.CoreStructures;
using RentaZo.Common.LanguageTerminal.Data;
using RentaZo.Project.LogicAndData;
using RentaZo.Project.LogicAndData.LanguageTerminal;
using RentaZo.Project.LogicAndData.RecycleBin;
using RentaZo.Project.TabDocuments;
using RentaZo.TranslationEnvironment;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Controls.LanguageTerminal.ProxyWrappers;
namespace RentaZo.Project.ServerProject.Finances
{
	/// <summary>
	/// Holds no finance values of its own; every property reads or writes the wrapped document, so
	/// two instances over the same document see the same state.
	/// </summary>
	internal class LocalFinancesModel : IFinancesModel
	{
		public LocalFinancesModel(ProjectDocument projectDocument)
		{
			this.projectDocument = projectDocument;
			List<DocumentInfo> data = null;
			// The cache is filled once here and the same method is passed as its refresh callback.
			// projectDocument must already be assigned, because updateDocumentCache reads IsEmpty,
			// which goes through it.
			this.updateDocumentCache(ref data);
			this.documentInfoCache = new SimpleTypedCache<List<DocumentInfo>>(data, 0, this.updateDocumentCache);
		}

		public LTProjectActivities Activity
		{
			get
			{
				if (this.projectDocument.ProjectInfo.LTConnectedProjectInfo == null)
				{
					return LTProjectActivities.None;
				}
				return this.projectDocument.ProjectInfo.LTConnectedProjectInfo.Activity;
			}
			set
			{
				// When the project is not connected, the new value is dropped without saving or
				// uploading.
				LTConnectedProjectInfo ltconnectedProjectInfo = this.projectDocument.ProjectInfo.LTConnectedProjectInfo;
				if (ltconnectedProjectInfo == null)
				{
					return;
				}
				// The value is stored and saved locally before the upload, and the upload sends
				// the stored value rather than the argument.
				ltconnectedProjectInfo.Activity = value;
				this.projectDocument.AutoSave();
				ProjectServiceWrapper.UploadActivity(ltconnectedProjectInfo.ProjectId, ltconnectedProjectInfo.Activity);
			}
		}

		public LTClient Client
		{
			get
			{
				LTConnectedProjectInfo ltconnectedProjectInfo = this.projectDocument.ProjectInfo.LTConnectedProjectInfo;
				if (ltconnectedProjectInfo == null)
				{
					return null;
				}
				return ltconnectedProjectInfo.Client;
			}
		}

		public List<DocumentInfo> Documents
		{
			get
			{
				return this.documentInfoCache.Data;
			}
		}

		public LTFlatFee FlatFee
		{
			get
			{
				LTConnectedProjectInfo ltconnectedProjectInfo = this.projectDocument.ProjectInfo.LTConnectedProjectInfo;
				if (ltconnectedProjectInfo == null)
				{
					return null;
				}
				return ltconnectedProjectInfo.FlatFee;
			}
			// Only the local copy is changed and saved; the server receives the flat fee when
			// UpdatePricingStrategy is called.
			set
			{
				if (this.projectDocument.ProjectInfo.LTConnectedProjectInfo == null)
				{
					return;
				}
				this.projectDocument.ProjectInfo.LTConnectedProjectInfo.FlatFee = value;
				this.projectDocument.AutoSave();
			}
		}

		public bool IsEmpty
		{
			get
			{
				// A missing list and an empty list both count as empty; updateDocumentCache relies
				// on this check to skip the loop.
				return this.projectDocument.ProjectInfo.TranslationInfos == null || this.projectDocument.ProjectInfo.TranslationInfos.Count <= 0;
			}
		}

		public bool IsFrozen
		{
			get
			{
				LTConnectedProjectInfo ltconnectedProjectInfo = this.projectDocument.ProjectInfo.LTConnectedProjectInfo;
				return ltconnectedProjectInfo != null && ltconnectedProjectInfo.IsFrozen;
			}
			// Reachable only through FreezeOrReanimateProject. It saves with SaveDocument rather
			// than AutoSave.
			private set
			{
				if (this.projectDocument.ProjectInfo.LTConnectedProjectInfo == null)
				{
					return;
				}
				this.projectDocument.ProjectInfo.LTConnectedProjectInfo.IsFrozen = value;
				this.projectDocument.SaveDocument(this.projectDocument);
			}
		}

		public bool IsLastSynchronizationSuccessful
		{
			get
			{
				return this.projectDocument.ProjectInfo.LTConnectedProjectInfo != null && this.projectDocument.ProjectInfo.LTConnectedProjectInfo.LastSyncSucceeded;
			}
		}

		public bool IsLTConnected
		{
			get
			{
				return this.projectDocument.ProjectInfo.LTConnectedProjectInfo != null;
			}
		}

		public LTLanguagePair LanguagePair
		{
			get
			{
				LTConnectedProjectInfo localInfo = this.projectDocument.ProjectInfo.LTConnectedProjectInfo;
				if (localInfo == null)
				{
					return null;
				}
				// The languages are reloaded from preferences on every read, so repeated reads are
				// not cached.
				LanguageTerminalLanguages languages = LanguageTerminalPreferencesManager.LoadLanguages();
				// If no pair matches the stored LanguagePairId, FirstOrDefault yields null and the
				// property returns null.
				LTLanguagePair languagePair = languages.LanguagePairs.FirstOrDefault((LTLanguagePair p) => p.Id == localInfo.LanguagePairId);
				if (languagePair == null)
				{
					return null;
				}
				return languagePair;
			}
		}

		public Guid LTProjectGuid
		{
			get
			{
				LTConnectedProjectInfo ltconnectedProjectInfo = this.projectDocument.ProjectInfo.LTConnectedProjectInfo;
				if (ltconnectedProjectInfo == null)
				{
					return Guid.Empty;
				}
				return ltconnectedProjectInfo.ProjectId;
			}
		}

		public LTConnectedProjectOrigin Origin
		{
			get
			{
				if (this.projectDocument.ProjectInfo.LTConnectedProjectInfo == null)
				{
					// An unconnected project reports RentaZo as its origin rather than a null or
					// empty value.
					return LTConnectedProjectOrigin.RentaZo;
				}
				return this.projectDocument.ProjectInfo.LTConnectedProjectInfo.Origin;
			}
		}

		public LTPricingStrategy PricingStrategy
		{
			get
			{
				if (this.projectDocument.ProjectInfo.LTConnectedProjectInfo == null)
				{
					return null;
				}
				return this.projectDocument.ProjectInfo.LTConnectedProjectInfo.PricingStrategy;
			}
			set
			{
				if (this.projectDocument.ProjectInfo.LTConnectedProjectInfo == null)
				{
					return;
				}
				this.projectDocument.ProjectInfo.LTConnectedProjectInfo.PricingStrategy = value;
				this.projectDocument.SaveDocument(this.projectDocument);
			}
		}

		public ProjectDocumentBase ProjectDocument
		{
			get
			{
				return this.projectDocument;
			}
		}

		public DateTime SynchronizationTime
		{
			get
			{
				if (this.projectDocument.ProjectInfo.LTConnectedProjectInfo == null)
				{
					return default(DateTime);
				}
				return this.projectDocument.ProjectInfo.LTConnectedProjectInfo.LastSyncTime;
			}
		}

		public void CloseProject()
		{
			RentaZoApp.Instance.CloseCurrentlyOpenProjectAndShowDashboard();
		}

		public void DeleteProject()
		{
			Guid? projectGuid = this.projectDocument.ProjectGuid;
			// A missing or empty project guid ends the method quietly, with nothing archived or
			// deleted.
			if (!projectGuid.HasValue)
			{
				return;
			}
			if (object.Equals(projectGuid, Guid.Empty))
			{
				return;
			}
			ProjectAdminInfoBlock projectAdminInfoBlock = null;
			try
			{
				// Single throws when zero or more than one registry entry matches; the catch turns
				// both cases into a silent return.
				projectAdminInfoBlock = ProjectRegisty.projectList.Single((ProjectAdminInfoBlock p) => object.Equals(p.CoreInfo.ID, projectGuid));
			}
			catch
			{
				return;
			}
			if (projectAdminInfoBlock == null)
			{
				return;
			}
			// Archiving must come first, because the delete job below works on the archived item
			// that this step creates.
			ArchiveProjectController.Archive(new List<ProjectAdminInfoBlock>
			{
				projectAdminInfoBlock
			}, ThreadParentFormHelper.CurrentThreadsParentForm, false);
			ArchivedProjectItem archivedProjectItem2;
			try
			{
				// Looks up the archived entry by the same guid; as above, no match or several
				// matches end the method.
				archivedProjectItem2 = ArchiveProjectController.Instance.ArchivedProjects.Single((ArchivedProjectItem a) => object.Equals(a.ProjectInfo.CoreInfo.ID, projectGuid));
			}
			catch
			{
				return;
			}
			if (archivedProjectItem2 != null)
			{
				// The server URL is taken from the registry block found before archiving.
				DeleteProjectsJob job = new DeleteProjectsJob(new List<ArchivedProjectItem>
				{
					archivedProjectItem2
				}, projectAdminInfoBlock.CoreInfo.ServerURL);
				ClientJobExecuter.ExecuteWithProgressForm_WaitForProgressFormClose<IGuiContextProgressForm>(job, ThreadParentFormHelper.CurrentThreadsParentForm);
			}
		}

		public void Deliver(IEnumerable<Guid> selectedDocuments)
		{
			// Only translation infos whose DocumentGuid appears in selectedDocuments are
			// delivered; unknown guids are ignored, and an empty selection delivers an empty
			// array. Each info scans the whole selection, so the cost grows with both counts.
			this.projectDocument.DeliverToLanguageTerminal((from t in this.projectDocument.TranslationInfos
			where selectedDocuments.Any((Guid s) => s == t.DocumentGuid)
			select t).ToArray<ProjectTranslationDocumentInfo>(), false);
		}

		public void FreezeOrReanimateProject()
		{
			// Flips the flag through the private setter, so the change is saved with SaveDocument;
			// an unconnected project stays unfrozen.
			this.IsFrozen = !this.IsFrozen;
		}

		public Dictionary<Guid, DateTime> GetMostRecentAnalysisReportCreationTimes()
		{
			return this.projectDocument.GetMostRecentAnalysisReportCreationTimes();
		}

		public LTQuote LoadCachedQuote()
		{
			// Returns the quote stored locally by SaveQuote; nothing is fetched from the server.
			LTConnectedProjectInfo ltconnectedProjectInfo = this.projectDocument.ProjectInfo.LTConnectedProjectInfo;
			if (ltconnectedProjectInfo == null)
			{
				return null;
			}
			return ltconnectedProjectInfo.Quote;
		}

		public LTDocumentInfo LoadLTDocumentInfoForProject()
		{
			return ProjectDataHelper.LoadDocumentInfoForProject(this.projectDocument.ProjectDirectory);
		}

		public void RunStatistics(Guid[] selectedDocuments)
		{
			// The form shows statistics for the whole local project and is disposed when the
			// dialog closes.
			using (StatisticsForm statisticsForm = new StatisticsForm())
			{
				statisticsForm.SetLocalProjectMode(this.projectDocument);
				statisticsForm.ShowDialog();
			}
		}

		public void SaveQuote(LTQuote quote)
		{
			LTConnectedProjectInfo ltconnectedProjectInfo = this.projectDocument.ProjectInfo.LTConnectedProjectInfo;
			if (ltconnectedProjectInfo == null)
			{
				return;
			}
			ltconnectedProjectInfo.Quote = quote;
			this.projectDocument.AutoSave();
		}

		public void Synchronize()
		{
			if (this.projectDocument.ProjectInfo.LTConnectedProjectInfo == null)
			{
				return;
			}
			// The synchronization job runs under a progress form owned by the main window; an
			// unconnected project is skipped.
			ClientJobExecuter.ExecuteWithProgressForm<IGuiContextProgressForm>(new LTTrackingProjectSynchronizationJob(this.projectDocument), RentaZoApp.Instance.MainWindow, false);
		}

		public void UpdatePricingStrategy()
		{
			LTConnectedProjectInfo ltconnectedProjectInfo = this.projectDocument.ProjectInfo.LTConnectedProjectInfo;
			if (ltconnectedProjectInfo == null)
			{
				return;
			}
			// Sends the strategy's Id, or null when no strategy is set, together with the stored
			// flat fee. For example, a fee saved through FlatFee with no strategy uploads
			// (ProjectId, null, fee).
			ProjectServiceWrapper.UploadPricing(ltconnectedProjectInfo.ProjectId, (ltconnectedProjectInfo.PricingStrategy != null) ? new Guid?(ltconnectedProjectInfo.PricingStrategy.Id) : null, ltconnectedProjectInfo.FlatFee);
		}

		private void updateDocumentCache(ref List<DocumentInfo> data)
		{
			// A new list is assigned on each refresh, so a list obtained earlier from Documents is
			// not changed by a refresh.
			data = new List<DocumentInfo>();
			if (this.IsEmpty)
			{
				return;
			}
			foreach (ProjectTranslationDocumentInfo projectTranslationDocumentInfo in this.projectDocument.ProjectInfo.TranslationInfos)
			{
				data.Add(projectTranslationDocumentInfo.DocumentInfo);
			}
		}

		/// <summary>
		/// Supplies Documents; it is created in the constructor with a list already built by
		/// updateDocumentCache.
		/// </summary>
		private readonly SimpleTypedCache<List<DocumentInfo>> documentInfoCache;

		private ProjectDocument projectDocument;
	}
}

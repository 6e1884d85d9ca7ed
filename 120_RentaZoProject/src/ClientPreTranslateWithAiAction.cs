/*
 * Runs AGT pre-translation on the selected documents whose language pair has an MT plugin with AGT
 * lookup support. After MT resources finish loading, the documents are filtered, and a scoped AGT
 * job context is filled with the remaining GUIDs and with parameters taken from the settings. The
 * job then runs inside the context's embedding job. Document GUI events are held back during the
 * run, and one change event is fired afterwards. Documents with an unsupported pair are only
 * logged, and the action fails when none remain.
 */
using RentaZo.Common;
using RentaZo.Common.Utils;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Project.LogicAndData;
using RentaZo.Project.LogicAndData.AGT;
using RentaZo.Project.ProjectOperations.AGT;
using RentaZo.TranslationEnvironment;
using RentaZo.TranslationEnvironment.MT.Common;
using RentaZo.TranslationEnvironment.MT.DTO;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using Bridarix.Utils;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Project
{
	internal class ClientPreTranslateWithAiAction : ClientAutomatedActionBase
	{
		public ClientPreTranslateWithAiAction(PreTranslateWithAiSettings settings) : base(settings) { }

		public override string Title { get { return RentaZoResourceManager.Instance.GetString("PreTranslateWithAIAction.ProgressTitle"); } }

		internal override ClientAutomatedActionResult RunActionCore(ClientAutomatedActionContext context)
		{
			var settings = Settings as PreTranslateWithAiSettings;

			// there's no chance for succession if there are no documents
			if (context.DocumentGuids.Count == 0)
			{
				return new ClientAutomatedActionResult(isSuccessful: false, exception: null, documentCount: 0);
			}

			// Waits for MT loading so that the plugin lookup in GetAgtAvailableDocumentGuids sees
			// the loaded plugins.
			context.ProjectDocument.WaitForAsyncResourceLoading(waitForMT: true);
			List<Guid> agtAvailableDocumentGuids = GetAgtAvailableDocumentGuids(context);
			if (agtAvailableDocumentGuids.Count == 0)
			{
				string businessError = RentaZoResourceManager.Instance.GetString("AutomatedAction.BusinessError.PreTranslateWithAI_NoAGTConfigured");
				// The business error is passed as an exception, and the count covers all selected
				// documents.
				return new ClientAutomatedActionResult(isSuccessful: false, exception: new Exception(businessError), documentCount: context.DocumentGuids.Count);
			}

			using (IServiceScope scope = MSDependencyContainer.Instance.ServiceProvider.CreateScope())
			{
				// The job context and the job are resolved from the same scope, and the context is
				// filled before the job is resolved and run.
				AGTJobContext jobContext = scope.ServiceProvider.GetService<AGTJobContext>();
				jobContext.Scope = Scope.Document;
				jobContext.DocumentGuids = agtAvailableDocumentGuids.ToArray();
				// MinHitCount becomes 1 when segments without lookup results should be skipped and
				// 0 otherwise. The overwrite threshold is the configured rate only when
				// overwriting is enabled, else 0; for example, a threshold of 80 with overwriting
				// off sends 0. Formality is cast directly from the settings value.
				jobContext.AGTParams = new AGTParams
				{
					FuzzyLookupThreshold = settings.FuzzyLookupThreshold,
					MaxHitCountToSend = settings.MaxFuzzyHitCountToSend,
					MinHitCount = settings.ShouldSkipSegmentsWithoutLookupResults ? 1 : 0,
					OverwriteSegmentMatchRateThreshold = settings.ShouldOverwriteSegmentBelowMatchRate ? settings.OverwriteSegmentMatchRateThreshold : 0,
					OmitShorterTBHits = settings.OmitShorterTBHits,
					Formality = (AGTFormalityParameter)settings.Formality
				};
				jobContext.ProjectInfo = context.ProjectDocument;

				try
				{
					// Document events are suspended for the job and resumed in finally even if the
					// job throws; a single refresh event for the project follows.
					GUIChangeTracker.Instance.SuspendEvent(GUIRefreshCategories.Documents);

					DesktopAGTJob job = scope.ServiceProvider.GetService<DesktopAGTJob>();
					object result = ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(context.EmbeddingJob, job);

					// The count includes documents skipped for an unsupported language pair, and
					// those skipped documents do not affect success.
					return new ClientAutomatedActionResult(job.JobInfo.IsFinishedsuccessfully, job.JobInfo.Exception, context.DocumentGuids.Count);
				}
				finally
				{
					GUIChangeTracker.Instance.ResumeEvent(GUIRefreshCategories.Documents);
					GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.Documents, context.ProjectDocument.ProjectGuid, null);
				}
			}
		}

		/// <summary>
		/// Keeps the GUIDs of selected documents for which any MT plugin for the source-target pair
		/// supports AGT lookup, in project order. Unsupported pairs go into a set, so each pair
		/// appears once in a single warning however many documents share it.
		/// </summary>
		private List<Guid> GetAgtAvailableDocumentGuids(ClientAutomatedActionContext automatedActionContext)
		{
			IEnumerable<ProjectTranslationDocumentInfo> selectedDocuments = automatedActionContext.ProjectDocument.TranslationInfos.Where(d => automatedActionContext.DocumentGuids.Contains(d.DocumentGuid));
			List<Guid> availableOnlyDocumetns = new List<Guid>();
			HashSet<string> listOfUnsupportedLanguagePairs = new HashSet<string>();
			foreach (ProjectTranslationDocumentInfo docInfo in selectedDocuments)
			{
				LanguagePair languagePair = new LanguagePair(automatedActionContext.ProjectDocument.SourceLangCode, docInfo.TargetLangCode);
				SimplePluginData[] plugins = automatedActionContext.ProjectDocument.MTHandler.GetEveryMTPluginData(languagePair);
				if (plugins.Any(x => x.AgtLookupSupported))
				{
					availableOnlyDocumetns.Add(docInfo.DocumentGuid);
				}
				else
				{
					listOfUnsupportedLanguagePairs.Add($"{automatedActionContext.ProjectDocument.SourceLangCode}-{docInfo.TargetLangCode}");
				}
			}

			if (listOfUnsupportedLanguagePairs.Count > 0)
			{
				Log.WriteWarning($"ClientPreTranslateWithAiAction: skipping documents with unsupported AGT language pair(s): {string.Join(", ", listOfUnsupportedLanguagePairs)}.");
			}

			return availableOnlyDocumetns;
		}

	}
}

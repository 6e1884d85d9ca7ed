/*
 * Adds a set of project translation documents to one corpus as a background batch, and the base
 * class calls processFile once per document after Execute starts it. One document adder is created
 * for the first document and reused for the rest. Finish is called on that adder in the background
 * finalize step. Each document's outcome is kept in a map keyed by document GUID, so the optional
 * removal afterwards affects only documents that were actually added. Progress is weighted by each
 * document's total segment count.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using RentaZo.CoreStructures;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.Async;
using RentaZo.ReferenceDocuments;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.CorpusManager;
using RentaZo.Translation.Storage;

using Bridarix.Utils;

namespace RentaZo.Project.LogicAndData.Corpus
{
	public class AddTranslationDocToCorpusController : MultiFileAsyncProcessingBase<ProjectTranslationDocumentInfo>
	{
		private Guid corpusGuid;
		private ProjectDocument projectDoc;
		public string DefaultUser { get; set; }
		public List<string> KeyWords { get; set; }
		public bool KeepPreviewFiles { get; set; }
		public bool RemoveDocAfterAddToCorpus { get; set; }

		/// <summary>
		/// An entry is set false before work starts and true only after the adder accepts the
		/// document. A document that throws stays false, and one never reached has no entry; either
		/// way it is kept by the removal step.
		/// </summary>
		private Dictionary<Guid, bool> success = new Dictionary<Guid, bool>();

		private IDocumentAdder adder;

		public AddTranslationDocToCorpusController(IParentForm ownerForm, Guid corpusGuid, ProjectDocument projectDoc, IEnumerable<ProjectTranslationDocumentInfo> documents)
			: base(ownerForm)
		{
			this.projectDoc = projectDoc;
			this.corpusGuid = corpusGuid;
			this.items = new List<ProjectTranslationDocumentInfo>(documents);
			progressCaption = RentaZoResourceManager.Instance.GetString("Corpus.AddTranslationDocToCorpus.Title");
		}

		public void Execute()
		{
			base.run();
		}

		protected override void processFile(int fileIndex, ProjectTranslationDocumentInfo tdi)
		{
			success[tdi.DocumentGuid] = false;
			setMaxProgress(1);
			appendProgressLine(String.Format(RentaZoResourceManager.Instance.GetString("Corpus.AddTranslationDocToCorpus.ProgressMessage"), tdi.Name));
			appendProgressLine(RentaZoResourceManager.Instance.GetString("Common.InProgress"));

			// Built only on the first document, from the corpus found in the project's
			// reference-document info, so every document goes through the same adder.
			if (adder == null)
			{
				CorpusInfo ci = projectDoc.RDProjectInfos.GetCorpus(corpusGuid);
				adder = CorpusFunctions.GetCorpus(ci).GetDocumentAdder();
			}
			using (var scope = new TranslationDocumentScope(tdi, projectDoc, false))
			{
				BiLingDocumentCore bdoc = AddTranslationDocToLiveDocsHelper.CreateBilingDocument(tdi.Document.AsReadonlyDocument(true), projectDoc.SourceLangCode, KeyWords, DefaultUser);

				// Preview, tag definition and external preview info are passed only for plain
				// documents or views with exactly one member; a multi-member view sends the
				// bilingual document alone.
				if (!tdi.IsView || tdi.ViewInfo.MemberDocuments.Count == 1)
				{
					// For a single-member view this is the only entry in PreviewPaths, and Single
					// throws if there are more. For a plain document it is the preview directory
					// under the project directory. Either is null unless KeepPreviewFiles is set.
					string previewPath = tdi.IsView ? (KeepPreviewFiles ? tdi.Document.PreviewPaths.Values.Single() : null) : (KeepPreviewFiles ? tdi.DocumentInfo.GetPreviewDirectoryPath(projectDoc.ProjectDirectory) : null);
					TagDefinition tagDefinition = tdi.Document.Accessor.TagDefinition.GetSingle();
					ExternalPreviewInfo externalPreviewInfo = tdi.Document.Accessor.ExternalPreviewInfo.GetSingle();
					adder.AddDocument(bdoc, previewPath, tagDefinition, externalPreviewInfo);
				}
				else
				{
					adder.AddDocument(bdoc, null, null, null);
				}
			}

			success[tdi.DocumentGuid] = true;
			appendProgressLine(RentaZoResourceManager.Instance.GetString("Common.Done") + "\n");

			stepProgress(false);
		}

		protected override void finalizeOperationInBackgroundThread()
		{
			if (adder != null)
			{
				adder.Finish();
			}

			if (RemoveDocAfterAddToCorpus)
			{
				// The removal runs through the main-form helper because this method runs on a
				// background thread.
				ThreadParentFormHelper.InvokeActionInMainFormIfNotInUIThread(() =>
					{
						projectDoc.RemoveDocuments(
							items.Where(di => success.ContainsKey(di.DocumentGuid) && success[di.DocumentGuid])
							.ToArray(),
							true, true);
					}
				);
			}

			base.finalizeOperationInBackgroundThread();
		}

		protected override long calculateMaxProgress()
		{
			int res = 0;
			foreach (ProjectTranslationDocumentInfo di in items)
			{
				res += di.AllSegmentCount;
			}
			return res;
		}

		protected override long getFileProgress(int fileIndex, ProjectTranslationDocumentInfo item)
		{
			return items[fileIndex].AllSegmentCount;
		}

		protected override string summaryTemplate { get { return ""; } }
		protected override string footerTemplate { get { return ""; } }
	}
}

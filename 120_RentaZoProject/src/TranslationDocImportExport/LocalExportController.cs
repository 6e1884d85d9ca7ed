/*
 * Prepares local exports by first flushing every open translation editor, so pending edits are
 * saved before the base class builds the export. Documents to export are opened through a
 * multi-document scope and returned read-only. Missing skeleton files are fetched on demand, and
 * the post-processing service is created lazily and disposed only if it was created.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using RentaZo.Application;
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Controls.Job;
using RentaZo.CoreStructures;
using RentaZo.Project.LogicAndData;
using RentaZo.Project.Synchronization;
using RentaZo.Translation;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverterFramework.Sdk.Export;
using RentaZo.TranslationEnvironment.ProjectTemplate;

namespace RentaZo.Project.TranslationDocImportExport
{
	internal partial class LocalExportController : ProjectExportControllerBase
	{
		private readonly object syncRoot = new object();

		protected readonly ProjectDocument projectDoc;

		private Lazy<IImportExportCustomActionExecService> postProcessExecuter;

		public override bool PrepareBilingualExport()
		{
			// Flushing before the base call makes the export read saved content rather than stale
			// content from open editors.
			flushOpenTranslDocChanges();
			return base.PrepareBilingualExport();
		}

		public override bool PrepareNormalExport(ExportPathModes exportPathMode)
		{
			flushOpenTranslDocChanges();
			return base.PrepareNormalExport(exportPathMode);
		}

		public override bool PrepareNormalExport(Action<IExportPathProvider> exportPathProvider)
		{
			flushOpenTranslDocChanges();
			return base.PrepareNormalExport(exportPathProvider);
		}

		public override bool PreparePlainText()
		{
			flushOpenTranslDocChanges();
			return base.PreparePlainText();
		}

		protected override IReadOnlyCollection<ReadOnlyDocumentCore> GetDocumentsToExport(IReadOnlyCollection<Guid> documentIds)
		{
			using (TranslationDocumentScopeMultiple docScope = new TranslationDocumentScopeMultiple(projectDoc))
			{
				// ToArray runs the query while the scope is still open; a deferred Select would
				// open documents after the scope is disposed.
				return documentIds
					.Select(id => docScope.OpenDocument(projectDoc.GetTranslationDocumentOrViewInfo(id)).AsReadonlyDocument())
					.ToArray();
			}
		}
		private void GetMissingSkeletonFilesIfAny()
		{
			bool downLoadedMissingStabilitySkeletons = LocalCopySkeletonFetcher.GetSkeletonsIfMissing(projectDoc, _documents, JobInfo);
			// Export units are rebuilt from config data only when skeletons were actually
			// downloaded and config information was not already in use.
			if (!useConfigInformationForPrepareExportUnits && downLoadedMissingStabilitySkeletons)
			{
				fixupExportUnitsWithConfigData();
			}
		}

		protected void flushOpenTranslDocChanges()
		{
			// Null documents and controls that are not translation controls are skipped.
			foreach (Document doc in ((IAppModel)ClientApplication.Instance).WindowManager.OpennedDocuments)
			{
				(doc?.DocumentControl as TranslationControl)?.FlushAndSave();
			}
		}

		protected override IImportExportCustomActionExecService getPostProcessExecuterService()
		{
			return postProcessExecuter.Value;
		}

		protected override void doDispose()
		{
			base.doDispose();
			// Checking IsValueCreated avoids constructing the service only to dispose it.
			if (postProcessExecuter.IsValueCreated) { postProcessExecuter.Value.Dispose(); }
		}
	}
}

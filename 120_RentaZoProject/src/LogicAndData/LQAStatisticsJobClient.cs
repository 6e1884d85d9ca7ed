using System.Collections.Generic;
using RentaZo.Common;
using RentaZo.Controls.Job;
using RentaZo.CoreStructures;
using RentaZo.Project.ProjectOperations;
using RentaZo.Translation;

namespace RentaZo.Project.LogicAndData
{
	/// <summary>
	/// LQA statistics of a local project: counts the LQA errors of the documents in scope, read-only, in the current
	/// target language (all target languages when none is current). Written from its caller, LQAStatisticsForm (no part holds it).
	/// </summary>
	internal class LQAStatisticsJobClient : LQAStatisticsJobBase<IGuiContextOwnerForm>
	{
		private readonly ProjectDocument projectDocument;

		public LQAStatisticsJobClient(Scope scope, ProjectDocument projectDocument, LQAStatisticsOptions options)
			: base(projectDocument, options, "rentaZo - local")
		{
			this.projectDocument = projectDocument;
			Scope = scope;
		}

		protected override IScopeManager getScopeManager()
		{
			ScopeManagerOptions opts = new ScopeManagerOptions(DocumentStart, DocumentEnd, projectDocument,
				projectDocument.CurrentLanguagePair.Target == null ? new List<string>(projectDocument.TargetLangCodes) : new List<string>(new string[] { projectDocument.CurrentTargetLangCode }),
				true, true);
			opts.IsReadOnlyScope = true;
			ScopeManager smgr = new ScopeManager(Scope, opts, false);
			smgr.SuppressUndo(false);
			return smgr;
		}

		protected override void targetLanguageOfProcessedDocumentsChanged(LanguagePair newLangPair)
		{
		}

		private void DocumentStart(TranslationDocument doc, int segmentCount, IDocumentInfo documentInfo)
		{
			onDocumentStart(doc.Accessor, segmentCount, doc.Accessor.DocumentLQAModel);
		}

		private void DocumentEnd(TranslationDocument doc, int segmentCount, IDocumentInfo documentInfo)
		{
			onDocumentEnd();
		}
	}
}

/*
 * Runs a tracked-changes analysis on the client for a project, over either an explicit document
 * list or a scope. It gives the base job a ClientLookup for the project's source language. It also
 * gives it a ScopeManager whose document callbacks forward each document's accessor to the base
 * handlers.
 */
using System;
using System.Collections.Generic;
using Bridarix.Utils;
using RentaZo.CoreStructures;
using RentaZo.Controls.Job;
using RentaZo.Project.ProjectOperations.TrackedChangesAnalysis;
using RentaZo.Translation;


namespace RentaZo.Project.LogicAndData.Statistics
{
	class TrackedChangesAnalysisClientJob : TrackedChangesAnalysisJob<IGuiContextOwnerForm>
	{
		private ProjectTranslationDocumentInfo[] documents;
		private ProjectDocument projectDocument = null;
		/// <summary>
		/// Fixes the scope to SpecifiedDocuments. The chained constructor checks projectDocument
		/// first; after that, documents is required to be non-null.
		/// </summary>
		public TrackedChangesAnalysisClientJob(
			ProjectDocument projectDocument,
			ProjectTranslationDocumentInfo[] documents,
			TrackedChangesAnalysisOptions options)
			: this(projectDocument, Scope.SpecifiedDocuments, options)
		{
			if (documents == null)
			{
				throw new ArgumentNullException("documents");
			}

			this.documents = documents;
		}

		public TrackedChangesAnalysisClientJob(
			ProjectDocument projectDocument,
			Scope scope,
			TrackedChangesAnalysisOptions options)
			: base(scope, options)
		{
			if (projectDocument == null)
			{
				throw new ArgumentNullException("projectDocument");
			}
			this.projectDocument = projectDocument;
		}


		protected override ILookup initializeLookupLogic()
		{
			return new ClientLookup(this.projectDocument.SourceLangCode, 50);
		}

		protected override void initializeScopeManager()
		{
			ScopeManager sm = null;

			// When the current language pair has no target, every project target language is
			// analysed; otherwise only the current one is. A non-null document list takes
			// precedence over the scope.
			ScopeManagerOptions m_smo = new ScopeManagerOptions(
				onDocumentStart,
				onDocumentEnd,
				this.projectDocument,
				this.projectDocument.CurrentLanguagePair.Target == null ? new List<string>(this.projectDocument.TargetLangCodes) : new List<string> { this.projectDocument.CurrentTargetLangCode },
				true,
				options.AreLockedRowsIncluded);
			if (this.documents != null) 
			{
				sm = new ScopeManager(this.documents, m_smo, false);
			} 
			else 
			{
				sm = new ScopeManager(this.scope, m_smo, false);
			}

			this.scopeManager = sm;
		}

		private void onDocumentEnd(TranslationDocument document, int segmentIndex, IDocumentInfo documentInfo)
		{
			base.onDocumentEnd(document.Accessor, segmentIndex, documentInfo);
		}

		private void onDocumentStart(TranslationDocument document, int segmentIndex, IDocumentInfo documentInfo)
		{
			base.onDocumentStart(document.Accessor, segmentIndex, documentInfo);
		}
	}
}

/*
 * Runs the export of LQA-rejected segments over documents of a local project, reusing the shared
 * logic of LQAExportRejectSegmentsJobBase. getScopeManager builds a read-only ScopeManager, either
 * over an explicit document list or over a named scope, and hooks DocumentStart and DocumentEnd in
 * as per-document callbacks. For each document, DocumentStart records its LQA model and accessor
 * and hands the base class the display name, every LQA error creator as reviewers, and every
 * confirming user as translators. DocumentEnd only notifies the base class.
 */
using System;
using System.Linq;
using RentaZo.Controls.Job;
using RentaZo.Common;
using RentaZo.Security;
using System.Collections.Generic;
using RentaZo.Translation;
using Bridarix.Utils;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.CoreStructures;

namespace RentaZo.Project.LogicAndData
{
	public class LQAExportRejectedSegmentClientJob : LQAExportRejectSegmentsJobBase<IGuiContextOwnerForm>
	{
		public ProjectDocument projectDocument;
		public ProjectTranslationDocumentInfo[] scopeDocuments;

		/// <summary>
		/// Shared by both public constructors, which set the scope after the base has been built.
		/// </summary>
		private LQAExportRejectedSegmentClientJob( ProjectDocument projectDocument, LQAExportRejectedSegmentsOptions opts ) : base( projectDocument, opts, "rentaZo - local" ) {
			this.projectDocument = projectDocument;
		}

		public LQAExportRejectedSegmentClientJob( Scope scope, ProjectDocument projectDocument, LQAExportRejectedSegmentsOptions opts ) : this( projectDocument , opts ) {
			Scope = scope;
		}

		/// <summary>
		/// Choosing SpecifiedDocuments is what makes getScopeManager use scopeDocuments instead of
		/// a named scope.
		/// </summary>
		public LQAExportRejectedSegmentClientJob( ProjectDocument projectDocument, ProjectTranslationDocumentInfo[] scopeDocuments, LQAExportRejectedSegmentsOptions opts ) : this( projectDocument, opts ) {
			Scope = Scope.SpecifiedDocuments;
			this.scopeDocuments = scopeDocuments;
		}

		protected override IScopeManager getScopeManager() {
			// Languages processed: when the current language pair has no target, all target
			// languages of the project; otherwise only the current target language.
			ScopeManagerOptions opts = new ScopeManagerOptions( new ScopeManager.TranslationDocumentProcessingDelegate( DocumentStart ), new ScopeManager.TranslationDocumentProcessingDelegate( DocumentEnd ), projectDocument, projectDocument.CurrentLanguagePair.Target == null ? new List<string>( projectDocument.TargetLangCodes ) : new List<string>( new string[] { projectDocument.CurrentTargetLangCode } ), true, true );
			// The scope is opened read-only, since the export only reads segment data.
			opts.IsReadOnlyScope = true;

			ScopeManager smgr;
			if ( Scope == Scope.SpecifiedDocuments ) {
				smgr = new ScopeManager( scopeDocuments, opts, false );
			}
			else {
				smgr = new ScopeManager( Scope, opts, false );
			}

			smgr.SuppressUndo( false );
			return smgr;
		}

		/// <summary>
		/// Left empty, so this job does nothing when the target language changes during processing.
		/// </summary>
		protected override void targetLanguageOfProcessedDocumentsChanged( RentaZo.Common.LanguagePair newLangPair ) {
		}

		protected void DocumentStart( RentaZo.Translation.TranslationDocument doc, int segmentCount, RentaZo.CoreStructures.IDocumentInfo documentInfo ) {
			// The model and accessor are stored before the base call, so they are in place while
			// the base handles the document.
			currentModel = doc.Accessor.DocumentLQAModel;
			currentDoc = doc.Accessor;
			// The display name is passed both as the location and as the document name.
			string documentLocation = doc.DisplayName;
			base.onDocumentStart( doc.Accessor, doc.Accessor.DocumentLQAModel, documentLocation, doc.DisplayName, getReviewers( doc ), getTranslator( doc ) );
		}

		/// <summary>
		/// Union keeps each creator once, in first-seen order. For example, rows with creators A,B
		/// and B,C give "A; B; C". A document with no LQA errors gives an empty string.
		/// </summary>
		private string getReviewers( RentaZo.Translation.TranslationDocument doc ) {
			IEnumerable<string> uniqueErrorUsers = new string[0];
			for ( int i = 0; i < doc.RowCount; i++ ) {
				uniqueErrorUsers = uniqueErrorUsers.Union( doc[i].Decoration.LQAErrors.Select<LQAErrorInfo, string>( x => x.CreatorUser ) );
			}

			return String.Join( "; ", uniqueErrorUsers );
		}

		private string getTranslator( RentaZo.Translation.TranslationDocument doc ) {
			IEnumerable<string> allConfirmingUsers = new string[0];
			for ( int i = 0; i < doc.RowCount; i++ ) {
				// Only confirmed commits with a non-empty user name count; duplicates collapse the
				// same way as in getReviewers.
				allConfirmingUsers = allConfirmingUsers.Union( doc[i].Decoration.CommitInfo.Where( x => x.IsConfirmed && !String.IsNullOrEmpty( x.UserName ) ).Select( x => x.UserName ) );
			}

			return String.Join( "; ", allConfirmingUsers );
		}

		protected void DocumentEnd( RentaZo.Translation.TranslationDocument doc, int segmentCount, RentaZo.CoreStructures.IDocumentInfo documentInfo ) {
			base.onDocumentEnd();
		}
	}
}

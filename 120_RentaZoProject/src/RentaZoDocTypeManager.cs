/*
 * Registers the document types the application can open by overriding the base manager's
 * registration hook with a fixed run of calls. Each call pairs a document class name with a
 * control class name, a file extension, a label string and a flag. Four of the extensions sit in
 * public static fields, so other code can use the same values that are registered here.
 */
using RentaZo.ApplicationFramework;

namespace RentaZo.Project
{
	public class RentaZoDocTypeManager : DocTypeManager
	{
		/// <summary>
		/// Other code that creates or recognises these documents should use these fields rather
		/// than repeat the literals, so it stays in step with the extensions registered below;
		/// changing a value here changes both sides.
		/// </summary>
		public static readonly string DocTypeExtensionForServerProject = ".serverproject";
		public static readonly string DocTypeExtensionForResolveErrorsWarnings = ".resolverrwarn";
		public static readonly string DocTypeExtensionForFindReplaceListing = ".findreplacelist";
		public static readonly string DocTypeExtensionForResolveConflicts = ".docconflicts";
			
		public RentaZoDocTypeManager()
		{
		}

		/// <summary>
		/// Each block overwrites docTypeName and controlTypeName and then passes them straight into
		/// one mapping. Both must be reassigned in every block, or a copied block registers the
		/// previous block's class name. The same docTypeName is used as the key and as the
		/// mapping's first argument.
		/// </summary>
		protected override void RegisterDocTypes()
		{
			string docTypeName;
			string controlTypeName;

			// Names are in "Namespace.Type,Assembly" form, which the compiler does not check, so
			// renaming a class, namespace or assembly needs a matching edit to these strings.
			docTypeName = "RentaZo.Project.PMDashboardDocument,RentaZo.Project";
			controlTypeName = "RentaZo.Project.PMDashboardControl,RentaZo.Project";
			AddDocumentTypeMapping(docTypeName, new DocumentTypeMapping(docTypeName, ".dashboard",
				"Dashboard", controlTypeName, false));

			// Shares the ".dashboard" extension and "Dashboard" label with the mapping above; only
			// the document type name key tells the two apart.
			docTypeName = "RentaZo.Project.TProDashboardDocument,RentaZo.Project";
			controlTypeName = "RentaZo.Project.TProDashboardControl,RentaZo.Project";
			AddDocumentTypeMapping(docTypeName, new DocumentTypeMapping(docTypeName, ".dashboard",
				"Dashboard", controlTypeName, false));
			
			docTypeName = "RentaZo.Project.ProjectDocument,RentaZo.Project";
			controlTypeName = "RentaZo.Project.ProjectControl,RentaZo.Project";
			// Passes an empty label, as the server project, reference document and last three
			// mappings below also do.
			AddDocumentTypeMapping(docTypeName, new DocumentTypeMapping(docTypeName, ".mprx",
				"", controlTypeName, false));

			// The translation document and its control are built into the RentaZo.Translation assembly (022).
			docTypeName = "RentaZo.Translation.TranslationDocument,RentaZo.Translation";
			controlTypeName = "RentaZo.Translation.TranslationControl,RentaZo.Translation";
			// The extension comes from a call made when registration runs rather than from a
			// literal, so it is whatever the client application returns at that moment.
			AddDocumentTypeMapping(docTypeName, new DocumentTypeMapping(docTypeName, Application.ClientApplication.GetTranslationDocExtension(),
				"Documents", controlTypeName, true));
			
			docTypeName = "RentaZo.ReferenceDocuments.GUI.AlignmentDocument,RentaZo.ReferenceDocuments.GUI";
			controlTypeName = "RentaZo.ReferenceDocuments.GUI.AlignmentControlEx,RentaZo.ReferenceDocuments.GUI";
			AddDocumentTypeMapping(docTypeName, new DocumentTypeMapping(docTypeName, ".refalignment",
				"Aligner Documents", controlTypeName, false));
			
			docTypeName = "RentaZo.TranslationMemory.GUI.DirectEdit.TMDirectEditDocument,RentaZo.TranslationMemory.GUI";
			controlTypeName = "RentaZo.TranslationMemory.GUI.DirectEdit.TMDirectEditControlEx,RentaZo.TranslationMemory.GUI";
			AddDocumentTypeMapping(docTypeName, new DocumentTypeMapping(docTypeName, ".tm",
				"TM Direct Edit Documents", controlTypeName, false));
			
			docTypeName = "RentaZo.Termbase.GUI.DirectEdit.TBDirectEditDocument,RentaZo.Termbase.GUI";
			controlTypeName = "RentaZo.Termbase.GUI.DirectEdit.TBDirectEditControl,RentaZo.Termbase.GUI";
			AddDocumentTypeMapping(docTypeName, new DocumentTypeMapping(docTypeName, ".tb",
				"TB Direct Edit Documents", controlTypeName, false));

			docTypeName = "RentaZo.Project.CommunicationDocument,RentaZo.Project";
			controlTypeName = "RentaZo.Project.CommunicationControl,RentaZo.Project";
			AddDocumentTypeMapping(docTypeName, new DocumentTypeMapping(docTypeName, ".cinfo",
				"Communication", controlTypeName, false));
			
			docTypeName = "RentaZo.Project.TabDocuments.SegmentInfoListing.ResolveErrorWarningDocument,RentaZo.Project";
			controlTypeName = "RentaZo.Project.TabDocuments.SegmentInfoListing.ResolveErrorWarningControlEx,RentaZo.Project";
			// This mapping and the next two, along with the server project below, take their
			// extensions from the public fields above instead of literals.
			AddDocumentTypeMapping(docTypeName, new DocumentTypeMapping(docTypeName, DocTypeExtensionForResolveErrorsWarnings,
				"Resolve errors and warnings", controlTypeName, true));

			docTypeName = "RentaZo.Project.TabDocuments.SegmentInfoListing.FindReplaceListingDocument,RentaZo.Project";
			controlTypeName = "RentaZo.Project.TabDocuments.SegmentInfoListing.FindReplaceListingControl,RentaZo.Project";
			AddDocumentTypeMapping(docTypeName, new DocumentTypeMapping(docTypeName, DocTypeExtensionForFindReplaceListing,
				"Find and replace", controlTypeName, true));

			docTypeName = "RentaZo.Project.TabDocuments.SegmentInfoListing.ReviewDocConflicsChangesDocument,RentaZo.Project";
			controlTypeName = "RentaZo.Project.TabDocuments.SegmentInfoListing.ReviewDocConflictsChangesControl,RentaZo.Project";
			AddDocumentTypeMapping(docTypeName, new DocumentTypeMapping(docTypeName, DocTypeExtensionForResolveConflicts,
				"Review changes and conflicts", controlTypeName, true));

			docTypeName = "RentaZo.Project.ServerProjectDocument,RentaZo.Project";
			controlTypeName = "RentaZo.Project.ServerProjectControl,RentaZo.Project";
			// Registered with the extension field that other code can read, unlike the project
			// mapping above, which uses a literal ".mprx".
			AddDocumentTypeMapping(docTypeName, new DocumentTypeMapping(docTypeName, DocTypeExtensionForServerProject,
				"", controlTypeName, false));

			docTypeName = "RentaZo.ReferenceDocuments.GUI.BiLingDocument,RentaZo.ReferenceDocuments.GUI";
			controlTypeName = "RentaZo.ReferenceDocuments.GUI.BiLingDocumentControl,RentaZo.ReferenceDocuments.GUI";
			AddDocumentTypeMapping(docTypeName, new DocumentTypeMapping(docTypeName, ".refbiling",
				"", controlTypeName, false));

			docTypeName = "RentaZo.ReferenceDocuments.GUI.MonoLingDocument,RentaZo.ReferenceDocuments.GUI";
			controlTypeName = "RentaZo.ReferenceDocuments.GUI.MonoLingDocumentControl,RentaZo.ReferenceDocuments.GUI";
			AddDocumentTypeMapping(docTypeName, new DocumentTypeMapping(docTypeName, ".refmonoling",
				"", controlTypeName, false));

			docTypeName = "RentaZo.TEX.TEXDocument,RentaZo.TEX";
			controlTypeName = "RentaZo.TEX.TEXControl,RentaZo.TEX";
			// These last three mappings pass true as the final flag, as do the translation mapping
			// and the three listing mappings above; every other mapping here passes false.
			AddDocumentTypeMapping(docTypeName, new DocumentTypeMapping(docTypeName, ".texsession",
				"", controlTypeName, true));

			docTypeName = "RentaZo.MonolingualReview.MonolingReviewDocument,RentaZo.MonolingualReview";
			controlTypeName = "RentaZo.MonolingualReview.MRControl,RentaZo.MonolingualReview";
			AddDocumentTypeMapping(docTypeName, new DocumentTypeMapping(docTypeName, ".mrsession",
				"", controlTypeName, true));

			docTypeName = "RentaZo.Project.ImageLocalization.ImageLocalizationDocument,RentaZo.Project";
			controlTypeName = "RentaZo.Project.ImageLocalization.ImageLocalizationControl,RentaZo.Project";
			AddDocumentTypeMapping(docTypeName, new DocumentTypeMapping(docTypeName, ".image",
				"", controlTypeName, true));
		}
	}
}

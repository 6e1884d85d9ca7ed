using System;
using System.IO;
using System.Linq;
using RentaZo.Application;
using RentaZo.ApplicationFramework;
using RentaZo.ReferenceDocuments.GUI;
using AlignmentDocument = RentaZo.ReferenceDocuments.GUI.AlignmentDocument;

namespace RentaZo.Project
{
	/// <summary>
	/// The project's alignment pairs, in no part: written from their callers, AlignmentsControl (the project's alignment list:
	/// add, reimport, remove, open) and AlignerDocImportController (it adds the entry of the pair it imported).
	/// The list is the open project's own: the project file of this version (ProjectInfo) has no element for it, and an
	/// entry's language pair (105's LanguagePair, no parameterless constructor) cannot go through its XML serializer.
	/// </summary>
	public partial class ProjectDocument
	{
		private readonly AlignmentInfoCollection alignmentInfos = new AlignmentInfoCollection();

		/// <summary>The alignment pairs of the project.</summary>
		public AlignmentInfoCollection AlignmentInfos
		{
			get { return alignmentInfos; }
		}

		/// <summary>
		/// Imports the two files the dialog names, in its language pair and with its filters, into a new alignment
		/// document of the project; the import adds the pair's entry to AlignmentInfos.
		/// </summary>
		public bool AddAlignmentDocument(AddAlignmentPairForm pairForm)
		{
			return AlignerDocImportController.Execute(RentaZoApp.Instance.MainWindow, AlignerDocImportController.ImportModeEnum.Normal, this,
				pairForm.LanguagePair, null, pairForm.FileSrc, pairForm.DocConverter1, pairForm.FileTrg, pairForm.DocConverter2);
		}

		/// <summary>
		/// Removes the pair from the project: its document is closed if open, its file deleted, and the project saved.
		/// </summary>
		public void RemoveAlignmentDocument(AlignmentDocInfo docInfo)
		{
			if (docInfo == null)
				return;
			if (docInfo.Document != null)
			{
				RentaZoApp.Instance.WindowManager.OnCloseDocument(docInfo.Document);
				docInfo.Document = null;
			}
			string docPath = DocTypeManager.GetDocumentPath(AlignmentDocInfo.DocumentType, docInfo.Name, this.ProjectDirectory);
			if (File.Exists(docPath))
				File.Delete(docPath);
			alignmentInfos.Remove(docInfo);
			this.AutoSave();
		}

		/// <summary>
		/// Opens the pair's document from the project folder, with the translation environment of its target language
		/// (as OpenTranslationDocument does); null if the window manager does not open it.
		/// </summary>
		public AlignmentDocument OpenAlignmentDocument(AlignmentDocInfo docInfo)
		{
			string docPath = DocTypeManager.GetDocumentPath(AlignmentDocInfo.DocumentType, docInfo.Name, this.ProjectDirectory);
			AlignmentDocument doc = (AlignmentDocument)RentaZoApp.Instance.WindowManager.OnOpenDocument(docPath);
			if (doc != null)
				doc.TranslationEnv = this.TranslationEnvironments[docInfo.TargetLangCode];
			return doc;
		}

		/// <summary>Shows the pair's document, opening it first when it is not open yet.</summary>
		public void ShowAlignmentDocument(AlignmentDocInfo docInfo)
		{
			if (docInfo.Document == null)
				docInfo.Document = OpenAlignmentDocument(docInfo);
			if (docInfo.Document != null)
				RentaZoApp.Instance.WindowManager.OnShowDocument(docInfo.Document);
		}

		/// <summary>
		/// A name for a new alignment document that no pair of the project has (names compared case-insensitively):
		/// the name itself, else the first free numbered form ("a-b1", "a-b2", ...), as UniqueDocumentName names
		/// translation documents.
		/// </summary>
		public string UniqueAlignmentDocumentName(string originalName)
		{
			string candidate = originalName;
			int number = 1;
			while (alignmentInfos.Cast<AlignmentDocInfo>().Any(a => string.Equals(a.Name, candidate, StringComparison.InvariantCultureIgnoreCase)))
				candidate = string.Format("{0}{1}", originalName, number++);
			return candidate;
		}
	}
}

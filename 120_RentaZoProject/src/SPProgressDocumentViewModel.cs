/*
 * Presents one progress item as display text, and offers a command that opens its document through
 * the callback supplied by the group.
 */
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using GalaSoft.MvvmLight.Command;
using RentaZo.Controls.WPF.Common;
using LSO = RentaZo.Project.ServerProjectDocument.LocalizableStringOwner;

namespace RentaZo.Project
{
	internal class SPProgressDocumentViewModel
	{
		private readonly SPProgressDocumentItem document;
		private readonly ServerProjectControl.GoToDocumentsDelegate goToDocuments;

		public RelayCommand GoToDocumentCommand
		{
			get;
			private set;
		}

		public SPProgressDocumentViewModel(SPProgressDocumentItem document, ServerProjectControl.GoToDocumentsDelegate goToDocuments)
		{
			this.document = document;
			this.goToDocuments = goToDocuments;

			GoToDocumentCommand = new RelayCommand(executeGoToDocument, () => { return true; });
		}

		public string DocumentName
		{
			// Example: Manual with target de reads "Manual (de)".
			get { return string.Format("{0} ({1})", document.DocumentName, document.TargetLanguage); }
		}

		public string Progress
		{
			// Shown as segments / words / characters, for example "120 / 1500 / 9000".
			get { return string.Format("{0} / {1} / {2}", document.ProgressInfo.SegmentsAll, document.ProgressInfo.WordsAll, document.ProgressInfo.CharsAll); }
		}

		private void executeGoToDocument()
		{
			// Only the document guid is passed, so a division row opens its whole document.
			goToDocuments(new List<System.Guid>() { document.DocumentGuid });			
		}
	}
}

/*
 * Names a group and wraps each of its document items, in list order, in a document view model that
 * gets the same navigation callback.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using RentaZo.Controls.WPF.Common;

namespace RentaZo.Project
{
	internal class SPProgressDocumentGroupViewModel : ViewModelBase
	{
		public SPProgressDocumentGroupViewModel(string groupName, List<SPProgressDocumentItem> documents, ServerProjectControl.GoToDocumentsDelegate goToDocuments)
		{
			GroupName = groupName;
			Documents = new ObservableCollection<SPProgressDocumentViewModel>();

			// The list is read once here, so later changes to it do not reach Documents, and a
			// null list throws.
			foreach (SPProgressDocumentItem document in documents)
			{
				Documents.Add(new SPProgressDocumentViewModel(document, goToDocuments));
			}
		}

		public string GroupName
		{
			get;
			private set;
		}

		public ObservableCollection<SPProgressDocumentViewModel> Documents
		{
			get;
			private set;
		}
	}
}

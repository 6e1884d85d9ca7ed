/*
 * Builds a flat list: CreateTree copies every import document view model, in enumeration order,
 * into a new list without group or folder rows, and enumerates the stored sequence again on each
 * call.
 */
using RentaZo.Controls.WPF;
using System.Collections.Generic;

namespace RentaZo.DocConverterConfiguration
{
	public class ImportDocumentListNoGroupCreationStrategy : IHierarchyCreationStrategy
	{
		private IEnumerable<ImportDocumentListItemViewModel> importDocuments;

		public ImportDocumentListNoGroupCreationStrategy(IEnumerable<ImportDocumentListItemViewModel> importDocuments)
		{
			this.importDocuments = importDocuments;
		}

		public IEnumerable<HierarchicalListViewItemViewModelBase> CreateTree()
		{
			List<HierarchicalListViewItemViewModelBase> result = new List<HierarchicalListViewItemViewModelBase>();
			foreach (var document in importDocuments)
			{
				result.Add(document);
			}
			return result;
		}
	}
}

/*
 * Builds the folder tree for the import document list. Every document is added under one root
 * directory node that uses the given item factory, the tree is simplified, and its nodes are then
 * added to a new list that is returned. Each CreateTree call starts from a new root, so repeated
 * calls do not accumulate nodes.
 */
using RentaZo.Controls.WPF;
using System.Collections.Generic;

namespace RentaZo.DocConverterConfiguration
{
	public class ImportDocumentListFolderCreationStrategy : IHierarchyCreationStrategy
	{
		private IEnumerable<ImportDocumentListItemViewModel> importDocuments;

		private DocumentListItemCreationFactory documentListItemCreationFactory;

		public ImportDocumentListFolderCreationStrategy(IEnumerable<ImportDocumentListItemViewModel> importDocuments, DocumentListItemCreationFactory documentListItemCreationFactory)
		{
			this.importDocuments = importDocuments;
			this.documentListItemCreationFactory = documentListItemCreationFactory;
		}

		public IEnumerable<HierarchicalListViewItemViewModelBase> CreateTree()
		{
			List<HierarchicalListViewItemViewModelBase> list = new List<HierarchicalListViewItemViewModelBase>();
			DirectoryTreeNodeBase rootDirectoryTreeNode = new DirectoryTreeNodeBase(documentListItemCreationFactory);
			foreach (ImportDocumentListItemViewModel importDocument in importDocuments)
			{
				rootDirectoryTreeNode.AddNode(importDocument);
			}
			rootDirectoryTreeNode.SimplifyNodeTree();
			rootDirectoryTreeNode.AddNodesToResult(list);
			return list;
		}
	}
}

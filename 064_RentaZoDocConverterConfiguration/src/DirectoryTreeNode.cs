/*
 * Builds one folder level of a tree of import documents, then copies that tree into list view
 * models. AddNode consumes a list of directory names front to back, reusing or creating one child
 * node per name, and stores the document where the list runs out. AddContainedElementsToNode later
 * walks the tree depth first, making a folder row for each child through the shared factory, and
 * adds the node's own documents after its subfolders.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace RentaZo.DocConverterConfiguration
{
	class DirectoryTreeNode
	{
		string name = string.Empty;
		public Dictionary<string, DirectoryTreeNode> DirNodes = new Dictionary<string, DirectoryTreeNode>();
		List<ImportDocumentListItemViewModel> documentModels = new List<ImportDocumentListItemViewModel>();
		private DocumentListItemCreationFactory documentListItemCreationFactory;
		/// <summary>
		/// Counts only documents stored directly in this folder, not those in subfolders.
		/// </summary>
		public bool ContainsDocuments { get { return documentModels.Count() > 0; } }

		public DirectoryTreeNode(string name, DocumentListItemCreationFactory documentListItemCreationFactory)
		{
			// The trailing separator lets this name serve as the prefix that GetNodeModel strips
			// from a child's name.
			this.name = name + Path.DirectorySeparatorChar;
			this.documentListItemCreationFactory = documentListItemCreationFactory;
		}

		public void AddNode(ImportDocumentListItemViewModel doc, List<string> directoryHierarchy)
		{
			if (directoryHierarchy.Count > 0)
			{
				string dir = directoryHierarchy[0];
				// Removes the head of the caller's list, so the list shrinks by one entry per
				// level of recursion.
				directoryHierarchy.RemoveAt(0);

				if (DirNodes.ContainsKey(dir))
				{
					DirNodes[dir].AddNode(doc, directoryHierarchy);
				}
				else
				{
					var node = new DirectoryTreeNode(dir, documentListItemCreationFactory);
					node.AddNode(doc, directoryHierarchy);
					DirNodes.Add(dir, node);
				}
			}
			else
			{
				// An empty hierarchy means this node is the document's own folder.
				documentModels.Add(doc);
			}
		}

		public ImportDocumentListItemViewModel GetNodeModel(string parentName = null)
		{
			string nodeName = name;
			if (parentName != null)
			{
				// Child names are full paths, so parent "C:\a\" and node "C:\a\b\" give the
				// relative name "b\".
				nodeName = nodeName.Replace(parentName, "");
			}
			var nodeModel = documentListItemCreationFactory.CreateViewModel(documentListItemCreationFactory.CreateModel(nodeName, string.Empty, ImportDocumentListItemModel.ImportDocumentListItemType.Folder));
			nodeModel.IsColoredBackground = true;
			return nodeModel;
		}

		public void AddContainedElementsToNode(ImportDocumentListItemViewModel parentModel)
		{
			using (var parentUpdateScope = parentModel.GetUpdateScope())
			{
				foreach (var node in DirNodes.Values)
				{
					// This folder's full path is passed, so removing it leaves the child's own
					// relative name.
					var nodeModel = node.GetNodeModel(name);
					parentModel.AddItem(nodeModel);
					node.AddContainedElementsToNode(nodeModel);
				}

				// A folder's own documents are added after all of its subfolder rows.
				foreach (var document in documentModels)
				{
					parentModel.AddItem(document);
				}
			}
		}
	}
}

/*
 * Acts as the root of the directory tree: it turns each document's folder into the chain of its
 * ancestor paths and hands that chain to DirectoryTreeNode children. SimplifyNodeTree then
 * replaces top-level folders that hold no documents directly with their subfolders.
 * AddNodesToResult turns each remaining top-level node into a folder row filled with its contents,
 * so simplifying first makes the list start at folders that really hold documents.
 */
using RentaZo.Controls.WPF;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace RentaZo.DocConverterConfiguration
{
	class DirectoryTreeNodeBase
	{
		Dictionary<string, DirectoryTreeNode> dirNodes = new Dictionary<string, DirectoryTreeNode>();
		private DocumentListItemCreationFactory documentListItemCreationFactory;

		public DirectoryTreeNodeBase(DocumentListItemCreationFactory documentListItemCreationFactory)
		{
			this.documentListItemCreationFactory = documentListItemCreationFactory;
		}

		public void AddNode(ImportDocumentListItemViewModel doc)
		{
			// Path.GetDirectoryName drops the file name, so the chain ends at the document's own
			// folder.
			List<string> directoryHierarchy = getDirectoryHierarchy(Path.GetDirectoryName(doc.QualifiedName));
			addNode(doc, directoryHierarchy);
		}

		private void addNode(ImportDocumentListItemViewModel doc, List<string> directoryHierarchy)
		{
			if (directoryHierarchy.Count > 0)
			{
				string dir = directoryHierarchy[0];
				directoryHierarchy.RemoveAt(0);

				if (dirNodes.ContainsKey(dir))
				{
					dirNodes[dir].AddNode(doc, directoryHierarchy);
				}
				else
				{
					var node = new DirectoryTreeNode(dir, documentListItemCreationFactory);
					node.AddNode(doc, directoryHierarchy);
					dirNodes.Add(dir, node);
				}
			}
		}

		private List<string> getDirectoryHierarchy(string filePath)
		{
			// Each entry is a full path, oldest ancestor first: "C:\a\b" gives "C:\", "C:\a",
			// "C:\a\b", because GetParent of the root returns null.
			List<string> directoryHierarchy = new List<string>() { filePath };

			while (Directory.GetParent(filePath) != null)
			{
				filePath = Directory.GetParent(filePath).ToString();
				directoryHierarchy.Insert(0, filePath);
			}
			return directoryHierarchy;
		}

		public void SimplifyNodeTree()
		{
			// Repeats until every top-level node holds documents directly; this ends because a
			// node is only created on the way to a document, so the deepest node of each branch
			// holds one.
			while (dirNodes.Values.Any(node => !node.ContainsDocuments))
			{
				Dictionary<string, DirectoryTreeNode> reducedNodedTree = new Dictionary<string, DirectoryTreeNode>();
				foreach (var node in dirNodes)
				{
					if (node.Value.ContainsDocuments)
					{
						reducedNodedTree.Add(node.Key, node.Value);
					}
					else
					{
						// A document-free node is replaced by its children; keys are full paths,
						// so children of different parents do not collide.
						foreach (var item in node.Value.DirNodes)
						{
							reducedNodedTree.Add(item.Key, item.Value);
						}
					}
				}
				dirNodes.Clear();
				dirNodes = reducedNodedTree;
			}
		}

		public void AddNodesToResult(List<HierarchicalListViewItemViewModelBase> result)
		{
			foreach (var node in dirNodes.Values)
			{
				// No parent name is passed, so a top-level folder row shows its full path.
				ImportDocumentListItemViewModel groupModel = node.GetNodeModel();
				result.Add(groupModel);

				node.AddContainedElementsToNode(groupModel);
			}
		}
	}
}

/*
 * Builds a folder tree from a flat list of documents by splitting each FullPath into parts, then
 * turns that tree into view-model items. CreateFolderGroups first fills nested dictionaries of
 * FolderNode and DocumentNode objects. createFinalNodeHierarchyRecursively then walks them, asks
 * the injected delegate for each folder item and adds children with AddItem. Chains of folders
 * that each hold exactly one subfolder collapse into one item. Documents without a path sit at the
 * root.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace RentaZo.Controls.WPF
{
    internal class DefaultFolderGroupCreationStrategy : IFolderGroupCreationStrategy
    {
        private class NodeBase
        {
            public string Name = string.Empty;
        }

        private class FolderNode : NodeBase
        {
            public Dictionary<string, NodeBase> SubNodes = new Dictionary<string, NodeBase>();
        }

        private class DocumentNode : NodeBase
        {
            public HierarchicalListViewItemViewModelBase RealDocument;
        }

        /// <summary>
        /// Grows with every document added through this instance; it prefixes document keys so they
        /// stay unique and apart from folder names.
        /// </summary>
        private int counter;
        private IEnumerable<HierarchicalListViewItemViewModelBase> documents;
        private string parentLangCode;
        /// <summary>
        /// Receives display name, folder identifier and an empty child list; the returned item then
        /// receives children through AddItem.
        /// </summary>
        private CreateFolderNodeDelegate createFolderNode;

        public DefaultFolderGroupCreationStrategy(IEnumerable<HierarchicalListViewItemViewModelBase> documents, string parentLangCode,
                                            CreateFolderNodeDelegate createFolderNodeDelegate)
        {
            this.documents = documents;
            this.parentLangCode = parentLangCode;
            createFolderNode += createFolderNodeDelegate;
        }

        public IEnumerable<HierarchicalListViewItemViewModelBase> CreateFolderGroups()
        {
            Dictionary<string, NodeBase> rootNodes = new Dictionary<string, NodeBase>();
            foreach (HierarchicalListViewItemViewModelBase document in documents)
            {
                // Descends one dictionary level per folder part and restarts at the root for each
                // document.
                Dictionary<string, NodeBase> currentTreeLevelDictionary = rootNodes;
                string path = string.Empty;

                if (string.IsNullOrWhiteSpace(document.FullPath))
                {
                    addDocumentNodeToDictionary(currentTreeLevelDictionary, document.Name, document);
                }
                else
                {
                    // Seeds the rebuilt path with any leading separators, such as the two of a UNC
                    // path, so it can end up equal to FullPath.
                    path = getDirectorySeparatorsAtBegining(document.FullPath);
                    string[] subPathParts = splitDirectory(document.FullPath);
                    for (int i = 0; i < subPathParts.Length; i++)
                    {
                        string directoryName = subPathParts[i];
                        path = Path.Combine(path, directoryName);
                        // Path.Combine may not rebuild FullPath character for character (for
                        // example with alternate separators), so the last part is also taken as
                        // the document entry.
                        if (document.FullPath == path ||
                            (i == subPathParts.Length - 1 && directoryName == splitDirectory(document.FullPath).Last()))
                        {
                            addDocumentNodeToDictionary(currentTreeLevelDictionary, directoryName, document);
                        }
                        else
                        {
                            if (!currentTreeLevelDictionary.ContainsKey(directoryName))
                            {
                                currentTreeLevelDictionary.Add(directoryName, 
                                    new FolderNode() { Name = directoryName });
                            }
                            // Bare name keys are only added with FolderNode values; document keys
                            // carry the counter and a NUL character, so same-named documents, or a
                            // document and a folder, stay apart.
                            currentTreeLevelDictionary = (currentTreeLevelDictionary[directoryName] as FolderNode).SubNodes;
                        }
                    }
                }
            }

            List<HierarchicalListViewItemViewModelBase> rootFolders = new List<HierarchicalListViewItemViewModelBase>();
            foreach (NodeBase node in rootNodes.Values)
            {
                // Each root starts with an empty full path and an empty rolled name.
                rootFolders.Add(createFinalNodeHierarchyRecursively(node, string.Empty, ""));
            }
            return rootFolders;
        }

        private void addDocumentNodeToDictionary(Dictionary<string, NodeBase> currentTreeLevelDictionary, 
            string directoryName, HierarchicalListViewItemViewModelBase document)
        {
            // Key is the counter, a NUL character and the name, e.g. 3, NUL, readme.txt; Name
            // keeps the plain name for display.
            currentTreeLevelDictionary.Add(counter++ + "\0" + directoryName, 
                new DocumentNode() { Name = directoryName, RealDocument = document });
        }

        private HierarchicalListViewItemViewModelBase createFinalNodeHierarchyRecursively(NodeBase node, string fullPath,
                                                                                          string rolledNodeName = "")
        {

            if (node is DocumentNode)
            {
                return (node as DocumentNode).RealDocument;
            }

            if (node is FolderNode)
            {
                string currentLevelFolderFullPath = Path.Combine(fullPath, node.Name);
                string currentLevelFolderName = Path.Combine(rolledNodeName, node.Name);
                // Collapses single-subfolder chains. For a/b/c holding one document, a recurses
                // into b and b into c, producing one item named a\b\c with full path a\b\c
                // (Windows separators).
                if ((node as FolderNode).SubNodes.Count == 1 && (node as FolderNode).SubNodes.Values.First() is FolderNode)
                {
                    return createFinalNodeHierarchyRecursively((node as FolderNode).SubNodes.Values.First(),
                        currentLevelFolderFullPath, currentLevelFolderName);
                }
                HierarchicalListViewItemViewModelBase folderNode = createFolderNode(currentLevelFolderName,
                    new HierarchicalListViewFolderIdentifier(currentLevelFolderFullPath, parentLangCode),
                    new List<HierarchicalListViewItemViewModelBase>());
                
                foreach (NodeBase innerNode in (node as FolderNode).SubNodes.Values)
                {
                    // Children start with an empty rolled name, so names are only joined within
                    // one chain.
                    folderNode.AddItem(createFinalNodeHierarchyRecursively(innerNode, currentLevelFolderFullPath));
                }
                return folderNode;
            }

            // Reached only for a plain NodeBase, which this class never stores.
            throw new System.Exception("The received node must be type DocumentNode or FolderNode.");
        }

        /// <summary>
        /// Splits by the main separator, then each piece by the alternate one, so mixed separators
        /// are handled.
        /// </summary>
        private string[] splitDirectory(string pathToSplit)
        {
            string[] splittedParts = splitPathBySeparator(pathToSplit, Path.DirectorySeparatorChar);
            List<string> finallySplittedParts = new List<string>();
            foreach (string part in splittedParts)
            {
                finallySplittedParts.AddRange(splitPathBySeparator(part, Path.AltDirectorySeparatorChar));
            }
            return finallySplittedParts.ToArray();
        }

        private string[] splitPathBySeparator(string pathToSplit, char separator)
        {
            if (string.IsNullOrWhiteSpace(pathToSplit))
            {
                return new string[0];
            }
            var splittedParts = pathToSplit.Split(separator).ToList();
            mergeEmptyAndSeparatorParts(splittedParts, separator);
            // Keeps a drive prefix with the next part. C:\docs\a.txt gives C:, docs, a.txt, which
            // becomes C:\docs and a.txt.
            if (splittedParts.Count > 1 && splittedParts[0].Contains(":"))
            {
                splittedParts[0] = splittedParts[0] + separator + splittedParts[1];
                splittedParts.RemoveAt(1);
            }

            return splittedParts.ToArray();
        }

        /// <summary>
        /// Folds empty or lone-separator parts into the following part and rechecks the same index,
        /// so leading separators stay attached. \\server\share splits into '', '', server, share
        /// and ends as \\server, share. A trailing empty part has nothing after it and is kept.
        /// </summary>
        private void mergeEmptyAndSeparatorParts(List<string> splittedParts, char separator)
        {
            for (int i = 0; i < splittedParts.Count; )
            {
                if (string.IsNullOrEmpty(splittedParts[i]) ||
                    splittedParts[i].Length == 1 && separator == splittedParts[i][0])
                {
                    if (i + 1 < splittedParts.Count)
                    {
                        splittedParts[i] += separator + splittedParts[i + 1];
                        splittedParts.RemoveAt(i + 1);
                        continue;
                    }
                }
                i++;
            }
        }

        /// <summary>
        /// Counts only the main separator character; alternate separators at the start are ignored.
        /// </summary>
        private string getDirectorySeparatorsAtBegining(string path)
        {
            string directorySeparatorsFromStart = string.Empty;
            for (int i = 0; path.Length > i && path[i] == Path.DirectorySeparatorChar; i++)
            {
                directorySeparatorsFromStart += path[i];
            }
            return directorySeparatorsFromStart;
        }
    }
}

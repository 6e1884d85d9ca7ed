using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RentaZo.Controls.WPF;

namespace RentaZo.Project
{
    /// <summary>
    /// The hierarchy creation strategy for the document list of one target language.
    /// </summary>
    class DocumentHierarchyCreationStrategy : IHierarchyCreationStrategy
    {
        /// <summary>
        /// This delegate will fast create a node (call its constructor).
        /// </summary>
        /// <returns>The node which can be added to a node list.</returns>
        public delegate HierarchicalListViewItemViewModelBase CreateFolderNodeDelegate(string path, HierarchicalListViewFolderIdentifier folderIdentifier,
            IEnumerable<HierarchicalListViewItemViewModelBase> children);

        /// <summary>
        /// Used to automatic name generation at duplicate node errors on same levels.
        /// </summary>
        int counter = 0;

        /// <summary>
        /// Folder view models are built through this delegate, so this class does not depend on the
        /// concrete folder node type.
        /// </summary>
        private CreateFolderNodeDelegate createFolderNode;
        private IEnumerable<HierarchicalListViewItemViewModelBase> documents;
        private string parentLangCode;

        /// <param name="documents">The documents (target) list to create Folder Structure.</param>
        /// <param name="parentLangCode">The parent lang code for node creation.</param>
        /// <param name="createFolderNodeDelegate">The create node delegate (constructor) for node creation.</param>
        public DocumentHierarchyCreationStrategy(IEnumerable<HierarchicalListViewItemViewModelBase> documents, string parentLangCode,
            CreateFolderNodeDelegate createFolderNodeDelegate)
        {
            this.documents = documents;
            this.parentLangCode = parentLangCode;
            createFolderNode = createFolderNodeDelegate;
        }

        #region Tree create base node classes

        /// <summary>
        /// The base class of node classes which used to create the tree.
        /// </summary>
        private class NodeBase
        {
            public string Name = string.Empty;
        }

        /// <summary>
        /// Class to mark a document node.
        /// </summary>
        private class DocumentNode : NodeBase
        {
            public HierarchicalListViewItemViewModelBase RealDocument;
        }

        /// <summary>
        /// Class to mark a folder node by sub nodes.
        /// </summary>
        private class FolderNode : NodeBase
        {
            /// <summary>
            /// Keys are lower-cased folder names, so folders differing only in case merge into one
            /// node.
            /// </summary>
            public Dictionary<string, NodeBase> SubNodes = new Dictionary<string, NodeBase>();
        }

        #endregion Tree create base node classes

        #region External methods

        /// <summary>
        /// This is the public entry point for tree creation.
        /// It uses the documents field.
        /// </summary>
        /// <returns>The new tree</returns>
        public IEnumerable<HierarchicalListViewItemViewModelBase> CreateTree()
        {
            // Hold the result tree dictionary.
            Dictionary<string, NodeBase> result = new Dictionary<string, NodeBase>();

            #region fileHierarchyCreation

            foreach (HierarchicalListViewItemViewModelBase document in documents)
            {
                Dictionary<string, NodeBase> nodeChildList = result;
                string currentTreeFullPath = string.Empty;

                // Documents without a path go straight onto the root level.
                if (string.IsNullOrWhiteSpace(document.FullPath))
                {
                    addDocumentNodeToDictionary(nodeChildList, document.Name, document);
                    continue;
                }
                else
                {
                    // Leading separators, for example the two of a UNC path, are kept so rebuilt
                    // prefixes still match FullPath.
                    currentTreeFullPath = getDirectorySeparatorsAtBegining(document.FullPath);
                }

                string[] splittedPath = splitDirectory(document.FullPath);
                for (int dirIndex = 0; dirIndex < splittedPath.Length; dirIndex++)
                {
                    string currentPathPart = splittedPath[dirIndex];

                    currentTreeFullPath = Path.Combine(currentTreeFullPath, currentPathPart);

                    // The last part is always treated as the file name; the second condition is
                    // what makes this hold when the rebuilt path differs from FullPath.
                    if (document.FullPath.Equals(currentTreeFullPath, StringComparison.InvariantCultureIgnoreCase)
                        || (dirIndex == splittedPath.Length - 1 && currentPathPart == splittedPath.Last<string>()))
                    {
                        // If the last (or only and one) part is the filename, then a document node must create.
                        addDocumentNodeToDictionary(nodeChildList, currentPathPart, document);
                        // Only reached on the last part, so continue ends the loop.
                        continue;
                    }
                    else
                    {
                        // The folderNode key is the lower case.
                        string dictionaryKey = currentPathPart.ToLower();

                        if (!nodeChildList.ContainsKey(dictionaryKey))
                        {
                            nodeChildList.Add(dictionaryKey, new FolderNode() { Name = currentPathPart });
                        }

                        // A document key always holds a null character after its counter value, so a
                        // lookup by a plain lower-cased folder name here finds a folder node.
                        FolderNode currentNode = nodeChildList[dictionaryKey] as FolderNode;
                        nodeChildList = currentNode.SubNodes;
                    }
                }
            }

            #endregion fileHierarchyCreation
            #region nodeConvert

            // Create the final view model tree.
            List<HierarchicalListViewItemViewModelBase> viewModelTree = new List<HierarchicalListViewItemViewModelBase>();
            foreach (NodeBase node in result.Values)
            {
                viewModelTree.Add(createFinalNodeHierarchyRecursively(node, string.Empty));
            }
            #endregion nodeConvert
            return viewModelTree;
        }

        #endregion External methods

        #region Private methods

        /// <summary>
        /// It is adds a document node to the currentTreeLevelDictionary.
        /// The key is the directory name decorated by the counter value.
        /// </summary>
        /// <param name="currentTreeLevelDictionary"></param>
        /// <param name="directoryName"></param>
        /// <param name="document"></param>
        private void addDocumentNodeToDictionary(Dictionary<string, NodeBase> currentTreeLevelDictionary, string directoryName, HierarchicalListViewItemViewModelBase document)
        {
            // There is no workaround for duplicate key if the project (package) has two documents with the same name.
            // For that reason the key must be decorated by the counter value.
            currentTreeLevelDictionary.Add(counter++ + "\0" + directoryName, new DocumentNode() { Name = directoryName, RealDocument = document });
        }

        /// <summary>
        /// This method takes the internal hierarchy of Nodes, and creates the final document hierarchy.
        /// It is just a node to document converter.
        /// </summary>
        /// <param name="node"></param>
        /// <param name="fullPath"></param>
        /// <param name="rolledNodeName"></param>
        /// <returns></returns>
        private HierarchicalListViewItemViewModelBase createFinalNodeHierarchyRecursively(NodeBase node, string fullPath, string rolledNodeName = "")
        {
            // Documents are returned as they are; only folders are wrapped in new view models.
            if (node is DocumentNode)
            {
                return (node as DocumentNode).RealDocument;
            }
            else if (node is FolderNode)
            {
                // nodeName is the real path used to identify the folder; folderViewName is the
                // display text and may span several rolled-up folders.
                string nodeName = Path.Combine(fullPath, node.Name);
                string folderViewName = Path.Combine(rolledNodeName, node.Name);

                // Rolling the folder structure if the folder node has only one subnode (with exactly one element) and this node is a folder node too.
                if ((node as FolderNode).SubNodes.Count == 1 && (node as FolderNode).SubNodes.ToArray()[0].Value is FolderNode)
                {
                    return createFinalNodeHierarchyRecursively((node as FolderNode).SubNodes.ToArray()[0].Value, nodeName, folderViewName);
                }

                HierarchicalListViewItemViewModelBase returnNode = createFolderNode(folderViewName,
                    new HierarchicalListViewFolderIdentifier(nodeName, parentLangCode), new List<HierarchicalListViewItemViewModelBase>());

                foreach (NodeBase subNode in (node as FolderNode).SubNodes.Values)
                {
                    returnNode.AddItem(createFinalNodeHierarchyRecursively(subNode, nodeName));
                }
                return returnNode;
            }
            else
            {
                throw new Exception("The received node must be type DocumentNode or FolderNode.");
            }
        }

        /// <summary>
        /// Filter the empy and separator parts to next pair.
        /// </summary>
        /// <param name="splittedParts"></param>
        /// <param name="separator"></param>
        private void mergeEmptyAndSeparatorParts(List<string> splittedParts, char separator)
        {
            char[] sepCharArray = new char[] { separator };
            for (int index = 0; index < splittedParts.Count; )
            {
                // An empty part arises from consecutive or leading separators; it is glued to the
                // next part so the separator is not lost, and a trailing empty part is left.
                if (string.IsNullOrEmpty(splittedParts[index]) || (splittedParts[index].Length == 1 && separator == splittedParts[index][0]))
                {
                    // The separator merged to next pair
                    if (index + 1 < splittedParts.Count)
                    {
                        splittedParts[index] = splittedParts[index] + separator + splittedParts[index + 1];
                        splittedParts.RemoveAt(index + 1);
                        continue;
                    }
                }
                index++;
            }
        }

        /// <summary>
        /// Gets all of the directory separators from the beggining of the path.
        /// Used to keep the filepath full during tree construct.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private string getDirectorySeparatorsAtBegining(string path)
        {
            string ret = string.Empty;
            for (int index = 0; path.Length > index && path[index] == Path.DirectorySeparatorChar; index++)
            {
                ret += path[index];
            }
            return ret;
        }

        /// <summary>
        /// Splits a path to all parts by the DirectorySeparatorChar and the AltDirectorySeparatorChar.
        /// </summary>
        /// <param name="pathToSplit"></param>
        /// <returns></returns>
        private string[] splitDirectory(string pathToSplit)
        {
            string[] splittedParts = splitPathBySeparator(pathToSplit, Path.DirectorySeparatorChar);

            List<string> finalParts = new List<string>();
            foreach (string part in splittedParts)
            {
                finalParts.AddRange(splitPathBySeparator(part, Path.AltDirectorySeparatorChar));
            }
            return finalParts.ToArray();
        }

        /// <summary>
        /// Splits a path to all parts by a given separator char.
        /// </summary>
        /// <param name="pathToSplit"></param>
        /// <param name="separator"></param>
        /// <returns></returns>
        private string[] splitPathBySeparator(string pathToSplit, char separator)
        {
            if (string.IsNullOrWhiteSpace(pathToSplit))
            {
                return new string[0];
            }

            char[] sepCharArray = new char[] { separator };
            List<string> splittedParts = pathToSplit.Split(sepCharArray).ToList();
            mergeEmptyAndSeparatorParts(splittedParts, separator);

            // C:\ case handling for splitted disc char, and not DirectorySeparatorChar (merged to next element).
            if (splittedParts[0].Length == 2 && splittedParts[0].EndsWith(":"))
            {
                splittedParts[0] = splittedParts[0] + separator.ToString();
            }

            return splittedParts.ToArray();
        }

        #endregion Private methods
    }
}

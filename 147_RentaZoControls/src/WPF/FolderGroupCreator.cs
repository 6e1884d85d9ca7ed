/*
 * Groups a flat list of documents into a folder tree taken from each document's FullPath, then
 * turns that tree into list items. CreateFolderGroups splits every path into parts and walks them
 * through nested dictionaries of FolderNode entries, putting a DocumentNode at the last part. A
 * document with a blank path goes to the top level. Each top-level node is then converted
 * recursively: documents are returned as they are, and folders are built through the supplied
 * delegate together with the parent language code. A folder whose only child is another folder is
 * merged with it into one node.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace RentaZo.Controls.WPF
{
    class FolderGroupCreator
    {
        /// <summary>
        /// Bumped for every document added and never reset, so document keys stay unique across
        /// calls.
        /// </summary>
        private int counter = 0;
        private IEnumerable<HierarchicalListViewItemViewModelBase> documents;
        private string parentLangCode;
        private CreateFolderNodeDelegate createFolderNode;

        private class NodeBase
        {
            public string Name = string.Empty;
        }

        private class FolderNode : NodeBase
        {
            /// <summary>
            /// Folders are keyed by bare name and documents by a counter-prefixed name (see
            /// addDocumentNodeToDictionary).
            /// </summary>
            public Dictionary<string, NodeBase> SubNodes = new Dictionary<string, NodeBase>();
        }

        private class DocumentNode : NodeBase
        {
            public HierarchicalListViewItemViewModelBase RealDocument;
        }

        public FolderGroupCreator(IEnumerable<HierarchicalListViewItemViewModelBase> documents, string parentLangCode, CreateFolderNodeDelegate createFolderNodeDelegate)
        {
            this.documents = documents;
            this.parentLangCode = parentLangCode;
            this.createFolderNode = createFolderNodeDelegate;
        }

        public IEnumerable<HierarchicalListViewItemViewModelBase> CreateFolderGroups()
        {
            Dictionary<string, NodeBase> foldersAndDocumentsPerDirectory = new Dictionary<string, NodeBase>();

            foreach (var document in documents)
            {
                // Every document starts again from the root level.
                var currentTreeLevelDictionary = foldersAndDocumentsPerDirectory;
                string currentSubDirectory = string.Empty;

                if (string.IsNullOrWhiteSpace(document.FullPath))
                {
                    // A blank path puts the document at the root under its Name.
                    addDocumentNodeToDictionary(currentTreeLevelDictionary, document.Name, document);
                    continue;
                }

                // The rebuilt path starts from FullPath's leading run of DirectorySeparatorChar.
                // With '\' as separator, \docs\a.txt gives \.
                currentSubDirectory = getDirectorySeparatorsAtBegining(document.FullPath);

                // Example: C:\docs\a.txt splits into C:\docs and a.txt, so one folder C:\docs is
                // made and holds the document.
                string[] directories = splitDirectory(document.FullPath);

                for (int i = 0; i < directories.Length; i++)
                {
                    string directoryName = directories[i];
                    currentSubDirectory = Path.Combine(currentSubDirectory, directoryName);

                    // The second test catches paths that Path.Combine can't rebuild exactly.
                    // Example: docs/a.txt becomes docs\a.txt, which differs from FullPath, yet
                    // a.txt is still the last part and becomes the document.
                    if (document.FullPath == currentSubDirectory || (i == directories.Length - 1 && directoryName == splitDirectory(document.FullPath).Last()))
                    {
                        addDocumentNodeToDictionary(currentTreeLevelDictionary, directoryName, document);
                    }
                    else
                    {
                        // Keyed by bare name, so documents that share a directory reuse one
                        // FolderNode.
                        if (!currentTreeLevelDictionary.ContainsKey(directoryName))
                            currentTreeLevelDictionary.Add(directoryName, new FolderNode() { Name = directoryName });

                        // Document keys carry a counter prefix, so the entry found under a bare
                        // name is the FolderNode added above.
                        var subLevelFolder = currentTreeLevelDictionary[directoryName] as FolderNode;
                        currentTreeLevelDictionary = subLevelFolder.SubNodes;
                    }
                }
            }

            {
                List<HierarchicalListViewItemViewModelBase> createdHirarchy = new List<HierarchicalListViewItemViewModelBase>();

                foreach (var node in foldersAndDocumentsPerDirectory.Values)
                {
                    // Each root entry becomes one top-level item, and its folder path starts from
                    // the empty string.
                    createdHirarchy.Add(createFinalNodeHierarchyRecursively(node, string.Empty));
                }

                return createdHirarchy;
            }
        }

        private void addDocumentNodeToDictionary(Dictionary<string, NodeBase> currentTreeLevelDictionary, string directoryName,
            HierarchicalListViewItemViewModelBase document)
        {
            // The counter prefix and NUL separator keep same-named documents apart. Two a.txt
            // files in one folder get 0\0a.txt and 1\0a.txt, and neither matches a folder keyed
            // a.txt.
            currentTreeLevelDictionary.Add(counter++ + "\0" + directoryName, new DocumentNode() { Name = directoryName, RealDocument = document });
            currentTreeLevelDictionary = null;
        }

        /// <summary>
        /// fullPath collects every folder name and feeds the folder identifier. rolledNodeName
        /// collects only the names of skipped single-child folders. Example: a\b\c where a and b
        /// each hold just one subfolder yields one node shown as a\b\c.
        /// </summary>
        private HierarchicalListViewItemViewModelBase createFinalNodeHierarchyRecursively(NodeBase node, string fullPath, string rolledNodeName = "")
        {
            if (node is DocumentNode)
            {
                return (node as DocumentNode).RealDocument;
            }
            else if (node is FolderNode)
            {
                string generatedFolderName = Path.Combine(fullPath, node.Name);
                string rolledFolderName = Path.Combine(rolledNodeName, node.Name);

                if ((node as FolderNode).SubNodes.Count == 1 && (node as FolderNode).SubNodes.Values.First() is FolderNode)
                {
                    return createFinalNodeHierarchyRecursively((node as FolderNode).SubNodes.Values.First(), generatedFolderName, rolledFolderName);
                }

                // The identifier gets the full path plus the language code, while the display name
                // is the rolled one.
                var result = this.createFolderNode(rolledFolderName, new HierarchicalListViewFolderIdentifier(generatedFolderName, parentLangCode), new List<HierarchicalListViewItemViewModelBase>());

                foreach (var subNode in (node as FolderNode).SubNodes.Values)
                {
                    // Children start rolling again with an empty rolled name.
                    result.AddItem(createFinalNodeHierarchyRecursively(subNode, generatedFolderName));
                }

                return result;
            }
            else
                throw new System.Exception("The received node must be type DocumentNode or FolderNode.");
        }

        #region Splitting the directory path to accurate parts and returning it in a string

        /// <summary>
        /// Splits on the main separator and then splits each piece on the alternate one. With '\'
        /// as the main separator, docs/sub\a.txt becomes docs, sub and a.txt.
        /// </summary>
        private string[] splitDirectory(string pathToSplit)
        {
            string[] splittedParts = splitPathBySeparator(pathToSplit, Path.DirectorySeparatorChar);

            List<string> parts = new List<string>();

            // For the cases, where we have .../t\r/asd/f.mqout
            foreach (var part in splittedParts)
            {
                parts.AddRange(splitPathBySeparator(part, Path.AltDirectorySeparatorChar));
            }

            return parts.ToArray();
        }

        private string[] splitPathBySeparator(string pathToSplit, char separator)
        {
            if (string.IsNullOrWhiteSpace(pathToSplit))
                return new string[0];

            List<string> parts = pathToSplit.Split(new[] { separator }).ToList();

            mergeEmptyAndSeparatorParts(parts, separator);

            // The part prior the first directory marker
            // This is when we have like: c:\asd\.../...
            if (parts.Count > 1 && parts[0].Contains(":"))
            {
                parts[0] = parts[0] + separator + parts[1];
                parts.RemoveAt(1);
            }

            return parts.ToArray();
        }

        /// <summary>
        /// Joins each empty part, or a lone separator, with the part after it and keeps the
        /// separator. Splitting \\srv\a on '\' gives '', '', srv and a, which merge into \\srv and
        /// a. The i-- makes the loop recheck the merged entry, and a trailing empty part is left
        /// alone.
        /// </summary>
        private void mergeEmptyAndSeparatorParts(List<string> splittedParts, char separator)
        {
            for (int i = 0; i < splittedParts.Count; i++)
            {
                if (string.IsNullOrEmpty(splittedParts[i]) || (splittedParts[i].Length == 1 && separator == splittedParts[i][0]))
                {
                    if (i + 1 < splittedParts.Count)
                    {
                        splittedParts[i] = splittedParts[i] + separator + splittedParts[i + 1];
                        splittedParts.RemoveAt(i + 1);
                        i--;
                    }
                }
            }
        }
        
        /// <summary>
        /// Counts only DirectorySeparatorChar, not the alternate separator, and returns an empty
        /// string when the path doesn't start with one.
        /// </summary>
        private string getDirectorySeparatorsAtBegining(string path)
        {
            string directorySeparatorsAtBegin = string.Empty;

            for (int i = 0; path.Length > i && path[i] == Path.DirectorySeparatorChar; i++)
            {
                directorySeparatorsAtBegin += path[i];
            }

            return directorySeparatorsAtBegin;
        }

        #endregion 
    }
}

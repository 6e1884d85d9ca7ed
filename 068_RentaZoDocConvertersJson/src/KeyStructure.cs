using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml;

namespace RentaZo.DocConverters.Json
{
    /// <summary>
    /// Store KeyStructureNodes and extra variables to make them easier to work with.
    /// </summary>
    [Serializable]
    public class KeyStructure
    {
        /// <summary>
        /// Top level keys.
        /// </summary>
        private List<KeyStructureNode> topLevelKeys;

        /// <summary>
        /// String constant for XML.
        /// </summary>
        private const string Tag_KeyStructure = "keystructure";

        /// <summary>
        /// String constant for XML.
        /// </summary>
        private const string Att_IsStructural = "isstructural";

        /// <summary>
        /// String constant for XML.
        /// </summary>
        private const string Tag_Root = "root";

        /// <summary>
        /// String constant for XML.
        /// </summary>
        private const string Tag_Children = "children";

        /// <summary>
        /// String constant for XML.
        /// </summary>
        private const string Tag_Child = "child";

        /// <summary>
        /// String constant for XML.
        /// </summary>
        private const string Att_Name = "name";

        /// <summary>
        /// Gets or sets top level keys.
        /// </summary>
        public List<KeyStructureNode> TopLevelKeys
        {
            get { return this.topLevelKeys; }
            set { this.topLevelKeys = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether configuration of keys which should be displayed in structured mode.
        /// </summary>
        public bool IsStructuredConfiguration
        {
            get { return this.isStructuredConfiguration; }
            set { this.isStructuredConfiguration = value; }
        }

        [OptionalField]
        private bool isStructuredConfiguration = true;

        /// <summary>Additional field to support additional settings to support a less nested configuration for keys.</summary>
        private List<KeyStructureNode> flatViewList = new List<KeyStructureNode>();

        /// <summary>
        /// List of names that can be important to the flat view mode.
        /// </summary>
        private List<string> names = new List<string>();

        /// <summary>
        /// Initializes a new instance of the <see cref="KeyStructure"/> class.
        /// </summary>
        public KeyStructure()
        {
            this.topLevelKeys = new List<KeyStructureNode>();
        }

        /// <summary>
        /// Gets a list of every name in the list. Useful for depth first search.
        /// </summary>
        public List<string> FlatViewListNames
        {
            get
            {
                return this.names;
            }
        }

        /// <summary>
        /// Gets a list of every node in the list. Useful for depth first search.
        /// </summary>
        public List<KeyStructureNode> FlatViewList
        {
            get
            {
                return this.flatViewList;
            }
        }

        /// <summary>
        /// Refresh and fill FlatView list.
        /// </summary>
        /// <param name="node">Node to save in list.</param>
        public void FillListForFlatView(KeyStructureNode node)
        {
            // Names are stored only once, so nodes with the same name in different branches share
            // the first node's options in the flat view.
            if (!this.names.Contains(node.Name))
            {
                this.names.Add(node.Name);
                this.FlatViewList.Add(node);
            }

            foreach (var child in node.Children)
            {
                this.FillListForFlatView(child);
            }
        }

        /// <summary>
        /// Read sample files to list key names and structures.
        /// </summary>
        /// <param name="sampleJsonFilePaths">List of sample file paths.</param>
        /// <param name="autoDetectImportEncoding">AutoDetect encoding.</param>
        /// <param name="inputEncoding">Set Input Encoding.</param>
        /// <param name="autoEncoding">Initial encoding to use.</param>
        /// <returns>True if changes were made.</returns>
        public bool PopulateBasedOnJsonFiles(List<string> sampleJsonFilePaths, bool autoDetectImportEncoding, string inputEncoding, string autoEncoding)
        {
            // Detect changes that would make it necessary to rebuild the key structure.
            bool changesWereMade = false;

            // No listener is passed, so encoding warnings for sample files are not logged.
            JsonWarningHandler warningHandler = new JsonWarningHandler(null);

            foreach (var path in sampleJsonFilePaths)
            {
                try
                {
                    List<JsonFileValue> rootValues = JsonFileValue.ReadFromFile(path, JsonConverter.GetInputEncoding(autoDetectImportEncoding, path, inputEncoding, autoEncoding), warningHandler);
                    changesWereMade = this.DoPopulate(changesWereMade, rootValues);
                }
                catch
                {
                    // It shouldn't break if one sample is not properly formatted.
                }
            }

            return changesWereMade;
        }

        /// <summary>
        /// Extract all possible key structures. There is no way to differentiate between containers and translatable text and if a token is supposed to be visible in the file.
        /// </summary>
        /// <remarks>Only objects and arrays of objects at the top level contribute keys.</remarks>
        /// <param name="changesWereMade">Flag to return if changes were made.</param>
        /// <param name="rootValues">A collection of roots in json file.</param>
        /// <returns>True if file was changed.</returns>
        internal bool DoPopulate(bool changesWereMade, List<JsonFileValue> rootValues)
        {
            foreach (var file in rootValues)
            {
                if (file is JsonFileObject)
                {
                    // Only objects, or objects directly inside a top-level array, add keys.
                    // Scalars at the root are ignored.
                    changesWereMade |= this.PopulateTopLevelBasedOnJObject(this.topLevelKeys, file);
                }
                else if (file is JsonFileArray jan)
                {
                    foreach (var jObject in jan.Elements)
                    {
                        // Only object elements add keys; other elements are skipped.
                        if (jObject is JsonFileObject)
                        {
                            changesWereMade |= this.PopulateTopLevelBasedOnJObject(this.topLevelKeys, jObject);
                        }
                    }
                }
            }

            return changesWereMade;
        }

        /// <summary>
        /// Add top level based on json file.
        /// </summary>
        /// <param name="listOfParentNodes">List of top level nodes to enlist new nodes in.</param>
        /// <param name="fileValue">The root object in the json file.</param>
        /// <returns>True if changes were made.</returns>
        internal bool PopulateTopLevelBasedOnJObject(List<KeyStructureNode> listOfParentNodes, JsonFileValue fileValue)
        {
            // This flag is constant true and is only OR-ed in when a new node is created, so the
            // result is true exactly when some key, at any depth, was new.
            bool changesWereMade = true;
            bool changesWereMadeTemp = false;

            foreach (JsonFilePair jsonFilePair in (fileValue as JsonFileObject).Members)
            {
                KeyStructureNode parentNode = null;

                // If the name is already in the KeyStructure then just find its corresponding node and add children to it.
                if (listOfParentNodes.Any(x => x.Name == jsonFilePair.Key.Value))
                {
                    // Single is safe only while sibling names stay unique. The add methods keep
                    // that rule.
                    parentNode = listOfParentNodes.Single(x => x.Name == jsonFilePair.Key.Value);
                }

                // If the structure does not contain this key then it never appears in a form anywhere before so it needs to be added to the KeyStructure.
                else
                {
                    // Top-level nodes are created here with a null parent, which
                    // writeKeyStructureNodeInXml writes as a root element.
                    parentNode = new KeyStructureNode(null, new List<KeyStructureNode>(), jsonFilePair.Key.Value);
                    listOfParentNodes.Add(parentNode);
                    changesWereMadeTemp |= changesWereMade;
                }

                // Recursion for each child node.
                changesWereMadeTemp |= this.PopulateKeyBasedOnJToken(parentNode, jsonFilePair.Value);
            }

            return changesWereMadeTemp;
        }

        /// <summary>
        /// Add values to lists per json token.
        /// </summary>
        /// <param name="nodeToExtend">Node to add child nodes to.</param>
        /// <param name="jtoken">Token to use for continuing iterations through the json file.</param>
        /// <returns>True if changes were made.</returns>
        private bool PopulateKeyBasedOnJToken(KeyStructureNode nodeToExtend, JsonFileValue jtoken)
        {
            bool changesWereMade = false;

            if (jtoken is JsonFileObject jObject)
            {
                changesWereMade = this.PopulateKeyBasedOnJObject(nodeToExtend, jObject);
            }
            else if (jtoken is JsonFileArray jArray)
            {
                foreach (var jitem in jArray.Elements)
                {
                    // Array elements merge into the same node, so all items in an array share one
                    // set of child keys.
                    changesWereMade |= this.PopulateKeyBasedOnJToken(nodeToExtend, jitem);
                }
            }

            return changesWereMade;
        }

        /// <summary>
        /// Add child data for node based on object.
        /// </summary>
        /// <param name="nodeToExtend">Node to extend.</param>
        /// <param name="jObject">JSON key value object.</param>
        /// <returns>True if changes were made.</returns>
        private bool PopulateKeyBasedOnJObject(KeyStructureNode nodeToExtend, JsonFileObject jObject)
        {
            bool changesWereMade = true;
            bool changesWereMadeTemp = false;
            foreach (JsonFilePair item in jObject.Members)
            {
                KeyStructureNode parentNode = null;
                if (nodeToExtend.Children.Any(x => x.Name == item.Key.Value))
                {
                    parentNode = nodeToExtend.Children.Single(x => x.Name == item.Key.Value);
                }
                else
                {
                    parentNode = new KeyStructureNode(nodeToExtend, new List<KeyStructureNode>(), item.Key.Value);
                    nodeToExtend.Children.Add(parentNode);
                    changesWereMadeTemp |= changesWereMade;
                }

                changesWereMadeTemp |= this.PopulateKeyBasedOnJToken(parentNode, item.Value);
            }

            return changesWereMadeTemp;
        }

        /// <summary>
        /// Add a new child node under the selected node.
        /// </summary>
        /// <param name="selectedNode">Node selected.</param>
        /// <param name="newNodeName">New node name to add.</param>
        /// <returns>Return true if command was processed.</returns>
        public bool AddNodeAfterSelected(KeyStructureNode selectedNode, string newNodeName)
        {
            bool addNode = true;

            // The new child gets its parent set.
            KeyStructureNode newNode = new KeyStructureNode(selectedNode, new List<KeyStructureNode>(), newNodeName);
            foreach (var child in selectedNode.Children)
            {
                if (child.Name == newNodeName)
                {
                    addNode = false;
                }
            }

            if (addNode)
            {
                selectedNode.Children.Add(newNode);
                // The new child is added to the flat view here.
                this.FlatViewList.Add(newNode);
                this.FlatViewListNames.Add(newNode.Name);
            }

            return addNode;
        }

        /// <summary>
        /// Delete the selected node and all of its children recursively.
        /// </summary>
        /// <param name="selectedNode">Node selected.</param>
        /// <param name="root">Root node, normally null.</param>
        public void DeleteSelectedNode(KeyStructureNode selectedNode, KeyStructureNode root)
        {
            if (root == null)
            {
                // With no root, the search starts among the top-level keys and then goes down each
                // subtree until the node is found.
                if (this.topLevelKeys.Contains(selectedNode))
                {
                    this.deleteAllNodesBelowSelected(selectedNode);
                    this.topLevelKeys.Remove(selectedNode);
                    this.FlatViewList.Remove(selectedNode);
                    this.FlatViewListNames.Remove(selectedNode.Name);
                }
                else
                {
                    foreach (var node in this.topLevelKeys)
                    {
                        this.DeleteSelectedNode(selectedNode, node);
                    }
                }
            }
            else
            {
                if (root.Children.Contains(selectedNode))
                {
                    this.deleteAllNodesBelowSelected(selectedNode);
                    root.Children.Remove(selectedNode);
                    this.FlatViewList.Remove(selectedNode);
                    this.FlatViewListNames.Remove(selectedNode.Name);
                }
                else
                {
                    foreach (var node in root.Children)
                    {
                        this.DeleteSelectedNode(selectedNode, node);
                    }
                }
            }
        }

        /// <summary>
        /// Helper method for <see cref="DeleteSelectedNode(KeyStructureNode, KeyStructureNode)"/>.
        /// </summary>
        /// <param name="selectedNode">Node to delete.</param>
        private void deleteAllNodesBelowSelected(KeyStructureNode selectedNode)
        {
            // The loop runs backwards so that removing an item does not shift the indexes still to
            // be visited.
            for (int i = selectedNode.Children.Count - 1; i >= 0; i--)
            {
                var child = selectedNode.Children[i];
                this.deleteAllNodesBelowSelected(child);
                selectedNode.Children.Remove(child);
                this.FlatViewList.Remove(child);
                this.FlatViewListNames.Remove(child.Name);
            }
        }

        /// <summary>
        /// Save data content to be then loaded when the filter gets started up.
        /// </summary>
        /// <param name="config">Config XML writer.</param>
        internal void SaveDataContent(XmlTextWriter config)
        {
            // Write tags to represent key value pairs to be filled with format data.
            config.WriteStartElement(Tag_KeyStructure);
            // bool.ToString gives "True"/"False", and bool.Parse in the loader accepts these in
            // any case.
            config.WriteAttributeString(Att_IsStructural, this.isStructuredConfiguration.ToString());
            foreach (var node in this.TopLevelKeys)
            {
                this.writeKeyStructureNodeInXml(node, config);
            }

            config.WriteEndElement();
        }

        /// <summary>
        /// Recursively go through the tree and save all data to an XML file so that it can be loaded when the filter is restarted.
        /// </summary>
        /// <param name="node">Node on which format data should be saved.</param>
        /// <param name="config">Config XML writer.</param>
        private void writeKeyStructureNodeInXml(KeyStructureNode node, XmlTextWriter config)
        {
            // Handle top and non-top level nodes.
            if (node.Parent == null)
            {
                // The element name depends on Parent, not on depth. Nodes with a null parent are
                // written as root even when they are nested.
                config.WriteStartElement(Tag_Root);
            }
            else
            {
                config.WriteStartElement(Tag_Child);
            }

            // Call child method for extended data.
            node.Options.SaveDataContent(node, config);

            // Handle recursive calls for children.
            config.WriteStartElement(Tag_Children);
            foreach (var child in node.Children)
            {
                this.writeKeyStructureNodeInXml(child, config);
            }

            config.WriteEndElement();
            config.WriteEndElement();
        }

        /// <summary>
        /// Load data content to remind the user what format they have previously defined.
        /// </summary>
        /// <param name="reader">Config XML reader.</param>
        internal void LoadDataContent(XmlTextReader reader)
        {
            this.TopLevelKeys.Clear();
            if (reader.Name != Tag_KeyStructure)
            {
                throw new Exception("Filter configuration resource data file is corrupt or does not match filter.");
            }

            if (reader.MoveToAttribute(Att_IsStructural))
            {
                // bool.Parse throws if the value is not a boolean, which aborts the whole load.
                this.isStructuredConfiguration = bool.Parse(reader.Value);
            }

            reader.MoveToElement();
            // Each root element is read in document order, and the order of the top-level keys
            // matches the saved order.
            for (bool validComponent = reader.ReadToDescendant(Tag_Root);
                     validComponent;
                     validComponent = reader.ReadToNextSibling(Tag_Root))
            {
                // Top level nodes do not get to modify any options so there is no need to do so here with extended helper methods.
                KeyStructureNode topRow = new KeyStructureNode(null, new List<KeyStructureNode>(), reader.GetAttribute(Att_Name));
                this.populateKeyStructureFromXml(topRow, reader);
                this.TopLevelKeys.Add(topRow);

                // Advance the xmltextreader to the next tag, otherwise we'll have an infinite loop, because when we reach the
                // child tags, we'll jump over them again and again when onto the same key value pair.
                do
                {
                    // <root> and <children> tags are empty tags, but <child> tags have many other children, which we need to skip.
                    if (reader.Name == Tag_Child)
                    {
                        reader.Read();
                    }

                    if (reader.Name == Tag_Children)
                    {
                        reader.Read();
                    }

                    // We are at the end of the root tag. If we continue without checking the Root tag's end, we'll skip the next tag.
                } while (reader.Name != Tag_Root && reader.NodeType != XmlNodeType.EndElement);
            }

            // Flat view refresh.
            foreach (KeyStructureNode node in this.topLevelKeys)
            {
                this.FillListForFlatView(node);
            }
        }

        /// <summary>
        /// Recursively populate KeyStructureNodes from XML file.
        /// </summary>
        /// <param name="parent">Node to populate values for and add children to recursively.</param>
        /// <param name="reader">Config XML reader.</param>
        private void populateKeyStructureFromXml(KeyStructureNode parent, XmlTextReader reader)
        {
            // Read options
            parent.Options.LoadDataContent(parent, reader);

            // Read children nodes
            reader.MoveToElement();
            // Children are looked for as a sibling after the conditions element, so this relies on
            // conditions being written before children.
            if (reader.ReadToNextSibling(Tag_Children))
            {
                bool validComponent = reader.ReadToDescendant(Tag_Child);
                while (validComponent)
                {
                    KeyStructureNode newNode = new KeyStructureNode(parent, new List<KeyStructureNode>(), reader.GetAttribute(Att_Name));
                    parent.Children.Add(newNode);
                    this.populateKeyStructureFromXml(newNode, reader);
                    validComponent = reader.ReadToNextSibling(Tag_Child);
                    // After a nested read the reader can stop on an end element, and a second
                    // sibling search is needed to reach the next child.
                    if (reader.NodeType == XmlNodeType.EndElement)
                    {
                        validComponent = reader.ReadToNextSibling(Tag_Child);
                    }
                }
            }
        }

        /// <summary>
        /// Do a XPath-like search by KeyStructure to get to the KeyOption belonging to a node.
        /// </summary>
        /// <remarks>Every node has a KeyOption. So this tries to access one.</remarks>
        /// <param name="nodeKeyIds">Path to node.</param>
        /// <returns>KeyOption belonging to a node.</returns>
        public KeyOption GetOptionsForPath(List<string> nodeKeyIds)
        {
            // An empty path, a missing key or an unknown step all give a fresh default options
            // object: translatable, weak, with no condition.
            if (nodeKeyIds.Count == 0)
            {
                return new KeyOption();
            }

            if (this.isStructuredConfiguration)
            {
                if (this.topLevelKeys.Any(x => x.Name == nodeKeyIds[0]))
                {
                    KeyStructureNode node = this.topLevelKeys.Find(x => x.Name == nodeKeyIds[0]);
                    // The caller's list is changed: matched entries are removed from the front, so
                    // it may be shorter after the call.
                    nodeKeyIds.RemoveAt(0);
                    while (nodeKeyIds.Count > 0)
                    {
                        if (node.Children.Any(x => x.Name == nodeKeyIds[0]))
                        {
                            node = node.Children.Find(x => x.Name == nodeKeyIds[0]);
                            nodeKeyIds.RemoveAt(0);
                        }
                        else
                        {
                            return new KeyOption();
                        }
                    }

                    return node.Options;
                }
                else
                {
                    return new KeyOption();
                }
            }
            else
            {
                // The flat view is built lazily on first use, and it matches on the last key name
                // only, ignoring where that name sits in the tree.
                if (this.flatViewList.Count == 0)
                {
                    foreach (var node in this.topLevelKeys)
                    {
                        this.FillListForFlatView(node);
                    }
                }

                if (this.flatViewList.Any(x => x.Name == nodeKeyIds.Last()))
                {
                    return this.flatViewList.Find(x => x.Name == nodeKeyIds.Last()).Options;
                }
                else
                {
                    return new KeyOption();
                }
            }
        }
    }
}

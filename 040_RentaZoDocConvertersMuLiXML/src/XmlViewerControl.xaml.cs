/*
 * Shows an XML document as a tree that is built lazily, colours the nodes matched by XPath
 * expressions, and turns a clicked node back into an indexed XPath string. Setting XmlDocument
 * wraps the document in a root XmlNodeViewModel built two levels deep. Deeper levels are built as
 * items expand, or as a highlight lookup walks down to a matched node. Highlights map each
 * expression to an index into the brush list from CreateBrushes, so that method must run before
 * any highlight is added. Both view model types raise PropertyChanged for BackBrush, so bound
 * backgrounds repaint when a highlight changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml;
using Wmhelp.XPath2;
using System.Xml.XPath;
using RentaZo.Utils.Gui;

namespace RentaZo.DocConverters.MuLiXML
{
    [NonLocalized]
    public partial class XmlViewerControl : UserControl
    {
        public delegate void ClickEventHandler(object sender, EventArgs args);

        /// <summary>
        /// Raised after a click, once ClickedItemXpath already holds the path of the clicked node,
        /// so subscribers read the path from that property instead of from the event arguments.
        /// </summary>
        public event ClickEventHandler OnXmlElementClick;

        /// <summary>
        /// Wraps the XmlDocument node itself, so every ancestor path built by DiscoverAncesters
        /// starts with this model's node.
        /// </summary>
        private XmlNodeViewModel root;

        public XmlNodeViewModel Root
        {
            get { return root; }
            set { root = value; }
        }
        /// <summary>
        /// Last path produced by FindXPath for a clicked node.
        /// </summary>
        private string clickedItemXpath = "";

        public string ClickedItemXpath
        {
            get { return clickedItemXpath; }
            set { clickedItemXpath = value; }
        }
        /// <summary>
        /// Maps each highlighted XPath expression to its colour index in brushes; RemoveHighlight
        /// replays it to repaint overlapping matches.
        /// </summary>
        Dictionary<string, int> highlights = new Dictionary<string, int>();
        /// <summary>
        /// Indexed by the colorIndex given to AddHighlight, so an index outside the list fails when
        /// a node is painted.
        /// </summary>
        private List<System.Windows.Media.Brush> brushes;

        private XmlDocumentWrapper _xmldocument;
        public XmlDocumentWrapper XmlDocument
        {
            get { return _xmldocument; }
            set {
                // Replacing the document rebuilds the whole view model tree; the old highlight
                // entries are discarded because they described the old tree.
                _xmldocument = value;
                Root = new XmlNodeViewModel(_xmldocument.WrappedDocument);
                // Two levels: the document's children (the root element and its siblings) and
                // their children, enough for the first level to show expanders.
                Root.Conquer(2);
                XMLTreeView.DataContext = Root;
                XMLTreeView.ItemsSource = Root;
                highlights = new Dictionary<string, int>();
            }
        }
        /// <summary>
        /// Brush order follows the enumeration order of highlightColors; calling this again
        /// replaces the list but does not repaint nodes that are already coloured.
        /// </summary>
        public void CreateBrushes(IEnumerable<System.Windows.Media.Color> highlightColors)
        {
            brushes = new List<System.Windows.Media.Brush>();
            foreach (System.Windows.Media.Color color in highlightColors)
            {
                System.Windows.Media.SolidColorBrush colorBrush = new System.Windows.Media.SolidColorBrush(color);
                brushes.Add(colorBrush);
            }
        }
        public XmlViewerControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Records the expression, then paints every node it selects; attributes are coloured on
        /// their own view model, not on the owning element.
        /// </summary>
        public void AddHighlight(string xpath, int colorIndex)
        {
            if (String.IsNullOrEmpty(xpath)) return;

            if (highlights.ContainsKey(xpath))
            {
                // Re-adding the same expression with the same colour does nothing, which is why
                // RemoveHighlight clears the map before replaying it.
                if (highlights[xpath] == colorIndex) return;
                highlights[xpath] = colorIndex;
            } else
            {
                highlights.Add(xpath, colorIndex);
            }
            // An expression that raises XPath2Exception stays recorded but paints nothing.
            try
            {
                foreach (XPathItem item in XmlDocument.SelectNodes(xpath))
                {
                    // Only node items are painted; atomic values such as numbers or strings
                    // returned by the expression are skipped.
                    if (item.IsNode)
                    {
                        XmlNode node = ((System.Xml.IHasXmlNode)item).GetNode();
                        List<XmlNode> nodePath = DiscoverAncesters(node);
                        // Walks down from the root, building any missing levels on the way, so
                        // matches below the expanded depth are still reached.
                        XmlNodeViewModel vm = FindViewModelOfXmlNode(nodePath, root);
                        if (node.NodeType == XmlNodeType.Attribute)
                        {
                            // For an attribute, vm is the owning element's model, because
                            // FindViewModelOfXmlNode stops at attributes.
                            vm.XmlAttributeViewModels
                             .First(a => a.XmlAttribute == node)
                             .BackBrush = brushes[colorIndex];
                        } else
                        {
                            vm.BackBrush = brushes[colorIndex];
                        }
                    }
                }
            }
            catch (Wmhelp.XPath2.XPath2Exception)
            {
            }
        }

        /// <summary>
        /// Clears one expression's colour. A node matched by both this and another expression is
        /// reset here and then recoloured by the replay below.
        /// </summary>
        public void RemoveHighlight(string xpath)
        {
            if (String.IsNullOrEmpty(xpath)) return;
            // Matched items go back to Transparent, the default brush of both view models, and the
            // remaining highlights are then applied again.
            highlights.Remove(xpath);
            try
            {
                foreach (XPathItem item in XmlDocument.SelectNodes(xpath))
                {
                    if (item.IsNode)
                    {
                        XmlNode node = ((System.Xml.IHasXmlNode)item).GetNode();
                        List<XmlNode> nodePath = DiscoverAncesters(node);
                        XmlNodeViewModel vm = FindViewModelOfXmlNode(nodePath, root);
                        if (node.NodeType == XmlNodeType.Attribute)
                        {
                            vm.XmlAttributeViewModels
                             .First(a => a.XmlAttribute == node)
                             .BackBrush = System.Windows.Media.Brushes.Transparent;
                        }
                        else
                        {
                            vm.BackBrush = System.Windows.Media.Brushes.Transparent;
                        }
                    }
                }
            }
            catch (Wmhelp.XPath2.XPath2Exception)
            {
            }
            List<KeyValuePair<string, int>> remaining = highlights.ToList();
            // Clearing is required: otherwise AddHighlight would see every entry unchanged and
            // return before repainting.
            highlights.Clear();
            foreach (KeyValuePair<string, int> entry in remaining)
            {
                AddHighlight(entry.Key, entry.Value);
            }
        }


        public void SelectXPath(string xpath)
        {
            
        }

        /// <summary>
        /// Returns the chain from the top ancestor down to xnode. For an attribute id on &lt;b&gt;
        /// inside &lt;a&gt; the result is [document, a, b, id].
        /// </summary>
        private static List<XmlNode> DiscoverAncesters(XmlNode xnode)
        {
            List<XmlNode> path = new List<XmlNode>();
            XmlNode currentNode = xnode;
            while (currentNode != null)
            {
                // Inserting at the front while climbing upward leaves the list ordered from the
                // top down.
                path.Insert(0, currentNode);
                switch (currentNode.NodeType)
                {
                    case XmlNodeType.Attribute:
                        // An attribute has no ParentNode, so the climb continues through the
                        // element that owns it.
                        currentNode = (currentNode as XmlAttribute).OwnerElement;
                        break;
                    case XmlNodeType.Element:
                        currentNode = currentNode.ParentNode;
                        break;
                    case XmlNodeType.Document:
                        currentNode = currentNode.ParentNode;
                        break;
                    case XmlNodeType.Text:
                        currentNode = currentNode.ParentNode;
                        break;
                    default:
                        currentNode = currentNode.ParentNode;
                        break;
                }
            }
            return path;
        }

        /// <summary>
        /// Consumes path from the front as it descends, so callers must pass a fresh list each
        /// time; an empty path returns the model reached so far.
        /// </summary>
        private XmlNodeViewModel FindViewModelOfXmlNode(List<XmlNode> path, XmlNodeViewModel actual)
        {
            if (path.Count == 0) return actual;
            XmlNode desired = path.First();
            path.RemoveAt(0);
            // Holds for the first step, the document against root, and for repeated steps; the
            // node is matched without moving down.
            if (desired == actual.XmlNode)
            {
                return FindViewModelOfXmlNode(path, actual);
            } else
            {
                // Attributes have no child view models, so the owning element's model is returned
                // and the caller picks the attribute model from it.
                if (desired.NodeType == XmlNodeType.Attribute)
                {
                    return actual;
                }
                // A model left at the depth limit of Conquer has null Children; building one level
                // here lets the search continue.
                if (actual.Children == null) actual.Conquer(1);
                foreach (XmlNodeViewModel child in actual.Children)
                {
                    if (child.XmlNode == desired)
                    {
                        actual = child;
                        return FindViewModelOfXmlNode(path, actual);
                    }
                }
                // Reached when no child model wraps the desired node, for example an XML
                // declaration or DOCTYPE that Conquer never wraps.
                throw new Exception("cant find");
            }
        }


        /// <summary>
        /// Handles clicks on the text blocks of the tree template, whose DataContext is either an
        /// attribute model or a node model.
        /// </summary>
        private void XmlItem_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            TextBlock block = (TextBlock)sender;
            XmlNode node;
            // Compares exact runtime types, so a subclass of either model falls through to the
            // exception.
            if (typeof(XmlAttributeViewModel) == block.DataContext.GetType())
            {
                node = ((XmlAttributeViewModel)block.DataContext).XmlAttribute;
            } else if (typeof(XmlNodeViewModel) == block.DataContext.GetType())
            {
                node = ((XmlNodeViewModel)block.DataContext).XmlNode;
            } else
            {
                throw new Exception("Unexpected node type");
            }
            ClickedItemXpath = FindXPath(node);
            if (OnXmlElementClick == null) return;
            OnXmlElementClick(this, e);
        }

        private static string FindXPath(XmlNode node)
        {
            StringBuilder builder = new StringBuilder();
            while (node != null)
            {
                switch (node.NodeType)
                {
                    case XmlNodeType.Attribute:
                        builder.Insert(0, "/@" + node.Name);
                        node = ((XmlAttribute)node).OwnerElement;
                        break;
                    case XmlNodeType.Element:
                        int index = FindElementIndex((XmlElement)node);
                        builder.Insert(0, "/" + node.Name + "[" + index.ToString() + "]");
                        node = node.ParentNode;
                        break;
                    case XmlNodeType.Document:
                        // The document contributes no segment, so the path starts with the root
                        // element's "/name[1]".
                        return builder.ToString();
                    case XmlNodeType.Text:
                        builder.Insert(0, "/text()[" + FindTextIndex(node).ToString() + "]");
                        node = node.ParentNode;
                        break;
                    case XmlNodeType.Comment:
                        // Comments get no position index, so among several comments in one parent
                        // this segment matches them all.
                        builder.Insert(0, "/comment()");
                        node = node.ParentNode;
                        break;
                    default:
                        // Other node types, such as processing instructions or a CDATA node
                        // clicked directly, end the path early and return only the segments
                        // already built.
                        return builder.ToString();
                }

            }
            // Reached only when the climb runs out of ancestors before reaching a document, as
            // with a detached node or an attribute without an owner.
            throw new ArgumentException("Node was not in a document");
        }
        /// <summary>
        /// Gives the 1-based position among same-named sibling elements, as XPath counts it. For
        /// children &lt;a/&gt;&lt;b/&gt;&lt;a/&gt;, the third child gets index 2.
        /// </summary>
        private static int FindElementIndex(XmlElement element)
        {
            XmlNode parentNode = element.ParentNode;
            // The root element is the only element child of a document, so its index is always 1.
            if (parentNode is XmlDocument)
            {
                return 1;
            }
            XmlElement parent = (XmlElement)parentNode;
            int index = 1;
            foreach (XmlNode candidate in parent.ChildNodes)
            {
                if (candidate is XmlElement && candidate.Name == element.Name)
                {
                    if (candidate == element)
                    {
                        return index;
                    }
                    index++;
                }
            }
            throw new ArgumentException("Couldn't find element within parent");
        }

        /// <summary>
        /// XPath treats adjacent text, CDATA and whitespace nodes as one text node, so the index
        /// grows only where a new run of them begins.
        /// </summary>
        private static int FindTextIndex(XmlNode text)
        {
            int index = 0;
            bool inRun = false;
            foreach (XmlNode candidate in text.ParentNode.ChildNodes)
            {
                bool isText = candidate.NodeType == XmlNodeType.Text
                    || candidate.NodeType == XmlNodeType.CDATA
                    || candidate.NodeType == XmlNodeType.Whitespace
                    || candidate.NodeType == XmlNodeType.SignificantWhitespace;
                // For children text, CDATA, <x/>, text: the first two share index 1, the element
                // breaks the run, and the last text node gets 2.
                if (isText && !inRun) index++;
                inRun = isText;
                if (candidate == text) return index;
            }
            throw new ArgumentException("Couldn't find text within parent");
        }
        /// <summary>
        /// Expanding a node builds its children's children, so the newly visible items already know
        /// whether they have items and can show their own expanders.
        /// </summary>
        void XmlTreeItemExpand(object sender, RoutedEventArgs e)
        {
            XmlNodeViewModel itemModel = (XmlNodeViewModel)((System.Windows.Controls.TreeViewItem)e.OriginalSource).DataContext;
            itemModel.Expand();
            itemModel.Conquer(2);


            System.Windows.Controls.TreeViewItem item = e.OriginalSource as System.Windows.Controls.TreeViewItem;
            if (item == null) return;

            if (item.DataContext.GetType() == typeof(System.Xml.XmlText)) return;
            object name = ((((System.Windows.Controls.StackPanel)System.Windows.Media.VisualTreeHelper.GetParent(item))).FindName("CloseTag"));
            if (name == null) return;
            TextBlock closeTag = (TextBlock)name;
        }

        void XmlTreeItemCollapsed(object sender, RoutedEventArgs e)
        {
            XmlNodeViewModel itemModel = (XmlNodeViewModel)((System.Windows.Controls.TreeViewItem)e.OriginalSource).DataContext;
            // Only the flag changes; the built children are kept, so expanding again needs no
            // rebuild.
            itemModel.Collapse();
            System.Windows.Controls.TreeViewItem item = e.OriginalSource as System.Windows.Controls.TreeViewItem;
            if (item == null) return;

            if (item.DataContext.GetType() == typeof(System.Xml.XmlText)) return;
            object name = ((((System.Windows.Controls.StackPanel)System.Windows.Media.VisualTreeHelper.GetParent(item))).FindName("CloseTag"));
            if (name == null) return;
            TextBlock closeTag = (TextBlock)name;
        }
    }

    /// <summary>
    /// Tree item model that enumerates its own children, so one instance works as the ItemsSource
    /// for the next tree level. Children stay null until Conquer builds them.
    /// </summary>
    public class XmlNodeViewModel : IEnumerable<XmlNodeViewModel>, System.ComponentModel.INotifyPropertyChanged
    {
        private List<XmlAttributeViewModel> xmlAttributeViewModels;
        /// <summary>
        /// Transparent is the unhighlighted state that RemoveHighlight restores.
        /// </summary>
        private System.Windows.Media.Brush backBrush = System.Windows.Media.Brushes.Transparent;
        public List<XmlAttributeViewModel> XmlAttributeViewModels { get { return xmlAttributeViewModels; } set { xmlAttributeViewModels = value; } }

        public System.Windows.Media.Brush BackBrush { get { return backBrush; } set { backBrush = value; OnPropertyChanged("BackBrush"); } }

        private List<XmlNodeViewModel> children;

        private XmlNode xmlNode;
        private string name;
        private bool isExpanded;
        private bool isSelected;
        /// <summary>
        /// Separates "never built" from "built but empty"; Conquer(0) leaves it false so a later
        /// call can still build this level.
        /// </summary>
        private bool childrenInitilaised = false;
        public List<XmlNodeViewModel> Children { get { return children; } set { children = value; } }
        public string Name { get { return name; } set { name = value; OnPropertyChanged("Name"); } }
        public XmlNode XmlNode { get { return xmlNode; } set { xmlNode = value; } }
        public bool IsExpanded { get { return isExpanded; } set {
                isExpanded = value;
                OnPropertyChanged("IsExpanded");
            } }
        public bool IsSelected { get { return isSelected; } set { isSelected = value; } }
        /// <summary>
        /// False both when children were never built and when the node has none.
        /// </summary>
        public bool HasChildren { get { 
                if (children == null)
                {
                    return false;
                } else
                {
                    return children.Count == 0 ? false : true;
                }
        } }

        /// <summary>
        /// Sets IsExpanded only for nodes that already have built children.
        /// </summary>
        public void Expand()
        {
            if (HasChildren)
            {
                IsExpanded = true; 
            }
        }

        /// <summary>
        /// Makes sure levelcount levels below this node exist, building only the missing ones.
        /// Conquer(2) on a fresh node builds its children and grandchildren; the grandchildren keep
        /// null Children.
        /// </summary>
        public void Conquer(int levelcount)
        {
            if (levelcount == 0)
            {
                return;
            }
            if (!childrenInitilaised)
            {
                children = new List<XmlNodeViewModel>();
                foreach (XmlNode child in xmlNode.ChildNodes)
                {
                    // The declaration and DOCTYPE get no model, so FindViewModelOfXmlNode cannot
                    // reach them.
                    if (child.NodeType == XmlNodeType.XmlDeclaration || child.NodeType == XmlNodeType.DocumentType) continue;
                    XmlNodeViewModel model = new XmlNodeViewModel(child);
                    model.Conquer(levelcount - 1);
                    children.Add(model);
                }
                childrenInitilaised = true;
            }
            else
            {
                // This level is already built, so the call only passes the remaining depth on to
                // the existing children.
                foreach (XmlNodeViewModel model in Children)
                {
                    model.Conquer(levelcount - 1);
                }
            }
        }
        public void Collapse()
        {
            IsExpanded = false;
        }

        public XmlNodeViewModel(XmlNode xmlNode)
        {
            this.xmlNode = xmlNode;
            this.Name = xmlNode.Name;
            // XmlNode.Attributes is null for every node type except elements, so only element
            // models get an attribute list; the others keep null.
            if (xmlNode.Attributes != null)
            {
                xmlAttributeViewModels = new List<XmlAttributeViewModel>();
                foreach (XmlAttribute attr in xmlNode.Attributes)
                {
                    xmlAttributeViewModels.Add(new XmlAttributeViewModel(attr));
                }
            }
        }
        
        /// <summary>
        /// Yields nothing until Conquer has built the children, which keeps unbuilt levels empty in
        /// the tree.
        /// </summary>
        public IEnumerator<XmlNodeViewModel> GetEnumerator()
        {
            if (children != null)
            {
                foreach (XmlNodeViewModel child in children)
                {
                    if (child == null)
                    {
                        break;
                    }
                    yield return child;
                }
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            System.ComponentModel.PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

    }
    /// <summary>
    /// Per-attribute model that exists only to carry a highlight brush with change notification.
    /// </summary>
    public class XmlAttributeViewModel : System.ComponentModel.INotifyPropertyChanged
    {
        private XmlAttribute xmlAttribute;
        private System.Windows.Media.Brush backBrush = System.Windows.Media.Brushes.Transparent;
        public System.Windows.Media.Brush BackBrush
        {
            get
            {
                return backBrush;
            }
            set
            {
                backBrush = value;
                OnPropertyChanged("BackBrush");
            }
        }
        public XmlAttribute XmlAttribute
        {
            get
            {
                return xmlAttribute;
            }
            set
            {
                xmlAttribute = value;
            }
        }
        public XmlAttributeViewModel(XmlAttribute attr)
        {
            this.xmlAttribute = attr;
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            System.ComponentModel.PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}

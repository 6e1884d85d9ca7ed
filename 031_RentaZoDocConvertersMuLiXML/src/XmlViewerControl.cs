/*
 * A WPF control that shows an XML document as a tree of view models built a few levels at a time.
 * It colours the nodes matched by XPath expressions and reports a positional XPath for the item
 * the user clicks. Setting XmlDocument builds the root view model and binds the tree to it. To
 * colour a matched node, the code walks from the document down to that node and builds any view
 * models still missing along the way. CreateBrushes must run before AddHighlight, because the
 * colour index picks a brush from that list. A click stores the computed path in ClickedItemXpath
 * before OnXmlElementClick is raised.
 */
namespace RentaZo.DocConverters.MuLiXML;

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Xml;
using System.Xml.XPath;

using RentaZo.Utils.Gui;

[NonLocalized]
public partial class XmlViewerControl : UserControl
{

    /// <summary>
    /// Raised after ClickedItemXpath holds the clicked item's path; the args passed are the mouse
    /// event args.
    /// </summary>
    public delegate void ClickEventHandler(object sender, EventArgs args);
    public event ClickEventHandler OnXmlElementClick;

    public XmlNodeViewModel Root
    {
        get { return this.root; }
        set { this.root = value; }
    }

    public string ClickedItemXpath
    {
        get { return this.clickedItemXpath; }
        set { this.clickedItemXpath = value; }
    }

    public XmlDocumentWrapper XmlDocument
    {
        get { return this._xmldocument; }
        // Replaces the whole tree. A null value throws here, because the setter reads
        // WrappedDocument.
        set
        {
            this._xmldocument = value;
            this.Root = new XmlNodeViewModel(this._xmldocument.WrappedDocument);
            // Builds the document's children and their children; deeper levels are built later, as
            // items are expanded or highlighted.
            Root.Conquer(2);
            this.XMLTreeView.DataContext = this.Root;
            // This works because XmlNodeViewModel enumerates its own children.
            this.XMLTreeView.ItemsSource = this.Root;
            // A fresh map, so RemoveHighlight does not reapply expressions recorded against the
            // previous document.
            highlights = new Dictionary<string, int>();
        }
    }

    private string clickedItemXpath = "";
    private XmlNodeViewModel root;
    private XmlDocumentWrapper _xmldocument;
    /// <summary>
    /// AddHighlight uses its colour index as a position in this list; the list is null until
    /// CreateBrushes runs.
    /// </summary>
    private List<Brush> brushes;
    /// <summary>
    /// Maps each highlighted expression to its colour index; RemoveHighlight replays it after
    /// clearing.
    /// </summary>
    private Dictionary<string, int> highlights = new();

    public XmlViewerControl()
    {
        InitializeComponent();
    }

    /// <summary>
    /// The order of the colours fixes their indexes. Calling this again replaces the list, and
    /// nodes already coloured keep their old brush.
    /// </summary>
    public void CreateBrushes(IEnumerable<Color> highlightColors)
    {
        this.brushes = new List<Brush>();
        foreach (var c in highlightColors)
        {
            var b = new SolidColorBrush(c);
            this.brushes.Add(b);
        }
    }

    /// <summary>
    /// The expression is recorded before it is evaluated. If it raises XPathException, no node is
    /// coloured, but the entry stays and is replayed on each RemoveHighlight. colorIndex must be a
    /// valid index into the brushes, or the lookup throws.
    /// </summary>
    public void AddHighlight(
        string xpath,
        int colorIndex)
    {
        if (String.IsNullOrEmpty(xpath))
        {
            return;
        }
        if (highlights.ContainsKey(xpath))
        {
            // The same expression with the same colour does nothing. With a new colour, the entry
            // is overwritten and the nodes are coloured again.
            if (highlights[xpath] == colorIndex)
            {
                return;
            }
            highlights[xpath] = colorIndex;
        }
        else
        {
            highlights.Add(xpath, colorIndex);
        }
        try
        {
            var nodeList = this.XmlDocument.SelectNodes(xpath);
            // Turns each navigator result back into its DOM node through IHasXmlNode.
            foreach (XmlNode xnode in nodeList.Select(n => ((IHasXmlNode)n).GetNode()))
            {
                var ancesters = DiscoverAncesters(xnode);
                // The search builds child view models where they are missing, so nodes inside
                // parts never expanded can still be coloured.
                var viewModelOfNode = FindViewModelOfXmlNode(ancesters, this.root);
                if (xnode.NodeType == XmlNodeType.Attribute)
                {
                    // For an attribute, the search returns its owner element's view model, so the
                    // attribute's view model is matched by reference in that element's list.
                    XmlAttributeViewModel xmlAttributeViewModel = viewModelOfNode.XmlAttributeViewModels.First(a => a.XmlAttribute == xnode);
                    xmlAttributeViewModel.BackBrush = this.brushes[colorIndex];
                }
                else
                {
                    viewModelOfNode.BackBrush = this.brushes[colorIndex];
                }
            }
        }
        catch (XPathException)
        {
        }
    }

    /// <summary>
    /// Every node the expression matches goes back to transparent, and the expressions still
    /// recorded are applied again, so nodes they also match keep their colour.
    /// </summary>
    public void RemoveHighlight(string xpath)
    {
        if (String.IsNullOrEmpty(xpath))
        {
            return;
        }
        highlights.Remove(xpath);
        try
        {
            var nodeList = this.XmlDocument.SelectNodes(xpath);
            foreach (XmlNode xnode in nodeList.Select(n => ((IHasXmlNode)n).GetNode()))
            {
                var ancesters = DiscoverAncesters(xnode);
                var viewModelOfNode = FindViewModelOfXmlNode(ancesters, this.root);
                if (xnode.NodeType == XmlNodeType.Attribute)
                {
                    XmlAttributeViewModel xmlAttributeViewModel = viewModelOfNode.XmlAttributeViewModels.First(a => a.XmlAttribute == xnode);
                    xmlAttributeViewModel.BackBrush = Brushes.Transparent;
                }
                else
                {
                    viewModelOfNode.BackBrush = Brushes.Transparent;
                }
            }
        }
        catch (XPathException)
        {
        }
        // The copy lets AddHighlight change the map while the loop runs. Clearing the map first is
        // needed: without it, AddHighlight would skip each expression already recorded with the
        // same index. Entries are replayed in dictionary order, so when two expressions match one
        // node, the later one sets its colour.
        List<KeyValuePair<string, int>> remaining = highlights.ToList();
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
    /// Builds the chain from the document down to the node by prepending. An attribute's parent is
    /// reached through OwnerElement; for attribute id on &lt;b&gt; inside root &lt;a&gt;, the list
    /// is [document, a, b, id].
    /// </summary>
    private static List<XmlNode> DiscoverAncesters(XmlNode xnode)
    {
        List<XmlNode> ancesters = new();
        XmlNode iter = xnode;
        while (iter != null)
        {
            ancesters.Insert(0, iter);
            switch (iter.NodeType)
            {
                case XmlNodeType.Attribute:
                    iter = ((XmlAttribute)iter).OwnerElement;
                    break;
                case XmlNodeType.Element:
                    iter = iter.ParentNode;
                    break;
                case XmlNodeType.Document:
                    iter = iter.ParentNode;
                    break;
                case XmlNodeType.Text:
                    iter = iter.ParentNode;
                    break;
                default:
                    iter = iter.ParentNode;
                    break;
            }
        }
        return ancesters;
    }

    /// <summary>
    /// Consumes the path list as it goes. The first entry is the document, which equals the root's
    /// node, so the search recurses on the same view model. An attribute entry ends the search at
    /// its owner element's view model. Any other node must be among the current view model's
    /// children, or "cant find" is thrown.
    /// </summary>
    private XmlNodeViewModel FindViewModelOfXmlNode(List<XmlNode> path, XmlNodeViewModel actual)
    {
        if (path.Count == 0)
        {
            return actual;
        }
        var firstnode = path.First();
        path.RemoveAt(0);

        if (firstnode == actual.XmlNode)
        {
            return FindViewModelOfXmlNode(path, actual);
        }
        if (firstnode.NodeType == XmlNodeType.Attribute)
        {
            return actual;
        }
        if (actual.Children == null)
        {
            // Children is null only before Conquer has run on this view model; one level is enough
            // for the search below.
            actual.Conquer(1);
        }
        foreach (var descendantOfActual in actual.Children)
        {
            if (descendantOfActual.XmlNode == firstnode)
            {
                actual = descendantOfActual;
                return FindViewModelOfXmlNode(path, actual);
            }
        }
        throw new Exception("cant find");
    }

    private void XmlItem_OnMouseDown(object sender, MouseButtonEventArgs e)
    {
        // The TextBlock's DataContext tells whether an attribute or a node was clicked.
        TextBlock b = ((TextBlock)sender);
        XmlNode node;
        if (typeof(XmlAttributeViewModel) == b.DataContext.GetType())
        {
            node = ((XmlAttributeViewModel)b.DataContext).XmlAttribute;
        }
        else if (typeof(XmlNodeViewModel) == b.DataContext.GetType())
        {
            node = ((XmlNodeViewModel)b.DataContext).XmlNode;
        }
        else
        {
            throw new Exception("Unexpected node type");
        }
        this.ClickedItemXpath = FindXPath(node);
        if (this.OnXmlElementClick != null)
        {
            this.OnXmlElementClick(this, e);
        }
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
                    node = ((XmlAttribute) node).OwnerElement;
                    break;
                case XmlNodeType.Element:
                    int index = FindElementIndex((XmlElement) node);
                    builder.Insert(0, "/" + node.Name  + "[" + index + "]");
                    node = node.ParentNode;
                    break;
                case XmlNodeType.Document:
                    return builder.ToString();
                case XmlNodeType.Text:
                    // XPath joins adjacent text, CDATA and whitespace nodes into one text node, so
                    // each run of them before this node counts once.
                    int textIndex = 1;
                    // Starting in a run means text right before this node belongs to its own run.
                    // Siblings text, element, whitespace, CDATA, then this node give text()[2].
                    bool inRun = true;
                    for (XmlNode prev = node.PreviousSibling; prev != null; prev = prev.PreviousSibling)
                    {
                        bool isText = prev.NodeType == XmlNodeType.Text || prev.NodeType == XmlNodeType.CDATA
                            || prev.NodeType == XmlNodeType.Whitespace || prev.NodeType == XmlNodeType.SignificantWhitespace;
                        if (isText && !inRun)
                        {
                            textIndex++;
                        }
                        inRun = isText;
                    }
                    builder.Insert(0, "/text()[" + textIndex + "]");
                    node = node.ParentNode;
                    break;
                case XmlNodeType.Comment:
                    builder.Insert(0, "/comment()");
                    node = node.ParentNode;
                    break;
                default:
                    return builder.ToString();
            }
        }
        throw new ArgumentException("Node was not in a document");
    }
    /// <summary>
    /// Gives a 1-based position among sibling elements of the same name, in document order; the
    /// root element is the document's only element, so it is 1.
    /// </summary>
    private static int FindElementIndex(XmlElement element)
    {
        XmlNode parentNode = element.ParentNode;
        if (parentNode is XmlDocument)
        {
            return 1;
        }
        XmlElement parent = (XmlElement) parentNode;
        int index = 1;
        IEnumerable siblings = parent.ChildNodes;
        foreach (XmlNode sibling in siblings)
        {
            if (sibling is XmlElement && sibling.Name == element.Name)
            {
                if (sibling == element)
                {
                    return index;
                }
                index++;
            }
        }
        throw new ArgumentException("Couldn't find element within parent");
    }

    /// <summary>
    /// Expanded bubbles, so the item actually expanded is taken from OriginalSource, not from
    /// sender. Expand marks the item open only if it has built children. Conquer(2) then builds
    /// each child's children, so the children show expanders as HasChildren requires.
    /// </summary>
    private void XmlTreeItemExpand(object sender, RoutedEventArgs e)
    {
        XmlNodeViewModel doc = ((XmlNodeViewModel)((TreeViewItem)e.OriginalSource).DataContext);
        doc.Expand();
        doc.Conquer(2);

        if (e.OriginalSource is TreeViewItem item)
        {
            var context = item.DataContext;
            if (context.GetType() == typeof(System.Xml.XmlText))
            {
                return;
            }
            var parent = VisualTreeHelper.GetParent(item);
            StackPanel panel = (StackPanel)parent;
            var findName = panel.FindName("CloseTag");
            if (findName == null)
            {
                return;
            }
        }
    }

    private void XmlTreeItemCollapsed(object sender, RoutedEventArgs e)
    {

        // Only the flag is reset; the children already built are kept.
        XmlNodeViewModel doc = ((XmlNodeViewModel)((TreeViewItem)e.OriginalSource).DataContext);
        doc.Collapse();

        if (e.OriginalSource is TreeViewItem item)
        {
            var context = item.DataContext;
            if (context.GetType() == typeof(System.Xml.XmlText))
            {
                return;
            }
            var parent = VisualTreeHelper.GetParent(item);
            StackPanel panel = (StackPanel)parent;
            var findName = panel.FindName("CloseTag");
            if (findName == null)
            {
                return;
            }
        }
    }

}

/// <summary>
/// One tree item for an XmlNode. Its attribute view models are made at construction, and its
/// children only when Conquer runs. It enumerates its children as the TreeView's items and raises
/// change notifications for Name, BackBrush and IsExpanded.
/// </summary>
public class XmlNodeViewModel : IEnumerable<XmlNodeViewModel>, INotifyPropertyChanged
{
    public List<XmlAttributeViewModel> XmlAttributeViewModels
    {
        get { return xmlAttributeViewModels; }
        set { xmlAttributeViewModels = value; }
    }

    public Brush BackBrush
    {
        get
        {
            return backBrush;
        }

        set
        {
            backBrush = value;
            this.OnPropertyChanged("BackBrush");
        }
    }

    public List<XmlNodeViewModel> Children
    {
        get { return children; }
        set { children = value; }
    }

    public string Name
    {
        get { return name; }
        set
        {
            name = value;
            this.OnPropertyChanged("Name");
        }
    }

    public XmlNode XmlNode
    {
        get { return xmlNode; }
        set { xmlNode = value; }
    }

    public bool IsExpanded
    {
        get { return isExpanded; }
        set
        {
            isExpanded = value;
            this.OnPropertyChanged("IsExpanded");
        }
    }

    public bool IsSelected
    {
        get { return isSelected; }
        set { isSelected = value; }
    }

    /// <summary>
    /// False until Conquer has built the children, so Expand does nothing on a view model not yet
    /// built.
    /// </summary>
    public bool HasChildren
    {
        get
        {
            if (children == null)
            {
                return false;
            }
            return children.Count != 0;
        }
    }

    private XmlNode xmlNode;
    private string name;
    private bool isExpanded;
    private bool isSelected = false;
    private bool childrenInitilaised;
    private List<XmlAttributeViewModel> xmlAttributeViewModels;
    private List<XmlNodeViewModel> children;
    private Brush backBrush = Brushes.Transparent;

    public XmlNodeViewModel(XmlNode xmlNode)
    {
        this.xmlNode = xmlNode;
        this.Name = xmlNode.Name;
        // XmlNode.Attributes is null except for elements, so text, comment and document view
        // models have no attribute list.
        if (xmlNode.Attributes != null)
        {
            xmlAttributeViewModels = new List<XmlAttributeViewModel>();
            foreach (XmlAttribute xmlNodeAttribute in xmlNode.Attributes)
            {
                xmlAttributeViewModels.Add(new XmlAttributeViewModel(xmlNodeAttribute));
            }
        }  
    }
    public void Expand()
    {
        if (HasChildren)
        {
            IsExpanded = true;
        }
    }

    /// <summary>
    /// Ensures that levelcount levels of view models exist below this one. For example, Conquer(2)
    /// on the document builds its children, and each child, built with Conquer(1), builds its own
    /// children. Once children exist, the call passes levelcount - 1 to them, adding depth only
    /// where it is missing. Zero returns at once, while a negative count never reaches zero and
    /// builds the whole subtree.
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
                // Declarations and document types get no view model, so they never show in the
                // tree.
                if (child.NodeType != XmlNodeType.XmlDeclaration 
                    && child.NodeType != XmlNodeType.DocumentType)
                {
                    XmlNodeViewModel c = new XmlNodeViewModel(child);
                    c.Conquer(levelcount - 1);
                    children.Add(c);
                }
            }
            childrenInitilaised = true;
            return;
        }
        foreach(XmlNodeViewModel child in this.Children)
        {
            child.Conquer(levelcount - 1);
        }
    }

    public void Collapse()
    {
        IsExpanded = false;
    }

    /// <summary>
    /// Yields nothing before the children are built, and stops at the first null entry.
    /// </summary>
    public IEnumerator<XmlNodeViewModel> GetEnumerator()
    {
        if (children != null)
        {
            foreach (XmlNodeViewModel childViewModel in children)
            {
                if (childViewModel == null)
                {
                    yield break;
                }
                yield return childViewModel;
            }
        }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    public event PropertyChangedEventHandler PropertyChanged;

    protected void OnPropertyChanged(string propertyName)
    {
        var handler = PropertyChanged;
        if (handler != null)
        {
            handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

/// <summary>
/// Holds an attribute's background brush, so an attribute can be coloured apart from its element.
/// Changes are announced for binding.
/// </summary>
public class XmlAttributeViewModel : INotifyPropertyChanged
{
    private XmlAttribute xmlAttribute;
    private Brush backBrush = Brushes.Transparent;

    public XmlAttributeViewModel(XmlAttribute attr)
    {
        this.xmlAttribute = attr;
    }

    public event PropertyChangedEventHandler PropertyChanged;

    public Brush BackBrush
    {
        get
        {
            return backBrush;
        }

        set
        {
            backBrush = value;
            this.OnPropertyChanged("BackBrush");
        }
    }
    protected void OnPropertyChanged(string propertyName)
    {
        var handler = PropertyChanged;
        if (handler != null)
        {
            handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public XmlAttribute XmlAttribute
    {
        get { return xmlAttribute; }
        set { xmlAttribute = value; }
    }
}

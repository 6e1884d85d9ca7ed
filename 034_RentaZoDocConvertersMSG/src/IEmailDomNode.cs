/*
 * Contract for one node of the email tree: each node links to its parent and children, records a
 * beginning and ending index and a reader state, and carries a sub-mail number, content role and
 * depth.
 */
using System.Collections.Generic;
using Aspose.Email;
using Aspose.Email.Mapi;
using Aspose.Email.IO;
using RentaZo.Common;
using Bridarix.Utils.RegEx;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.MSG
{
    internal interface IEmailDomNode
    {
        string Name { get; set; }
        List<IEmailDomNode> DescendantNodes { get; set; }
        IEmailDomNode ParentNode { get; set; }
        int BeginningIndex { get; set; }
        int EndingIndex { get; set; }
        RentaZoXmlReaderStates State { get; set; }
        int SubMailNumber { get; set; }
        ContentType ContentType { get; set; }
        int HierarchicalDepth { get; set; }
        bool isStartingNewHierarchiaLevel { get; set; }

        /// <summary>
        /// The AndSelf variants put this node in the returned list, and the WithoutSelf variants
        /// leave it out.
        /// </summary>
        List<IEmailDomNode> AncestorNodesAndSelf();
        List<IEmailDomNode> AncestorNodesWithoutSelf();
        List<IEmailDomNode> DescendantNodesAndSelf();
        List<IEmailDomNode> DescendantNodesWithoutSelf();

        List<TextNode> DescendantTextNodes();
        List<TextNode> TextNodesInBodyOrAllTextNodes();

   }
}

/*
 * Reads an XSD file in one forward pass and collects its named types, elements and attribute
 * groups, the attributes declared inside them, its target namespace and its prefix-to-URI
 * declarations. Each import or include builds a child preprocessor for the referenced file. The
 * child's own referenced files are moved up, so the top-level instance ends up with one flat list
 * of every file reached. Only an instance created with an empty exclusion list then qualifies
 * names in all files and has every type and element update its attribute list against all of them.
 * The query members merge results from this file and its referenced files. Any exception during
 * construction is swallowed, which leaves whatever was collected up to that point.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Windows.Forms;

namespace RentaZo.DocConverters.XML
{
    internal class XsdPreprocessor
    {
        /// <summary>
        /// Shared by the constructor and ReadXsdToken while the file is read; the using block in
        /// the constructor disposes it afterwards.
        /// </summary>
        private XmlTextReader xsd;
        private Dictionary<string, XsdAttributeGroup> attGroups = new Dictionary<string, XsdAttributeGroup>();
        private Dictionary<string, XsdElement> elements = new Dictionary<string, XsdElement>();
        private Dictionary<string, XsdType> types = new Dictionary<string, XsdType>();
        private string targetNamespace = "";
        private string defaultNamespace = "";
        /// <summary>
        /// Paths that must not be loaded again. Child instances always get at least their parent's
        /// path here, so only a top-level instance with an empty array runs the qualifying step.
        /// </summary>
        private string[] referencesNotToImport;
        private Dictionary<string, string> namespaceAbrev2Uri = new Dictionary<string, string>();
        private Dictionary<string, string> namespaceUri2Abrev = new Dictionary<string, string>();
        /// <summary>
        /// After a parent takes over a child's list and clears it, only the top-level instance
        /// keeps the full set of files, so recursion through this list goes at most one level deep
        /// there.
        /// </summary>
        private List<XsdPreprocessor> referencedFiles = new List<XsdPreprocessor>();
        private string xsdPath;
        /// <summary>
        /// One entry per open, non-empty simpleType or complexType, true when that type was named
        /// and so pushed onto the token stack. The matching end tag uses it to decide whether to
        /// pop.
        /// </summary>
        private readonly Stack<bool> typeIsPushed = new Stack<bool>();

        /// <summary>
        /// Gathers the Name values of this file's elements, then those of the referenced files, in
        /// that order and without repeats.
        /// </summary>
        public string[] FoundTagNames
        {
            get
            {
                List<string> ret = new List<string>();

                foreach (KeyValuePair<string, XsdElement> pair in elements)
                    if (!ret.Contains(pair.Value.Name))
                        ret.Add(pair.Value.Name);

                foreach (XsdPreprocessor pre in referencedFiles)
                {
                    string[] foundpre = pre.FoundTagNames;
                    foreach (string s in foundpre)
                        if (!ret.Contains(s))
                            ret.Add(s);
                }

                return ret.ToArray();
            }
        }

        /// <summary>
        /// Looks the tag up by dictionary key, which after qualifying is the qualified name. It
        /// returns this file's attribute list and then adds the referenced files' attributes that
        /// are not already present.
        /// </summary>
        internal List<string> GetTagAttributes(string tagname)
        {
            List<string> ret = new List<string>();
            if (elements.ContainsKey(tagname))
                ret.AddRange((elements[tagname] as XsdElement).Attributes);
            foreach (XsdPreprocessor pre in referencedFiles)
            {
                List<string> added = pre.GetTagAttributes(tagname);
                foreach (string s in added)
                    if (!ret.Contains(s))
                        ret.Add(s);
            }
            return ret;
        }

        public XsdPreprocessor(string xsdPath, string[] referencesNotToImport)
        {
            this.xsdPath = xsdPath;
            this.referencesNotToImport = referencesNotToImport;
            try
            {
                // The token list works as a stack whose top is index 0. It tells nested
                // declarations which type, element or attribute group they belong to.
                using (xsd = new XmlTextReader(xsdPath))
                {
                    List<IXsdToken> buildingTokenStack = new List<IXsdToken>();
                    ReadXsdToken(buildingTokenStack);
                }

                // Runs only after the whole tree of files is read, so names and attribute lists
                // can be resolved across every file.
                if (referencesNotToImport.Length == 0)
                {
                    this.QualifyNames();
                    // The providers are every referenced file followed by this one.
                    List<XsdPreprocessor> arrowingnameproviders = new List<XsdPreprocessor>();
                    arrowingnameproviders.AddRange(this.referencedFiles);
                    arrowingnameproviders.Add(this);
                    this.UpdateAttributeList(arrowingnameproviders);
                }
            }
            catch (Exception)
            {
                // Construction never throws, so a file that fails partway stays in use with
                // partial contents.
                return;
            }
        }

        private void UpdateAttributeList(List<XsdPreprocessor> nameProviders)
        {
            // Every type of every provider is processed before any element is.
            foreach (XsdPreprocessor nameprovider in nameProviders)
                foreach (KeyValuePair<string, XsdType> pair in nameprovider.types)
                    pair.Value.UpdateAttributeList(nameProviders);
            foreach (XsdPreprocessor nameprovider in nameProviders)
                foreach (KeyValuePair<string, XsdElement> pair in nameprovider.elements)
                    pair.Value.UpdateAttributeList(nameProviders);
        }

        /// <summary>
        /// Each token rewrites its own name using this file's prefix map and default namespace.
        /// Dictionary entries whose key no longer matches the new name are then moved under that
        /// name.
        /// </summary>
        private void QualifyNames()
        {
            foreach (string key in attGroups.Keys)
            {
                XsdAttributeGroup val = attGroups[key] as XsdAttributeGroup;
                val.QualifyNames(this.namespaceAbrev2Uri, this.defaultNamespace);
            }
            {
                // The keys are copied first because a Dictionary cannot be changed while its Keys
                // are being enumerated.
                string[] tmpkeys = new string[attGroups.Count];
                attGroups.Keys.CopyTo(tmpkeys, 0);
                for (int i = 0; i < tmpkeys.Length; ++i)
                    if (tmpkeys[i] != attGroups[tmpkeys[i]].Name)
                    {
                        attGroups.Add(attGroups[tmpkeys[i]].Name, attGroups[tmpkeys[i]]);
                        attGroups.Remove(tmpkeys[i]);
                    }
            }

            foreach (string key in elements.Keys)
            {
                XsdElement val = elements[key] as XsdElement;
                val.QualifyNames(this.namespaceAbrev2Uri, this.defaultNamespace);
            }
            {
                string[] tmpkeys = new string[elements.Count];
                elements.Keys.CopyTo(tmpkeys, 0);
                for (int i = 0; i < tmpkeys.Length; ++i)
                    if (tmpkeys[i] != elements[tmpkeys[i]].Name)
                    {
                        // When the qualified element name is already a key, the existing entry is
                        // kept and this one is only removed from its old key.
                        if (!elements.ContainsKey(elements[tmpkeys[i]].Name))
                            elements.Add(elements[tmpkeys[i]].Name, elements[tmpkeys[i]]);
                        elements.Remove(tmpkeys[i]);
                    }
            }

            foreach (string key in types.Keys)
            {
                XsdType val = types[key] as XsdType;
                val.QualifyNames(this.namespaceAbrev2Uri, this.defaultNamespace);
            }
            {
                string[] tmpkeys = new string[types.Count];
                types.Keys.CopyTo(tmpkeys, 0);
                for (int i = 0; i < tmpkeys.Length; ++i)
                    if (tmpkeys[i] != types[tmpkeys[i]].Name)
                    {
                        types.Add(types[tmpkeys[i]].Name, types[tmpkeys[i]]);
                        types.Remove(tmpkeys[i]);
                    }
            }

            // Each referenced file is qualified with its own prefix map and default namespace.
            foreach (XsdPreprocessor pre in referencedFiles)
                pre.QualifyNames();
        }

        /// <summary>
        /// Reads every remaining node of the file in one loop. Nesting is tracked through
        /// buildingTokenStack and typeIsPushed instead of recursion. Nodes are matched by local
        /// name only, so any prefix bound to the schema namespace works.
        /// </summary>
        private void ReadXsdToken(List<IXsdToken> buildingTokenStack)
        {
            while (!xsd.EOF)
            {
                xsd.Read();
                switch (xsd.NodeType)
                {
                    case XmlNodeType.Element:
                        switch (xsd.LocalName)
                        {
                            case "schema":
                                int count = xsd.AttributeCount;
                                for (int i = 0; i < count; ++i)
                                {
                                    // Attributes are visited by index. The reader is left on the
                                    // last attribute, and the next Read moves past the element.
                                    xsd.MoveToAttribute(i);
                                    switch (xsd.LocalName)
                                    {
                                        case "elementFormDefault":
                                            break;
                                        case "attributeFormDefault":
                                            break;
                                        case "blockDefault":
                                            break;
                                        case "finalDefault":
                                        case "version":
                                        case "id":
                                            break;
                                        case "targetNamespace":
                                            this.targetNamespace = xsd.Value;
                                            break;
                                        // An unprefixed xmlns declaration has local name xmlns and
                                        // an empty prefix.
                                        case "xmlns":
                                            this.defaultNamespace = xsd.Value;
                                            break;
                                        default:
                                            // Only xmlns:prefix declarations are accepted; any
                                            // other unlisted unprefixed attribute on schema throws
                                            // and aborts the whole file.
                                            if (xsd.Prefix == "xmlns")
                                            {
                                                {
                                                    // A URI bound to several prefixes keeps its first
                                                    // prefix in namespaceUri2Abrev.
                                                    namespaceAbrev2Uri.Add(xsd.LocalName, xsd.Value);
                                                    if (!namespaceUri2Abrev.ContainsKey(xsd.Value))
                                                        namespaceUri2Abrev.Add(xsd.Value, xsd.LocalName);
                                                }
                                                break;
                                            }
                                            else if (xsd.Prefix == "")
                                            {
                                                throw new ApplicationException("Not handled schema part");
                                            }
                                            // Attributes with any other prefix, such as xml, are
                                            // ignored.
                                            break;
                                    }
                                }
                                break;
                            case "simpleType":
                            case "complexType":
                                XsdType type = new XsdType();
                                if (xsd.MoveToAttribute("name"))
                                    type.Name = xsd.Value;
                                if (xsd.MoveToAttribute("baseType"))
                                    type.BaseType = xsd.Value;
                                xsd.MoveToElement();
                                // Only named types are stored, and the first type with a given
                                // name wins.
                                if (!string.IsNullOrEmpty(type.Name) && !types.ContainsKey(type.Name))
                                    types.Add(type.Name, type);
                                // An empty element produces no end tag, so nothing is pushed that
                                // would never be popped.
                                if (!xsd.IsEmptyElement)
                                    typeIsPushed.Push(!string.IsNullOrEmpty(type.Name));
                                // For a named complexType the type becomes the target of nested
                                // attributes. An anonymous complexType inside an element pushes
                                // false and leaves the element on top, so its attributes go to the
                                // element.
                                if (!string.IsNullOrEmpty(type.Name) && !xsd.IsEmptyElement)
                                    buildingTokenStack.Insert(0, type);
                                break;
                            // Groups are not tracked, so attributes inside a group are given to
                            // whatever token is on top of the stack.
                            case "group":
                                break;
                            case "attributeGroup":
                                // An empty stack means a top-level definition; inside any open
                                // token the attributeGroup is treated as a reference and recorded
                                // on the innermost token.
                                if (buildingTokenStack.Count == 0)
                                {

                                    XsdAttributeGroup attGroup = new XsdAttributeGroup();
                                    if (xsd.MoveToAttribute("name"))
                                        attGroup.Name = xsd.Value;
                                    xsd.MoveToElement();
                                    // Only a definition with content is pushed, to match the pop
                                    // at its end tag.
                                    if (!xsd.IsEmptyElement)
                                        buildingTokenStack.Insert(0, attGroup);

                                    if (!this.attGroups.ContainsKey(attGroup.Name))
                                        this.attGroups.Add(attGroup.Name, attGroup);
                                }
                                else
                                {
                                    if (xsd.MoveToAttribute("ref"))
                                        buildingTokenStack[0].AddAttributeGroup(xsd.Value);
                                }
                                break;
                            case "element":
                                XsdElement element = new XsdElement();
                                // A reference element is recorded under the referenced name, since
                                // it has no name of its own.
                                if (xsd.MoveToAttribute("name"))
                                    element.Name = xsd.Value;
                                else if (xsd.MoveToAttribute("ref"))
                                {
                                    element.Name = xsd.Value;
                                }

                                if (xsd.MoveToAttribute("type"))
                                    element.Type = xsd.Value;
                                xsd.MoveToElement();
                                // Pushed only when it has content, to match the pop at its end
                                // tag.
                                if (!xsd.IsEmptyElement)
                                    buildingTokenStack.Insert(0, element);

                                // An element whose name is already a key is still pushed while
                                // open, but it is not stored.
                                if (!this.elements.ContainsKey(element.Name))
                                    this.elements.Add(element.Name, element);
                                break;
                            case "attribute":
                                // Attributes declared at the top level have no open token and are
                                // ignored. An attribute with neither name nor ref throws, which
                                // ends reading of the whole file through the constructor's catch.
                                if (buildingTokenStack.Count != 0)
                                    if (xsd.MoveToAttribute("name"))
                                    {
                                        string attname = xsd.Value;
                                        IXsdToken parent = buildingTokenStack[0];
                                        parent.AddAttribute(attname);
                                    }
                                    else if (xsd.MoveToAttribute("ref"))
                                    {
                                        string attname = xsd.Value;
                                        IXsdToken parent = buildingTokenStack[0];
                                        parent.AddAttribute(attname);
                                    }
                                    else
                                        throw new ApplicationException("No name for attribute");
                                break;
                            case "extension":
                            case "restriction":
                                // The base is set only when the innermost open type is named and
                                // is itself on top of the token stack. It then replaces any
                                // baseType read from the type's start tag.
                                if (typeIsPushed.Count > 0 && typeIsPushed.Peek()
                                    && buildingTokenStack.Count > 0 && buildingTokenStack[0] is XsdType
                                    && xsd.MoveToAttribute("base"))
                                    ((XsdType)buildingTokenStack[0]).BaseType = xsd.Value;
                                xsd.MoveToElement();
                                break;
                            case "import":
                            case "include":
                                if (xsd.MoveToAttribute("schemaLocation"))
                                {
                                    // schemaLocation is resolved against this file's directory.
                                    string path = System.IO.Path.GetDirectoryName(this.xsdPath);
                                    path = System.IO.Path.Combine(path, xsd.Value);
                                    // The exclusion list holds the files already loaded, the
                                    // inherited exclusions and this file, so cycles stop. If A
                                    // includes B and B includes A, B gets A in its list and skips
                                    // it. Paths are compared as strings.
                                    List<string> inapt = new List<string>();
                                    foreach (XsdPreprocessor pre in this.referencedFiles)
                                        inapt.Add(pre.xsdPath);
                                    inapt.AddRange(this.referencesNotToImport);
                                    inapt.Add(this.xsdPath);
                                    if (!inapt.Contains(path))
                                        try
                                        {
                                            XsdPreprocessor pre = new XsdPreprocessor(path, inapt.ToArray());
                                            // The child's own referenced files move up into this
                                            // list and are cleared from the child, which keeps the
                                            // list flat. A file included by two siblings is
                                            // therefore loaded once.
                                            this.referencedFiles.AddRange(pre.referencedFiles);
                                            this.referencedFiles.Add(pre);
                                            pre.referencedFiles.Clear();
                                        }
                                        catch
                                        {
                                        }
                                }
                                break;

                        }
                        break;
                    case XmlNodeType.EndElement:
                        switch (xsd.LocalName)
                        {
                            case "simpleType":
                            case "complexType":
                                // This pops only when the closing type was pushed, since anonymous
                                // types were never pushed.
                                if (typeIsPushed.Pop())
                                    buildingTokenStack.RemoveAt(0);
                                break;
                            case "attributeGroup":
                                // This pop assumes the start tag pushed a token, which holds for a
                                // top-level definition with content.
                                buildingTokenStack.RemoveAt(0);
                                break;
                            case "element":
                                buildingTokenStack.RemoveAt(0);
                                break;

                            default:
                                break;
                        }
                        break;
                    case XmlNodeType.None:
                        break;
                    case XmlNodeType.Whitespace:
                        break;
                    case XmlNodeType.SignificantWhitespace:
                        break;
                    case XmlNodeType.EndEntity:
                        break;
                    case XmlNodeType.XmlDeclaration:
                        break;
                }
            }
        }

        /// <summary>
        /// Uses its own reader and returns the schema element's targetNamespace. Every element that
        /// is not a schema with that attribute counts, and the search gives up with null after the
        /// eleventh. A schema element without targetNamespace counts as the first, and scanning
        /// goes on through ten more elements.
        /// </summary>
        internal static string GetTargetNamespace(string xsdPath)
        {
            using (XmlTextReader xsd = new XmlTextReader(xsdPath))
            {
                int i = 0;
                while (!xsd.EOF)
                {
                    xsd.Read();
                    if (xsd.NodeType == XmlNodeType.Element)
                    {
                        if (xsd.LocalName == "schema" && xsd.MoveToAttribute("targetNamespace"))
                            return xsd.Value;
                        else
                        {
                            ++i;
                            if (i > 10)
                                return null;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Searches only this file's types, by the possibly qualified key, and returns null when
        /// the key is absent.
        /// </summary>
        internal XsdType GetXsdType(string typeid)
        {
            if (types.ContainsKey(typeid))
                return types[typeid];
            else
                return null;
        }

        /// <summary>
        /// Searches only this file's attribute groups and returns null when the name is absent.
        /// </summary>
        internal XsdAttributeGroup GetXsdAttriguteGroup(string attgroupname)
        {
            if (attGroups.ContainsKey(attgroupname))
                return attGroups[attgroupname];
            else
                return null;
        }

        /// <summary>
        /// Merges into ret a map from namespace URI to the prefixes bound to it in this file and
        /// all referenced files.
        /// </summary>
        internal void FillNamespaceAbbrevs(Dictionary<string, List<string>> ret)
        {
            // The target namespace gets an entry even when no prefix is bound to it.
            if (!ret.ContainsKey(targetNamespace))
                ret.Add(targetNamespace, new List<string>());

            // This file holds one prefix per URI, but other files can add further prefixes to the
            // same URI's list, each only once.
            foreach (KeyValuePair<string, string> pair in namespaceUri2Abrev)
            {
                {
                    if (!ret.ContainsKey(pair.Key))
                    {
                        List<string> newlist = new List<string>();
                        newlist.Add(pair.Value);
                        ret.Add(pair.Key, newlist);
                    }
                    else
                    {
                        List<string> str = ret[pair.Key];
                        if (!str.Contains(pair.Value))
                        {
                            str.Add(pair.Value);
                        }
                        ret[pair.Key] = str;
                    }
                }
            }

            foreach (XsdPreprocessor pre in this.referencedFiles)
                pre.FillNamespaceAbbrevs(ret);
        }
    }

}

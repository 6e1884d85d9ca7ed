/*
 * Parses an XSD file, and every file it reaches through import or include, into tables of named
 * types, elements and attribute groups. The constructor reads the schema once through
 * ReadXsdToken, which keeps a list-based stack of the open named definitions so that nested
 * attribute and attribute-group references attach to the innermost one. Referenced files are
 * loaded recursively and flattened into the top instance's referencedFiles. Only the instance
 * built with an empty exclusion list then qualifies names with namespace URIs and runs the
 * attribute-list update on every type and element across all loaded files. Lookups such as
 * FoundTagNames, GetTagAttributes and FillNamespaceAbbrevs walk this file and then its referenced
 * files.
 */
using System.IO.Abstractions;
using RentaZo.DocConverterFramework.Sdk;
using System;
using System.Xml;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace RentaZo.DocConverters.MuLiXML.ConfigPopulation
{
    internal class XsdPreprocessor
    {
        private readonly IFileSystem fileSystem;
        /// <summary>
        /// Reader over the schema stream; it is created and disposed inside the constructor, and
        /// ReadXsdToken uses it only while it is open.
        /// </summary>
        private XmlTextReader xsd;
        /// <summary>
        /// These three tables are keyed by the raw name from the schema while reading, and
        /// QualifyNames re-keys each entry to its qualified Name. Where a name repeats during
        /// reading, the first definition is kept.
        /// </summary>
        Dictionary<string, XsdAttributeGroup> attGroups = new Dictionary<string, XsdAttributeGroup>();
        Dictionary<string, XsdElement> elements = new Dictionary<string, XsdElement>();
        Dictionary<string, XsdType> types = new Dictionary<string, XsdType>();
        /// <summary>
        /// Both stay empty when the schema element lacks the attribute; QualifyNames prepends
        /// defaultNamespace to names that have no prefix.
        /// </summary>
        string targetNamespace = "";
        string defaultNamespace = "";
        /// <summary>
        /// Prefix-to-URI map filled from xmlns:prefix declarations on the schema element and used
        /// by QualifyNames; the reverse map below keeps, for each URI, the first prefix bound to
        /// it.
        /// </summary>
        Dictionary<string,string> namespaceAbrev2Uri = new Dictionary<string,string>();
        Dictionary<string, string> namespaceUri2Abrev = new Dictionary<string,string>();

        /// <summary>
        /// Every file loaded through import or include, kept flat: a nested instance's own list is
        /// hoisted here and then cleared, so each file appears once and has an empty list of its
        /// own.
        /// </summary>
        List<XsdPreprocessor> referencedFiles = new List<XsdPreprocessor>();
        /// <summary>
        /// Paths that must not be loaded again; an empty array marks the top-level instance, the
        /// only one that runs QualifyNames and UpdateAttributeList.
        /// </summary>
        private string[] referencesNotToImport;
        private string xsdPath;
        /// <summary>
        /// One entry per open non-empty simpleType or complexType, true when that type was named
        /// and pushed on the building stack, so its end tag knows whether to pop.
        /// </summary>
        private readonly Stack<bool> typeIsPushed = new Stack<bool>();

        /// <summary>
        /// If the file is missing, nothing is read, but a top-level instance still runs the
        /// post-processing. Any exception, including the ApplicationException thrown for an
        /// unhandled schema attribute or an attribute without name or ref, is caught here, and the
        /// tables keep whatever was read up to that point.
        /// </summary>
        public XsdPreprocessor(string xsdPath, string[] referencesNotToImport)
        {
            fileSystem = DocConverterFileSystem.Default;
            this.xsdPath = xsdPath;
            this.referencesNotToImport = referencesNotToImport;
            try
            {
                if (fileSystem.File.Exists(xsdPath))
                {
                    using (xsd = new XmlTextReader(fileSystem.File.OpenRead(xsdPath)))
                    {
                        List<IXsdToken> buildingStack = new List<IXsdToken>();
                        ReadXsdToken(buildingStack);
                    }
                }

                // Nested loads always receive at least the parent's path, so only the outermost
                // instance reaches this block, after all files are parsed. Qualification comes
                // first because type lookups match a qualified BaseType against qualified keys.
                if (referencesNotToImport.Length == 0)
                {
                    QualifyNames();
                    // Referenced files come before this one, so a base type defined in several
                    // files is taken from the earliest-loaded file that has it.
                    List<XsdPreprocessor> nameProviders = new List<XsdPreprocessor>();
                    nameProviders.AddRange(this.referencedFiles);
                    nameProviders.Add(this);
                    UpdateAttributeList(nameProviders);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Runs the update for every type in all files before any element's update, and hands each
        /// the full provider list so a name can resolve in any loaded file.
        /// </summary>
        private void UpdateAttributeList(List<XsdPreprocessor> nameProviders)
        {
            foreach (var nameProvider in nameProviders)
            {
                foreach (var xsdType in nameProvider.types)
                {
                    xsdType.Value.UpdateAttributeList(nameProviders);
                }
            }

            foreach (var nameProvider in nameProviders)
            {
                foreach (var xsdElement in nameProvider.elements)
                {
                    xsdElement.Value.UpdateAttributeList(nameProviders);
                }
            }
        }

        /// <summary>
        /// Rewrites every name in this file with this file's own namespace maps, then does the same
        /// in each referenced file with that file's maps.
        /// </summary>
        private void QualifyNames()
        {
            foreach (string key in attGroups.Keys)
            {
                XsdAttributeGroup xsdAttributeGroup = attGroups[key];
                xsdAttributeGroup.QualifyNames(namespaceAbrev2Uri, defaultNamespace);
            }

            // Keys are copied to an array because a dictionary cannot be changed while it is being
            // enumerated. Here Add throws if the qualified name is already a key.
            string[] keys = new string[attGroups.Count];
            attGroups.Keys.CopyTo(keys, 0);
            for (int i = 0; i < keys.Length; i++)
            {
                if (keys[i] != attGroups[keys[i]].Name)
                {
                    attGroups.Add(attGroups[keys[i]].Name, attGroups[keys[i]]);
                    attGroups.Remove(keys[i]);
                }
            }

            foreach (var key in elements.Keys)
            {
                XsdElement xsdElement = elements[key];
                xsdElement.QualifyNames(namespaceAbrev2Uri, defaultNamespace);
            }

            keys = new string[elements.Count];
            elements.Keys.CopyTo(keys, 0);
            for (int i = 0; i < keys.Length; i++)
            {
                if (keys[i] != elements[keys[i]].Name)
                {
                    // Unlike attribute groups and types, elements check for an existing qualified
                    // key: when two raw names qualify to the same name, the entry already there is
                    // kept and the other is dropped.
                    if (!elements.ContainsKey(elements[keys[i]].Name))
                        elements.Add(elements[keys[i]].Name, elements[keys[i]]);
                    elements.Remove(keys[i]);
                }
            }

            foreach (var key in types.Keys)
            {
                XsdType xsdType = types[key];
                xsdType.QualifyNames(namespaceAbrev2Uri, defaultNamespace);
            }
            keys = new string[types.Count];
            types.Keys.CopyTo(keys, 0);
            for (int i = 0; i < keys.Length; i++)
            {
                if (keys[i] != types[keys[i]].Name)
                {
                    types.Add(types[keys[i]].Name, types[keys[i]]);
                    types.Remove(keys[i]);
                }
            }
            // With the flattened list, a call on the top-level instance reaches each loaded file
            // exactly once.
            foreach (var referencedFile in this.referencedFiles)
            {
                referencedFile.QualifyNames();
            }
        }

        /// <summary>
        /// Reads the schema node by node to the end. buildingTokenStack works as a stack with its
        /// top at index 0: a non-empty named definition is inserted there on its start tag and
        /// removed on its end tag, and attribute and attribute-group references go to index 0. Only
        /// local names are matched, so any prefix bound to the schema namespace works.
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
                                // Attributes reading
                                int count = this.xsd.AttributeCount;
                                for (int i = 0; i < count; i++)
                                {
                                    xsd.MoveToAttribute(i);
                                    switch (xsd.LocalName)
                                    {
                                        case "targetNamespace":
                                            targetNamespace = xsd.Value;
                                            break;
                                        // An unprefixed xmlns declaration has the local name xmlns
                                        // and sets the default namespace.
                                        case "xmlns":
                                            defaultNamespace = xsd.Value;
                                            break;
                                        default:
                                            // A URI bound to several prefixes keeps its first
                                            // prefix in namespaceUri2Abrev.
                                            if (xsd.Prefix == "xmlns")
                                            {
                                                namespaceAbrev2Uri.Add(xsd.LocalName, xsd.Value);
                                                if (!namespaceUri2Abrev.ContainsKey(xsd.Value))
                                                    namespaceUri2Abrev.Add(xsd.Value, xsd.LocalName);
                                            }
                                            else
                                            {
                                                // Any other unprefixed schema attribute outside this
                                                // list throws, which ends parsing through the
                                                // constructor's catch.
                                                if (xsd.Prefix == "" && xsd.LocalName != "elementFormDefault" && xsd.LocalName != "attributeFormDefault" &&
                                                     xsd.LocalName != "blockDefault" && xsd.LocalName != "finalDefault" &&
                                                     xsd.LocalName != "version" && xsd.LocalName != "id")
                                                    throw new ApplicationException("Not handled schema part");
                                            }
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
                                // The reader must return to the element before IsEmptyElement is
                                // read, because that property is false while the reader sits on an
                                // attribute.
                                xsd.MoveToElement();
                                // An anonymous type is never stored or pushed, so attributes
                                // inside it attach to the enclosing element or named type. A named
                                // type whose name is already taken is not stored but is still
                                // pushed.
                                if (!string.IsNullOrEmpty(type.Name) && !types.ContainsKey(type.Name))
                                    types.Add(type.Name, type);
                                // An empty type has no end tag, so nothing is pushed for it and
                                // the flag stack stays balanced with the end tags.
                                if (!xsd.IsEmptyElement)
                                    typeIsPushed.Push(!string.IsNullOrEmpty(type.Name));
                                if (!string.IsNullOrEmpty(type.Name) && !xsd.IsEmptyElement)
                                    buildingTokenStack.Insert(0, type);
                                break;

                            case "attributeGroup":
                                // With nothing open this is a top-level group definition; inside a
                                // definition it is a reference, recorded by its ref value on the
                                // innermost token.
                                if (buildingTokenStack.Count == 0)
                                {
                                    XsdAttributeGroup xag = new XsdAttributeGroup();
                                    if (xsd.MoveToAttribute("name"))
                                        xag.Name = xsd.Value;
                                    xsd.MoveToElement();
                                    if (!xsd.IsEmptyElement)
                                        buildingTokenStack.Insert(0, xag);
                                    if (!attGroups.ContainsKey(xag.Name))
                                        attGroups.Add(xag.Name, xag);
                                }
                                else
                                {
                                    if (xsd.MoveToAttribute("ref"))
                                        buildingTokenStack[0].AddAttributeGroup(xsd.Value);
                                }
                                break;

                            case "element":
                                // Local elements inside types go into the same table as top-level
                                // ones, keyed by their name or ref value.
                                XsdElement xdel = new XsdElement();
                                if (xsd.MoveToAttribute("name"))
                                    xdel.Name = xsd.Value;
                                else if (xsd.MoveToAttribute("ref"))
                                    // The basic idea of "ref" is the same as that of "name" so we do the same
                                    xdel.Name = xsd.Value;
                                if (xsd.MoveToAttribute("type"))
                                    xdel.Type = xsd.Value;
                                xsd.MoveToElement();
                                if (!xsd.IsEmptyElement)
                                    buildingTokenStack.Insert(0, xdel);
                                if (!elements.ContainsKey(xdel.Name))
                                    elements.Add(xdel.Name, xdel);
                                break;

                            case "attribute":
                                if (buildingTokenStack.Count == 0)
                                    // Skipping attribute defintions in the root
                                    continue;
                                // The name or ref value is stored as written, prefix included, and
                                // qualified later.
                                if (xsd.MoveToAttribute("name"))
                                {
                                    string value = xsd.Value;
                                    IXsdToken tagOrType = (IXsdToken)buildingTokenStack[0];
                                    tagOrType.AddAttribute(value);
                                }
                                else if (xsd.MoveToAttribute("ref"))
                                {
                                    // The reference corresponds to a predefined tag defined elsewhere in the schema
                                    string value = xsd.Value;
                                    IXsdToken tagOrType = (IXsdToken)buildingTokenStack[0];
                                    tagOrType.AddAttribute(value);
                                }
                                else
                                    throw new ApplicationException("No name for attribute");
                                break;

                            case "extension":
                            case "restriction":
                                // The base is taken only when the innermost open type is named and
                                // on top of the stack. For example, complexType name=A holding
                                // complexContent with extension base=B sets A's BaseType to B,
                                // while an extension inside an anonymous type changes nothing.
                                if (typeIsPushed.Count > 0 && typeIsPushed.Peek()
                                    && buildingTokenStack.Count > 0 && buildingTokenStack[0] is XsdType
                                    && xsd.MoveToAttribute("base"))
                                    ((XsdType)buildingTokenStack[0]).BaseType = xsd.Value;
                                // Returns the reader to the element whether or not the base
                                // attribute was read.
                                xsd.MoveToElement();
                                break;

                            case "import":
                            case "include":
                                if (!xsd.MoveToAttribute("schemaLocation"))
                                    break;
                                // The location is resolved against this file's directory;
                                // Path.Combine returns an absolute location unchanged.
                                string fileName = Path.GetDirectoryName(this.xsdPath);
                                fileName = Path.Combine(fileName, xsd.Value);
                                // Loaded paths, excluded paths and this file's own path are
                                // compared as plain strings, which keeps a file from loading
                                // itself or a file already loaded; the list is passed down so the
                                // nested load skips them too.
                                var previouslyReferencedFiles = new List<string>();

                                foreach (var refedFile in this.referencedFiles)
                                {
                                    previouslyReferencedFiles.Add(refedFile.xsdPath);
                                }
                                previouslyReferencedFiles.AddRange(this.referencesNotToImport);
                                previouslyReferencedFiles.Add(this.xsdPath);
                                if (!previouslyReferencedFiles.Contains(fileName))
                                {
                                    try
                                    {
                                        var newRef = new XsdPreprocessor(fileName, previouslyReferencedFiles.ToArray());
                                        // The nested instance's own references are hoisted ahead
                                        // of it and its list is cleared, keeping referencedFiles
                                        // flat.
                                        referencedFiles.AddRange(newRef.referencedFiles);
                                        referencedFiles.Add(newRef);
                                        newRef.referencedFiles.Clear();
                                    }
                                    catch
                                    {
                                    }
                                }
                                break;

                            default:
                                // Some other part of the schema we not handle currently
                                break;
                            }
                        break;

                    case XmlNodeType.EndElement:
                        switch (xsd.LocalName)
                        {
                            case "simpleType":
                            case "complexType":
                                // Pops only if the matching start tag pushed a named type.
                                if (typeIsPushed.Pop())
                                    buildingTokenStack.RemoveAt(0);
                                break;

                            case "attributeGroup":
                            case "element":
                                // Removes the entry pushed by the matching non-empty start tag.
                                buildingTokenStack.RemoveAt(0);
                                break;
                            default:
                                break;
                        }
                        break;

                    case XmlNodeType.None:
                    case XmlNodeType.Whitespace:
                    case XmlNodeType.SignificantWhitespace:
                    case XmlNodeType.EndEntity:
                    case XmlNodeType.XmlDeclaration:
                        break;
                }
            }
        }

        /// <summary>
        /// Opens the file on its own and returns the schema element's targetNamespace, or null. A
        /// schema element without that attribute counts as a miss, and the search stops after
        /// eleven elements without a match, so a schema element preceded by eleven other elements
        /// is never reached.
        /// </summary>
        internal static string GetTargetNamespace(string xsdPath)
        {
            var fileSystem = DocConverterFileSystem.Default;
            using (var xsdStream = fileSystem.File.OpenRead(xsdPath))
            using (var xsdReader = new XmlTextReader(xsdStream))
            {
                int i = 0;
                while (!xsdReader.EOF)
                {
                    xsdReader.Read();
                    if (xsdReader.NodeType == XmlNodeType.Element)
                    {
                        if (xsdReader.LocalName == "schema" && xsdReader.MoveToAttribute("targetNamespace"))
                            return xsdReader.Value;
                        i++;
                        // We read at most 10 elements searching for a schema element
                        if (i > 10)
                            return null;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Distinct element names, those of this file first and then each referenced file's in load
        /// order; after QualifyNames these are qualified names.
        /// </summary>
        public string[] FoundTagNames
        {
            get
            {
                List<string> names = new List<string>();
                foreach (var item in this.elements)
                {
                    if (!names.Contains(item.Value.Name))
                        names.Add(item.Value.Name);
                }
                foreach (XsdPreprocessor pp in this.referencedFiles)
                {
                    string[] otherNames = pp.FoundTagNames;
                    foreach (string name in otherNames)
                    {
                        if (!names.Contains(name))
                            names.Add(name);
                    }
                }
                return names.ToArray();
            }
        }


        /// <summary>
        /// Looks only in this instance's table and returns null when the key is absent;
        /// XsdType.UpdateAttributeList searches several instances in turn.
        /// </summary>
        internal XsdType GetXsdType(string typeid)
        {
            return this.types.ContainsKey(typeid) ? this.types[typeid] : null;
        }

        internal XsdAttributeGroup GetXsdAttriguteGroup(string attgroupname)
        {
            return this.attGroups.ContainsKey(attgroupname) ? this.attGroups[attgroupname] : null;
        }

        /// <summary>
        /// This file's attributes for the tag are added as they are; those from referenced files
        /// are added only if not yet present.
        /// </summary>
        internal List<string> GetTagAttributes(string tagname)
        {
            List<string> ret = new List<string>();
            if (this.elements.ContainsKey(tagname))
            {
                ret.AddRange(this.elements[tagname].Attributes);
            }
            foreach (XsdPreprocessor pp in this.referencedFiles)
            {
                List<string> list = pp.GetTagAttributes(tagname);
                foreach (string file in list)
                {
                    if (!ret.Contains(file))
                        ret.Add(file);
                }
            }
            return ret;
        }

        /// <summary>
        /// Builds a URI-to-prefixes map over this file and all referenced files. The target
        /// namespace always gets an entry, left empty when no prefix binds it; xmlns:a=urn:x in one
        /// file and xmlns:b=urn:x in another give urn:x mapped to [a, b].
        /// </summary>
        internal void FillNamespaceAbbrevs(Dictionary<string, List<string>> ret)
        {
            if (!ret.ContainsKey(this.targetNamespace))
                ret.Add(this.targetNamespace, new List<string>());
            foreach (var kvp in namespaceUri2Abrev)
            {
                if (!ret.ContainsKey(kvp.Key))
                {
                    List<string> newEntry = new List<string>();
                    newEntry.Add(kvp.Value);
                    ret.Add(kvp.Key, newEntry);
                }
                else
                {
                    List<string> oldEntry = ret[kvp.Key];
                    if (!oldEntry.Contains(kvp.Value))
                        oldEntry.Add(kvp.Value);
                    ret[kvp.Key] = oldEntry;
                }
            }
            foreach (XsdPreprocessor referencedFile in this.referencedFiles)
                referencedFile.FillNamespaceAbbrevs(ret);
        }
    }

    /// <summary>
    /// Implemented by the definitions that sit on the building stack and receive attribute and
    /// attribute-group references.
    /// </summary>
    internal interface IXsdToken
    {
        void AddAttribute(string attname);
        void AddAttributeGroup(string p);
    }

    /// <summary>
    /// A named simple or complex type: its own attribute and attribute-group names, plus a base
    /// type name used once to pull in the base's lists.
    /// </summary>
    class XsdType : IXsdToken
    {
        private List<string> attnames = new List<string>();
        private List<string> attgroupnames = new List<string>();

        public string Name { get; set; }

        public string BaseType { get; set; }

        /// <summary>
        /// Returns a new array, so callers cannot change the stored list.
        /// </summary>
        internal string[] Attnames { get { return attnames.ToArray(); } }

        public void AddAttribute(string attname)
        {
            if (!attnames.Contains(attname))
                attnames.Add(attname);
        }

        internal string[] AttGroups { get { return attgroupnames.ToArray(); } }

        public void AddAttributeGroup(string attgroupname)
        {
            if (!attgroupnames.Contains(attgroupname))
                attgroupnames.Add(attgroupname);
        }

        /// <summary>
        /// Applies one rule to the name, the base type, the attributes and the groups. When
        /// XsdElement.NsAbbrev gives an empty result, the default namespace and a colon are
        /// prepended. When its result is a key of abbrev2URI, the mapped URI is put in front of the
        /// local part. Otherwise only the local part is kept.
        /// </summary>
        internal void QualifyNames(Dictionary<string, string> abbrev2URI, string defaultNamespace)
        {
            string uri = XsdElement.NsAbbrev(Name);
            if (uri == "")
                Name = defaultNamespace + ":" + Name;
            else if (abbrev2URI.ContainsKey(uri))
                Name = abbrev2URI[uri] + ":" + XsdElement.LocalName(Name);
            else
                Name = XsdElement.LocalName(Name);
            if (BaseType != null)
            {
                uri = XsdElement.NsAbbrev(BaseType);
                if (uri == "")
                    BaseType = defaultNamespace + ":" + BaseType;
                else if (abbrev2URI.ContainsKey(uri))
                    BaseType = abbrev2URI[uri] + ":" + XsdElement.LocalName(BaseType);
                else
                    BaseType = XsdElement.LocalName(BaseType);
            }

            for (int i = 0; i < this.attnames.Count; i++)
            {
                uri = XsdElement.NsAbbrev(attnames[i]);
                if (uri == "")
                    attnames[i] = defaultNamespace + ":" + attnames[i];
                else if (abbrev2URI.ContainsKey(uri))
                    attnames[i] = abbrev2URI[uri] + ":" + XsdElement.LocalName(attnames[i]);
                else
                    attnames[i] = XsdElement.LocalName(attnames[i]);
            }

            for (int i = 0; i < this.attgroupnames.Count; i++)
            {
                uri = XsdElement.NsAbbrev(attgroupnames[i]);
                if (uri == "")
                    attgroupnames[i] = defaultNamespace + ":" + attgroupnames[i];
                else if (abbrev2URI.ContainsKey(uri))
                    attgroupnames[i] = abbrev2URI[uri] + ":" + XsdElement.LocalName(attgroupnames[i]);
                else
                    attgroupnames[i] = XsdElement.LocalName(attgroupnames[i]);
            }
        }

        /// <summary>
        /// Finds the base type in the first provider that has it, skipping this type itself, and
        /// completes that base first so inherited lists carry through several levels. It then adds
        /// the base's attribute and group names not already present. Clearing BaseType marks the
        /// type done, so a later call, such as one from another derived type, skips the lookup. For
        /// example, B with [id] and A extending B with [name] leave A with [name, id].
        /// </summary>
        internal void UpdateAttributeList(List<XsdPreprocessor> nameProviders)
        {
            XsdType baseType = null;
            if (!string.IsNullOrEmpty(this.BaseType))
            {
                foreach (XsdPreprocessor nameProvider in nameProviders)
                {
                    baseType = nameProvider.GetXsdType(BaseType);
                    if (baseType != null && baseType != this)
                    {
                        baseType.UpdateAttributeList(nameProviders);
                        break;
                    }
                }
            }
            if (baseType != null)
            {
                foreach (string newatt in baseType.attnames)
                {
                    if (!attnames.Contains(newatt))
                        attnames.Add(newatt);
                }
                foreach (string newattgroup in baseType.attgroupnames)
                {
                    if (!attgroupnames.Contains(newattgroup))
                        attgroupnames.Add(newattgroup);
                }
            }
            BaseType = null;
        }
    }
}

/*
 * Builds the schemata by reading XSD files with a forward-only XmlTextReader and adding each
 * top-level declaration to one Schemata. A process-wide singleton holds the current file's target
 * namespace and prefix maps, which the Read helpers and Schemata's Add methods consult while a
 * file is processed. The call order is StartNew when a fresh run is needed, then ProcessFile for
 * each file, then SerializeSchemata to write the protobuf file that Schemata.GetSchemata loads.
 * Any node or schema attribute the loop does not handle throws NotHandledSchemaPartException and
 * stops that file.
 */
using ProtoBuf;
using System;
using System.Collections;
using System.IO;
using System.Xml;
using RentaZo.DocConverters.OpenXML.SchemataCreator.SchemataDtos;

namespace RentaZo.DocConverters.OpenXML.SchemataCreator
{
    internal class SchemataCreator
    {
        /// <summary>
        /// Created once when the type is first used; StartNew swaps in a fresh instance, and with
        /// it an empty Schemata.
        /// </summary>
        private static SchemataCreator instance = new SchemataCreator();

        public static SchemataCreator Instance => instance;

        /// <summary>
        /// Starts a new run: the schemata read by an earlier run are not written again.
        /// </summary>
        internal static void StartNew() => instance = new SchemataCreator();

        /// <summary>
        /// Set from the schema element's targetNamespace attribute and not cleared between files,
        /// so a file that lacks the attribute keeps the previous file's value.
        /// </summary>
        private string targetNamespace;

        public string TargetNamespace => targetNamespace;

        private string defaultNamespace;
        /// <summary>
        /// The two maps index the same Namespace objects by prefix and by URI. Hashtable.Add throws
        /// ArgumentException on a duplicate key, so one file that binds two prefixes to the same
        /// URI fails at the second binding.
        /// </summary>
        private readonly Hashtable namespaceAbrev2Uri = new Hashtable();
        private readonly Hashtable namespaceUri2Abrev = new Hashtable();

        /// <summary>
        /// Collects declarations from every file processed by this instance until SerializeSchemata
        /// writes them out.
        /// </summary>
        readonly Schemata schemata = new Schemata();
  
        private SchemataCreator()
        {
        }

        internal void ProcessFile(FileInfo fi)
        {
            // reset hashes to avoid duplicate namespace definitions
            namespaceAbrev2Uri.Clear();
            namespaceUri2Abrev.Clear();

            using (var fs = File.OpenRead(fi.FullName))
            {
                var xtr = new XmlTextReader(fs);
                // With no resolver, external DTDs and entities referenced by the file are not
                // fetched.
                xtr.XmlResolver = null;

                // Each pass reads one node. Once the end is reached, Read leaves NodeType as None,
                // which the no-op cases below accept, and EOF ends the loop.
                while (!xtr.EOF)
                {
                    xtr.Read();
                    switch (xtr.NodeType)
                    {
                        case XmlNodeType.Element:
                            var localName = xtr.LocalName;
                            switch (localName)
                            {
                                // Imported and included files are not followed; only files passed
                                // to ProcessFile contribute declarations.
                                case "import":
                                    break;
                                case "include":
                                    break;
                                case "schema":
                                    // Attributes are visited by index. The reader stays on the
                                    // last attribute, and the next Read moves on from there.
                                    var alen = xtr.AttributeCount;
                                    for (var i = 0; i < alen; i++)
                                    {
                                        xtr.MoveToAttribute(i);
                                        switch (xtr.LocalName)
                                        {
                                            case "targetNamespace":
                                                {
                                                    targetNamespace = xtr.Value;
                                                    break;
                                                }
                                            case "elementFormDefault":
                                                {
                                                    // Only qualified element forms are accepted; any
                                                    // other value aborts the file.
                                                    if (xtr.Value != "qualified")
                                                    {
                                                        throw new NotHandledSchemaPartException();
                                                    }
                                                    break;
                                                }
                                            case "xmlns":
                                                {
                                                    defaultNamespace = xtr.Value;
                                                    break;
                                                }
                                            case "attributeFormDefault":
                                            case "blockDefault":
                                                {
                                                    // ez nem jelent semmit
                                                    break;
                                                }
                                            default:
                                                {
                                                    // An xmlns:p="uri" declaration becomes a Namespace
                                                    // named by its prefix, is registered in both maps
                                                    // and is merged into the schemata.
                                                    if (xtr.Prefix == "xmlns")
                                                    {
                                                        var ns = new Namespace(xtr.Value, xtr.LocalName);
                                                        namespaceAbrev2Uri.Add(ns.LocalName, ns);
                                                        namespaceUri2Abrev.Add(ns.NamespaceURI, ns);
                                                        schemata.AddNamespace(ns);
                                                    }
                                                    else
                                                    {
                                                        throw new NotHandledSchemaPartException();
                                                    }
                                                    break;
                                                }
                                        }
                                    }
                                    break;

                                case "simpleType":
                                case "complexType":
                                    {
                                        // The type is read against the current target namespace,
                                        // which is valid only after the schema element's
                                        // attributes have been processed.
                                        var type = Type.ReadType(xtr, targetNamespace);
                                        if (type == null)
                                        {
                                            throw new NotHandledSchemaPartException();
                                        }

                                        schemata.AddType(type, targetNamespace);
                                        break;
                                    }

                                case "group":
                                    {
                                        var g = Group.ReadGroup(xtr);
                                        if (g == null)
                                        {
                                            throw new NotHandledSchemaPartException();
                                        }

                                        schemata.AddGroup(g, targetNamespace);
                                        break;
                                    }

                                case "attributeGroup":
                                    {
                                        var ag = AttributeGroup.ReadAttributeGroup(xtr);
                                        if (ag == null)
                                        {
                                            throw new NotHandledSchemaPartException();
                                        }

                                        // attributeGroup, element and attribute pass no namespace;
                                        // Schemata reads it back from Instance, so these additions
                                        // land in the target namespace held by the singleton.
                                        schemata.AddAttributeGroup(ag);
                                        break;
                                    }

                                case "element":
                                    {
                                        var element = Element.ReadElement(xtr);
                                        if (element == null)
                                        {
                                            throw new NotHandledSchemaPartException();
                                        }

                                        schemata.AddElement(element);
                                        break;
                                    }

                                case "attribute":
                                    {
                                        var a = Attribute.ReadAttribute(xtr);
                                        if (a == null)
                                        {
                                            throw new NotHandledSchemaPartException();
                                        }
                                        schemata.AddAttribute(a);
                                        break;
                                    }

                                default:
                                    throw new NotHandledSchemaPartException();
                            }
                            break;
                        // Any other node kind, such as text, CDATA or a processing instruction,
                        // aborts the file; in C# the position of default among the cases does not
                        // change which case matches.
                        default:
                            throw new NotHandledSchemaPartException();
                        case XmlNodeType.None:
                        case XmlNodeType.Comment:
                        case XmlNodeType.Whitespace:
                        case XmlNodeType.SignificantWhitespace:
                        case XmlNodeType.EndElement:
                        case XmlNodeType.XmlDeclaration:
                            break;
                    }
                }

                xtr.Close();
            }
        }

        /// <summary>
        /// Maps a prefix to its URI using only the current file's declarations, which ProcessFile
        /// clears per file. "xml" is returned as is because it is never declared through an xmlns
        /// attribute. E.g. after xmlns:w="uri-w", "w" gives "uri-w", and an undeclared prefix
        /// throws.
        /// </summary>
        internal string GetNamespaseURI(string nsabrev)
        {
            if (nsabrev == "xml")
            {
                return nsabrev;
            }

            if (!namespaceAbrev2Uri.ContainsKey(nsabrev))
            {
                throw new Exception("Something is wrong, a namespace is referenced, that is not found in the current file");
            }
            var ns = namespaceAbrev2Uri[nsabrev] as Namespace;
            return ns.NamespaceURI;
        }

        /// <summary>
        /// Writes, overwriting any existing file, to "OpenXMLSchemata.bin" in the process's current
        /// working directory, which can differ from where GetSchemata looks (the application base
        /// directory or its DocConverters subfolder).
        /// </summary>
        internal void SerializeSchemata()
        {
            var fs = File.Create("OpenXMLSchemata.bin");

            Serializer.Serialize(fs, schemata.ToDto());

            fs.Close();
        }
    }
}

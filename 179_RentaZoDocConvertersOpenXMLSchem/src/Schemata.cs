/*
 * Collects parsed schema content into one table of Namespace objects keyed by namespace URI, and
 * answers lookups against it. While schema files are read, the Add methods either create a
 * namespace entry or add to an existing one. AddAttributeGroup, AddElement and AddAttribute take
 * the target namespace from the current SchemataCreator singleton, so they rely on the schema
 * element of the file being read first. At run time GetSchemata loads the protobuf file that
 * SchemataCreator writes. The lookup and dump methods find the right Namespace and hand the work
 * to it, passing this Schemata so that references into other namespaces can be resolved.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using RentaZo.DocConverters.OpenXML.SchemataCreator.SchemataDtos;

namespace RentaZo.DocConverters.OpenXML.SchemataCreator
{
    [Serializable]
    public class Schemata
    {
        /// <summary>
        /// Keys are namespace URIs and values are Namespace instances; every Add path checks
        /// ContainsKey first, so each URI has at most one entry.
        /// </summary>
        readonly Hashtable namespaces = new Hashtable();

        /// <summary>
        /// Values come in Hashtable order, which is not the order in which namespaces were added.
        /// </summary>
        public ICollection Namespaces => namespaces.Values;


        public Schemata()
        {
        }

        /// <summary>
        /// Delegates to a static list on Namespace, so every Schemata instance returns the same
        /// list.
        /// </summary>
        public List<string> StandardNamespaceURIs => Namespace.StandardNamespaceURIs;

        /// <summary>
        /// A URI already present, for example declared again by a later schema file's xmlns prefix,
        /// is merged through AddData rather than replaced, so types already collected under it are
        /// kept.
        /// </summary>
        internal void AddNamespace(Namespace ns)
        {
            if (!namespaces.ContainsKey(ns.NamespaceURI))
            {
                namespaces.Add(ns.NamespaceURI, ns);
            }
            else
            {
                var nns = (Namespace)namespaces[ns.NamespaceURI];
                nns.AddData(ns);
            }
        }

        /// <summary>
        /// The target namespace is created on demand with an empty second argument when no xmlns
        /// prefix for it has been registered.
        /// </summary>
        internal void AddType(Type t, string targetnamespace)
        {
            Namespace ns;
            if (namespaces.ContainsKey(targetnamespace))
            {
                ns = (Namespace)namespaces[targetnamespace];
            }
            else
            {
                ns = new Namespace(targetnamespace, "");
                namespaces.Add(targetnamespace, ns);
            }

            ns.AddType(t);
        }

        internal void AddGroup(Group g, string targetnamespace)
        {
            Namespace ns;
            if (namespaces.ContainsKey(targetnamespace))
            {
                ns = namespaces[targetnamespace] as Namespace;
            }
            else
            {
                ns = new Namespace(targetnamespace, "");
                namespaces.Add(targetnamespace, ns);
            }

            ns.AddGroup(g);
        }

        /// <summary>
        /// Unlike AddType and AddGroup, the namespace is not a parameter here; it is whatever
        /// target namespace SchemataCreator.Instance holds at the moment of the call.
        /// </summary>
        internal void AddAttributeGroup(AttributeGroup ag)
        {
            var targetnamespace = SchemataCreator.Instance.TargetNamespace;
            Namespace ns;
            if (namespaces.ContainsKey(targetnamespace))
            {
                ns = namespaces[targetnamespace] as Namespace;
            }
            else
            {
                ns = new Namespace(targetnamespace, "");
                namespaces.Add(targetnamespace, ns);
            }

            ns.AddAttributeGroup(ag);
        }

        internal void AddElement(Element e)
        {
            var targetnamespace = SchemataCreator.Instance.TargetNamespace;
            Namespace ns;
            if (namespaces.ContainsKey(targetnamespace))
            {
                ns = namespaces[targetnamespace] as Namespace;
            }
            else
            {
                ns = new Namespace(targetnamespace, "");
                namespaces.Add(targetnamespace, ns);
            }

            ns.AddElement(e);
        }

        internal void AddAttribute(Attribute a)
        {
            var targetnamespace = SchemataCreator.Instance.TargetNamespace;

            Namespace ns;
            if (namespaces.ContainsKey(targetnamespace))
            {
                ns = namespaces[targetnamespace] as Namespace;
            }
            else
            {
                ns = new Namespace(targetnamespace, "");
                namespaces.Add(targetnamespace, ns);
            }

            ns.AddAttribute(a);
        }

        /// <summary>
        /// The file is looked for in a DocConverters subfolder of the application base directory
        /// when that folder exists, otherwise in the base directory itself; e.g. base "app" with
        /// "app/DocConverters" present gives "app/DocConverters/OpenXMLSchemata.bin".
        /// </summary>
        public static Schemata GetSchemata()
        {
            var currentPath = AppContext.BaseDirectory;
            var dcpath = Path.Combine(currentPath, "DocConverters");
            if (Directory.Exists(dcpath))
            {
                currentPath = dcpath;
            }
            var schematapath = Path.Combine(currentPath, "OpenXMLSchemata.bin");

            return GetSchemata(schematapath);
        }
        
        internal static Schemata GetSchemata(string schematapath)
        {
            // A missing file raises a plain Exception whose message carries the full path that was
            // tried.
            if (!File.Exists(schematapath))
            {
                throw new Exception("Schemata file is not accessable at " + schematapath);
            }

            using (var sf = File.OpenRead(schematapath))
            {
                // The stream holds a protobuf SchemataDto; ToSchemata turns it back into the
                // Namespace table used by the lookups.
                var dto = ProtoBuf.Serializer.Deserialize<SchemataDto>(sf);
                var schemata = dto.ToSchemata();
                sf.Close();
                return schemata;
            }
        }


        /// <summary>
        /// Checks run in a fixed order: markup-compatibility elements, then root elements (no
        /// parent), then a parent namespace of "mmq", then names starting with "mmq-", then a
        /// lookup in the parent's namespace. All early returns set Valid to true, with a null
        /// Result meaning no type was found, so Valid can be false only through the final call to
        /// Namespace.FindTypeNameForTag.
        /// </summary>
        public ValidatorReturnStruct FindTypeNameForTag(string nsname, string ename, string parentnamespace, string parentname)
        {
            var vr = new ValidatorReturnStruct();
            vr.Valid = false;
            vr.Result = null;

            // Elements in the markup-compatibility namespace are accepted with no type and are not
            // checked against the schemata.
            if (nsname == "http://schemas.openxmlformats.org/markup-compatibility/2006")
            {
                vr.Valid = true;
                vr.Result = null;
                return vr;
            }

            // A root element is looked up directly in its own namespace; an unknown namespace or
            // an unknown name is still reported as Valid with a null Result.
            if (parentname == null)
            {
                if (!namespaces.ContainsKey(nsname))
                {
                    vr.Valid = true;
                    vr.Result = null;
                    return vr;
                }

                var ns = namespaces[nsname] as Namespace;
                var tnr = ns.GetType(ename);
                if (tnr.Valid)
                {
                    vr.Valid = true;
                    vr.Result = tnr.Result;
                    return vr;
                }

                vr.Valid = true;
                vr.Result = null;
                return vr;
            }

            // Here the element is searched for with the whole namespace table instead of under a
            // parent type, and, unlike the root case, an unknown namespace throws.
            if (parentnamespace == "mmq")
            {
                if (!namespaces.ContainsKey(nsname))
                {
                    throw new Exception("Unknown namespace");
                }

                var ns = namespaces[nsname] as Namespace;
                var tnr = ns.FindTypeNameForTagWithExtensiveSearch(ename, this, namespaces);
                if (tnr.Valid)
                {
                    vr.Valid = true;
                    vr.Result = tnr.Result;
                    return vr;
                }

                vr.Valid = true;
                vr.Result = null;
                return vr;
            }

            if (ename != null && ename.StartsWith("mmq-"))
            {
                vr.Valid = true;
                vr.Result = null;
                return vr;
            }

            // From this point on the parent namespace has to be known; otherwise an exception is
            // thrown.
            if (!namespaces.ContainsKey(parentnamespace))
            {
                throw new Exception("Unknown ns uri.");
            }

            Namespace pns = namespaces[parentnamespace] as Namespace;
            return pns.FindTypeNameForTag(nsname, ename, parentname, this);
        }

        /// <summary>
        /// Returns true without checking when the current namespace is null or "mmq". Otherwise the
        /// current namespace decides whether actns:acttag may appear inside currtype. A rejected
        /// tag from a different namespace is still accepted if that namespace is marked as an
        /// extension and defines the tag.
        /// </summary>
        public bool ValidateTag(string currns, string currtype, string actns, string acttag)
        {
            if (currns == null)
            {
                return true;
            }
            if (currns == "mmq")
            {
                return true;
            }

            var ns = namespaces[currns] as Namespace;
            bool res = ns.ValidateTag(currtype, actns, acttag, this);

            if (!res) // ha nem találtunk semmit, megnézzük hogy jó névtér-e
            {
                if (currns != actns)
                {
                    // The Hashtable indexer gives null for a missing key, which the null check
                    // below covers.
                    ns = namespaces[actns] as Namespace;
                    if (ns != null && ns.IsExtension)
                    {
                        return ns.ValidateTagInExtensionNs(acttag, this);
                    }

                }

            }



            return res;
        }

        /// <summary>
        /// The group overloads resolve through the namespace recorded on the group itself, not the
        /// namespace of the calling element.
        /// </summary>
        internal bool ValidateTag(string actns, string acttag, Group g)
        {
            var ns = namespaces[g.Namespace] as Namespace;
            return ns.ValidateTagInGroup(actns, acttag, g.Name, this);
        }

        internal ValidatorReturnStruct FindTypeNameForTag(string nsname, string ename, Group g)
        {
            var ns = namespaces[g.Namespace] as Namespace;
            return ns.FindTypeNameForTagInGroup(nsname, ename, g.Name, this);
        }

        /// <summary>
        /// typeuriname is "namespaceURI:typeName", split at the last colon because URIs contain
        /// colons themselves; e.g. "urn:a:b:CT_X" gives ns "urn:a:b" and type "CT_X". A value with
        /// no colon makes LastIndexOf return -1, and Substring then throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        internal void DumpType(string typeuriname, XmlTextWriter dest)
        {
            var ns = typeuriname.Substring(0, typeuriname.LastIndexOf(':'));
            var realtypename = typeuriname.Substring(typeuriname.LastIndexOf(':') + 1);

            if (!namespaces.ContainsKey(ns))
            {
                throw new Exception();
            }

            var nsdata = namespaces[ns] as Namespace;
            nsdata.DumpType(realtypename, dest, this);
        }

        /// <summary>
        /// An unknown namespace URI throws a bare Exception before any output is written.
        /// </summary>
        internal void DumpGroup(string namespaceURI, string name, XmlTextWriter dest)
        {
            if (!namespaces.ContainsKey(namespaceURI))
            {
                throw new Exception();
            }

            var nsdata = namespaces[namespaceURI] as Namespace;
            nsdata.DumpGroup(name, dest, this);
        }
    }
}

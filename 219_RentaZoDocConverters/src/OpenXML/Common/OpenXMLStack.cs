/*
 * Tracks the chain of open elements while an XmlTextReader walks an Open XML part. Each start tag
 * is checked against the schemata for its parent's type, and each end tag is checked against the
 * top of the stack. ProcessXmlToken has to be called once per node, in document order. The first
 * non-empty element's xmlns declarations seed the prefix/URI tables that later lookups share, and
 * Clear resets them. Each stack entry wraps an OpenXMLTag, which resolves its namespace and schema
 * type from the parent's type. OpenXMLAttribute rewrites attribute prefixes into namespace URIs.
 * Element names containing "mmq-" skip resolution and validation and get "mmq" placeholder tag
 * data.
 */
using RentaZo.DocConverters.OpenXML.SchemataCreator;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace RentaZo.DocConverters.OpenXML.Common
{
	public class OpenXMLHelper
	{
		/// <summary>
		/// Returns [prefix, URI] pairs for the current element's "xmlns:" attributes. Substring(6)
		/// strips "xmlns:", so xmlns:w="u" gives ["w","u"]. A default xmlns (no colon) is not
		/// included. Non-element nodes yield an empty list, and the reader is moved back onto the
		/// element afterwards.
		/// </summary>
		public static List<string[]> GetLocalyDefinedNamespaceURIs(XmlTextReader orig)
		{
			List<string[]> ret = new List<string[]>();
			if (orig.NodeType != XmlNodeType.Element)
				return ret;
			while (orig.MoveToNextAttribute())
			{
				if (orig.Name.IndexOf("xmlns:") == 0)
				{
					string[] nsdef = new string[2];
					nsdef[0] = orig.Name.Substring(6);
					nsdef[1] = orig.Value;
					ret.Add(nsdef);
				}
			}
			orig.MoveToElement();
			return ret;
		}

		/// <summary>
		/// Reads past whitespace nodes, leaving the reader on the next other node.
		/// </summary>
		public static void SkipXmlWSes(XmlTextReader reader)
		{
			while (reader.NodeType == XmlNodeType.Whitespace || reader.NodeType == XmlNodeType.SignificantWhitespace)
				reader.Read();
		}
	}


	public class OpenXMLStack
	{
		public const string RelationshipsNSURI = @"http://schemas.openxmlformats.org/package/2006/relationships";
		public const string RelationshipTypeNSURI = @"http://schemas.openxmlformats.org/officeDocument/2006/relationships";
		public const string Relationship2007TypeNSURI = @"http://schemas.microsoft.com/office/2007/relationships";
		public const string DrawingMLNSURI = @"http://schemas.openxmlformats.org/drawingml/2006/main";
		public const string DrawingMLNSURI2 = @"http://schemas.openxmlformats.org/drawingml/2006/wordprocessingDrawing";
		public const string MarkupCompatibilityNSURI = @"http://schemas.openxmlformats.org/markup-compatibility/2006";
		public const string MathNSURI = @"http://schemas.openxmlformats.org/officeDocument/2006/math";
		public const string DiagramNSURI = @"http://schemas.openxmlformats.org/drawingml/2006/diagram";
		public const string DiagramNSURI2 = @"http://schemas.microsoft.com/office/drawing/2010/diagram";
		public const string PictureNSURI = @"http://schemas.openxmlformats.org/drawingml/2006/picture";
		public const string PresentationNSURI = @"http://schemas.openxmlformats.org/presentationml/2006/main";

		/// <summary>
		/// Returns a copy ordered root first, so changing the array leaves the stack untouched.
		/// </summary>
		public OpenXMLStackEntry[] Stack { get { return stack.ToArray(); } }
		public OpenXMLStackEntry LastRemovedEntry { get { return lastRemovedEntry; } }
		public Schemata Shemata { get { return schemata; } }

		private readonly List<OpenXMLStackEntry> stack = new List<OpenXMLStackEntry>();
		private readonly Schemata schemata = Schemata.GetSchemata();
		/// <summary>
		/// Maps prefix to URI for the whole part, and its counterpart maps URI to every prefix
		/// bound to it. Both are null until the first start tag, or after Clear.
		/// </summary>
		private Dictionary<string, string> nsabrev2URI;
		private Dictionary<string, List<string>> nsURI2abrev;
		/// <summary>
		/// Reset at the start of every ProcessXmlToken call, so it only names the entry popped by
		/// the current token.
		/// </summary>
		private OpenXMLStackEntry lastRemovedEntry;

		public void ProcessXmlToken(XmlTextReader orig)
		{
			lastRemovedEntry = null;
			#region One-line tags
			switch (orig.NodeType)
			{
				#region endelement
				case XmlNodeType.EndElement:
					if (LastEntry.Tag.TagName != orig.LocalName)
						throw new InputNotWellformedException();
					// Becomes true when some open ancestor declared the end tag's prefix with the
					// same URI as the top entry. In that case the global-table check below is
					// skipped.
					bool lookNSbyAttr = false;
					/*
					 * Need lookup because XmlTextReader.Prefix doesn't always return the correct namespace URI
					 * but an empty string in this case.
					 * A helper function can reveal the attributes' namespaceURI, which is what we actually need here
					 * */
					#region lookup
					if (!orig.Name.Contains("mmq"))
					{
						List<string[]> localNS = GetLocalNamespaces();
						foreach (string[] ar in localNS)
							if (ar[0] == orig.Prefix && ar[1] == LastEntry.Tag.TagNamespace)
								lookNSbyAttr = true;
					}
					#endregion

					if (!lookNSbyAttr)
					{
						// Registers the default namespace lazily, so the indexer below finds the
						// "" key.
						if (orig.Prefix == "" && !nsabrev2URI.ContainsKey(orig.Prefix) && orig.LookupNamespace("") != null)
							HandleNamespaceDeclaration(orig.LookupNamespace(""), "");

						if (!orig.Name.Contains("mmq-") && nsabrev2URI[orig.Prefix] != LastEntry.Tag.TagNamespace)
							throw new InputNotWellformedException();
					}
					/*
					 * lastRemovedEntry: since some elements are not to keep in the output (e.g. mmq-s), but we are editing the output,
					 * we need an entry that knows about *every* tag that was present in the original.
					 * */
					lastRemovedEntry = stack[stack.Count - 1];
					// Pop happens only after the end tag matched the top entry's name and
					// namespace.
					stack.RemoveAt(stack.Count - 1);
					break;
				#endregion
				#region openelement
				case XmlNodeType.Element:
					/*if the node is an open- and suddenly closed tag, we just simulate it's opening and closing now:
					 * */
					if (orig.IsEmptyElement)
					{
						// Self-closing elements produce no EndElement node, so they are neither
						// validated nor pushed; this keeps the stack balanced.
						goto case XmlNodeType.Text;
					}

					// The first start tag seeds the global tables from its own xmlns:prefix
					// attributes. For those attributes Prefix is "xmlns" and LocalName is the
					// bound prefix.
					if (nsabrev2URI == null)
					{
						nsabrev2URI = new Dictionary<string, string>();
						nsURI2abrev = new Dictionary<string, List<string>>();

						while (orig.MoveToNextAttribute())
							if (orig.Prefix == "xmlns")
								HandleNamespaceDeclaration(orig.Value, orig.LocalName);

						orig.MoveToElement();
					}

					string ns = null;
					OpenXMLStackEntry ose;
					if (!orig.Name.Contains("mmq-"))
					{
						List<string[]> localNamespaces = new List<string[]>();
						List<string[]> localNamespaces2 = new List<string[]>();
						OpenXMLStackEntry prevEntry = null;
						// The root is not validated, so prevEntry stays null and both local lists
						// stay empty.
						if (stack.Count != 0)
						{
							if (orig.Prefix == "" && !nsabrev2URI.ContainsKey(orig.Prefix) && orig.LookupNamespace("") != null)
								HandleNamespaceDeclaration(orig.LookupNamespace(""), "");

							// The first list holds declarations on this element; the second holds
							// every declaration on the open ancestors, root first.
							localNamespaces = OpenXMLHelper.GetLocalyDefinedNamespaceURIs(orig);
							localNamespaces2 = GetLocalNamespaces();

							#region get ns
							// When the prefix is not global, both lists are scanned and the last
							// match found is kept.
							if (!nsabrev2URI.ContainsKey(orig.Prefix))
							{
								foreach (string[] sar in localNamespaces)
									if (sar[0] == orig.Prefix)
										ns = sar[1];
								foreach (string[] sar in localNamespaces2)
									if (sar[0] == orig.Prefix)
										ns = sar[1];

								// An unresolvable prefix closes the reader and reports the tag
								// together with its attributes, so processing cannot continue.
								if (ns == null)
								{
									string tagname = orig.Name;
									Dictionary<string, string> atts = new Dictionary<string, string>();
									while (orig.MoveToNextAttribute())
										atts.Add(orig.Name, orig.Value);
									orig.Close();
									throw new DocConverterFramework.Sdk.TagInInvalidContextException(tagname, atts);
								}
							}
							else
								ns = nsabrev2URI[orig.Prefix];
							#endregion

							string localName = orig.LocalName;
							// Returns the entry whose schema type acts as parent; this is not
							// always the top entry (see ValidateTag).
							prevEntry = ValidateTag(schemata, stack, LastEntry, ns, localName);
						}

						// An effective parent that is still in the markup-compatibility namespace
						// means ValidateTag found no ancestor from another namespace.
						if (prevEntry != null && ns != MarkupCompatibilityNSURI && prevEntry.Tag.TagNamespace == MarkupCompatibilityNSURI)
							throw new Exception("Tag from markup-compatibility namespace has no ancestor that is from a different namespace.");
						// The constructor walks the attributes, so the reader must be moved back
						// onto the element.
						ose = new OpenXMLStackEntry(orig, nsabrev2URI, schemata, prevEntry, localNamespaces, localNamespaces2);
						orig.MoveToElement();
					}
					else
					{
						List<OpenXMLAttribute> atts = new List<OpenXMLAttribute>();
						while (orig.MoveToNextAttribute())
							atts.Add(new OpenXMLAttribute(orig.Name, orig.Value));
						
						orig.MoveToElement();
						// Tag namespace, type name and type namespace are all set to "mmq"; these
						// entries are never schema-validated.
						OpenXMLTag t=new OpenXMLTag(orig.Name, "mmq", "mmq", "mmq",atts);
						ose = new OpenXMLStackEntry(t);
					}
					// Inherits the hidden-math flag from the parent. SetHiddenMathText changes it
					// for already-open entries.
					ose.ContainsHiddenMathText = stack.Count > 0 && stack[stack.Count - 1].ContainsHiddenMathText;
					stack.Add(ose);
					break;
				#endregion
				#region unhandled
				default:
					// Any node type not listed below ends processing, for example CDATA or a
					// processing instruction.
					throw new Exception("Unhandled nodetype!");
				#endregion
				#region ignored node types (just repeat them)
				case XmlNodeType.Text:
				case XmlNodeType.Comment:
				case XmlNodeType.Whitespace:
				case XmlNodeType.SignificantWhitespace:
				case XmlNodeType.XmlDeclaration:
					break;
					#endregion
			}
			#endregion

		}

		/// <summary>
		/// Markup-compatibility tags are not validated, and their parent is returned unchanged. If
		/// the parent is a markup-compatibility entry, the loop walks down to the nearest entry
		/// from another namespace and validates against its type. With stack [w:body,
		/// mc:AlternateContent, mc:Choice] and tag w:p, p is checked against body's type and the
		/// body entry is returned. A failed check throws InputNotValidException.
		/// </summary>
		public static OpenXMLStackEntry ValidateTag(
			Schemata schemata,
			List<OpenXMLStackEntry> stack,
			OpenXMLStackEntry lastEntry,
			string tagnamespace,
			string tagname
			)
		{
			OpenXMLStackEntry prevEntry = lastEntry;
			if (tagnamespace != MarkupCompatibilityNSURI)
			{
				if (lastEntry.Tag.TagNamespace == MarkupCompatibilityNSURI)
				{
					for (int mci = stack.Count - 1; mci >= 0; mci--)
					{
						OpenXMLStackEntry mceo = stack[mci];
						if (mceo.Tag.TagNamespace != MarkupCompatibilityNSURI)
						{
							prevEntry = mceo;
							if (schemata.ValidateTag(mceo.Tag.TypeNamespace, mceo.Tag.TypeName, tagnamespace, tagname) == true)
								break;
							throw new InputNotValidException();
						}
						//else ignore, since it's the same "element"
					}
				}
				else
					if (schemata.ValidateTag(lastEntry.Tag.TypeNamespace, lastEntry.Tag.TypeName, tagnamespace, tagname) == false)
						throw new InputNotValidException();
			}
			return prevEntry;
		}

		/// <summary>
		/// A URI may collect several prefixes, but binding the same prefix twice makes
		/// Dictionary.Add throw.
		/// </summary>
		private void HandleNamespaceDeclaration(string uri, string abbrev)
		{
			if (!nsURI2abrev.ContainsKey(uri))
				nsURI2abrev.Add(uri, new List<string>());
			nsURI2abrev[uri].Add(abbrev);
			nsabrev2URI.Add(abbrev, uri);
		}

		/// <summary>
		/// Concatenates every open entry's local declarations from root to top, keeping duplicates.
		/// Callers that keep the last match therefore get the innermost binding.
		/// </summary>
		private List<string[]> GetLocalNamespaces()
		{
			List<string[]> ret = new List<string[]>();
			Dictionary<string, string> stack = new Dictionary<string, string>();
			foreach (OpenXMLStackEntry ose in this.stack)
				foreach (string[] sar in ose.LocalNamespaces)
				{
					stack[sar[0]] = sar[1];
					ret.Add(sar);
				}
			return ret;
		}

		/// <summary>
		/// Mixes prefixes and URIs: each local pair contributes both of its strings, for example
		/// "m" and its URI, followed by every global URI. This needs the tables created by a first
		/// start tag.
		/// </summary>
		public List<string> NamespaceURIs
		{
			get
			{
				List<string[]> localNS1 = GetLocalNamespaces();
				List<string> localNS2 = new List<string>();
				foreach (string[] sar in localNS1)
					localNS2.AddRange(sar);
				foreach (string sar in nsURI2abrev.Keys)
					localNS2.Add(sar);

				return localNS2;
			}
		}

		/// <summary>
		/// Null when no element is open.
		/// </summary>
		public OpenXMLStackEntry LastEntry { get { if (stack.Count > 0) return stack[stack.Count - 1]; else return null; } }

		/// <summary>
		/// After Clear, the next start tag re-seeds the namespace tables from its own declarations.
		/// </summary>
		public void Clear()
		{
			nsabrev2URI = null;
			nsURI2abrev = null;
			stack.Clear();
		}

		/// <summary>
		/// Resolution order: the reserved prefixes "", "xml" and "xmlns" come back as themselves,
		/// then the caller's list is checked, then the stack-local declarations, then the global
		/// table. An unknown prefix throws.
		/// </summary>
		public string GetNamespaceURI(string nsabrev, List<string[]> localNamespaces)
		{
			if (nsabrev == "")
				return "";
			if (nsabrev == "xml")
				return "xml";
			if (nsabrev == "xmlns")
				return "xmlns";
			foreach (string[] sar in localNamespaces)
				if (sar[0] == nsabrev)
					return sar[1];
			List<string[]> localNS = GetLocalNamespaces();
			foreach (string[] sar in localNS)
				if (sar[0] == nsabrev)
					return sar[1];
			if (!nsabrev2URI.ContainsKey(nsabrev)) throw new System.Exception("Unknown namespace");
			return nsabrev2URI[nsabrev];
		}

		public ValidatorReturnStruct GetTypeName(string tagns, string tagname, string parenttypens, string parenttypename)
		{
			return schemata.FindTypeNameForTag(tagns, tagname, parenttypens, parenttypename);
		}


		/// <summary>
		/// Searches the whole stack, not just the top entry. A null ns matches any namespace.
		/// </summary>
		public bool ContainsTagWithName(string tagName, string ns = null)
		{
			foreach (OpenXMLStackEntry entry in stack)
			{
				if (entry.Tag.TagName == tagName)
				{
					if (ns == null || entry.Tag.TagNamespace == ns)
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Sets the flag from the top entry downward, stopping after the nearest math-namespace "r"
		/// entry; entries below it keep their value. Throws if no such entry is open.
		/// </summary>
		public void SetHiddenMathText(bool value)
		{
			for (int i = stack.Count - 1; i >= 0; i--)
			{
				stack[i].ContainsHiddenMathText = value;
				if (stack[i].Tag.TagName == "r" && stack[i].Tag.TagNamespace == MathNSURI)
					return;
			}
			throw new System.Exception("No math text range found.");
		}

		/// <summary>
		/// Innermost entry first. Attribute names that start with "xmlns:" are stored unchanged
		/// because OpenXMLAttribute does not resolve that prefix, so "xmlns:w" matches abbrev "w".
		/// Returns null when no open entry declares it.
		/// </summary>
		public string GetCurrentValueOfNamespaceAbbreviation(string abbrev)
		{
			foreach (OpenXMLStackEntry entry in stack.AsEnumerable().Reverse())
			{

				foreach (OpenXMLAttribute att in entry.Tag.Attributes)
				{
					if (att.Name.StartsWith("xmlns:") && att.LocalName == abbrev)
						return att.Value;
				}
			}
			return null;
		}
	}

	public class OpenXMLStackEntry
	{
		private readonly OpenXMLTag tag;
		public bool ContainsHiddenMathText { get; set; }
		public bool IsHiddenRun { get; set; }
		private readonly List<string[]> localNamespaces = new List<string[]>();

		public List<string[]> LocalNamespaces { get { return localNamespaces; } }
		public OpenXMLTag Tag { get { return tag; } }

		public OpenXMLStackEntry(XmlTextReader orig,
			Dictionary<string, string> nsabrev2URI,
			Schemata schemata,
			OpenXMLStackEntry prevEntry,
			List<string[]> localNamespaces,
			List<string[]> stackLocal
			)
		{
			// Schema lookup uses the parent entry's type rather than its tag name. LocalNamespaces
			// is kept so that descendants see these declarations through GetLocalNamespaces.
			this.tag = new OpenXMLTag(orig, nsabrev2URI, schemata, prevEntry == null ? null : prevEntry.tag.TypeNamespace, prevEntry == null ? null : prevEntry.tag.TypeName, localNamespaces, stackLocal);
			this.localNamespaces = localNamespaces;
		}

		/// <summary>
		/// Entries built this way have an empty LocalNamespaces list.
		/// </summary>
		public OpenXMLStackEntry(OpenXMLTag tag)
		{
			this.tag = tag;
		}
	}

	public class OpenXMLTag
	{
		private readonly List<OpenXMLAttribute> atts = new List<OpenXMLAttribute>();
		private readonly string tagnamespace;
		private readonly string tagname;
		private readonly string typenamespace;
		private readonly string typename;

		public string TagNamespace { get { return tagnamespace; } }
		public string TagName { get { return tagname; } }
		public string TypeNamespace { get { return typenamespace; } }
		public string TypeName { get { return typename; } }
		public bool IsLinearizable { get; set; }
		public OpenXMLAttribute[] Attributes { get { return atts.ToArray(); } }

		public OpenXMLTag(XmlTextReader orig,
			Dictionary<string, string> nsabrev2URI,
			Schemata schemata,
			string parentnamespace,
			string parentname,
			List<string[]> localNamespaces2,
			List<string[]> stackLocal)
		{
			// Copied so that the default-namespace pair added below stays out of the list the
			// stack entry keeps as its own declarations.
			List<string[]> localNamespaces = new List<string[]>(localNamespaces2);

			if (orig.Prefix == "" && orig.LookupNamespace("") != null)
				localNamespaces.Add(new string[] { "", orig.LookupNamespace("") });

			#region get ns
			// Same prefix resolution as in ProcessXmlToken: global table first, otherwise the last
			// match across this element's and its ancestors' declarations.
			if (!nsabrev2URI.ContainsKey(orig.Prefix))
			{
				foreach (string[] sar in localNamespaces)
					if (sar[0] == orig.Prefix)
						tagnamespace = sar[1];
				foreach (string[] sar in stackLocal)
					if (sar[0] == orig.Prefix)
						tagnamespace = sar[1];

				if (tagnamespace == null)
				{
					throw new Exception("Unexpected namespace prefix!");
				}
			}
			else
				tagnamespace = nsabrev2URI[orig.Prefix];
			#endregion

			tagname = orig.LocalName;
			while (orig.MoveToNextAttribute())
			{
				OpenXMLAttribute oxa = new OpenXMLAttribute(orig, nsabrev2URI, localNamespaces, stackLocal);
				atts.Add(oxa);
			}
			// The result has the form "typeNamespace:typeName" and is split at the last colon,
			// because the namespace itself contains colons; "a:b:c" gives "a:b" and "c". With no
			// result both parts are null, and this tag's children are then looked up with a null
			// parent type.
			ValidatorReturnStruct vrs = schemata.FindTypeNameForTag(tagnamespace, tagname, parentnamespace, parentname);
			if (vrs.Result != null)
			{
				typenamespace = vrs.Result.Substring(0, vrs.Result.LastIndexOf(":"));
				typename = vrs.Result.Substring(vrs.Result.LastIndexOf(":") + 1);
			}
			else
			{
				typename = null;
				typenamespace = null;
			}
		}

		public OpenXMLTag(string tagname, string tagnamespace, string typename, string typenamespace, List<OpenXMLAttribute> atts)
		{
			// The given list is stored as is, not copied.
			this.atts = atts;
			this.tagname = tagname;
			this.tagnamespace = tagnamespace;
			this.typename = typename;
			this.typenamespace = typenamespace;
		}

		/// <summary>
		/// Matches on local name, so the stored URI prefix is ignored. The first match wins, and a
		/// missing attribute throws.
		/// </summary>
		public string GetAttribute(string attname)
		{
			foreach (OpenXMLAttribute oxa in atts)
				if (oxa.LocalName == attname)
					return oxa.Value;
			throw new Exception("Attribute not found.");
		}

		public bool HasAttribute(string attname)
		{
			foreach (OpenXMLAttribute oxa in atts)
				if (oxa.LocalName == attname)
					return true;
			return false;
		}

		/// <summary>
		/// The name is stored exactly as given, with no prefix resolution.
		/// </summary>
		public void AddAttribute(string attname, string attval)
		{
			atts.Add(new OpenXMLAttribute(attname, attval));
		}
	}

	public class OpenXMLAttribute
	{
		private readonly string attname = null;
		private readonly string value = null;
		public string Name { get { return attname; } }
		public string LocalName
		{
			get
			{
				if (attname == null)
					return attname;
				if (!attname.Contains(":"))
					return attname;
				return attname.Substring(attname.LastIndexOf(':') + 1);
			}
		}
		public string Value { get { return value; } }

		public OpenXMLAttribute(string attname, string value)
		{
			this.attname = attname;
			this.value = value;
		}

		/// <summary>
		/// Replaces the attribute's prefix with its namespace URI. For example, r:id with r bound
		/// to RelationshipTypeNSURI becomes that URI followed by ":id". Unprefixed, "xml" and
		/// "xmlns" attributes keep their original prefix. Lookup order is the global table, then
		/// this element's list, then ancestors, stopping at the first match. An unknown prefix
		/// throws.
		/// </summary>
		public OpenXMLAttribute(XmlTextReader orig,
			Dictionary<string, string> nsabrev2URI,
			List<string[]> localNamespaces,
			List<string[]> stackLocal)
		{
			string abbrev = orig.Prefix;
			if (orig.Prefix != "" && orig.Prefix != "xmlns" && orig.Prefix != "xml")
			{
				if (!nsabrev2URI.ContainsKey(orig.Prefix))
				{
					bool foundns = false;
					foreach (string[] sar in localNamespaces)
						if (sar[0] == orig.Prefix)
						{
							foundns = true;
							abbrev = sar[1];
							break;
						}
					if (!foundns)
					{
						foreach (string[] sar in stackLocal)
							if (sar[0] == orig.Prefix)
							{
								foundns = true;
								abbrev = sar[1];
								break;
							}
					}
					if (!foundns) throw new System.Exception("Unexpected abbrev");
				}
				else
					abbrev = nsabrev2URI[orig.Prefix];
			}


			// An empty prefix leaves just the local name.
			attname = (abbrev == "" ? orig.LocalName : abbrev + ":" + orig.LocalName);
			value = orig.Value;
		}
	}
}

/*
 * Models one XML Schema complexType or simpleType. ReadType walks the reader from the type's start
 * tag to its matching end tag, collecting child elements, attributes, groups, attribute groups, at
 * most one extension base and an "any" flag, and it throws NotHandledSchemaPartException on any
 * construct it does not list. Validate and FindTypeNameForTag then answer, through the Schemata
 * object, whether a tag may appear in this type and which type name it has, checking direct
 * elements, then groups, then the base type. Dump writes the type as XML, using the static
 * DumpedTypeNames list, shared by all instances, so that each name's content is written once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace RentaZo.DocConverters.OpenXML.SchemataCreator
{
	[Serializable]
	internal class Type
	{
		private readonly string name;

		/// <summary>
		/// ReadType leaves this null; it is only assigned through the setter. It serves as the base
		/// type's namespace when baseTypeNamespaceIfDifferent is null.
		/// </summary>
		private string parentNamespaceURI;
		private readonly bool simple;

		// we allow only one basetype so far
		private string baseTypeName;

		/// <summary>
		/// Set only when the extension prefix resolves to a namespace other than the target
		/// namespace.
		/// </summary>
		private string baseTypeNamespaceIfDifferent;
		/// <summary>
		/// Set by an "any" child; it makes Validate accept every tag.
		/// </summary>
		private bool anyAllowed;

		/// <summary>
		/// Exact, case-sensitive search of baseTypes, which holds only "string".
		/// </summary>
		public static bool IsBaseType(string name)
		{
			for(int i = 0 ; i < baseTypes.Length ; i++)
			{
				if(baseTypes[i] == name)
				{
					return true;
				}
			}
			return false;
		}

		public string ParentNamespaceURI
		{
			get
			{
				return this.parentNamespaceURI;
			}
			set
			{
				this.parentNamespaceURI = value;
			}
		}

		public string Name
		{
			get
			{
				return this.name;
			}
		}

		public bool Simple
		{
			get
			{
				return this.simple;
			}
		}

		public ICollection Elements
		{
			get
			{
				return this.elements.Values;
			}
		}

		public List<Attribute> Attributes
		{
			get
			{
				return this.attributes;
			}
		}

		public ICollection Groups 
		{
			get
			{
				return this.groups.Values;
			}
		}

		public ICollection AttributeGroups
		{
			get
			{
				return this.attributeGroups.Values;
			}
		}

		public string BaseTypeName
		{
			get
			{
				return this.baseTypeName;
			}
		}

		public string BaseTypeNamespaceIfDifferent
		{
			get
			{
				return this.baseTypeNamespaceIfDifferent;
			}
		}

		public bool AnyAllowed
		{
			get
			{
				return this.anyAllowed;
			}
		}

		/// <summary>
		/// Hashtable enumeration order is not insertion order, so Dump and the group loops do not
		/// follow schema order.
		/// </summary>
		private readonly Hashtable elements = new Hashtable();
		private readonly List<Attribute> attributes = new List<Attribute>();
		private readonly Hashtable groups = new Hashtable();
		private readonly Hashtable attributeGroups = new Hashtable();

		/// <summary>
		/// Keyed by type name only and never cleared here, so it persists across every Dump in the
		/// process.
		/// </summary>
		public static List<string> DumpedTypeNames = new List<string>();

		private static readonly string[] baseTypes = new [] { "string" };

		private Type(string name, bool simple)
		{
			this.name = name;
			this.simple = simple;
		}

		internal Type(string name, string parentNamespaceURI, bool simple, string baseTypeName, string baseTypeNamespaceIfDifferent, bool anyallowed)
		{
			this.name = name;
			this.parentNamespaceURI = parentNamespaceURI;
			this.simple = simple;
			this.baseTypeName = baseTypeName;
			this.baseTypeNamespaceIfDifferent = baseTypeNamespaceIfDifferent;
			this.anyAllowed = anyallowed;
		}

		internal static Type ReadType(XmlTextReader schema, string targetnamespace)
		{
			// Both values are read before MoveToAttribute, because on an attribute node
			// IsEmptyElement is false and LocalName is the attribute's name.
			bool isEmptyElement = schema.IsEmptyElement;
			bool isSimpleType = schema.LocalName == "simpleType";
			// An unnamed complexType yields null. An unnamed simpleType continues with whatever
			// Value the reader reports on the element.
			if(!schema.MoveToAttribute("name") && !isSimpleType)
			{
				return null;
			}

			Type result = new Type(schema.Value, isSimpleType);

			if(isEmptyElement)
			{
				return result;
			}
			// Read leaves the name attribute and moves to the first child node.
			schema.Read(); // go to content by default

			// The loop stops at </complexType> for a complex type or </simpleType> for a simple
			// one.
			while(!(
				schema.NodeType == XmlNodeType.EndElement &&
				((schema.LocalName == "complexType" && !result.simple) ||
				(schema.LocalName == "simpleType" && result.simple) )
				))
			{
				switch(schema.NodeType)
				{
					case XmlNodeType.Element:
						switch(schema.LocalName)
						{
							case "element":
								// Each Read helper consumes its child. A null result aborts the
								// whole type.
								Element el = Element.ReadElement(schema);
								if(el == null)
								{
									throw new NotHandledSchemaPartException();
								}
								result.AddElement(el);
								break;
							case "attribute":
								Attribute a = Attribute.ReadAttribute(schema);
								if(a == null)
								{
									throw new NotHandledSchemaPartException();
								}
								result.AddAttribute(a);
								break;
							case "group":
								Group g = Group.ReadGroup(schema);
								if(g == null)
								{
									throw new NotHandledSchemaPartException();
								}
								result.AddGroup(g);
								break;
							case "attributeGroup":
								AttributeGroup ag = AttributeGroup.ReadAttributeGroup(schema);
								if(ag == null)
								{
									throw new NotHandledSchemaPartException();
								}
								result.AddAttributeGroup(ag);
								break;
							case "extension":
								if(!schema.MoveToAttribute("base"))
								{
									throw new Exception("Base attribute missing.");
								}
								string rawbasetypename = schema.Value;
								// An unprefixed base is stored as is. Its namespace stays null, so
								// lookups use parentNamespaceURI.
								if(rawbasetypename.IndexOf(':') < 0)
								{
									result.baseTypeName = rawbasetypename;
								}
								else
								{
									// For example, "a:CT_Base" splits into the prefix "a" and the
									// name "CT_Base".
									string nsabrev = rawbasetypename.Substring(0, rawbasetypename.IndexOf(':'));
									string basetypename = rawbasetypename.Substring(rawbasetypename.IndexOf(':') + 1);
									// Built-in XSD prefixes and "ST_" names leave the base
									// unrecorded, so it is never followed.
									if(!CheckBaseTypeVerifyability(nsabrev, basetypename))
									{
										break;
									}

									result.baseTypeName = basetypename;
	                            
									// The indexer throws KeyNotFoundException if the prefix is not
									// declared in scope.
									IDictionary<string, string> dict = schema.GetNamespacesInScope(XmlNamespaceScope.ExcludeXml);
									if(targetnamespace != dict[nsabrev])
									{
										result.baseTypeNamespaceIfDifferent = dict[nsabrev];
									}
								}
								break;
							case "restriction":
								// not handled for now
								schema.Skip();
								// Skip already moves past the whole subtree, so continue bypasses
								// the trailing Read, which would drop one more node.
								continue;
							case "any":
								result.anyAllowed = true;
								break;
							case "annotation":
								schema.Skip();
								continue;
							case "union":
							// Structural wrappers carry nothing to record. The loop simply
							// descends into their children.
							case "complexContent":
							case "simpleType":
							case "simpleContent":
							case "all":
							case "list":
							case "sequence":
							case "choice":
								break;
							default:
								throw new NotHandledSchemaPartException();
						}
						break;
					case XmlNodeType.Whitespace:
					case XmlNodeType.SignificantWhitespace:
						break;
					// End tags of the permitted wrappers pass through. Any other end tag reaching
					// here throws.
					case XmlNodeType.EndElement:
						switch (schema.LocalName)
						{
							case "complexContent":
							case "simpleContent":
							case "extension":
							case "all":
							case "any":
							case "sequence":
							case "choice":
								break;
							default:
								throw new NotHandledSchemaPartException();
						}
						break;
					// Comments, text, CDATA and any other node kind are rejected.
					default:
						throw new NotHandledSchemaPartException();
				}
				schema.Read();
			}

			return result;
		}

		/// <summary>
		/// Returns false for base types that have no declared elements to follow: xs or xsd
		/// prefixes and names containing "ST_".
		/// </summary>
		private static bool CheckBaseTypeVerifyability(string nsabreb, string basetypename)
		{
			// simple types has no declared elements
			// we don't need any special attribute types
			if(nsabreb == "xsd" || nsabreb == "xs")
			{
				return false;
			}
			// special attribute types has no declared elements
			if(basetypename.Contains("ST_"))
			{
				return false;
			}
			return true;
		}

		internal void AddAttributeGroup(AttributeGroup ag)
		{
			// Group and attribute group names must be unique in a type, while attributes accept
			// duplicates.
			if(this.attributeGroups.ContainsKey(ag.Name))
			{
				throw new Exception("Allready defined!");
			}
			this.attributeGroups.Add(ag.Name, ag);
		}
		internal void AddGroup(Group g)
		{
			if(this.groups.ContainsKey(g.Name))
			{
				throw new Exception("Allready defined!");
			}
			this.groups.Add(g.Name, g);
		}
		internal void AddAttribute(Attribute a)
		{
			this.attributes.Add(a);
		}
		internal void AddElement(Element e)
		{
			// Re-adding an element that ElementEquals the stored one replaces it silently. A
			// conflicting definition throws.
			if(this.elements.ContainsKey(e.Name) && !((Element)elements[e.Name]).ElementEquals(e))
			{
				throw new Exception("Allready defined!");
			}
			this.elements[e.Name] = e;
		}

		/// <summary>
		/// Checks run in this order: "any", a direct element whose namespace matches, each group,
		/// then the base type, whose answer is final. Known schema violations are consulted only
		/// when there is no base type.
		/// </summary>
		internal bool Validate(string actns, string acttag, Schemata schemata)
		{
			if(this.anyAllowed)
			{
				return true;
			}
			// Groups are searched both when the name is absent and when it exists under another
			// namespace.
			bool tovalidate = false;
			if(!this.elements.ContainsKey(acttag))
			{
				tovalidate = true;
			}
			if(!tovalidate)
			{
				Element el = (Element)elements[acttag];
				if(el.Namespace == actns)
				{
					return true;
				}
				tovalidate = true;
			}
			if(tovalidate)
			{
				foreach(DictionaryEntry de in groups)
				{
					Group g = (Group)de.Value;
					if(schemata.ValidateTag(actns, acttag, g))
					{
						return true;
					}
				}
			}
			if(this.baseTypeName != null)
			{
				if(this.baseTypeNamespaceIfDifferent == null)
				{
					return schemata.ValidateTag(this.parentNamespaceURI, this.baseTypeName, actns, acttag);
				}
				else
				{
					return schemata.ValidateTag(this.baseTypeNamespaceIfDifferent, this.baseTypeName, actns, acttag);
				}
			}
			if(KnownSchemaViolationsHelper.IsKnownSchemaViolation(this.parentNamespaceURI, this.name, actns, acttag))
			{
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// A direct element with a matching namespace returns its TypeName, or defers to the
		/// namespace-level lookup when redirecting or when the element has no TypeName. Otherwise
		/// only groups in the same namespace are searched, then the namespace-level lookup when
		/// redirecting, then "any", then the base type.
		/// </summary>
		internal ValidatorReturnStruct FindTypeNameForTag(string nsname, string ename, Schemata schemata, bool redirecttonamespace)
		{
			var vrs = new ValidatorReturnStruct(){Valid = false, Result = null};
			bool toValidate = false;
			if (!elements.ContainsKey(ename)) {
				toValidate = true;
			}
			if(!toValidate) {
				Element el = (Element)elements[ename];
				if (el.Namespace != nsname) {
					toValidate = true;
				}
				else	// if el.NamespaceName == nsname
				{
					if (redirecttonamespace || el.TypeName == null) {
						var rt = schemata.FindTypeNameForTag(nsname, ename, null, null);
						if (!rt.Valid) {
							// Unlike the later fallbacks, a matched element whose type cannot be
							// resolved throws instead of returning Valid false.
							throw new Exception("Type not found.");
						}
						vrs.Valid = true;
						vrs.Result = rt.Result;
						return vrs;
					} else {
						if (el.TypeName == null) {
							throw new Exception("Type not found.");
						} else {
							vrs.Valid = true;
							vrs.Result = el.TypeName;
							return vrs;
						}
					}
				}
			}

			if(toValidate)
			{
				foreach(DictionaryEntry de in groups)
				{
					Group g = (Group)de.Value;
					// Unlike Validate, groups from other namespaces are skipped here.
					if(g.Namespace != nsname)
					{
						continue;
					}
					var rt = schemata.FindTypeNameForTag(nsname, ename, g);
					if(rt.Valid)
					{
						vrs.Result = rt.Result;
						vrs.Valid = true;
						return vrs;
					}
				}
			}
			if(redirecttonamespace)
			{
				var rt = schemata.FindTypeNameForTag(nsname, ename, null, null);
				// When "any" is allowed, a failed lookup still counts as valid, with whatever
				// Result the lookup returned.
				if(!rt.Valid && !anyAllowed)
				{
					vrs.Valid = false;
					return vrs;
				}
				vrs.Valid = true;
				vrs.Result = rt.Result;
				return vrs;
			}
			if(anyAllowed) {
				// A valid result with a null Result means the tag is allowed but has no known
				// type.
				vrs.Valid = true;
				vrs.Result = null;
				return vrs;
			}
			if(baseTypeName != null)
			{
				// The base type's namespace falls back to the parent's when no different namespace
				// was recorded.
				var rt = schemata.FindTypeNameForTag(nsname, ename, baseTypeNamespaceIfDifferent ?? parentNamespaceURI, baseTypeName);
				if (rt.Valid) {
					vrs.Valid = true;
					vrs.Result = rt.Result;
					return vrs;
				} else {
					vrs.Valid = false;
					return vrs;
				}
			}
			vrs.Valid = false;
			return vrs;
		}

		/// <summary>
		/// The start tag and name are always written. A name already dumped yields an empty type
		/// element, so a second type named "X" in any namespace writes only its name.
		/// </summary>
		internal void Dump(XmlTextWriter dest, Schemata schemata)
		{
			dest.WriteStartElement("type");
			dest.WriteAttributeString("name", name);
			if (DumpedTypeNames.Contains(name))
			{
				dest.WriteEndElement();
				return;
			}
			DumpedTypeNames.Add(name);
			foreach(DictionaryEntry de in elements)
			{
				Element el = (Element)de.Value;
				el.Dump(dest, schemata);
			}
			foreach(DictionaryEntry de in groups)
			{
				Group g = (Group)de.Value;
				// Groups are dumped by looking them up in schemata by namespace and name, not from
				// the stored object.
				schemata.DumpGroup(g.Namespace, g.Name, dest);
			}
			dest.WriteEndElement();
		}
	}
}

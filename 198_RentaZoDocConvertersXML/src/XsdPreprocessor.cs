/*
 * Scans an XSD schema, and the schemas it includes or imports, to learn which element names exist
 * and which attributes each element may carry. ReadXsdToken walks a file once, recording types,
 * attribute groups and elements in dictionaries while a token list tracks the definition currently
 * open. Included files are read by nested preprocessors, whose own references are flattened into
 * the parent's list. A top-level instance then qualifies every name with a namespace URI and
 * copies attributes from base types, element types and attribute groups into elements.
 * FoundTagNames and GetTagAttributes then answer from all the files together.
 */
using RentaZo.DocConverterFramework.Sdk;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Xml;

namespace RentaZo.DocConverters.XML
{
	/// <summary>
	/// Common interface for the definitions that can be open while reading, so that an attribute or
	/// attribute-group reference inside them is recorded on the innermost one.
	/// </summary>
	internal interface IXsdToken
	{
		void AddAttribute(string attname);
		void AddAttributeGroup(string attgroupname);
		string Name
		{
			get;
		}
	}

	/// <summary>
	/// A named attribute group with the attributes it lists; adding a name twice has no effect.
	/// </summary>
	internal class XsdAttributeGroup : IXsdToken
	{
		private readonly List<string> attnames = new List<string>();
		private readonly List<string> attgroupnames = new List<string>();

		public string Name
		{
			get;
			set;
		}

		internal string[] Attnames
		{
			get
			{
				return attnames.ToArray();
			}
		}

		public void AddAttribute(string attname)
		{
			if (attnames.Contains(attname))
			{
				return;
			}
			attnames.Add(attname);
		}

		public void AddAttributeGroup(string attgroupname)
		{
			if (attgroupnames.Contains(attgroupname))
			{
				return;
			}
			attgroupnames.Add(attgroupname);
		}

		/// <summary>
		/// Rewrites names in place: no prefix gets the default namespace, a known prefix is
		/// replaced by its URI, and an unknown prefix is dropped. With default "urn:a" and x mapped
		/// to "urn:b", "item" becomes "urn:a:item", "x:item" becomes "urn:b:item" and "y:item"
		/// becomes "item". With no default declared, "item" becomes ":item".
		/// </summary>
		internal void QualifyNames(Dictionary<string, string> abbrev2URI, string defaultNamespace)
		{
			string prefix = XsdElement.NsAbbrev(Name);
			if (prefix == "")
			{
				Name = defaultNamespace + ":" + Name;
			}
			else if (abbrev2URI.ContainsKey(prefix))
			{
				Name = abbrev2URI[prefix] + ":" + XsdElement.LocalName(Name);
			}
			else
			{
				Name = XsdElement.LocalName(Name);
			}

			for (int i = 0; i < attnames.Count; i++)
			{
				prefix = XsdElement.NsAbbrev(attnames[i]);
				if (prefix == "")
				{
					attnames[i] = defaultNamespace + ":" + attnames[i];
				}
				else if (abbrev2URI.ContainsKey(prefix))
				{
					attnames[i] = abbrev2URI[prefix] + ":" + XsdElement.LocalName(attnames[i]);
				}
				else
				{
					attnames[i] = XsdElement.LocalName(attnames[i]);
				}
			}

			for (int i = 0; i < attgroupnames.Count; i++)
			{
				prefix = XsdElement.NsAbbrev(attgroupnames[i]);
				if (prefix == "")
				{
					attgroupnames[i] = defaultNamespace + ":" + attgroupnames[i];
				}
				else if (abbrev2URI.ContainsKey(prefix))
				{
					attgroupnames[i] = abbrev2URI[prefix] + ":" + XsdElement.LocalName(attgroupnames[i]);
				}
				else
				{
					attgroupnames[i] = XsdElement.LocalName(attgroupnames[i]);
				}
			}
		}
	}

	/// <summary>
	/// A schema element with its declared type and the attributes and attribute groups found inside
	/// it.
	/// </summary>
	internal class XsdElement : IXsdToken
	{
		private readonly List<string> attnames = new List<string>();
		private readonly List<string> attgroupnames = new List<string>();

		public string Name
		{
			get;
			set;
		}

		public string Type
		{
			get;
			set;
		}

		public void AddAttribute(string attname)
		{
			if (attnames.Contains(attname))
			{
				return;
			}
			attnames.Add(attname);
		}

		internal string[] Attributes
		{
			get
			{
				return attnames.ToArray();
			}
		}

		public void AddAttributeGroup(string attgroupname)
		{
			if (attgroupnames.Contains(attgroupname))
			{
				return;
			}
			attgroupnames.Add(attgroupname);
		}

		internal void QualifyNames(Dictionary<string, string> abbrev2URI, string defaultNamespace)
		{
			string prefix = NsAbbrev(Name);
			if (prefix == "")
			{
				Name = defaultNamespace + ":" + Name;
			}
			else if (abbrev2URI.ContainsKey(prefix))
			{
				Name = abbrev2URI[prefix] + ":" + LocalName(Name);
			}
			else
			{
				Name = LocalName(Name);
			}

			// Type is optional; an element declared without one keeps it null and it is not
			// qualified.
			if (Type != null)
			{
				prefix = NsAbbrev(Type);
				if (prefix == "")
				{
					Type = defaultNamespace + ":" + Type;
				}
				else if (abbrev2URI.ContainsKey(prefix))
				{
					Type = abbrev2URI[prefix] + ":" + LocalName(Type);
				}
				else
				{
					Type = LocalName(Type);
				}
			}

			for (int i = 0; i < attnames.Count; i++)
			{
				prefix = NsAbbrev(attnames[i]);
				if (prefix == "")
				{
					attnames[i] = defaultNamespace + ":" + attnames[i];
				}
				else if (abbrev2URI.ContainsKey(prefix))
				{
					attnames[i] = abbrev2URI[prefix] + ":" + LocalName(attnames[i]);
				}
				else
				{
					attnames[i] = LocalName(attnames[i]);
				}
			}

			for (int i = 0; i < attgroupnames.Count; i++)
			{
				prefix = NsAbbrev(attgroupnames[i]);
				if (prefix == "")
				{
					attgroupnames[i] = defaultNamespace + ":" + attgroupnames[i];
				}
				else if (abbrev2URI.ContainsKey(prefix))
				{
					attgroupnames[i] = abbrev2URI[prefix] + ":" + LocalName(attgroupnames[i]);
				}
				else
				{
					attgroupnames[i] = LocalName(attgroupnames[i]);
				}
			}
		}

		/// <summary>
		/// Splits at the last colon, so qualified names whose URI contains colons still give the
		/// local part. "urn:b:item" gives "item", and a name without a colon is returned whole.
		/// </summary>
		internal static string LocalName(string name)
		{
			return name.Substring(name.LastIndexOf(':') + 1);
		}

		/// <summary>
		/// Returns everything before the last colon, or an empty string when there is none:
		/// "urn:b:item" gives "urn:b".
		/// </summary>
		internal static string NsAbbrev(string name)
		{
			if (name.LastIndexOf(":") == -1)
			{
				return "";
			}
			return name.Substring(0, name.LastIndexOf(':'));
		}

		/// <summary>
		/// Expects names already qualified and types already expanded from their base types. The
		/// first provider that knows the type contributes its attributes and group references. Each
		/// group reference is then resolved by the first provider that defines it, adding only that
		/// group's own attribute names.
		/// </summary>
		internal void UpdateAttributeList(List<XsdPreprocessor> nameProviders)
		{
			if (!string.IsNullOrEmpty(Type))
			{
				foreach (XsdPreprocessor provider in nameProviders)
				{
					XsdType type = provider.GetXsdType(Type);
					if (type != null)
					{
						foreach (string attname in type.Attnames)
						{
							AddAttribute(attname);
						}

						foreach (string attgroup in type.AttGroups)
						{
							AddAttributeGroup(attgroup);
						}

						break;
					}
				}
			}

			foreach (string attgroupname in attgroupnames)
			{
				foreach (XsdPreprocessor provider in nameProviders)
				{
					XsdAttributeGroup attgroup = provider.GetXsdAttriguteGroup(attgroupname);
					if (attgroup != null)
					{
						foreach (string attname in attgroup.Attnames)
						{
							AddAttribute(attname);
						}

						break;
					}
				}
			}
		}
	}

	internal class XsdPreprocessor
	{
		private readonly Dictionary<string, XsdAttributeGroup> attGroups = new Dictionary<string, XsdAttributeGroup>();
		private readonly Dictionary<string, XsdElement> elements = new Dictionary<string, XsdElement>();
		private readonly Dictionary<string, XsdType> types = new Dictionary<string, XsdType>();

		private readonly XmlTextReader xsd;
		private string targetNamespace = "";
		private string defaultNamespace = "";
		private readonly Dictionary<string, string> namespaceAbrev2Uri = new Dictionary<string, string>();
		private readonly Dictionary<string, string> namespaceUri2Abrev = new Dictionary<string, string>();
		/// <summary>
		/// Every schema reached through include or import, kept one level deep: nested
		/// preprocessors hand their own lists up and then clear them.
		/// </summary>
		private readonly List<XsdPreprocessor> referencedFiles = new List<XsdPreprocessor>();
		/// <summary>
		/// Paths that must not be read again. An empty array marks the top-level call, which alone
		/// finishes post-processing.
		/// </summary>
		private readonly string[] referencesNotToImport;
		private readonly string xsdPath;
		/// <summary>
		/// One entry per open non-empty simpleType or complexType. It is true when the type is
		/// named and so sits on the token list, which tells the matching end tag whether to pop it.
		/// </summary>
		private readonly Stack<bool> typeIsPushed = new Stack<bool>();

		/// <summary>
		/// Distinct element names, from this file first and then from each referenced file in
		/// order; after qualification they have the form URI:local.
		/// </summary>
		public string[] FoundTagNames
		{
			get
			{
				List<string> ret = new List<string>();

				foreach (var element in elements)
				{
					if (!ret.Contains(element.Value.Name))
					{
						ret.Add(element.Value.Name);
					}
				}

				foreach (XsdPreprocessor referenced in referencedFiles)
				{
					string[] refNames = referenced.FoundTagNames;
					foreach (string name in refNames)
					{
						if (!ret.Contains(name))
						{
							ret.Add(name);
						}
					}
				}

				return ret.ToArray();
			}
		}

		/// <summary>
		/// The tag name must match the element keys, which after construction are qualified as
		/// URI:local. Attributes from every file defining the element are merged without
		/// duplicates.
		/// </summary>
		internal List<string> GetTagAttributes(string tagname)
		{
			List<string> ret = new List<string>();
			if (elements.ContainsKey(tagname))
			{
				ret.AddRange(elements[tagname].Attributes);
			}

			foreach (XsdPreprocessor referenced in referencedFiles)
			{
				List<string> refAtts = referenced.GetTagAttributes(tagname);
				foreach (string att in refAtts)
				{
					if (!ret.Contains(att))
					{
						ret.Add(att);
					}
				}
			}

			return ret;
		}

		/// <summary>
		/// Constructor for top level calls, use it
		/// </summary>
		/// <param name="xsdPath">xsd path</param>
		public XsdPreprocessor(string xsdPath, string[] referencesNotToImport)
		{
			// A missing file is not an error; the instance simply stays empty. Any exception from
			// reading or post-processing is swallowed, leaving whatever was collected up to that
			// point.
			IFileSystem fileSystem = DocConverterFileSystem.Default;
			this.xsdPath = xsdPath;
			this.referencesNotToImport = referencesNotToImport;

			try
			{
				if (fileSystem.File.Exists(xsdPath))
				{
					using (Stream readStream = fileSystem.File.OpenRead(xsdPath))
					using (xsd = new XmlTextReader(readStream))
					{
						xsd.XmlResolver = null;
						List<IXsdToken> buildingTokenStack = new List<IXsdToken>();

						ReadXsdToken(buildingTokenStack);
					}
				}
				// Only the top-level call qualifies and expands names. Nested calls always receive
				// a non-empty list, because it contains at least their parent's path.
				if (referencesNotToImport.Length == 0)
				{
					QualifyNames();
					List<XsdPreprocessor> nameProviders = new List<XsdPreprocessor>();
					nameProviders.AddRange(referencedFiles);
					// This file is added last, so referenced files are searched first for types
					// and attribute groups.
					nameProviders.Add(this);

					UpdateAttributeList(nameProviders);
				}
			}
			catch (Exception)
			{ }
		}

		/// <summary>
		/// Types go first so that each has absorbed its base type's attributes before elements copy
		/// attributes from their types.
		/// </summary>
		private void UpdateAttributeList(List<XsdPreprocessor> nameProviders)
		{
			foreach (XsdPreprocessor provider in nameProviders)
				foreach (var type in provider.types)
				{
					type.Value.UpdateAttributeList(nameProviders);
				}

			foreach (XsdPreprocessor provider in nameProviders)
				foreach (var element in provider.elements)
				{
					element.Value.UpdateAttributeList(nameProviders);
				}
		}
		private void QualifyNames()
		{
			foreach (var key in attGroups.Keys)
			{
				XsdAttributeGroup ag = attGroups[key];
				ag.QualifyNames(namespaceAbrev2Uri, defaultNamespace);
			}
			// Keys are copied first because the dictionary cannot change while its keys are
			// enumerated. Each entry is then moved from its raw key to its qualified name.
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
				XsdElement el = elements[key];
				el.QualifyNames(namespaceAbrev2Uri, defaultNamespace);
			}
			keys = new string[elements.Count];
			elements.Keys.CopyTo(keys, 0);
			for (int i = 0; i < keys.Length; i++)
			{
				if (keys[i] != elements[keys[i]].Name)
				{
					// For elements, an existing entry under the qualified name is kept and the raw
					// entry is simply removed.
					if (!elements.ContainsKey(elements[keys[i]].Name))
					{
						elements.Add(elements[keys[i]].Name, elements[keys[i]]);
					}
					elements.Remove(keys[i]);
				}
			}

			foreach (var key in types.Keys)
			{
				XsdType ty = types[key];
				ty.QualifyNames(namespaceAbrev2Uri, defaultNamespace);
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

			// Referenced files qualify with their own prefix maps and default namespace.
			foreach (XsdPreprocessor xp in referencedFiles)
			{
				xp.QualifyNames();
			}
		}

		/// <summary>
		/// buildingTokenStack is used as a stack with its top at index 0. It holds the innermost
		/// open named type, attribute group or element.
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
								for (int i = 0, num = xsd.AttributeCount; i < num; i++)
								{
									xsd.MoveToAttribute(i);
									switch (xsd.LocalName)
									{
										case "targetNamespace":
											targetNamespace = xsd.Value;
											break;
										case "xmlns":
											defaultNamespace = xsd.Value;
											break;
										default:
											// Each prefix declaration on the schema root fills
											// both maps; a URI bound to several prefixes keeps its
											// first prefix in namespaceUri2Abrev.
											// Any other unexpected unprefixed root attribute aborts
											// the read.
											if (xsd.Prefix == "xmlns")
											{
												namespaceAbrev2Uri.Add(xsd.LocalName, xsd.Value);
												if (!namespaceUri2Abrev.ContainsKey(xsd.Value))
												{
													namespaceUri2Abrev.Add(xsd.Value, xsd.LocalName);
												}
												break;
											}
											else if (xsd.Prefix != ""
												|| xsd.LocalName == "elementFormDefault"
												|| xsd.LocalName == "attributeFormDefault"
												|| xsd.LocalName == "blockDefault"
												|| xsd.LocalName == "finalDefault"
												|| xsd.LocalName == "version"
												|| xsd.LocalName == "id")
											{
												break;
											}
											throw new ApplicationException("Not handled schema part");
									}
								}
								break;
							case "simpleType":
							case "complexType":
								XsdType ty = new XsdType();
								if (xsd.MoveToAttribute("name"))
								{
									ty.Name = xsd.Value;
								}
								if (xsd.MoveToAttribute("baseType"))
								{
									ty.BaseType = xsd.Value;
								}

								xsd.MoveToElement();

								if (!string.IsNullOrEmpty(ty.Name) && !types.ContainsKey(ty.Name))
								{
									types.Add(ty.Name, ty);
								}

								// An empty element has no end tag, so it is neither counted nor
								// pushed.
								if (!xsd.IsEmptyElement)
								{
									typeIsPushed.Push(!String.IsNullOrEmpty(ty.Name));
								}

								// Anonymous types are not pushed, so attributes inside them go to
								// the enclosing token.
								if (String.IsNullOrEmpty(ty.Name) || xsd.IsEmptyElement)
								{
									break;
								}
								buildingTokenStack.Insert(0, ty);
								break;
							case "attributeGroup":
								// At the top level this defines a group; inside another definition
								// it is a reference, recorded on the innermost token.
								if (buildingTokenStack.Count == 0)
								{
									XsdAttributeGroup ag = new XsdAttributeGroup();
									if (xsd.MoveToAttribute("name"))
									{
										ag.Name = xsd.Value;
									}
									xsd.MoveToElement();
									if (!xsd.IsEmptyElement)
									{
										buildingTokenStack.Insert(0, ag);
									}
									// A second definition with the same name keeps the first. A
									// non-empty duplicate is still pushed so that its end tag has
									// a token to remove.
									if (attGroups.ContainsKey(ag.Name))
									{
										break;
									}
									attGroups.Add(ag.Name, ag);
								}
								else
								{
									if (xsd.MoveToAttribute("ref"))
									{
										buildingTokenStack[0].AddAttributeGroup(xsd.Value);
									}
								}
								break;
							case "element":
								XsdElement e = new XsdElement();
								// The element is keyed by its name, or by the referenced name when
								// it only refers to another element. A ref and its declaration
								// therefore share whichever entry was read first.
								if (xsd.MoveToAttribute("name"))
								{
									e.Name = xsd.Value;
								}
								else if (xsd.MoveToAttribute("ref"))
								{
									e.Name = xsd.Value;
								}

								if (xsd.MoveToAttribute("type"))
								{
									e.Type = xsd.Value;
								}

								xsd.MoveToElement();
								if (!xsd.IsEmptyElement)
								{
									buildingTokenStack.Insert(0, e);
								}
								if (elements.ContainsKey(e.Name))
								{
									break;
								}
								elements.Add(e.Name, e);
								break;
							case "attribute":
								// Attributes outside any open definition are ignored. Inside one
								// they are added by name or reference, and an attribute with
								// neither aborts the read.
								if (buildingTokenStack.Count == 0)
								{
									break;
								}
								else
								{
									if (xsd.MoveToAttribute("name"))
									{
										string attname = xsd.Value;
										{
											IXsdToken token = buildingTokenStack[0];
											token.AddAttribute(attname);
										}
									}
									else if (xsd.MoveToAttribute("ref"))
									{
										string attname = xsd.Value;
										{
											IXsdToken token = buildingTokenStack[0];
											token.AddAttribute(attname);
										}
									}
									else
									{
										throw new ApplicationException("No name for attribute");
									}
								}
								break;

							case "extension":
							case "restriction":
								// The base is taken only when the innermost open type is named and
								// is the current token. A derivation inside an anonymous type or a
								// nested element is therefore not attributed to an outer type.
								if (typeIsPushed.Count > 0 && typeIsPushed.Peek()
									&& buildingTokenStack.Count > 0 && buildingTokenStack[0] is XsdType
									&& xsd.MoveToAttribute("base"))
								{
									((XsdType)buildingTokenStack[0]).BaseType = xsd.Value;
								}
								xsd.MoveToElement();
								break;

							case "import":
							case "include":

								if (xsd.MoveToAttribute("schemaLocation"))
								{
									// The location is resolved against this file's folder. Files
									// already referenced, inherited exclusions and this file
									// itself form the list passed down, and a path already on that
									// list is not read again.
									string refd = Path.GetDirectoryName(xsdPath);
									refd = Path.Combine(refd, xsd.Value);
									List<string> referencesNotToImportReferenced = new List<string>();
									foreach (var r in referencedFiles)
									{
										referencesNotToImportReferenced.Add(r.xsdPath);
									}
									referencesNotToImportReferenced.AddRange(referencesNotToImport);
									referencesNotToImportReferenced.Add(xsdPath);
									if (referencesNotToImportReferenced.Contains(refd))
									{
										break;
									}
									try
									{
										// The nested reader's files are pulled up, the reader is
										// added after them, and its list is cleared so that the
										// files form one flat list here. A file that fails to load
										// is skipped.
										XsdPreprocessor r = new XsdPreprocessor(refd, referencesNotToImportReferenced.ToArray());
										referencedFiles.AddRange(r.referencedFiles);
										referencedFiles.Add(r);
										r.referencedFiles.Clear();
									}
									catch
									{ }
								}
								break;
						}
						break;
					case XmlNodeType.EndElement:
						switch (xsd.LocalName)
						{
							case "simpleType":
							case "complexType":
								// Only types that were pushed are removed; the flag was recorded
								// when the start tag was read.
								if (typeIsPushed.Pop())
								{
									buildingTokenStack.RemoveAt(0);
								}
								break;
							case "attributeGroup":
								buildingTokenStack.RemoveAt(0);
								break;
							// Each non-empty element pushed a token at its start tag, so its end
							// tag removes it.
							case "element":
								buildingTokenStack.RemoveAt(0);
								break;
						}
						break;
				}
			}
		}

		/// <summary>
		/// Reads only as far as needed. It returns the schema root's targetNamespace, or null if
		/// the file has none or no schema element carrying one appears among the first 11 elements.
		/// </summary>
		internal static string GetTargetNamespace(string xsdPath)
		{
			using (Stream readStream = DocConverterFileSystem.Default.File.OpenRead(xsdPath))
			using (XmlTextReader xsd = new XmlTextReader(readStream))
			{
				xsd.XmlResolver = null;
				int rootCount = 0;
				while (!xsd.EOF)
				{
					xsd.Read();
					if (xsd.NodeType == XmlNodeType.Element)
					{
						if (xsd.LocalName == "schema")
						{
							if (xsd.MoveToAttribute("targetNamespace"))
							{
								return xsd.Value;
							}
						}
						rootCount++;
						if (rootCount > 10)
						{
							return null;
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// After construction the keys are qualified names, so lookups must use the URI:local form.
		/// </summary>
		internal XsdType GetXsdType(string typeid)
		{
			if (types.ContainsKey(typeid))
			{
				return types[typeid];
			}
			return null;
		}

		internal XsdAttributeGroup GetXsdAttriguteGroup(string attgroupname)
		{
			if (attGroups.ContainsKey(attgroupname))
			{
				return attGroups[attgroupname];
			}
			return null;
		}

		/// <summary>
		/// Merges into a map from namespace URI to prefixes, and referenced files add theirs. The
		/// target namespace is always present, possibly with no prefix, and each URI gains a given
		/// prefix only once: two files that both bind "urn:b" as "x" leave a single "x" in that
		/// list.
		/// </summary>
		internal void FillNamespaceAbbrevs(Dictionary<string, List<string>> ret)
		{
			if (!ret.ContainsKey(targetNamespace))
			{
				ret.Add(targetNamespace, new List<string>());
			}

			foreach (var kvp in namespaceUri2Abrev)
			{
				if (!ret.ContainsKey(kvp.Key))
				{
					List<string> abbrevs = new List<string> { kvp.Value };
					ret.Add(kvp.Key, abbrevs);
				}
				else
				{
					List<string> abbrevs = ret[kvp.Key];
					if (!abbrevs.Contains(kvp.Value))
					{
						abbrevs.Add(kvp.Value);
					}
					ret[kvp.Key] = abbrevs;
				}

			}

			foreach (XsdPreprocessor xsdp in referencedFiles)
			{
				xsdp.FillNamespaceAbbrevs(ret);
			}
		}
	}

	/// <summary>
	/// A named simple or complex type with its base type and the attributes and groups declared
	/// inside it.
	/// </summary>
	internal class XsdType : IXsdToken
	{
		private readonly List<string> attnames = new List<string>();
		private readonly List<string> attgroupnames = new List<string>();

		public string Name
		{
			get;
			set;
		}

		public string BaseType
		{
			get;
			set;
		}

		internal string[] Attnames
		{
			get
			{
				return attnames.ToArray();
			}
		}

		public void AddAttribute(string attname)
		{
			if (attnames.Contains(attname))
			{
				return;
			}

			attnames.Add(attname);
		}

		internal string[] AttGroups
		{
			get
			{
				return attgroupnames.ToArray();
			}
		}

		public void AddAttributeGroup(string attgroupname)
		{
			if (attgroupnames.Contains(attgroupname))
			{
				return;
			}

			attgroupnames.Add(attgroupname);
		}

		internal void QualifyNames(Dictionary<string, string> abbrev2URI, string defaultNamespace)
		{
			string prefix = XsdElement.NsAbbrev(Name);
			if (prefix == "")
			{
				Name = defaultNamespace + ":" + Name;
			}
			else if (abbrev2URI.ContainsKey(prefix))
			{
				Name = abbrev2URI[prefix] + ":" + XsdElement.LocalName(Name);
			}
			else
			{
				Name = XsdElement.LocalName(Name);
			}

			// BaseType stays null for types without a base.
			if (BaseType != null)
			{
				prefix = XsdElement.NsAbbrev(BaseType);
				if (prefix == "")
				{
					BaseType = defaultNamespace + ":" + BaseType;
				}
				else if (abbrev2URI.ContainsKey(prefix))
				{
					BaseType = abbrev2URI[prefix] + ":" + XsdElement.LocalName(BaseType);
				}
				else
				{
					BaseType = XsdElement.LocalName(BaseType);
				}
			}

			for (int i = 0; i < attnames.Count; i++)
			{
				prefix = XsdElement.NsAbbrev(attnames[i]);
				if (prefix == "")
				{
					attnames[i] = defaultNamespace + ":" + attnames[i];
				}
				else if (abbrev2URI.ContainsKey(prefix))
				{
					attnames[i] = abbrev2URI[prefix] + ":" + XsdElement.LocalName(attnames[i]);
				}
				else
				{
					attnames[i] = XsdElement.LocalName(attnames[i]);
				}
			}

			for (int i = 0; i < attgroupnames.Count; i++)
			{
				prefix = XsdElement.NsAbbrev(attgroupnames[i]);
				if (prefix == "")
				{
					attgroupnames[i] = defaultNamespace + ":" + attgroupnames[i];
				}
				else if (abbrev2URI.ContainsKey(prefix))
				{
					attgroupnames[i] = abbrev2URI[prefix] + ":" + XsdElement.LocalName(attgroupnames[i]);
				}
				else
				{
					attgroupnames[i] = XsdElement.LocalName(attgroupnames[i]);
				}
			}
		}

		/// <summary>
		/// Merges in the base type's attributes and group references after first expanding that
		/// base the same way, so a chain where C extends B and B extends A collects all three.
		/// Clearing BaseType afterwards makes repeated calls leave the lists unchanged.
		/// </summary>
		internal void UpdateAttributeList(List<XsdPreprocessor> nameProviders)
		{
			XsdType bt = null;
			if (!string.IsNullOrEmpty(BaseType))
			{
				foreach (XsdPreprocessor provider in nameProviders)
				{
					bt = provider.GetXsdType(BaseType);
					// A type that resolves to itself is not expanded, and the remaining providers
					// are searched.
					if (bt != null && bt != this)
					{
						bt.UpdateAttributeList(nameProviders);
						break;
					}
				}
			}
			if (bt != null)
			{
				foreach (string attname in bt.attnames)
				{
					if (!attnames.Contains(attname))
					{
						attnames.Add(attname);
					}
				}

				foreach (string attgroup in bt.attgroupnames)
				{
					if (!attgroupnames.Contains(attgroup))
					{
						attgroupnames.Add(attgroup);
					}
				}
			}
			BaseType = null;
		}
	}
}

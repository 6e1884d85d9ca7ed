/*
 * Reads an XML Schema group definition or group reference from a forward-only reader into a Groupe
 * that holds its child elements and nested groups, each keyed by name, and then answers tag
 * lookups against it. ReadGroup builds the instance. Validate and FindTypeNameForTag check the
 * group's direct elements first and otherwise pass each nested group back to the Schemata object,
 * which carries on the search. Dump writes the group as nested GroupeRec elements, using the
 * static published list that all instances share.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace RentaZo.DocConverters.OpenXML.SchemataCreator
{
	[Serializable]
	internal class Groupe
	{
		/// <summary>
		/// Holds "name:namespace" keys of the groups whose Dump is still in progress. It is static,
		/// so every instance and every dump sees the same list.
		/// </summary>
		static List<string> published = new List<string>();
		

		private readonly string name;
		public string Name { get { return this.name; } }

		private readonly string namespaceuri;
		public string Namespace { get { return this.namespaceuri; } }

		/// <summary>
		/// Element names and group names are the keys, so each name maps to at most one entry in
		/// each table.
		/// </summary>
		private readonly Hashtable elements = new Hashtable();
		private readonly Hashtable groupes = new Hashtable();

		private Groupe(string name, string namespaceuri)
		{
			this.name = name;
			this.namespaceuri = namespaceuri;
		}

		/// <summary>
		/// Expects the reader on a group start tag and returns null if it has neither a name nor a
		/// ref attribute. A named group gets the target namespace, while a ref is split into its
		/// namespace and local name. In a named group, sequence, choice and annotation tags are
		/// passed over but the loop still reads their children, so elements inside a sequence are
		/// collected flat into this group.
		/// </summary>
		internal static Groupe ReadGroup(XmlTextReader schema)
		{
			bool empty = schema.IsEmptyElement; // store because after moveto attribute this is changed
			if (schema.MoveToAttribute("name"))
			{
				string name = schema.Value;
				Groupe r = new Groupe(name, SchemataCreator.Instance.TargetNamespace);
				if (empty)
					return r;
				schema.Read();
				// Nested group calls consume their own closing tags, so the first </group> seen
				// here belongs to this group.
				while (schema.NodeType != XmlNodeType.EndElement || schema.LocalName != "group")
				{
					switch (schema.NodeType)
					{
						case XmlNodeType.Element:
							switch (schema.LocalName)
							{
								case "sequence":
								case "choice":
								case "annotation":
									// not here (it can be only in groups)
									break;
								case "group":
									Groupe g = Groupe.ReadGroup(schema);
									if (g == null)
										throw new NotHandledSchemaPartException();
									r.AddGroup(g);
									break;
								case "element":
									Element e = Element.ReadElement(schema);
									if (e == null)
										throw new NotHandledSchemaPartException();
									r.AddElement(e);
									break;
								default:
									throw new NotHandledSchemaPartException();
							}
							break;
						case XmlNodeType.Whitespace:
						case XmlNodeType.SignificantWhitespace:
						case XmlNodeType.EndElement:
							// ignorable
							break;
						default:
							throw new NotHandledSchemaPartException();
					}
					schema.Read();
				}
				return r;
			}
			else if (schema.MoveToAttribute("ref"))
			{
				string[] partsof = Common.GetNS_Name(schema.Value);

				Groupe r = new Groupe(partsof[1], partsof[0]);
				if (empty)
					return r;
				schema.Read();
				while (schema.NodeType != XmlNodeType.EndElement || schema.LocalName != "group")
				{
					switch (schema.NodeType)
					{
						case XmlNodeType.Element:
							switch (schema.LocalName)
							{
								case "choice":
								case "annotation":
									// Skip already moves past the whole subtree, so continue
									// leaves out the Read at the bottom of the loop.
									schema.Skip();
									continue;
								default:
									throw new NotHandledSchemaPartException();
							}
							break;
						case XmlNodeType.Whitespace:
						case XmlNodeType.SignificantWhitespace:
							// ignorable
							break;
						default:
							throw new NotHandledSchemaPartException();
					}
					schema.Read();
				}
				return r;
			}
			return null;
		}

		/// <summary>
		/// A repeated element name throws, while AddGroup below keeps the first group with a given
		/// name and ignores the rest.
		/// </summary>
		private void AddElement(Element e)
		{
			if (this.elements.ContainsKey(e.Name))
				throw new Exception("Allready defined name.");
			this.elements.Add(e.Name, e);
		}

		internal void AddGroup(Groupe g)
		{
			if (this.groupes.ContainsKey(g.Name))
				return;
			this.groupes.Add(g.Name, g);
		}

		/// <summary>
		/// If acttag names a direct element whose namespace differs from actns, this returns false
		/// without searching the nested groups.
		/// </summary>
		internal bool Validate(string actns, string acttag, Schemata schemata)
		{
			bool iselement = false;
			if (this.elements.ContainsKey(acttag))
				iselement = true;
			if (iselement)
			{
				Element e = this.elements[acttag] as Element;
				if (e.Namespace != actns)
					return false;
				return true;
			}
			else
				foreach (DictionaryEntry de in this.groupes)
				{
					Groupe g = de.Value as Groupe;
					if (schemata.ValidateTag(actns, acttag, g))
						return true;
				}
			return false;
		}

		/// <summary>
		/// Finds an element in all deep (also in groups) if belongs to the extension namespace
		/// </summary>
		internal bool ValidateTagInExtensionNs(string acttag)
		{
			foreach (Element e in this.elements.Values)
				if (e.Name == acttag)
					return true;
			foreach (Groupe g in this.groupes.Values)
				if (g.ValidateTagInExtensionNs(acttag))
					return true;
			return false;
		}

		/// <summary>
		/// Validates a tag is in this group.
		/// The namespace is only an information.
		/// </summary>
		internal ValidatorReturnStruct FindTypeNameForTag(string actns, string acttag, Schemata schemata)
		{
			ValidatorReturnStruct r = new ValidatorReturnStruct();
			r.Result = null;
			r.Valid = false;
			bool iselement = false;
			if (this.elements.ContainsKey(acttag))
				iselement = true;
			if (iselement)
			{
				Element e = this.elements[acttag] as Element;
				if (e.Namespace != actns)
					new Exception();
				if (e.TypeName == null)
				{
					// An element with no type name is looked up again through schemata by its own
					// namespace and name.
					ValidatorReturnStruct res = schemata.FindTypeNameForTag(e.Namespace, e.Name, null, null);
					return res;
				}
				else
				{
					r.Valid = true;
					r.Result = e.TypeName;
					return r;
				}
			}
			else
				foreach (DictionaryEntry de in this.groupes)
				{
					Groupe g = de.Value as Groupe;
					ValidatorReturnStruct sr = schemata.FindTypeNameForTag(actns, acttag, g);
					if (sr.Valid && sr.Result != null)
					{
						r.Valid = true;
						r.Result = sr.Result;
						return r;
					}
				}
			r.Valid = false;
			r.Result = null;
			return r;
		}

		internal void Dump(XmlTextWriter dest, Schemata schemata)
		{
			// The key is already present only while this same group is being dumped further up the
			// call stack, so only a name stub is written to end the cycle.
			if (published.Contains(this.name + ":" + this.namespaceuri))
			{
				dest.WriteStartElement("GroupeRec");
				dest.WriteAttributeString("name", this.name);
				dest.WriteEndElement();
				return;
			}

			dest.WriteStartElement("GroupeRec");
			dest.WriteAttributeString("name", this.name);
			
			published.Add(this.name + ":" + this.namespaceuri);

			foreach (DictionaryEntry de in this.elements)
			{
				Element e = de.Value as Element;
				e.Dump(dest, schemata);
			}
			foreach (DictionaryEntry de in this.groupes)
			{
				Groupe g = de.Value as Groupe;

				schemata.DumpGroup(g.Namespace, g.Name, dest);
			}
			// The key is removed once the children are written, so the same group met later as a
			// sibling is dumped in full again.
			if (!published.Remove(this.name + ":" + this.namespaceuri))
				throw new Exception();
			dest.WriteEndElement();
		}
	}
}

/*
 * Records which namespace was stripped from an element and from its attributes, and writes that
 * record to XML and reads it back. Each RemovedNamespaceElement holds one RemovedNamespaceObject
 * for the element and a deduplicated list for its attributes. AddAttribute and ValidateNamespace
 * throw when the same namespace turns up with a conflicting prefix. SaveRemovedNamespace writes
 * one entry, and LoadRemovedNamespaces reads a whole wrapped list back into a dictionary keyed by
 * element name, accepting both a nested and an attribute-only entry form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace RentaZo.DocConverters.OpenXML.Common
{
	public class RemovedNamespaceElement
	{
		/// <summary>
		/// Wrapper element that LoadRemovedNamespaces requires at the reader's position;
		/// SaveRemovedNamespace writes only the entries inside it, so the caller must write this
		/// wrapper around them.
		/// </summary>
		public const string RemovedNamespacesXmlElement = "RemovedNamespaces";
		private const string RemovedElement = "RemovedElement";
		private const string RemovedAttributeElement = "RemovedAttribute";

		public readonly RemovedNamespaceObject NamespaceObject;

		/// <summary>
		/// Attribute namespaces removed from this element, at most one per UniqueName, kept in the
		/// order they were first added.
		/// </summary>
		public readonly List<RemovedNamespaceObject> AttributeNamespaces;

		public RemovedNamespaceElement(RemovedNamespaceObject ns)
		{
			NamespaceObject = ns;
			AttributeNamespaces = new List<RemovedNamespaceObject>();
		}

		public void AddAttribute(RemovedNamespaceObject attribute)
		{
			// Matches by UniqueName, so by namespace plus name; a repeat with the same prefix is
			// dropped silently, so adding the same attribute twice leaves one entry.
			RemovedNamespaceObject ro = AttributeNamespaces.FirstOrDefault(a => a.UniqueName == attribute.UniqueName);

			if (ro != null)
			{
				if (attribute.NamespaceAlias != ro.NamespaceAlias)
				{
					throw new Exception($"The same namespace ({attribute.Namespace}) was already removed from the {attribute.NamespaceAlias}:{attribute.Name} attribute with a different prefix ({ro.NamespaceAlias}).");
				}
			}
			else
			{
				AttributeNamespaces.Add(attribute);
			}
		}

		/// <summary>
		/// Checks that another entry for the same element agrees with this one, first on the
		/// namespace URI and then on the prefix, throwing on the first mismatch.
		/// </summary>
		public void ValidateNamespace(RemovedNamespaceElement element)
		{
			if (NamespaceObject.Namespace != element.NamespaceObject.Namespace)
			{
				throw new Exception($"A different namespace ({NamespaceObject.Namespace}) was already removed from the {element.NamespaceObject.Namespace}:{element.NamespaceObject.Name} element.");
			}
			if (NamespaceObject.NamespaceAlias != element.NamespaceObject.NamespaceAlias)
			{
				throw new Exception($"The same namespace ({element.NamespaceObject.Namespace}) was already removed from the {element.NamespaceObject.NamespaceAlias}:{element.NamespaceObject.Name} element with a different prefix ({NamespaceObject.NamespaceAlias}).");
			}
		}

		/// <summary>
		/// Saves info about a removed namspace.
		/// </summary>
		public void SaveRemovedNamespace(XmlWriter writer)
		{
			// Produces RemovedElement holding a RemovedNamespace child, then one RemovedAttribute
			// wrapper per attribute namespace; this is the nested form that LoadRemovedNamespaces
			// reads back.
			writer.WriteStartElement(RemovedElement);

			NamespaceObject.Save(writer);

			foreach (RemovedNamespaceObject ro in AttributeNamespaces)
			{
				writer.WriteStartElement(RemovedAttributeElement);

				ro.Save(writer);

				writer.WriteEndElement();
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// Loads removed namespaces info.
		/// </summary>
		public static Dictionary<string, RemovedNamespaceElement> LoadRemovedNamespaces(XmlReader reader)
		{
			Dictionary<string, RemovedNamespaceElement> removedNamespaces = new Dictionary<string, RemovedNamespaceElement>();

			if (reader.IsStartElement(RemovedNamespacesXmlElement))
			{
				if (reader.IsEmptyElement)
				{
					return removedNamespaces;
				}

				// once we read a RemovedElement, we will henceforth read RemovedNamespaceObject
				bool nsFlag = false;

				// once we read a RemovedAttributeElement, we will henceforth read RemovedNamespaceObject
				bool attrFlag = false;

				RemovedNamespaceElement element = null;

				RemovedNamespaceObject attribute = null;

				// Walks forward node by node until the wrapper's end tag; entries are committed on
				// end tags, or at once when a tag is self-closing because no end tag follows it.
				while (reader.Read())
				{
					switch (reader.NodeType)
					{
						case XmlNodeType.Element:
							if (reader.Name == RemovedElement)
							{
								nsFlag = true;

								// Attributes on the tag itself mark the older form, where Name, Ns
								// and NsAlias sit directly on RemovedElement instead of on a
								// child.
								if (reader.HasAttributes)
								{
									element = new RemovedNamespaceElement(getLegacyRemovedNamespace(reader));

									// empty element means no attribute namespaces
									if (reader.IsEmptyElement)
									{
										// Entries are keyed by element name alone, so a later
										// entry with the same name replaces an earlier one.
										removedNamespaces[element.NamespaceObject.Name] = element;
									}
								}
							}
							else if (reader.Name == RemovedAttributeElement)
							{
								attrFlag = true;

								if (reader.HasAttributes)
								{
									attribute = getLegacyRemovedNamespace(reader);

									// empty element meands no namespace
									if (reader.IsEmptyElement)
									{
										element.AddAttribute(attribute);
									}
								}
							}
							else if (reader.Name == RemovedNamespaceObject.RemovedNamespaceObjectElement)
							{
								RemovedNamespaceObject namespaceObject = RemovedNamespaceObject.Load(reader);

								// The flag set by the last wrapper decides whether this child
								// describes the element or one of its attributes; clearing it
								// keeps later siblings from being misread.
								if (nsFlag)
								{
									element = new RemovedNamespaceElement(namespaceObject);

									if (reader.IsEmptyElement)
									{
										// A self-closing child stores the entry now; the wrapper's
										// end tag stores the same object again, which only
										// overwrites it with itself.
										removedNamespaces[element.NamespaceObject.Name] = element;
									}

									nsFlag = false;
								}
								else if (attrFlag)
								{
									attribute = RemovedNamespaceObject.Load(reader);

									if (reader.IsEmptyElement)
									{
										element.AddAttribute(attribute);
									}

									attrFlag = false;
								}
							}
							break;
						case XmlNodeType.EndElement:
							if (reader.Name == RemovedNamespacesXmlElement)
							{
								return removedNamespaces;
							}
							else if (reader.Name == RemovedElement)
							{
								removedNamespaces[element.NamespaceObject.Name] = element;
							}
							else if (reader.Name == RemovedAttributeElement)
							{
								// Attributes attach to the most recently started element; after an
								// earlier add for a self-closing child, this is a repeat that
								// AddAttribute ignores.
								element.AddAttribute(attribute);
							}
							break;
					}
				}
			}
			else
			{
				// Any other starting node is rejected.
				throw new ArgumentException("The XmlReader's current node should be a RemovedNamespacesXmlElement node.");
			}
			// Reached only if the input ends before the wrapper's end tag, returning whatever was
			// collected so far.
			return removedNamespaces;
		}

		// legacy method to read the removed namespace information
		private static RemovedNamespaceObject getLegacyRemovedNamespace(XmlReader reader)
		{
			// Missing attributes come back as null from GetAttribute.
			return new RemovedNamespaceObject(reader.GetAttribute("Name"), reader.GetAttribute("Ns"), reader.GetAttribute("NsAlias"));
		}
	}
}

using System;
using System.Collections.Generic;
using System.Xml;

namespace RentaZo.DocConverters.OpenXML.Framework
{
	/// <summary>
	/// Represents which tags under a specific node were restored.
	/// </summary>
	public class ReorderedRootTag
	{
		private const string RootElement = "Root";
		private const string FileAttribute = "File";
		private const string PathAttribute = "Path";
		private const string ReorderedTagsElement = "ReorderedTags";
		private const string TagElement = "Tag";

		/// <summary>
		/// The file it belongs to.
		/// </summary>
		public readonly string FileName;
		
		/// <summary>
		/// The xpath to the root node.
		/// </summary>
		public readonly string XPath;
		
		/// <summary>
		/// The list of tags that were restored in order.
		/// </summary>
		public List<string> ReorderedTags { get; private set; } = new List<string>();

		/// <summary>
		/// C'tor
		/// </summary>
		/// <param name="fileName">The file it belongs to.</param>
		/// <param name="xpath">The xpath to the root node.</param>
		public ReorderedRootTag(string fileName, string xpath)
		{
			FileName = fileName;
			XPath = xpath;
		}

		/// <summary>
		/// Saves the object into the given stream.
		/// </summary>
		/// <param name="writer">The xml writer to save to.</param>
		public void SaveReorderedRootTag(XmlWriter writer)
		{
			// Writes one Root element holding File and Path attributes and a ReorderedTags list,
			// the shape LoadReorderedRootTags reads back inside a ReorderedRoots element.
			writer.WriteStartElement(RootElement);
			writer.WriteAttributeString(FileAttribute, FileName);
			writer.WriteAttributeString(PathAttribute, XPath);
			writer.WriteStartElement(ReorderedTagsElement);
			foreach (var reorderedTag in ReorderedTags)
			{
				writer.WriteStartElement(TagElement);
				writer.WriteString(reorderedTag);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
			writer.WriteEndElement();
		}

		/// <summary>
		/// Loads a list of reordered root tags from the given file.
		/// </summary>
		/// <param name="reader">The xml reader of an xml filter.</param>
		/// <returns>The list of reordered root tags.</returns>
		/// <exception cref="ArgumentException">The argument isn't an xml reader with ReorderedRoots as its current node.</exception>
		public static List<ReorderedRootTag> LoadReorderedRootTags(XmlReader reader)
		{
			ReorderedRootTag currentRoot = null;
			var result = new List<ReorderedRootTag>();
			// Expects the reader on a ReorderedRoots start element. It reads until the matching
			// end element and returns the Root entries in document order.
			if (reader.IsStartElement("ReorderedRoots"))
			{
				// An empty ReorderedRoots yields an empty list without advancing the reader.
				if (reader.IsEmptyElement)
					return result;
				
				do
				{
					switch (reader.NodeType)
					{
						case XmlNodeType.Element:
							if (reader.Name == RootElement)
							{
								currentRoot = new ReorderedRootTag(reader.GetAttribute(FileAttribute), reader.GetAttribute(PathAttribute));
							} else if (reader.Name == ReorderedTagsElement)
							{
								// Assumes a Root start element came first, otherwise currentRoot
								// is null and this throws NullReferenceException.
								currentRoot.ReorderedTags = new List<string>();
							} else if (reader.Name == TagElement)
							{
								// ReadString leaves the reader on the Tag end element, which the
								// loop reads past, so this case only ever sees start elements.
								currentRoot.ReorderedTags.Add(reader.ReadString());
							}
							break;
						case XmlNodeType.EndElement:
							if (reader.Name == RootElement)
							{
								// A Root entry is added only at its end element. An empty Root
								// element has no end element and is never added.
								result.Add(currentRoot);
							}
							else if (reader.Name == "ReorderedRoots")
							{
								return result;
							}
							break;
					}
				} while (reader.Read());
			}
			else
			{
				throw new ArgumentException("The XmlReader's current node should be a ReorderedRoots node.");
			}

			return result;
		}
	}
}

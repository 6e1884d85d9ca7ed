/*
 * Builds and serves a map from part file name to relationship id to Relationship.
 * ReadRelationsForFile first scans a part's XML for the relationship ids it uses, then reads the
 * matching .rels file and keeps entries of the four supported types. GetRelationship and
 * GetRelationshipByPath read that map, and SetRelationship replaces or adds entries. Parts are
 * keyed by file name alone, without their directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Text;
using System.Xml;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.DOCX
{
	internal class RelationshipContainer
	{
		private readonly IFileSystem fileSystem;

		private readonly Dictionary<string, Dictionary<string, Relationship>> relationships = new Dictionary<string, Dictionary<string, Relationship>>();

		public RelationshipContainer()
		{
			fileSystem = DocConverterFileSystem.Default;
		}

		internal void ReadRelationsForFile(string path)
		{
			Dictionary<string, string> relIds = new Dictionary<string, string>();
			string relIdParent = string.Empty;
			StringBuilder sb = new StringBuilder();
			string id = string.Empty;
			bool isTitle = false;
			using (FileSystemStream inputStream = fileSystem.File.OpenRead(path))
			{
				using XmlTextReader reader = new XmlTextReader(inputStream);
				reader.XmlResolver = null;
				// First pass: a chart r:id and a dgm:relIds r:dm record the id as its own value.
				// Any other element with r:id collects the text of w:t elements until the end tag
				// with the same qualified name, and that text becomes the value. A self-closing
				// element records nothing.
				while (!reader.EOF)
				{
					reader.Read();
					if (reader.NodeType == System.Xml.XmlNodeType.Element)
					{
						if (reader.LocalName == "chart" && reader.MoveToAttribute("id", "http://schemas.openxmlformats.org/officeDocument/2006/relationships"))
						{
							id = reader.Value;
							reader.MoveToElement();
							relIds[id] = id;
							id = string.Empty;
						}
						else if (reader.Name == "dgm:relIds" && reader.MoveToAttribute("dm", "http://schemas.openxmlformats.org/officeDocument/2006/relationships"))
						{
							id = reader.Value;
							reader.MoveToElement();
							relIds[id] = id;
							id = string.Empty;
						}
						else if (reader.MoveToAttribute("id", "http://schemas.openxmlformats.org/officeDocument/2006/relationships"))
						{
							id = reader.Value;
							reader.MoveToElement();
							relIdParent = reader.Name;
							isTitle = true;
							if (reader.IsEmptyElement)
							{
								id = string.Empty;
								relIdParent = string.Empty;
								isTitle = false;
							}
						}
						else if (isTitle && reader.LocalName == "t" && reader.NamespaceURI == "http://schemas.openxmlformats.org/wordprocessingml/2006/main")
						{
							sb.Append(reader.ReadString());
						}
					}
					else if (reader.NodeType == System.Xml.XmlNodeType.EndElement && reader.Name == relIdParent)
					{
						relIds[id] = sb.ToString();
						id = string.Empty;
						sb.Clear();
						isTitle = false;
					}
				}
			}
			Dictionary<string, Relationship> result = new Dictionary<string, Relationship>();
			// The rels file sits in a _rels folder beside the part, so word/document.xml maps to
			// word/_rels/document.xml.rels.
			string fileName = Path.GetFileName(path);
			string path2 = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(path), "_rels", fileName + ".rels");
			// With no collected ids the rels file is never opened, so a missing one only throws
			// when ids were found.
			if (relIds.Count == 0)
			{
				return;
			}
			if (!fileSystem.File.Exists(path2))
			{
				throw new FileNotFoundException("rels file not found!", path2);
			}
			using (FileSystemStream inputStream2 = fileSystem.File.OpenRead(path2))
			{
				using XmlTextReader reader2 = new XmlTextReader(inputStream2);
				reader2.XmlResolver = null;
				while (!reader2.EOF)
				{
					reader2.Read();
					if (reader2.NodeType == System.Xml.XmlNodeType.Element && reader2.Name == "Relationship" && reader2.MoveToAttribute("Id"))
					{
						string relId = reader2.Value;
						// Entries whose Id was not collected, or that lack Type or Target, are
						// skipped, as are types outside the four cases.
						if (!relIds.ContainsKey(relId) || !reader2.MoveToAttribute("Type"))
						{
							continue;
						}
						switch (reader2.Value)
						{
						case "http://schemas.openxmlformats.org/officeDocument/2006/relationships/hyperlink":
						{
							if (!reader2.MoveToAttribute("Target"))
							{
								break;
							}
							Relationship value2 = new Relationship("http://schemas.openxmlformats.org/officeDocument/2006/relationships/hyperlink", fileName, reader2.Value, relIds[relId]);
							result[relId] = value2;
							break;
						}
						case "http://schemas.openxmlformats.org/officeDocument/2006/relationships/chart":
						{
							if (!reader2.MoveToAttribute("Target"))
							{
								break;
							}
							// Unlike hyperlinks, chart, chartEx and diagramData targets keep only
							// their file name, so charts/chart1.xml is stored as chart1.xml.
							Relationship value3 = new Relationship("http://schemas.openxmlformats.org/officeDocument/2006/relationships/chart", fileName, System.IO.Path.GetFileName(reader2.Value), relIds[relId]);
							result[relId] = value3;
							break;
						}
						case "http://schemas.microsoft.com/office/2014/relationships/chartEx":
						{
							if (!reader2.MoveToAttribute("Target"))
							{
								break;
							}
							Relationship value = new Relationship("http://schemas.microsoft.com/office/2014/relationships/chartEx", fileName, System.IO.Path.GetFileName(reader2.Value), relIds[relId]);
							result[relId] = value;
							break;
						}
						case "http://schemas.openxmlformats.org/officeDocument/2006/relationships/diagramData":
						{
							if (reader2.MoveToAttribute("Target"))
							{
								Relationship value4 = new Relationship("http://schemas.openxmlformats.org/officeDocument/2006/relationships/diagramData", fileName, System.IO.Path.GetFileName(reader2.Value), relIds[relId]);
								result[relId] = value4;
							}
							break;
						}
						}
					}
				}
			}
			if (result.Count <= 0)
			{
				return;
			}
			// Reading a second part with the same file name merges into the existing map, and Add
			// throws ArgumentException if an id is already present.
			if (relationships.TryGetValue(fileName, out var relContainer))
			{
				foreach (KeyValuePair<string, Relationship> rel in result)
				{
					relContainer.Add(rel.Key, rel.Value);
				}
			}
			else
			{
				relationships[fileName] = result;
			}
		}

		internal Relationship GetRelationship(string path, string id)
		{
			string fileName = System.IO.Path.GetFileName(path);
			if (relationships.TryGetValue(fileName, out var relationship) && relationship.TryGetValue(id, out var result))
			{
				return result;
			}
			return null;
		}

		/// <summary>
		/// fileName is used as given rather than reduced as in GetRelationship. Returns the first
		/// entry whose stored Path equals path, or null.
		/// </summary>
		internal Relationship GetRelationshipByPath(string fileName, string path)
		{
			if (relationships.TryGetValue(fileName, out var relContainer))
			{
				foreach (Relationship item in relContainer.Values)
				{
					if (item.Path == path)
					{
						return item;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// With a null href and a known id, the old Path is kept but Value is dropped; otherwise
		/// the entry is replaced with href as its Path. type must be one of the four supported
		/// constants or the constructor throws.
		/// </summary>
		internal void SetRelationship(string path, string id, string type, string href)
		{
			string fileName = System.IO.Path.GetFileName(path);
			if (relationships.TryGetValue(fileName, out var relationship))
			{
				if (href == null && relationship.ContainsKey(id))
				{
					Relationship altered = new Relationship(type, fileName, relationship[id].Path);
					relationship[id] = altered;
				}
				else
				{
					Relationship created = new Relationship(type, fileName, href);
					relationship[id] = created;
				}
			}
			else
			{
				Relationship created2 = new Relationship(type, fileName, href);
				Dictionary<string, Relationship> value = new Dictionary<string, Relationship> { { id, created2 } };
				relationships.Add(fileName, value);
			}
		}
	}
}

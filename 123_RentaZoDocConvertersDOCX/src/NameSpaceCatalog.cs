/*
 * Keeps a map from trans-unit ids to namespace URIs and saves it to, or restores it from, an XML
 * file at a fixed relative path handled by the framework. The file has an nslist root with one tu
 * element per entry, carrying id and uri attributes. The catalog counts as loaded once
 * LoadFromFile has run, even if the file was absent, or once any entry is added.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using RentaZo.DocConverters.OpenXML.Framework;

namespace RentaZo.DocConverters.DOCX
{
	internal class NameSpaceCatalog
	{
		private static readonly string TransUnitNameSpaceListFile;
		private const string NameSpaceList = "nslist";
		private const string TransUnitEl = "tu";
		private const string IdAtt = "id";
		private const string NsAtt = "uri";

		private readonly Dictionary<string, string> nameSpaceCat;
		private bool isLoaded;

		public bool IsLoaded
		{
			get { return isLoaded; }
		}

		static NameSpaceCatalog()
		{
			TransUnitNameSpaceListFile = "rentazo-trans" + Path.DirectorySeparatorChar.ToString() + "TUNSList.xml";
		}

		public NameSpaceCatalog()
		{
			nameSpaceCat = new Dictionary<string, string>();
			isLoaded = false;
		}

		/// <summary>
		/// Dictionary.Add throws on a duplicate id.
		/// </summary>
		public void AddElement(string id, string nameSpace)
		{
			nameSpaceCat.Add(id, nameSpace);
			if (!isLoaded)
			{
				isLoaded = true;
			}
		}

		public bool ContainsKey(string id)
		{
			return nameSpaceCat.ContainsKey(id);
		}

		/// <summary>
		/// Throws KeyNotFoundException for an unknown id; check ContainsKey first.
		/// </summary>
		public string GetNameSpaceForTransUnit(string id)
		{
			return nameSpaceCat[id];
		}
		
		/// <summary>
		/// WriteFullEndElement writes explicit end tags even for empty elements.
		/// </summary>
		public void WriteIntoFile(OpenXMLFramework framework)
		{
			using (XmlTextWriter writer = framework.GetXmlWriter(TransUnitNameSpaceListFile))
			{
				writer.WriteStartElement(NameSpaceList);
				foreach (KeyValuePair<string, string> keyAndValue in nameSpaceCat)
				{
					writer.WriteStartElement(TransUnitEl);
					writer.WriteAttributeString(IdAtt, keyAndValue.Key);
					writer.WriteAttributeString(NsAtt, keyAndValue.Value);
					writer.WriteFullEndElement();
				}
				writer.WriteFullEndElement();
				writer.Close();
			}
		}

		/// <summary>
		/// A missing file leaves the catalog empty but still marks it loaded. Entries from the file
		/// are added to any existing ones, so a duplicate id throws.
		/// </summary>
		public void LoadFromFile(OpenXMLFramework framework)
		{
			if (framework.TempFolderContains(TransUnitNameSpaceListFile))
			{
				using (XmlTextReader reader = framework.GetXmlReader(TransUnitNameSpaceListFile))
				{
					while (!reader.EOF)
					{
						reader.Read();

						if (reader.NodeType == XmlNodeType.Element)
						{
							string nodeName = reader.LocalName;
							if (nodeName == NameSpaceList)
							{
								LoadNameSpaceCatalog(reader);
							}
						}
					}
				}
			}
			isLoaded = true;
		}
		
		/// <summary>
		/// Expects the reader on the nslist start element and reads tu entries until that element's
		/// end tag or the end of input. A tu element missing id or uri throws.
		/// </summary>
		private void LoadNameSpaceCatalog(XmlTextReader xml)
		{
			xml.MoveToElement();
			if (xml.LocalName != NameSpaceList)
				throw new System.Exception("Namespace list reading error.");

			while (!(xml.EOF || (xml.LocalName == NameSpaceList && xml.NodeType == XmlNodeType.EndElement)))
			{
				xml.Read();
				if (xml.NodeType == XmlNodeType.Element)
				{
					string nodeName = xml.LocalName;
					if (nodeName == TransUnitEl)
					{
						if (!xml.MoveToAttribute(IdAtt))
							throw new System.Exception("Namespace list reading error.");
						string id = xml.Value;
						xml.MoveToElement();
						if (!xml.MoveToAttribute(NsAtt))
							throw new System.Exception("Namespace list reading error.");
						string nameSpace = xml.Value;
						xml.MoveToElement();
						nameSpaceCat.Add(id, nameSpace);
					}					
				}
			}
		}
	}
}

/*
 * Pairs a document name with its language-independent group Guid and converts it to and from XML.
 * Save writes one LangIndependentFile element with two attributes, and
 * LoadLangIndependentFileInfos reads a LangIndependentFiles list of them back.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace RentaZo.DocConverterFramework.Sdk
{
	public class WorldServerLangIndependentFileInfo
	{
		public const string LangIndependentFilesElement = "LangIndependentFiles";

		private const string LangIndependentFileElement = "LangIndependentFile";

		private const string DocumentNameAttribute = "DocumentName";

		private const string LangIndependentGroupIdAttribute = "LangIndependentGroupId";

		public readonly string DocumentName;

		public readonly Guid LangIndependentGroupId;

		public WorldServerLangIndependentFileInfo(string documentName, Guid langIndependentGroupId)
		{
			DocumentName = documentName;
			LangIndependentGroupId = langIndependentGroupId;
		}

		public void Save(XmlWriter writer)
		{
			writer.WriteStartElement("LangIndependentFile");
			writer.WriteAttributeString("DocumentName", DocumentName);
			// Guid.Parse reads this default Guid text form back on load.
			writer.WriteAttributeString("LangIndependentGroupId", LangIndependentGroupId.ToString());
			writer.WriteEndElement();
		}

		/// <summary>
		/// The reader must be on a LangIndependentFiles start element once whitespace and comments
		/// are skipped, or ArgumentException is thrown; an empty element gives an empty list.
		/// Reading continues to that element's end tag and returns with the reader there, skipping
		/// children with other names. A missing LangIndependentGroupId makes Guid.Parse throw.
		/// </summary>
		public static List<WorldServerLangIndependentFileInfo> LoadLangIndependentFileInfos(XmlReader reader)
		{
			List<WorldServerLangIndependentFileInfo> list = new List<WorldServerLangIndependentFileInfo>();
			if (reader.IsStartElement("LangIndependentFiles"))
			{
				if (reader.IsEmptyElement)
				{
					return list;
				}
				while (true)
				{
					switch (reader.NodeType)
					{
						case XmlNodeType.Element:
							if (reader.Name == "LangIndependentFile")
							{
								WorldServerLangIndependentFileInfo item = new WorldServerLangIndependentFileInfo(reader.GetAttribute("DocumentName"), Guid.Parse(reader.GetAttribute("LangIndependentGroupId")));
								list.Add(item);
							}
							break;
						case XmlNodeType.EndElement:
							if (reader.Name == "LangIndependentFiles")
							{
								return list;
							}
							break;
					}
					if (!reader.Read())
					{
						break;
					}
				}
				return list;
			}
			throw new ArgumentException("The XmlReader's current node should be a LangIndependentFilesElement node.");
		}
	}
}

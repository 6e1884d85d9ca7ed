/*
 * Persists per-cell inline formatting to an XML file in a storage directory and reads it back.
 * Save writes an ExtraCellData root around one ExtraCellInfos element and lets each ExtraCellInfo
 * write its own Cell element. LoadExtraCellData scans for the ExtraCellInfos element and hands the
 * reader to ExtraCellInfo.LoadExtraCellInfos.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Xml;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.MuLiDelimited;

internal class ExtraCellData
{
	public const string ExtraCellDataXml = "mmq-extracelldata.xml";

	public const string ExtraCellDataElement = "ExtraCellData";

	public const string ExtraCellInfosElement = "ExtraCellInfos";

	public List<ExtraCellInfo> ExtraCellInfos { get; set; }

	public ExtraCellData()
	{
		ExtraCellInfos = new List<ExtraCellInfo>();
	}

	public void Save(string storageDir)
	{
		IFileSystem instance = DocConverterFileSystem.Default;
		// Save and LoadExtraCellData build the same file name, which equals the ExtraCellDataXml
		// constant, and must keep agreeing on it.
		string files = Path.Combine(new string[2] { storageDir, "mmq-extracelldata.xml" });
		using Stream output = instance.File.Create(files);
		using XmlWriter writer = XmlWriter.Create(output);
		writer.WriteStartDocument();
		writer.WriteStartElement("ExtraCellData");
		writer.WriteStartElement("ExtraCellInfos");
		// Cells without inline formatting write nothing, so the file holds only formatted cells.
		foreach (ExtraCellInfo extraCellInfo in ExtraCellInfos)
		{
			extraCellInfo.Save(writer);
		}
		writer.WriteEndElement();
		writer.WriteEndElement();
		writer.WriteEndDocument();
		writer.Close();
	}

	public static ExtraCellData LoadExtraCellData(string storageDir)
	{
		IFileSystem instance = DocConverterFileSystem.Default;
		ExtraCellData extraCellData = new ExtraCellData();
		string file = Path.Combine(new string[2] { storageDir, "mmq-extracelldata.xml" });
		// A missing file is not an error: an empty ExtraCellData comes back.
		if (!instance.File.Exists(file))
		{
			return extraCellData;
		}
		using FileSystemStream stream = instance.File.OpenRead(file);
		using XmlReader reader = XmlReader.Create(stream);
		while (reader.Read())
		{
			XmlNodeType nodeType = reader.NodeType;
			if (nodeType == XmlNodeType.Element && reader.Name == "ExtraCellInfos")
			{
				// If the file held several ExtraCellInfos elements, the list from the last one
				// would be kept.
				extraCellData.ExtraCellInfos = ExtraCellInfo.LoadExtraCellInfos(reader);
			}
		}
		reader.Close();
		return extraCellData;
	}
}

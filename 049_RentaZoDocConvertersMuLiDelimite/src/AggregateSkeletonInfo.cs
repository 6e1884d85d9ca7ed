/*
 * Saves segment part breakers and a BOM flag as zipped XML in a storage folder, and loads them
 * back. SaveAggregateSkeletonInfo writes AggregateSkeletonInfo.xml, packs it into
 * AggregateSkeletonInfo.zip and then removes the XML. LoadAggregateSkeletonInfo extracts that
 * archive into a temporary folder and reads the XML back.
 */
using Bridarix.Utils;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Utils.Zip;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace RentaZo.DocConverters.MuLiDelimited
{
	public class AggregateSkeletonInfo
	{
		private Dictionary<int, List<SegmentPartBreaker>> segmentPartBreakers;

		private bool inputHasBom;

		public Dictionary<int, List<SegmentPartBreaker>> SegmentPartBreakers
		{
			get { return segmentPartBreakers; }
		}

		public bool InputHasBom
		{
			get { return inputHasBom; }
		}

		public AggregateSkeletonInfo()
		{
			segmentPartBreakers = new Dictionary<int, List<SegmentPartBreaker>>();
		}

		public AggregateSkeletonInfo(Dictionary<int, List<SegmentPartBreaker>> segmentPartBreakers)
		{
			// Keeps the caller's dictionary instance itself, so later changes made through either
			// reference are shared.
			this.segmentPartBreakers = segmentPartBreakers;
		}

		public void SaveAggregateSkeletonInfo(string storageDir, Encoding encoding, bool inputHasBom = false)
        {
			var fileSystem = DocConverterFileSystem.Default;
			string filePath = Path.Combine(storageDir, "AggregateSkeletonInfo.xml");
			
			using (Stream stream = fileSystem.File.Create(filePath))
			{
				XmlWriterSettings settings = new XmlWriterSettings();
				settings.Encoding = encoding;
				settings.Indent = true;
				// Entitize writes line breaks in text as character references, so breaks in stored
				// values survive being read back instead of being normalized.
				settings.NewLineHandling = NewLineHandling.Entitize;

				using (XmlWriter writer = XmlWriter.Create(stream, settings))
				{
					writer.WriteStartDocument();
					writer.WriteStartElement("AggregateSkeletonInfo");

					writer.WriteStartElement("SegmentPartBreakers");
					// Every list is flattened into one element; the int keys are not written at
					// this level, so any regrouping on load is up to
					// SegmentPartBreaker.LoadSegmentPartBreakers.
					foreach (var kvp in segmentPartBreakers)
					{
						foreach (var item in kvp.Value)
						{
							item.SaveSegmentPartBreaker(writer);
						}
					}
					writer.WriteEndElement();

					writer.WriteStartElement("InputHasBom");
					// Writes the parameter, which defaults to false, not the inputHasBom field;
					// bool.ToString gives True or False, which bool.Parse accepts on load.
					writer.WriteString(inputHasBom.ToString());
					writer.WriteEndElement();

					writer.WriteEndElement();
					writer.WriteEndDocument();
					writer.Close();
				}
			}
			
			ZipIOHelper.CompressFile(filePath, Path.Combine(storageDir, "AggregateSkeletonInfo.zip"), "AggregateSkeletonInfo.xml", null, true);
			// Only the archive is meant to remain, and it is the file LoadAggregateSkeletonInfo
			// looks for.
			if (fileSystem.File.Exists(filePath))
				IOHelper.DeleteFileRetry(filePath);
		}

		public static AggregateSkeletonInfo LoadAggregateSkeletonInfo(string storageDir)
        {
			var fileSystem = DocConverterFileSystem.Default;
			AggregateSkeletonInfo retInfo = new AggregateSkeletonInfo(new Dictionary<int, List<SegmentPartBreaker>>());
			string filePath = Path.Combine(storageDir, "AggregateSkeletonInfo.zip");

			// A missing archive, or an archive without the XML, yields an empty dictionary and
			// InputHasBom false rather than an error.
			if (!fileSystem.File.Exists(filePath))
				return retInfo;

			using (TempPathHelper.GetTempFolderForScope(out string tempDir))
			{
				ZipIOHelper.ExtractFile(filePath, tempDir);
				string xmlPath = Path.Combine(tempDir, "AggregateSkeletonInfo.xml");
				if (!fileSystem.File.Exists(xmlPath))
					return retInfo;
				using (Stream stream = fileSystem.File.OpenRead(xmlPath))
				using (var reader = XmlReader.Create(stream))
				{
					while (reader.Read())
					{
						if (reader.NodeType == XmlNodeType.Element)
						{
							if (reader.Name == "SegmentPartBreakers")
							{
								retInfo.segmentPartBreakers = SegmentPartBreaker.LoadSegmentPartBreakers(reader);
							}
							else if (reader.Name == "InputHasBom")
							{
								// bool.Parse throws if the element holds anything other than
								// boolean text.
								retInfo.inputHasBom = bool.Parse(reader.ReadElementContentAsString());
							}
						}
					}
					reader.Close();
				}
			}
			return retInfo;
		}
	}
}

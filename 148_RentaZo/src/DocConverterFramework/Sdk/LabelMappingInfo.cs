/*
 * Saves a list of FilterLabelMapping entries to a directory and loads them back.
 * SaveLabelMappingInfo writes the list as nested XML to LabelMappingInfo.xml, passes that file to
 * ZipIOHelper.CompressFile as LabelMappingInfo.zip and then deletes the XML. LoadLabelMappingInfo
 * hands the zip to ZipIOHelper.ExtractFile with a temporary folder, reads LabelMappingInfo.xml
 * from there and rebuilds the mappings with a forward-only XmlReader. Both methods use
 * DocConverterFileSystem.Default, and the element names must match between writer and reader.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Text;
using System.Xml;
using Bridarix.Utils;
using RentaZo.Utils.Zip;

namespace RentaZo.DocConverterFramework.Sdk
{
	public class LabelMappingInfo
	{
		private const string LabelMappingInfoZip = "LabelMappingInfo.zip";
		private const string LabelMappingInfoXml = "LabelMappingInfo.xml";

		private const string LabelMappingInfoElement = "LabelMappingInfo";
		private const string LabelMappingsElement = "LabelMappings";
		private const string LabelMappingElement = "LabelMapping";
		private const string MainFilterLabelElement = "MainFilterLabel";
		private const string SectionLabelElement = "SectionLabel";
		private const string SubFilterLabelElement = "SubFilterLabel";

		#region --- Properties ---
		/// <summary>
		/// Stored label mapping information of the sections.
		/// </summary>
		public List<FilterLabelMapping> LabelMappings
		{
			// Returns the stored list itself, not a copy, so changes made through it alter this
			// instance; LoadLabelMappingInfo relies on this to fill its result.
			get { return this.labelMappings; }
		}
		#endregion

		#region --- Fields ---
		/// <summary>
		/// Stored label mapping information of the sections.
		/// </summary>
		private List<FilterLabelMapping> labelMappings = new List<FilterLabelMapping>();
		#endregion

		/// <summary>
		/// Default constructor.
		/// </summary>
		/// <param name="labelMappings">Label mapping information.</param>
		public LabelMappingInfo(List<FilterLabelMapping> labelMappings)
		{
			this.labelMappings = labelMappings;
		}

		/// <summary>
		/// Saves the stored label mapping information.
		/// </summary>
		/// <param name="storageDirPath">Path to where the saved label mapping information file should be stored.</param>
		public void SaveLabelMappingInfo(string storageDirPath)
		{
			IFileSystem fs = DocConverterFileSystem.Default;
			string labelMappingInfoFilePath = Path.Combine(storageDirPath, LabelMappingInfoXml);
			using (var destStream = fs.File.Create(labelMappingInfoFilePath))
			{
				var xmlSettings = new XmlWriterSettings
				{
					Encoding = Encoding.UTF8,
					Indent = true
				};

				using (var destWriter = XmlWriter.Create(destStream, xmlSettings))
				{
					destWriter.WriteStartDocument();
					destWriter.WriteStartElement(LabelMappingInfoElement);
					destWriter.WriteStartElement(LabelMappingsElement);
					// Each mapping becomes one LabelMapping element with MainFilterLabel,
					// SectionLabel and SubFilterLabel children; the reader matches these by name,
					// not by order.
					foreach (FilterLabelMapping labelMapping in this.labelMappings)
					{
						destWriter.WriteStartElement(LabelMappingElement);
						destWriter.WriteStartElement(MainFilterLabelElement);
						destWriter.WriteValue(labelMapping.MainFilterLabel);
						destWriter.WriteEndElement();
						destWriter.WriteStartElement(SectionLabelElement);
						destWriter.WriteValue(labelMapping.FirstSectionLabel);
						destWriter.WriteEndElement();
						destWriter.WriteStartElement(SubFilterLabelElement);
						destWriter.WriteValue(labelMapping.FirstSubFilterLabel);
						destWriter.WriteEndElement();
						destWriter.WriteEndElement();
					}
					// Full end elements write an explicit closing tag, so an empty list still
					// produces a separate closing tag instead of a self-closing one.
					destWriter.WriteFullEndElement();
					destWriter.WriteFullEndElement();
					destWriter.WriteEndDocument();
					destWriter.Close();
				}
			}
			// Both writers are disposed by this point, so the XML is complete and closed before it
			// is compressed; the XML is then removed with IOHelper.DeleteFileRetry if it still
			// exists.
			ZipIOHelper.CompressFile(labelMappingInfoFilePath, Path.Combine(storageDirPath, LabelMappingInfoZip), LabelMappingInfoXml);
			if (fs.File.Exists(labelMappingInfoFilePath))
			{
				IOHelper.DeleteFileRetry(labelMappingInfoFilePath);
			}
		}

		/// <summary>
		/// Loads the stored label mapping information.
		/// </summary>
		/// <param name="storageDirPath">Path to where the saved label mapping information file is stored.</param>
		/// <returns>Label mapping information object with the saved label mapping information.</returns>
		public static LabelMappingInfo LoadLabelMappingInfo(string storageDirPath)
		{
			IFileSystem fs = DocConverterFileSystem.Default;
			LabelMappingInfo retVal = new LabelMappingInfo(new List<FilterLabelMapping>());
			string labelMappingInfoZipFilePath = Path.Combine(storageDirPath, LabelMappingInfoZip);
			// A directory without the zip gives an empty LabelMappingInfo instead of an error, and
			// so does a missing XML after extraction below.
			if (!fs.File.Exists(labelMappingInfoZipFilePath))
			{
				return retVal;
			}

			using (TempPathHelper.GetTempFolderForScope(out string tempDir))
			{
				ZipIOHelper.ExtractFile(labelMappingInfoZipFilePath, tempDir);
				string labelMappingInfoXmlPath = Path.Combine(tempDir, LabelMappingInfoXml);
				if (!fs.File.Exists(labelMappingInfoXmlPath))
				{
					return retVal;
				}

				int currentMainFilterNode = -1;
				int currentSectionNode = -1;
				int currentSubFilterNode = -1;

				// ReadElementContentAsInt consumes the whole element and leaves the reader on the
				// next node, so this flag skips the next Read. After MainFilterLabel is read, the
				// reader already sits on SectionLabel, and another Read would step past it and
				// lose that value.
				bool nodeIsEmpty = false;
				using (var sourceStream = fs.File.OpenRead(labelMappingInfoXmlPath))
				{
					using (var sourceReader = XmlReader.Create(sourceStream))
					{
						while (!sourceReader.EOF)
						{
							if (!nodeIsEmpty)
								sourceReader.Read();
							nodeIsEmpty = false;
							switch (sourceReader.NodeType)
							{
								case XmlNodeType.Element:
									switch (sourceReader.Name)
									{
										case LabelMappingElement:
											// The three values reset to -1 at the start of each
											// LabelMapping, so a child missing from one mapping
											// gives -1 instead of the previous mapping's value.
											currentMainFilterNode = -1;
											currentSectionNode = -1;
											currentSubFilterNode = -1;
											break;
										case MainFilterLabelElement:
											currentMainFilterNode = sourceReader.ReadElementContentAsInt();
											nodeIsEmpty = true;
											break;
										case SectionLabelElement:
											currentSectionNode = sourceReader.ReadElementContentAsInt();
											nodeIsEmpty = true;
											break;
										case SubFilterLabelElement:
											currentSubFilterNode = sourceReader.ReadElementContentAsInt();
											nodeIsEmpty = true;
											break;
									}
									break;
								case XmlNodeType.EndElement:
									if (sourceReader.Name == LabelMappingElement)
									{
										// A mapping is added only at the LabelMapping end tag,
										// after all its children are read; a self-closing
										// LabelMapping has no end node and adds nothing.
										retVal.LabelMappings.Add(new FilterLabelMapping(currentMainFilterNode, currentSectionNode, currentSubFilterNode));
									}
									break;
							}
						}
						sourceReader.Close();
					}
				}
			}
			
			return retVal;
		}
	}
}

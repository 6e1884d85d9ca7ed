/*
 * Reads and writes a filter configuration nested inside a larger XML file. It is stored as an
 * element named by the caller, which carries the converter name and holds the configuration's own
 * XML.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;
using System.IO.Abstractions;

namespace RentaZo.DocConverterFramework.Sdk
{
	public class InnerConfigHandler
	{
		private const string Att_ConverterName = "convertername";

		/// <summary>
		/// The reader must sit on the wrapper element. The converter name picks a default
		/// configuration, which is then loaded from the UTF-8 bytes of the following
		/// RentaZoFilterConfiguration element. If any check fails, InvalidDataException is thrown.
		/// </summary>
		public static DocumentConverterConfigurationBase LoadInnerConfig(XmlTextReader reader, string innerConfigTagName)
		{
			if (reader.Name != innerConfigTagName)
			{
				throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
			}

			if (reader.MoveToAttribute(InnerConfigHandler.Att_ConverterName) == false)
			{
				throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
			}

			string converterName = reader.Value;

			if (reader.ReadToFollowing("RentaZoFilterConfiguration") == false)
			{
				throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
			}

			string resourceFile = reader.ReadOuterXml();

			byte[] binData = Encoding.UTF8.GetBytes(resourceFile);

			DocumentConverterConfigurationBase defaultConfig = DocumentConverterFactoryProvider.Instance.GetConverterByFilterName(converterName, null).GetDefaultConfiguration(null, null);

			using (MemoryStream ms = new MemoryStream(binData))
			{
				defaultConfig.LoadDataContent(ms);
			}

			return defaultConfig;
		}

		public static void SaveInnerConfig(XmlTextWriter writer, string innerConfigTagName,
			DocumentConverterConfigurationBase config)
		{
            IFileSystem fileSystem = DocConverterFileSystem.Default;

            writer.WriteStartElement(innerConfigTagName);

			writer.WriteAttributeString(InnerConfigHandler.Att_ConverterName, config.ConverterName);

			writer.WriteWhitespace(Environment.NewLine);

			// SaveDataContent writes to a stream, so the content passes through a temporary file.
			// It is copied in unescaped with WriteRaw before the file is deleted.
			string tempPath = Bridarix.Utils.TempPathHelper.GetTempFileNameC(null);

			using (Stream stream = fileSystem.FileStream.New(tempPath, FileMode.Create))
			{
				config.SaveDataContent(stream);
			}

			using (FileSystemStream stream = fileSystem.File.OpenRead(tempPath))
			{
				using (StreamReader sr = new StreamReader(stream))
				{
					writer.WriteRaw(sr.ReadToEnd());
					writer.WriteWhitespace(Environment.NewLine);
				}
			}
			fileSystem.File.Delete(tempPath);

			// WriteFullEndElement emits a separate closing tag, never a self-closing one.
			writer.WriteFullEndElement();

		}
	}
}

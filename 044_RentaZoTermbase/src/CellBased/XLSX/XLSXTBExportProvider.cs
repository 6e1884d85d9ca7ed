/*
 * Builds an .xlsx file by streaming. Configure unpacks an embedded workbook template, copies it to
 * a second temp folder, and leaves the sheet's sheetData and the sharedStrings sst elements open
 * in writers. Each cell appends one shared string and one sheet cell that points at that string's
 * index, and row ends close the row element. EndFile copies the rest of both template files, sets
 * the column range when there are several header columns, and zips the export folder into the
 * output stream. CellBasedStateManager checks the order of calls, starting with Configure.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using Bridarix.Utils;
using RentaZo.Termbase.Common.CellBased;
using RentaZo.Termbase.CellBased.Export;
using RentaZo.Utils.Zip;

namespace RentaZo.Termbase.CellBased.XLSX
{
	public class XLSXTBExportProvider : ICellBasedTBExportProvider
	{
		private CellBasedTBProviderSettings settings;

		/// <summary>
		/// Temp folder holding the unpacked template, which is read from and never written to.
		/// </summary>
		private IDisposable tempFolder;

		/// <summary>
		/// Temp folder with the copy of the template whose sheet and shared strings are rewritten
		/// and then zipped.
		/// </summary>
		private IDisposable tempExportFolder;

		private string tempExportFolderPath;

		private XmlReader sheetReader;

		private XmlWriter sheetWriter;

		private XmlReader sharedStringsReader;

		private XmlWriter sharedStringsWriter;

		/// <summary>
		/// Index of the next shared string. Each cell adds exactly one si entry, so a cell's v
		/// value is its entry's position.
		/// </summary>
		private int sharedStringCounter;

		/// <summary>
		/// Counts header cells only. Row ends and the column update depend on it.
		/// </summary>
		private int columnCount;

		private readonly CellBasedStateManager stateManager = new CellBasedStateManager();

		/// <summary>
		/// Row and column numbers start at 1, as in spreadsheet cell references such as "A1".
		/// </summary>
		private int rowId = 1;

		private int columnId = 1;

		private bool isFirstColumn = true;

		public string DialogTextKey
		{
			get
			{
				return "XLSX";
			}
		}

		public bool UseEncoding
		{
			get
			{
				// The output is a zip written to the writer's base stream, not text through the
				// writer.
				return false;
			}
		}

		public void Configure(CellBasedTBProviderSettings settings)
		{
			stateManager.CheckConfigure();
			this.settings = settings;
			string tempFolderPath;
			tempFolder = TempPathHelper.GetTempFolderForScope(out tempFolderPath, null);
			tempExportFolder = TempPathHelper.GetTempFolderForScope(out tempExportFolderPath, null);
			// The template is a zip, so it is unpacked before its XML parts can be streamed.
			using (Stream sourceDocumentStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("RentaZo.Termbase.CellBased.XLSX.Resources.tb_export_template.xlsx"))
			{
				RentaZo.Utils.Zip.ZipIOHelper.ExtractFile(sourceDocumentStream, tempFolderPath);
			}
			IOHelper.CopyContentOfFolder(tempFolderPath, tempExportFolderPath, false);
			sheetReader = XmlReader.Create(Path.Combine(tempFolderPath, "xl\\worksheets\\sheet1.xml"));
			// XmlWriter.Create on a path replaces the copied file, so the export version is
			// rebuilt from the reader while the original stays in tempFolder.
			sheetWriter = XmlWriter.Create(Path.Combine(tempExportFolderPath, "xl\\worksheets\\sheet1.xml"));
			sharedStringsReader = XmlReader.Create(Path.Combine(tempFolderPath, "xl\\sharedStrings.xml"));
			sharedStringsWriter = XmlWriter.Create(Path.Combine(tempExportFolderPath, "xl\\sharedStrings.xml"));
			// Stops right after the start tags of sheetData and sst, so both stay open for the
			// rows and strings written later.
			copyReaderToWriter(sheetReader, sheetWriter, "sheetData");
			copyReaderToWriter(sharedStringsReader, sharedStringsWriter, "sst");
		}

		private string getExcelColumnNameFromNumber(int columnNumber)
		{
			// Converts a 1-based number to letters in bijective base 26. For 28: (28-1)%26=1 gives
			// "B", then (28-1)/26=1 gives "A", which makes "AB". For 26: the remainder 25 gives
			// "Z", then (26-25)/26=0 ends the loop.
			int dividend = columnNumber;
			string columnName = string.Empty;
			while (dividend > 0)
			{
				int modulo = (dividend - 1) % 26;
				columnName = Convert.ToChar(65 + modulo).ToString() + columnName;
				dividend = (dividend - modulo) / 26;
			}
			return columnName;
		}

		public void WriteHeaderCell(string value)
		{
			stateManager.CheckWriteHeaderCell();
			// The first cell after a row end opens a new row element and resets the column to "A".
			if (isFirstColumn)
			{
				columnId = 1;
				sheetWriter.WriteRaw($"<row r=\"{rowId}\">");
				isFirstColumn = false;
			}
			sharedStringsWriter.WriteRaw("<si><t>");
			sharedStringsWriter.WriteString(value);
			sharedStringsWriter.WriteRaw("</t></si>");
			// t="s" marks the value as a shared-string index, and s="1" applies the template's
			// header style.
			sheetWriter.WriteRaw($"<c r=\"{getExcelColumnNameFromNumber(columnId)}{rowId}\" s=\"1\" t=\"s\"><v>");
			sheetWriter.WriteString(sharedStringCounter.ToString());
			sheetWriter.WriteRaw("</v></c>");
			sharedStringCounter++;
			columnCount++;
			columnId++;
		}

		public void WriteContentCell(string value)
		{
			WriteContentCell(new CellContent(value));
		}

		public void WriteContentCell(CellContent content)
		{
			stateManager.CheckWriteContentCell();
			if (isFirstColumn)
			{
				columnId = 1;
				sheetWriter.WriteRaw($"<row r=\"{rowId}\">");
				isFirstColumn = false;
			}
			string source = content.Content;
			// Removes characters that are not allowed in XML. A surrogate is kept only when it
			// forms a valid pair with its neighbour, a high surrogate before a low one, so
			// characters outside the BMP survive.
			string value = new string(source.Where((char ch, int i) => XmlConvert.IsXmlChar(ch) || (i + 1 < source.Length && XmlConvert.IsXmlSurrogatePair(source[i + 1], ch)) || (i > 0 && XmlConvert.IsXmlSurrogatePair(ch, source[i - 1]))).ToArray());
			sharedStringsWriter.WriteRaw("<si><t>");
			sharedStringsWriter.WriteString(value);
			sharedStringsWriter.WriteRaw("</t></si>");
			sheetWriter.WriteRaw($"<c r=\"{getExcelColumnNameFromNumber(columnId)}{rowId}\" t=\"s\"");
			// Bold content gets style 2. Other content cells get no style attribute.
			if (content.HasFlagValue(CellContent.CellContentFlags.Bold, true))
			{
				sheetWriter.WriteRaw(" s=\"2\"");
			}
			sheetWriter.WriteRaw("><v>");
			sheetWriter.WriteString(sharedStringCounter.ToString());
			sheetWriter.WriteRaw("</v></c>");
			sharedStringCounter++;
			columnId++;
		}

		public void EndHeaderRow()
		{
			stateManager.CheckEndHeaderRow();
			// A row is closed and the row number advanced only once at least one header cell has
			// been written.
			if (columnCount != 0)
			{
				sheetWriter.WriteRaw("</row>");
				isFirstColumn = true;
				rowId++;
			}
		}

		public void EndContentRow()
		{
			stateManager.CheckEndContentRow();
			if (columnCount != 0)
			{
				sheetWriter.WriteRaw("</row>");
				isFirstColumn = true;
				rowId++;
			}
		}

		public void EndFile()
		{
			stateManager.CheckEndFile();
			// Without a tag name this copies the rest of each template file, including the closing
			// tags of the still-open sheetData and sst.
			copyReaderToWriter(sheetReader, sheetWriter);
			copyReaderToWriter(sharedStringsReader, sharedStringsWriter);
			// The readers and writers are disposed before the files are rewritten or zipped, so
			// all output is flushed to disk first.
			sheetReader?.Dispose();
			sheetWriter?.Dispose();
			sharedStringsReader?.Dispose();
			sharedStringsWriter?.Dispose();
			tempFolder?.Dispose();
			// Only with two or more header columns is the template's col range rewritten.
			if (columnCount > 1)
			{
				updateColumnCount();
			}
			RentaZo.Utils.Zip.ZipIOHelper.CompressDirectory(tempExportFolderPath, settings.WriterToUse.BaseStream);
			tempExportFolder?.Dispose();
			// Clearing these fields keeps Dispose from acting on them again after EndFile.
			sheetReader = null;
			sheetWriter = null;
			tempFolder = null;
			tempExportFolder = null;
		}

		private static void copyReaderToWriter(XmlReader reader, XmlWriter writer, string tagNameToBreak = null)
		{
			// Copies node by node. Each element's start tag and attributes are written, and empty
			// elements are closed at once. When an element's name matches tagNameToBreak, copying
			// stops after its start tag, leaving it open and the reader positioned inside it.
			while (!reader.EOF)
			{
				reader.Read();
				if (reader.NodeType == XmlNodeType.Element)
				{
					writer.WriteStartElement(reader.Prefix, reader.LocalName, reader.NamespaceURI);
					writer.WriteAttributes(reader, true);
					if (reader.LocalName == tagNameToBreak)
					{
						break;
					}
					if (reader.IsEmptyElement)
					{
						writer.WriteEndElement();
					}
				}
				else
				{
					copyNonElementNode(reader, writer);
				}
			}
		}

		private void updateColumnCount()
		{
			// Streams the exported sheet into a temp file. The max attribute of each col element
			// is replaced with columnCount, and every other node is copied unchanged. The temp
			// file then overwrites the sheet.
			string tempFilePath = null;
			using (TempPathHelper.GetTempFileForScope(out tempFilePath, null, null))
			{
				// Reuses the sheetReader and sheetWriter fields. The using blocks dispose them
				// before the file copy.
				using (sheetReader = XmlReader.Create(Path.Combine(tempExportFolderPath, "xl\\worksheets\\sheet1.xml")))
				{
					using (sheetWriter = XmlWriter.Create(tempFilePath))
					{
						while (!sheetReader.EOF)
						{
							sheetReader.Read();
							if (sheetReader.NodeType == XmlNodeType.Element)
							{
								if (sheetReader.LocalName == "col")
								{
									sheetWriter.WriteStartElement(sheetReader.Prefix, sheetReader.LocalName, sheetReader.NamespaceURI);
									while (sheetReader.MoveToNextAttribute())
									{
										if (sheetReader.LocalName == "max")
										{
											sheetWriter.WriteAttributeString("max", columnCount.ToString());
										}
										else
										{
											sheetWriter.WriteAttributeString(sheetReader.LocalName, sheetReader.Prefix, sheetReader.Value);
										}
									}
									// The reader moves back from the attributes to the element,
									// because IsEmptyElement is only meaningful on the element
									// node.
									sheetReader.MoveToElement();
									if (sheetReader.IsEmptyElement)
									{
										sheetWriter.WriteEndElement();
									}
								}
								else
								{
									copyElementNode(sheetReader, sheetWriter);
								}
							}
							else
							{
								copyNonElementNode(sheetReader, sheetWriter);
							}
						}
					}
				}
				File.Copy(tempFilePath, Path.Combine(tempExportFolderPath, "xl\\worksheets\\sheet1.xml"), true);
			}
		}

		private static void copyElementNode(XmlReader reader, XmlWriter writer)
		{
			writer.WriteStartElement(reader.Prefix, reader.LocalName, reader.NamespaceURI);
			writer.WriteAttributes(reader, true);
			if (reader.IsEmptyElement)
			{
				writer.WriteEndElement();
			}
		}

		private static void copyNonElementNode(XmlReader reader, XmlWriter writer)
		{
			// Maps each non-element node to the matching writer call. EndElement uses
			// WriteFullEndElement so closing tags are always written out, and node types not
			// listed here are dropped.
			switch (reader.NodeType)
			{
			case XmlNodeType.CDATA:
				writer.WriteCData(reader.Value);
				break;
			case XmlNodeType.Text:
				writer.WriteString(reader.Value);
				break;
			case XmlNodeType.Whitespace:
			case XmlNodeType.SignificantWhitespace:
				writer.WriteWhitespace(reader.Value);
				break;
			case XmlNodeType.EntityReference:
				writer.WriteEntityRef(reader.Name);
				break;
			case XmlNodeType.ProcessingInstruction:
			case XmlNodeType.XmlDeclaration:
				writer.WriteProcessingInstruction(reader.Name, reader.Value);
				break;
			case XmlNodeType.DocumentType:
				writer.WriteDocType(reader.Name, reader.GetAttribute("PUBLIC"), reader.GetAttribute("SYSTEM"), reader.Value);
				break;
			case XmlNodeType.Comment:
				writer.WriteComment(reader.Value);
				break;
			case XmlNodeType.EndElement:
				writer.WriteFullEndElement();
				break;
			}
		}

		public void Dispose()
		{
			// Releases whatever is still open, such as when EndFile was never reached.
			sheetReader?.Dispose();
			sheetWriter?.Dispose();
			sharedStringsReader?.Dispose();
			sharedStringsWriter?.Dispose();
			tempFolder?.Dispose();
			tempExportFolder?.Dispose();
		}
	}
}

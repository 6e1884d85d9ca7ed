/*
 * Builds an XLSX workbook from an embedded template by streaming XML. Configure extracts the
 * template, copies it to a second temporary folder, and copies the template's sheet and
 * shared-strings XML into that copy up to the opening sheetData and sst tags, which stay open.
 * Each cell then adds a shared string and a cell that points to it by index, and a row is opened
 * at its first cell. EndFile copies the rest of both templates, closes the files, sets the col max
 * attribute when there is more than one column, and zips the folder into the output stream.
 */
using Bridarix.Utils;
using RentaZo.Common.Job;
using RentaZo.Termbase.Common.CellBased;
using RentaZo.Utils.Zip;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;

namespace RentaZo.Termbase.CellBased.Export.Xlsx
{
	public class TermbaseXlsxExportProvider : ICellBasedTBExportProvider, IDisposable
	{
		private readonly CellBasedStateManager stateManager = new CellBasedStateManager();

		private CellBasedTBProviderSettings settings;

		private IDisposable tempFolder;

		private IDisposable tempExportFolder;

		private string tempExportFolderPath;

		private XmlReader sheetReader;

		private XmlWriter sheetWriter;

		private XmlReader sharedStringsReader;

		private XmlWriter sharedStringsWriter;

		private int rowId = 1;

		private int columnId = 1;

		/// <summary>
		/// The index of the next shared string, which equals the number of entries written so far.
		/// </summary>
		private int sharedStringCounter;

		/// <summary>
		/// This counts header cells only; its value goes into the col elements and also decides
		/// whether rows get closed.
		/// </summary>
		private int columnCount;

		private bool isFirstColumn = true;

		private const string SheetRelPath = "xl\\worksheets\\sheet1.xml";

		private const string SharedStringsPath = "xl\\sharedStrings.xml";

		public string DialogTextKey => "XLSX";

		public bool UseEncoding => false;

		public void Configure(CellBasedTBProviderSettings settings)
		{
			stateManager.CheckConfigure();
			this.settings = settings;
			string outputFolder;
			tempFolder = TempPathHelper.GetTempFolderForScope(out outputFolder);
			tempExportFolder = TempPathHelper.GetTempFolderForScope(out tempExportFolderPath);
			// The template is read from the first folder and rewritten into the second, so no
			// reader and writer share a file.
			using (Stream resourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("RentaZo.Termbase.CellBased.Export.Xlsx.Resources.tb_export_template.xlsx"))
			{
				ZipIOHelper.ExtractFile(resourceStream, outputFolder);
			}
			IOHelper.CopyContentOfFolder(outputFolder, tempExportFolderPath);
			sheetReader = XmlReader.Create(Path.Combine(outputFolder, "xl\\worksheets\\sheet1.xml"));
			sheetWriter = XmlWriter.Create(Path.Combine(tempExportFolderPath, "xl\\worksheets\\sheet1.xml"));
			sharedStringsReader = XmlReader.Create(Path.Combine(outputFolder, "xl\\sharedStrings.xml"));
			sharedStringsWriter = XmlWriter.Create(Path.Combine(tempExportFolderPath, "xl\\sharedStrings.xml"));
			// Copying stops right after the opening tag, so the rows and strings written later
			// land inside sheetData and sst.
			CopyReaderToWriter(sheetReader, sheetWriter, "sheetData");
			CopyReaderToWriter(sharedStringsReader, sharedStringsWriter, "sst");
		}

		/// <summary>
		/// Converts a one-based column number to letters: for 28, (27 % 26) = 1 gives B, then (28 -
		/// 1) / 26 = 1 gives A, so the result is "AB"; 26 gives "Z", and zero or less gives an
		/// empty string.
		/// </summary>
		private string GetExcelColumnNameFromNumber(int columnNumber)
		{
			int num = columnNumber;
			string text = string.Empty;
			while (num > 0)
			{
				int num2 = (num - 1) % 26;
				text = $"{Convert.ToChar(65 + num2)}{text}";
				num = (num - num2) / 26;
			}
			return text;
		}

		public void WriteHeaderCell(string value)
		{
			stateManager.CheckWriteHeaderCell();
			// The first cell of a row resets the column letters to A and opens the row element.
			if (isFirstColumn)
			{
				columnId = 1;
				sheetWriter.WriteRaw($"<row r=\"{rowId}\">");
				isFirstColumn = false;
			}
			sharedStringsWriter.WriteRaw("<si><t>");
			sharedStringsWriter.WriteString(value);
			sharedStringsWriter.WriteRaw("</t></si>");
			// t="s" makes the value an index into the shared strings, and s="1" selects the
			// template's style index 1 for header cells.
			sheetWriter.WriteRaw($"<c r=\"{GetExcelColumnNameFromNumber(columnId) + rowId}\" s=\"1\" t=\"s\"><v>");
			sheetWriter.WriteString(sharedStringCounter.ToString());
			sheetWriter.WriteRaw("</v></c>");
			// Strings are not deduplicated: each cell gets its own entry, even when the text
			// repeats.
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
			// Drops characters that XML 1.0 does not allow, because the writer would otherwise
			// throw on them; the halves of a surrogate pair are kept.
			string source = content.Content;
			string value = new string(source.Where((char ch, int i) => XmlConvert.IsXmlChar(ch) || (i + 1 < source.Length && XmlConvert.IsXmlSurrogatePair(source[i + 1], ch)) || (i > 0 && XmlConvert.IsXmlSurrogatePair(ch, source[i - 1]))).ToArray());
			sharedStringsWriter.WriteRaw("<si><t>");
			sharedStringsWriter.WriteString(value);
			sharedStringsWriter.WriteRaw("</t></si>");
			sheetWriter.WriteRaw($"<c r=\"{GetExcelColumnNameFromNumber(columnId) + rowId}\" t=\"s\"");
			// Translated content cells use the template's style index 2; other content cells get
			// no style attribute.
			if (content.HasFlagValue(CellContent.CellContentFlags.IsTranslated, true))
			{
				sheetWriter.WriteRaw(" s=\"2\"");
			}
			sheetWriter.WriteRaw("><v>");
			sheetWriter.WriteString(sharedStringCounter.ToString());
			sheetWriter.WriteRaw("</v></c>");
			sharedStringCounter++;
			// Content cells leave columnCount alone, so only the header cells set the number of
			// columns.
			columnId++;
		}

		public void EndHeaderRow()
		{
			stateManager.CheckEndHeaderRow();
			// A row is closed and rowId advanced only after at least one header cell has been
			// written in the file.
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
			// With no break tag, the rest of each template is copied: the closing sheetData and
			// sst tags and everything after them.
			CopyReaderToWriter(sheetReader, sheetWriter);
			CopyReaderToWriter(sharedStringsReader, sharedStringsWriter);
			sheetReader?.Dispose();
			// The writers must be closed before UpdateColumnCount and the zip step read their
			// files again.
			sheetWriter?.Dispose();
			sharedStringsReader?.Dispose();
			sharedStringsWriter?.Dispose();
			tempFolder?.Dispose();
			// With zero or one column, the template's col range is kept as it is.
			if (columnCount > 1)
			{
				UpdateColumnCount();
			}
			// The zip goes straight to the writer's base stream and does not pass through the text
			// writer.
			ZipIOHelper.CompressDirectory(tempExportFolderPath, settings.WriterToUse.BaseStream);
			tempExportFolder?.Dispose();
			sheetReader = null;
			sheetWriter = null;
			tempFolder = null;
			tempExportFolder = null;
		}

		/// <summary>
		/// Copies nodes one at a time. With tagNameToBreak set, it writes that element's start tag
		/// and attributes, then stops, leaving the element open in the writer and the reader just
		/// past it.
		/// </summary>
		private static void CopyReaderToWriter(XmlReader reader, XmlWriter writer, string tagNameToBreak = null)
		{
			while (!reader.EOF)
			{
				reader.Read();
				if (reader.NodeType == XmlNodeType.Element)
				{
					writer.WriteStartElement(reader.Prefix, reader.LocalName, reader.NamespaceURI);
					writer.WriteAttributes(reader, defattr: true);
					if (reader.LocalName == tagNameToBreak)
					{
						break;
					}
					// An empty element has no EndElement node, so it is closed here.
					if (reader.IsEmptyElement)
					{
						writer.WriteEndElement();
					}
				}
				else
				{
					CopyNonElementNode(reader, writer);
				}
			}
		}

		/// <summary>
		/// Rewrites the sheet into a temporary file, setting the max attribute of every col element
		/// to columnCount and copying every other node, then copies that file back over the sheet.
		/// </summary>
		private void UpdateColumnCount()
		{
			string text = Path.Combine(tempExportFolderPath, "xl\\worksheets\\sheet1.xml");
			using (TempPathHelper.GetTempFileForScope(out var outputFile))
			{
				// These reuse the sheetReader and sheetWriter fields, which are disposed when the
				// using blocks end.
				using (sheetReader = XmlReader.Create(text))
				{
					using (sheetWriter = XmlWriter.Create(outputFile))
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
									// Moves back from the last attribute to the element, so that
									// IsEmptyElement reads the element itself.
									sheetReader.MoveToElement();
									if (sheetReader.IsEmptyElement)
									{
										sheetWriter.WriteEndElement();
									}
								}
								else
								{
									CopyElementNode(sheetReader, sheetWriter);
								}
							}
							else
							{
								CopyNonElementNode(sheetReader, sheetWriter);
							}
						}
					}
				}
				File.Copy(outputFile, text, overwrite: true);
			}
		}

		private static void CopyElementNode(XmlReader reader, XmlWriter writer)
		{
			writer.WriteStartElement(reader.Prefix, reader.LocalName, reader.NamespaceURI);
			writer.WriteAttributes(reader, defattr: true);
			if (reader.IsEmptyElement)
			{
				writer.WriteEndElement();
			}
		}

		private static void CopyNonElementNode(XmlReader reader, XmlWriter writer)
		{
			switch (reader.NodeType)
			{
			case XmlNodeType.Document:
			case XmlNodeType.DocumentFragment:
			case XmlNodeType.Entity:
			case XmlNodeType.Notation:
			case XmlNodeType.EndEntity:
				break;
			case XmlNodeType.EndElement:
				writer.WriteFullEndElement();
				break;
			case XmlNodeType.Whitespace:
			case XmlNodeType.SignificantWhitespace:
				writer.WriteWhitespace(reader.Value);
				break;
			case XmlNodeType.Text:
				writer.WriteString(reader.Value);
				break;
			case XmlNodeType.EntityReference:
				writer.WriteEntityRef(reader.Name);
				break;
			case XmlNodeType.ProcessingInstruction:
			case XmlNodeType.XmlDeclaration:
				writer.WriteProcessingInstruction(reader.Name, reader.Value);
				break;
			case XmlNodeType.Comment:
				writer.WriteComment(reader.Value);
				break;
			case XmlNodeType.DocumentType:
				writer.WriteDocType(reader.Name, reader.GetAttribute("PUBLIC"), reader.GetAttribute("SYSTEM"), reader.Value);
				break;
			case XmlNodeType.CDATA:
				writer.WriteCData(reader.Value);
				break;
			}
		}

		public void Dispose()
		{
			// Releases whatever is still open when EndFile did not run or stopped part-way.
			sheetReader?.Dispose();
			sheetWriter?.Dispose();
			sharedStringsReader?.Dispose();
			sharedStringsWriter?.Dispose();
			tempFolder?.Dispose();
			tempExportFolder?.Dispose();
		}
	}
}

/*
 * Reads XLIFF segment content into LegacySegment objects, and provides helpers for legacy imports:
 * reader navigation, keyword lists, a base64 zipped filter configuration and a base64 zipped
 * preview. ReadSegment walks the nodes of a source or target element and builds the segment text.
 * It records placeholder parts, bold, italic and underline ranges from bpt/ept pairs, and other
 * inline tags parsed by the shared LegacyITagParser. Every tag and range is anchored to the text
 * length at the point it is met, so positions are character offsets into the segment text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using RentaZo.Migration.Document;
using System.Xml;
using K = Bridarix.Utils;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Checksum;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using Bridarix.Utils;
using RentaZo.Common;
using System.Linq;

namespace RentaZo.Migration
{
	internal class LegacyXliffImportPolicyBase
	{
		#region Tools
		/// <summary>
		/// Advances until the current node's name matches or the end is reached. It returns true
		/// when EOF was hit, that is, when the tag was not found. If the reader already sits on a
		/// node with that name, it does not move.
		/// </summary>
		public static bool ReadToTag(XmlTextReader xliff, string name)
		{
			while (!xliff.EOF && xliff.Name != name)
				xliff.Read();
			return xliff.EOF;
		}

		/// <summary>
		/// Leaves the reader on the first node that is not whitespace.
		/// </summary>
		public static void ReadWhiteSpace(XmlTextReader xliff)
		{
			while (!xliff.EOF && (xliff.NodeType == XmlNodeType.Whitespace || xliff.NodeType == XmlNodeType.SignificantWhitespace))
				xliff.Read();
		}
		#endregion

		LegacyITagParser parser = new LegacyITagParser();

		/// <summary>
		/// The reader must be on the source or target element (or on one of its attributes). The
		/// loop stops at the next node with that name, which is its end tag, and ReadEndElement
		/// then consumes it. An empty element yields an empty tag list and no char formats.
		/// </summary>
		public void ReadSegment(XmlTextReader xliff, LegacySegment s, bool source)
		{
			List<LegacyCharFormat> LegacyCharFormats = new List<LegacyCharFormat>();
			List<LegacyTag> Tags = new List<LegacyTag>();
			List<int> cfIndexes = new List<int>();
			xliff.MoveToElement();
			bool emptyElement = xliff.IsEmptyElement;

			xliff.Read();
			if (!emptyElement)
			{
				while (xliff.Name != (source ? "source" : "target"))
				{
					switch (xliff.NodeType)
					{
						case XmlNodeType.Text:
						case XmlNodeType.Whitespace:
						case XmlNodeType.SignificantWhitespace:
							// Text is added to whatever s.Text already holds. Tabs and line breaks
							// are dropped from the whole accumulated text.
							string txt = s.Text + xliff.Value;
							if (txt.Contains('\t') || txt.Contains('\r') || txt.Contains('\n'))
							{
								txt = txt.Replace("\t", "");
								txt = txt.Replace("\r", "");
								txt = txt.Replace("\n", "");
							}
							s.resetText(txt);
							break;

						case XmlNodeType.Element:
							switch (xliff.Name)
							{
								// An x element becomes a placeholder part at the current text
								// offset. If it has content, that content is skipped up to its end
								// tag.
								case "x":
									if (xliff.MoveToAttribute("id"))
									{
										LegacySegmentPart itr = new LegacySegmentPart();
										itr.HasFollowingObject = true;
										itr.pos = s.Text.Length;
										itr.PartID = xliff.Value;
										Tags.Add(itr);
										xliff.MoveToElement();
										if (!xliff.IsEmptyElement)
										{
											while (!(xliff.NodeType == XmlNodeType.EndElement && xliff.Name == "x"))
												xliff.Read();
										}
									}
									else
									{
										string msg = RentaZoResourceManager.Instance.GetString("BiLingXliffImporter.SegPartIdMissing");
										throw new ApplicationException(msg);
									}
									break;
								case "bpt":
								case "ept":
								case "ph":
								case "it":
									// The column is read before the reader moves onto attributes,
									// so the error message points at the element.
									int linePos = xliff.LinePosition;
									string elName = xliff.Name;
									if (xliff.MoveToAttribute("ctype"))
									{
										// A bpt with a formatting ctype opens a range at the
										// current offset. Its numeric id goes to cfIndexes at the
										// same index as the format in LegacyCharFormats, so the
										// two lists stay parallel. Formatting elements of other
										// kinds are only skipped.
										if (xliff.Value == "bold" || xliff.Value == "italic" || xliff.Value == "underline" || xliff.Value == "underlined")
										{
											if (elName == "bpt")
											{
												LegacyCharFormat cf = new LegacyCharFormat();
												switch (xliff.Value)
												{
													case "bold": cf.FormatType = LegacyCharFormatType.Bold; break;
													case "italic": cf.FormatType = LegacyCharFormatType.Italics; break;
													case "underlined":
													case "underline": cf.FormatType = LegacyCharFormatType.Underline; break;
												}
												cf.Start = s.Text.Length;
												LegacyCharFormats.Add(cf);

												if (xliff.MoveToAttribute("id"))
													cfIndexes.Add(int.Parse(xliff.Value));
												else
												{
													string msg = RentaZoResourceManager.Instance.GetString("BiLingXliffImporter.IdMissing");
													throw new ApplicationException(msg);
												}
											}
											xliff.ReadString();
											break;
										}
									}

									// An ept whose id matches an open formatting bpt closes that
									// range, but only when its content is "{}".
									int? closesCfId = null;
									if (elName == "ept" && xliff.MoveToAttribute("id"))
									{
										int id = int.Parse(xliff.Value);
										if (cfIndexes.Contains(id))
											closesCfId = id;
									}

									string inlineText = xliff.ReadString();
									if(inlineText.Trim() == "{}")
									{
										//empty inline tag
										if(closesCfId.HasValue)
										{
											// Example: bold opened at offset 5, then "abc" read,
											// so the closing ept gives Length 8 - 5 = 3. The entry
											// is read, changed and stored back into the list.
											int cfi = cfIndexes.IndexOf(closesCfId.Value);
											LegacyCharFormat cf = LegacyCharFormats[cfi];
											cf.Length = s.Text.Length - cf.Start;
											LegacyCharFormats[cfi] = cf;
										}
										break;
									}

									// Other content must parse as one inline tag. The error
									// message includes the line, the column, the raw text and an
									// XML-escaped copy.
									LegacyITag lTag = parser.ResolveInline(inlineText);
									if (lTag == null)
									{
										string insecureText = inlineText
											.Replace("&", "&amp;")
											.Replace("<", "&lt;")
											.Replace(">", "&gt;")
											.Replace("\"", "&quot;")
											.Replace("\'", "&apos;");
										string msg = String.Format(RentaZoResourceManager.Instance.GetString("BiLingXliffImporter.InlineTagCouldNotBeParsed"), xliff.LineNumber, linePos, inlineText, insecureText);
										throw new ApplicationException(msg);
									}

									lTag.Position = s.Text.Length;
									Tags.Add(lTag);
									break;

								default:
									break;
							}
							break;

						default:
							// Any node type other than text, whitespace or element inside the
							// segment stops the import.
							throw new ApplicationException("Something went wrong with this file.");
					}

					xliff.Read();
				}
				xliff.ReadEndElement();
			}
			s.Tags = Tags;
			//Removing empty CharFormats
			for (int i = LegacyCharFormats.Count - 1; i >= 0; i--)
			{
				if (LegacyCharFormats[i].Length == 0)
				{
					LegacyCharFormats.RemoveAt(i);
				}
			}
			s.CharFormats = LegacyCharFormats.ToArray();
		}

		/// <summary>
		/// Re-reads UTF-8 bytes in Encoding.Default. ConvertToUTF8String does the reverse and is
		/// used on zip entry names. Both only change the text when Encoding.Default is not UTF-8.
		/// </summary>
		protected static string ConvertToANSIString(string unicodeString)
		{
			Encoding anSIEncoding = Encoding.Default;

			return anSIEncoding.GetString(Encoding.UTF8.GetBytes(unicodeString));
		}

		protected static string ConvertToUTF8String(string ANSIString)
		{
			Encoding anSIEncoding = Encoding.Default;

			return Encoding.UTF8.GetString(anSIEncoding.GetBytes(ANSIString));
		}



		public enum BilingXliffOrigin
		{
			RentaZoBiling,
			MonolingRefDoc,
			BilingRefDoc,
			AlignmentRefDoc,
			Unknown
		}

		/// <summary>
		/// Expects the reader on the keywords element. It collects text nodes up to the keywords
		/// end tag or EOF, and leaves the reader there.
		/// </summary>
		protected static List<string> ReadKeyWords(XmlTextReader orig)
		{
			List<string> keyWords = new List<string>();
			bool emptyKeyWords = orig.IsEmptyElement;
			orig.Read();
			if (emptyKeyWords)
				return keyWords;
			while (!orig.EOF && orig.LocalName != "keywords")
			{
				if (orig.NodeType == XmlNodeType.Text)
					keyWords.Add(orig.Value);
				orig.Read();
			}
			return keyWords;
		}

		/// <summary>
		/// Decodes the base64 text, unzips only the first zip entry and deserializes it with
		/// BinaryFormatter, restricted by KnownTypesSerializationBinder. Null or empty input
		/// returns null.
		/// </summary>
		protected DocumentConverterConfigurationBase CreateFilterConfig(string base64Config)
		{
			if (string.IsNullOrEmpty(base64Config))
				return null;

			byte[] configData = Convert.FromBase64String(base64Config);
			MemoryStream zipStream = new MemoryStream();
			zipStream.Write(configData, 0, configData.Length);
			zipStream.Position = 0;

			ZipInputStream stream = new ZipInputStream(zipStream);
			ZipEntry theEntry = stream.GetNextEntry();

			// Read form the mem stream
			MemoryStream unzipedData = new MemoryStream( );
			int size = 0;
			byte[] buffer = new byte[65536];
			while (true)
			{
				size = stream.Read(buffer, 0, buffer.Length);
				if (size > 0)
					unzipedData.Write(buffer, 0, size);
				else
					break;
			}

			unzipedData.Position = 0;

			// Now we have the unzipped configuration

			BinaryFormatter formatter = new BinaryFormatter { Binder = Bridarix.Utils.Serialization.KnownTypesSerializationBinder.Instance };
			return (DocumentConverterConfigurationBase)formatter.Deserialize(unzipedData);
		}

		/// <summary>
		/// Unpacks every entry into a new unique subfolder of the temp path and returns that
		/// folder. Null or empty input returns null.
		/// </summary>
		protected string CreatePreviewFolder(string base64Preview)
		{
			if (string.IsNullOrEmpty(base64Preview))
				return null;

			string tmpFolderPath = IOHelper.GetUniqueSubfolder(TempPathHelper.GetTempPathC(), "rdi");
			Directory.CreateDirectory(tmpFolderPath);

			MemoryStream zipStream = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(zipStream);
			writer.Write(Convert.FromBase64String(base64Preview));
			zipStream.Position = 0;
			
			using (ZipInputStream stream = new ZipInputStream(zipStream))
			{
				ZipEntry theEntry;
				while ((theEntry = stream.GetNextEntry()) != null)
				{
					DirectoryInfo dirInfo = new DirectoryInfo(tmpFolderPath);
					if (!dirInfo.Exists)
						dirInfo.Create();

					// Entries whose full path falls outside the folder are skipped, as are
					// directory entries. For example, with the folder C:\Temp\rdi1, the entry
					// "..\a.txt" resolves to C:\Temp\a.txt, which does not start with
					// "C:\Temp\rdi1\".
					string newFile = Path.GetFullPath(dirInfo.FullName + "\\" + ConvertToUTF8String(theEntry.Name));
					if (theEntry.IsDirectory || !newFile.StartsWith(dirInfo.FullName.TrimEnd('\\') + "\\", StringComparison.OrdinalIgnoreCase))
						continue;
					string dir = Path.GetDirectoryName(newFile);
					if (!Directory.Exists(dir)) 
						Directory.CreateDirectory(dir);

					using (FileStream streamWriter = File.Open(newFile, FileMode.Create, FileAccess.Write))
					{
						int size = 0;
						byte[] data = new byte[53000];
						while (true)
						{
							size = stream.Read(data, 0, data.Length);
							if (size > 0)
								streamWriter.Write(data, 0, size);
							else
								break;
						}
					}
				}
			}

			return tmpFolderPath;
		}

	}
}

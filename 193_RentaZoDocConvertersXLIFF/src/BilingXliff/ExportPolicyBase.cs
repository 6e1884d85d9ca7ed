/*
 * Supplies the export-side XLIFF helpers. WriteSegmentToXLIFF turns a segment's text, inline tags
 * and character formats into XLIFF inline elements, and writeTagText renders each inline tag as
 * entity-escaped markup text. WriteReferenceDocumentHeader writes a header that embeds a zipped
 * preview folder (built by CreateSkeletalData), tool details, keywords, and a zipped,
 * binary-serialized filter configuration, each stored as Base64. The remaining helpers delete
 * temporary files, re-read a string's UTF-8 bytes in the default code page, and check a progress
 * form for cancellation.
 */
namespace RentaZo.DocConverters.XLIFF.BilingXliff
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Xml;
	using ICSharpCode.SharpZipLib.Zip;
	using System.Xml.XPath;
	using System.IO;
	using System.Runtime.Serialization.Formatters.Binary;

	using RentaZo.Common;
	using RentaZo.DocConverterFramework;
	using RentaZo.Common.Interfaces;

using RentaZo.Activator.Common;

	public class ExportPolicyBase
	{
		protected static void WriteSegmentToXLIFF(RentaZo.Common.Segment s, XmlTextWriter xliff)
		{
			// Inline tag ids start above the character-format ids 0..Length-1 used below; with 2
			// formats, for example, the formats use 0 and 1 and the first inline tag gets 3.
			int tagid = s.CharFormats.Length + 1;

			s.ClearTagBuffers();
			// First pass: one id for each ITag in array order, positive when the tag has a
			// matching partner and negative when unpaired (later written as "it").
			List<int> tag_map = new List<int>();

			// Maps a close tag object to the id already given to its matching open tag.
			Hashtable ht = new Hashtable();
			
			for (int i = 0; i < s.ITags.Length; ++i)
			{
				switch(s.ITags[i].Type)
				{
					case ITagType.Close:
					{
						// A close tag that was already matched reuses its open tag's id, so the
						// bpt and ept share an id.
						if (ht.ContainsKey(s.ITags[i]))
						{
							tag_map.Add((int)ht[s.ITags[i]]);
							continue;
						}
						else
						{
							tag_map.Add(- tagid);
							++tagid;
							continue;
						}
					}

					case ITagType.Open:
					{
						string tag_name = s.ITags[i].Name;
						int depth = 0;
						bool found_pair = false;
						// Scans forward for a same-name close tag at depth 0; for <b><b></b></b>,
						// the first open sees an open (depth 1), then a close (depth 0), then
						// pairs with the last close.
						for (int j = i + 1; j < s.ITags.Length; ++j)
						{
							if (s.ITags[j].Name == tag_name)
							{
								if (s.ITags[j].Type == ITagType.Open)
								{
									++depth;
								}
								if (s.ITags[j].Type == ITagType.Close)
								{
									if (depth == 0)
									{
										ht.Add(s.ITags[j], tagid);
										found_pair = true;
										break;
									}
									else 
									{
										--depth;
										continue;
									}
								}
							}
						}

						if (found_pair)
						{
							tag_map.Add(tagid);
						}
						else
						{
							tag_map.Add(-tagid);
						}

						++tagid;
						continue;
					}

					case ITagType.OpenClose:
					{
						tag_map.Add(tagid);
						++tagid;
						continue;
					}
				}
			}

			// Second pass: visits each character position, plus one past the end so that tags and
			// format ends at the end of the text are still written.
			int tag_pointer = 0;
			int str_pointer = 0;
			while (str_pointer <= s.Text.Length)
			{
				// Every entry in Tags at or before this position is written before the character.
				// tag_map is consumed from the front, so ITags must appear in Tags in the same
				// order as in the ITags array.
				while (tag_pointer < s.Tags.Count && s.Tags[tag_pointer].pos <= str_pointer)
				{
					if (s.Tags[tag_pointer] is SegmentPart)
					{
						if ((s.Tags[tag_pointer] as SegmentPart).HasFollowingObject)
						{
							// last line feed hack
							if (tag_pointer == s.Tags.Count -1)
							{
								// Only a SegmentPart with a following object that is also the last
								// entry in Tags gets no "x" element.
								++tag_pointer;
								continue;
							}

							xliff.WriteStartElement("x");
							xliff.WriteAttributeString("id", (s.Tags[tag_pointer] as SegmentPart).PartID);
							xliff.WriteEndElement();
						}
					}

					if (s.Tags[tag_pointer] is ITag)
					{
						ITag the_tag = s.Tags[tag_pointer] as ITag;

						int tag_id = tag_map[0];
						tag_map.RemoveAt(0);

						string tag_type = "";
						if (the_tag.Type == ITagType.OpenClose)
						{
							tag_type = "ph";
						}
						else
						{
							if (tag_id > 0)
							{
								tag_type = the_tag.Type == ITagType.Open ? "bpt" : "ept";
							}
							else
							{
								// A negative id marks an unpaired tag; its sign is dropped and a
								// pos attribute records whether it opens or closes.
								tag_id = -tag_id;
								tag_type = "it";
							}
						}

						xliff.WriteStartElement(tag_type);

						xliff.WriteAttributeString("id", tag_id.ToString());
						if (tag_type == "it")
						{
							xliff.WriteAttributeString("pos", the_tag.Type == RentaZo.Common.ITagType.Open ? "open": "close");
						}
						System.Text.StringBuilder xml_tag = new System.Text.StringBuilder();
						writeTagText(xml_tag, the_tag);
						// WriteRaw is used because writeTagText has already entity-escaped the
						// markup.
						xliff.WriteRaw(xml_tag.ToString());
						xliff.WriteFullEndElement();
					}

					++tag_pointer;
				}

				// Each format writes a bpt with its index as id at its Start, and an ept with the
				// same id at Start+Length; a zero-length format writes both at the same position.
				for (int i = 0; i < s.CharFormats.Length; ++i)
				{
					CharFormat af = s.CharFormats[i];

					if (af.Start == str_pointer)
					{
						xliff.WriteStartElement("bpt");
						xliff.WriteAttributeString("id", i.ToString());
						string tag_type = "";

						switch(af.FormatType)
						{
							case CharFormatType.Bold:
							{
								tag_type = "bold";
								break;
							}

							case CharFormatType.Italic:
							{
								tag_type = "italic";
								break;
							}
							case CharFormatType.Underline:
							{
								tag_type = "underlined";
								break;
							}
							default:
								AsyncProcessingBase.ProcessingNoncriticalException.Throw("Unknown type");
								break;
						}

						xliff.WriteAttributeString("ctype", tag_type);

						xliff.WriteString("{}");

						xliff.WriteFullEndElement();
					}
					if (af.Start + af.Length == str_pointer)
					{
						xliff.WriteStartElement("ept");
						xliff.WriteAttributeString("id", i.ToString());
						xliff.WriteString("{}");
						xliff.WriteFullEndElement();
					}
				}

				if (str_pointer != s.Text.Length)
				{
					xliff.WriteString(s.Text[str_pointer].ToString());
				}
				++str_pointer;
			}
		}

		protected static void writeTagText(System.Text.StringBuilder sb, ITag it)
		{
			System.Text.StringBuilder sb2 = new System.Text.StringBuilder();

			sb.Append("&lt;");
			if (it.Type == RentaZo.Common.ITagType.Close)
			{
				sb.Append("/");
			}

			sb.Append(it.Name);

			for (int i = 0; i != it.Attributes.Length; ++i)
			{
				Attr a = it.Attributes[i];
				sb.Append(" ");
				sb.Append(a.Name);
				sb.Append("=&quot;");
				// sb2 is reset for each attribute so that earlier values do not carry over.
				sb2.Length = 0;
				if (a.TextHolderSegment == -1)
				{
					sb2.Insert(0, a.Value);
				}
				else
				{
					sb2.Insert(0, "@" + a.TextHolderSegment.ToString());
				}

				sb2.Replace("&", "&amp;");
				sb2.Replace("<", "&lt;");
				sb2.Replace(">", "&gt;");
				sb2.Replace("\"", "&quot;");
				sb2.Replace("'", "&apos;");
				sb2.Replace("&", "&amp;");

				sb.Append(sb2);

				sb.Append("&quot;");
			}

			if (it.Type == ITagType.OpenClose)
			{
				sb.Append(" /");
			}
			sb.Append("&gt;");

		}

		/// <summary>
		/// Deletes each listed file, ignoring any that fail, then empties the list.
		/// </summary>
		protected static void CleanUpFiles(List<string> usedFiles)
		{
			foreach (string file in usedFiles)
			{
				try
				{
					File.Delete(file);
				}
				catch
				{
				}
			}
			usedFiles.Clear();
		}

		/// <summary>
		/// Decodes the string's UTF-8 bytes with the system default code page.
		/// </summary>
		protected static string ConvertToANSIString(string unicodeString)
		{
			return System.Text.Encoding.Default.GetString(
				System.Text.Encoding.UTF8.GetBytes(unicodeString));
		}

		/// <summary>
		/// Writes header &gt; skl &gt; internal-file (the preview zip, when previewFolder is
		/// given), then a tool element, the mq:keywords list and mq:filterinformation.
		/// </summary>
		protected void WriteReferenceDocumentHeader(XmlTextWriter xliff, string previewFolder,
			List<string> keyWords, RentaZo.DocConverterFramework.Sdk.DocumentConverterConfigurationBase config)
		{
			xliff.WriteStartElement("header");
			xliff.WriteWhitespace("\r\n");
			xliff.WriteStartElement("skl");
			xliff.WriteWhitespace("\r\n");

			xliff.WriteStartElement("internal-file");
			if (previewFolder != null)
			{
				CreateSkeletalData(xliff, previewFolder);
			}
			xliff.WriteFullEndElement();

			xliff.WriteWhitespace("\r\n");
			xliff.WriteFullEndElement();
			xliff.WriteWhitespace("\r\n");

			xliff.WriteStartElement("tool");
			xliff.WriteAttributeString("tool-id", "MQ");
			xliff.WriteAttributeString("tool-name", "RentaZo"); 
			xliff.WriteAttributeString("tool-version", RentaZo.Common.Activation.ActivationHandler.GetMainProductVersion().ToString());
			xliff.WriteAttributeString("tool-company", "Bridarix");
			xliff.WriteEndElement();

			xliff.WriteWhitespace("\r\n");
			xliff.WriteStartElement("mq:keywords");
			foreach(string word in keyWords)
			{
				xliff.WriteWhitespace("\r\n");
				xliff.WriteStartElement("mq:keyword");
				// xml:space="preserve" keeps leading and trailing spaces in each keyword.
				xliff.WriteAttributeString("xml:space", "preserve");
				xliff.WriteString(word);
				xliff.WriteFullEndElement();
			}
			xliff.WriteFullEndElement();

			xliff.WriteWhitespace("\r\n");
			xliff.WriteStartElement("mq:filterinformation");
			if (config != null)
			{
				using (MemoryStream ms = new MemoryStream())
				{
					BinaryFormatter bf = new BinaryFormatter();
					// OnSerializing runs before BinaryFormatter serializes the config. The bytes
					// are then zipped as a single "FilterConfig" entry at level 9.
					config.OnSerializing();
					bf.Serialize(ms, config);
					using (MemoryStream ms2 = new MemoryStream())
					{
						using (ZipOutputStream s = new ZipOutputStream(ms2))
						{
							ZipEntry entry = new ZipEntry("FilterConfig");
							s.PutNextEntry(entry);
							s.SetLevel(9);

							byte[] Buffer = ms.ToArray();
							s.Write(Buffer, 0, Buffer.Length);
							// Finish completes the archive in ms2 before its bytes are
							// Base64-encoded into the element.
							s.Finish();
							string a = Convert.ToBase64String(ms2.ToArray());

							xliff.WriteString(a);
						}
					}
				}
			}
			xliff.WriteFullEndElement();
			xliff.WriteWhitespace("\r\n");
			xliff.WriteFullEndElement();
		}

		/// <summary>
		/// Zips every file under previewFolder and its subfolders, then writes the archive as
		/// Base64. Any exception is swallowed, and nothing is written if it occurs before
		/// WriteBase64.
		/// </summary>
		private void CreateSkeletalData(XmlTextWriter xliff, string previewFolder)
		{
			MemoryStream ms = new MemoryStream();
			ZipOutputStream zippedOutputStream = new ZipOutputStream(ms);
			try
			{
				DirectoryInfo gDirInfo = new DirectoryInfo(previewFolder);
				FileInfo[] gFileNames = gDirInfo.GetFiles("*.*",System.IO.SearchOption.AllDirectories);

				int size;
				const int dataLength = 64 * 1024;
				byte[] buf = new byte[dataLength];

				foreach (FileInfo file in gFileNames)
				{
					string shortName = file.FullName;
					// Makes the entry name relative; for example, "C:\prev\img\a.png" becomes
					// "img\a.png".
					shortName = shortName.Replace(previewFolder + @"\", "");
					ZipEntry entry = new ZipEntry(shortName); 
					entry.Flags = 6;
					zippedOutputStream.PutNextEntry(entry);
					FileStream sourceStream = new FileStream(file.FullName, FileMode.Open, FileAccess.Read);
					while (true)
					{
						size = sourceStream.Read(buf, 0, buf.Length);
						if (size <=0)
						{
							break;
						}
						zippedOutputStream.Write(buf, 0, size);
					}
					sourceStream.Close();
				}
				zippedOutputStream.Flush();
				// Finish writes the central directory, so ms holds a complete archive when it is
				// encoded.
				zippedOutputStream.Finish();
				ms.Position = 0;
				{
					byte[] buffer = ms.ToArray();
					xliff.WriteBase64(buffer, 0, buffer.Length);
				}
			}
			catch(Exception)
			{

			}
			finally
			{
				zippedOutputStream.Close();
				ms.Close();
			}
		}

		/// <summary>
		/// A null form counts as not cancelled.
		/// </summary>
		protected static bool isCancelled(ProgressForm progressForm)
		{
			return progressForm != null && progressForm.IsCancelled;
		}
	}
}

/*
 * Keeps a catalog of distinct rh-udv content snippets under integer ids starting at 1. AddContent
 * requires a snippet to open with rh-udv_start. A snippet made only of a script element and
 * RoboHelp markers is stored once and replaced by an <mq:rh-udv name=... id=... /> placeholder.
 * Any other snippet has its first and last <? ... ?> markers rewritten as <mq: ... /> elements.
 * SaveToStream writes the catalog as UTF-16 XML, and ProcessMRDFile reads it back from the end of
 * a file, copying the part before it to a temporary file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk;
using System.IO.Abstractions;

namespace RentaZo.DocConverters.HTML
{
	internal class RoboHelpContentCatalog
	{
		const string Tag_RentaZoRoboHelpContentCatalog = "RentaZoRoboHelpContentCatalog";
		const string Tag_RentaZoRoboHelpContent = "RentaZoRoboHelpContent";

		const string Att_Id = "id";

		/// <summary>
		/// Maps each id to its snippet; ids come from idCounter, so they run 1, 2, 3 in insertion
		/// order.
		/// </summary>
		private Dictionary<int, string> contents = new Dictionary<int, string>();

		private int idCounter = 0;

		internal int Count
		{
			get { return contents.Count; }
		}

		/// <summary>
		/// The first two characters are skipped and the name runs to the first space, tab or line
		/// break, so &lt;?rh-udv_start name="x"?&gt; gives rh-udv_start; a snippet without such a
		/// delimiter makes Substring throw. The placeholder name is the text between the first two
		/// quote characters, single or double.
		/// </summary>
		internal string AddContent(string content)
		{

			char[] delimiters = new char[] { ' ', '\t', '\r', '\n' };
			string first = content.Substring(2, content.IndexOfAny(delimiters) - 2);
			if (first != "rh-udv_start") throw new ApplicationException("Unexpected robohelp element.");

			
			bool isScriptContent = IsScriptContent(content);
			if (isScriptContent)
			{
				int id = AddContentIfNeeded(content);
				int nameStart = content.IndexOfAny(new char[] { '\'', '"' });
				if (nameStart < 0) throw new ApplicationException("Name expected as the first attribute in the content.");
				int nameEnd = content.IndexOfAny(new char[] { '\'', '"' }, nameStart + 1);
				if (nameEnd < 0) throw new ApplicationException("Name expected as the first attribute in the content.");
				string name = content.Substring(nameStart + 1, nameEnd - nameStart - 1);
				string result = "<mq:rh-udv name=\"" + name + "\" id=\"" + id.ToString() + "\" />";
				return result;
			}
			else
			{
				// Only the first marker and the part from the last <? onward are rewritten;
				// <?rh-udv_start name="a"?>text<?rh-udv_end?> becomes <mq:rh-udv_start
				// name="a"/>text<mq:rh-udv_end/>.
				int ind = content.IndexOf("?>") + 2;

				string beginning = content.Substring(0, ind);
				string newBeg = beginning;

				newBeg = newBeg.Replace("<?", "<mq:");
				newBeg = newBeg.Replace("?>", "/>");

				content = content.Remove(0, ind);

				content = newBeg + content;

				int ind2 = content.LastIndexOf("<?");
				string end = content.Substring(ind2);
				string newEnd = end;

				newEnd = newEnd.Replace("<?", "<mq:");
				newEnd = newEnd.Replace("?>", "/>");

				content = content.Remove(ind2);
				content += newEnd;

				return content;
			}
		}

		/// <summary>
		/// Searches the stored snippets one by one and returns the id of an identical one, or
		/// stores the snippet under the next id. ProcessMRDFile relies on this: entries must carry
		/// ids 1, 2, 3 in order with no repeated content, or the returned id differs and it throws.
		/// </summary>
		private int AddContentIfNeeded(string content)
		{
			int id;
			foreach (var element in contents)
				if (element.Value.CompareTo(content) == 0)
				{
					id = element.Key;
					return id;
				}
			contents.Add(++idCounter, content);
			return idCounter;
		}

		/// <summary>
		/// Parses the snippet and accepts it only when its top level holds nothing but whitespace,
		/// sscript events accepted by IsRobohelpInteresting, and one script element; anything
		/// inside a script element is allowed. A second top-level script, or any other tag,
		/// comment, CDATA or entity at top level, returns false, as does a snippet with no script
		/// at all.
		/// </summary>
		private bool IsScriptContent(string content)
		{
			MemoryStream stream = new MemoryStream();
			StreamWriter sw = new StreamWriter(stream);
			sw.Write(content);
			sw.Flush();
			stream.Position = 0;
			RentaZoXmlReader reader = new RentaZoXmlReader(new StreamReader(stream));
			bool isInnerScript = false;
			int level = 0; //For checking if </script> is in deeper level.
			while (!reader.EOF)
			{
				reader.Read();
				switch (reader.State)
				{
					// 105's reader gives text and whitespace alike as sbase: whitespace at top level is allowed.
					case RentaZoXmlReaderStates.sbase:
						if (level == 0 && !String.IsNullOrEmpty(reader.FullValue.Trim()))
							return false;
						break;
					case RentaZoXmlReaderStates.sscript:
						if (!IsRobohelpInteresting(reader.FullValue) && level == 0) return false;
						break;
					case RentaZoXmlReaderStates.scomment:
						if (level == 0) return false;
						break;
					case RentaZoXmlReaderStates.stag:
						if (reader.Name.ToLowerInvariant() == "script")
						{
							if (reader.Tag.Type == RentaZoXmlITagType.Opening)
							{
								if (isInnerScript && level == 0) return false;
								isInnerScript = true;
								level++;
							}
							if (reader.Tag.Type == RentaZoXmlITagType.Closing)
								level--;
						}
						else
						{
							if (level == 0)
								return false;
						}
						break;
					case RentaZoXmlReaderStates.scdata:
						if (level == 0) return false;
						break;
					case RentaZoXmlReaderStates.sentity:
						if (level == 0) return false;
						break;
					default:
						// Any reader state not listed here is treated as an error.
						throw new ArgumentOutOfRangeException();
				}
			}
			return isInnerScript;
		}

		/// <summary>
		/// True when the text contains &lt;? followed by one of the five RoboHelp names and then a
		/// space, tab, carriage return or line feed, so a longer word that merely starts with one
		/// of the names does not match.
		/// </summary>
		public static bool IsRobohelpInteresting(string pi)
		{
			return
				IsRobohelpInteresting(pi, "rh-udv_start") ||
				IsRobohelpInteresting(pi, "rh-udv_end") ||
				IsRobohelpInteresting(pi, "rh-cbt_start") ||
				IsRobohelpInteresting(pi, "rh-cbt_end") ||
				IsRobohelpInteresting(pi, "rh-ignored");
		}
		private static bool IsRobohelpInteresting(string pi, string robohelpname)
		{
			return
				pi.Contains("<?" + robohelpname + " ") ||
				pi.Contains("<?" + robohelpname + @"	") ||
				pi.Contains("<?" + robohelpname + "\r") ||
				pi.Contains("<?" + robohelpname + "\n");
		}

		/// <summary>
		/// Writes a line break, the catalog root and another line break, then one element per entry
		/// with its id attribute and the snippet as escaped text. Full end elements turn an empty
		/// snippet into an open and close tag pair, which ProcessMRDFile reads back as empty
		/// content.
		/// </summary>
		internal void SaveToStream(Stream mrd)
		{
			using (XmlTextWriter writer = new XmlTextWriter(mrd, System.Text.Encoding.Unicode))
			{
				writer.WriteString(Environment.NewLine);
				writer.WriteStartElement(Tag_RentaZoRoboHelpContentCatalog);
				writer.WriteString(Environment.NewLine);
				foreach (KeyValuePair<int, string> c in contents)
				{
					writer.WriteStartElement(Tag_RentaZoRoboHelpContent);
					writer.WriteAttributeString(Att_Id, c.Key.ToString());
					writer.WriteString(c.Value);
					writer.WriteFullEndElement();
				}
				writer.WriteFullEndElement();
			}
		}

		/// <summary>
		/// Reads the UTF-16 file line by line and copies lines to a new temporary file until a line
		/// that is only the catalog start tag. That line and everything after it are parsed as XML
		/// into a new catalog. processedMrdFile points to the temporary file only when a catalog
		/// was found; otherwise it keeps mrdPath. The temporary file is deleted when unused, and
		/// also on any exception before rethrowing.
		/// </summary>
		internal static RoboHelpContentCatalog ProcessMRDFile(string mrdPath, out string processedMrdFile)
		{
			IFileSystem fs = DocConverterFileSystem.Default;
			RoboHelpContentCatalog catalog = new RoboHelpContentCatalog();
			string tempFile = TempPathHelper.GetTempFileNameC();
			processedMrdFile = mrdPath;
			try
			{
				using (Stream existingStream = fs.File.OpenRead(mrdPath))
				using (StreamReader existingReader = new StreamReader(existingStream, System.Text.Encoding.Unicode))
				using (Stream outputStream = fs.File.Create(tempFile))
				using (StreamWriter outputWriter = new StreamWriter(outputStream, System.Text.Encoding.Unicode))
				{
					var sb = new System.Text.StringBuilder();
					// Becomes true once a line has been written, so a line break goes before every
					// line except the first and none follows the last.
					bool isFirstLine = false;
					while (!existingReader.EndOfStream)
					{
						string line = existingReader.ReadLine();
						if (line.Trim() == "<RentaZoRoboHelpContentCatalog>")
						{
							sb.Append(line);
							break;
						}
						
						if (isFirstLine)
							outputWriter.WriteLine();
						else
							isFirstLine = true;
						outputWriter.Write(line);
					}
					if (sb.Length > 0)
					{
						sb.Append(existingReader.ReadToEnd());
						MemoryStream streamIn = new MemoryStream();
						StreamWriter writerInput = new StreamWriter(streamIn, System.Text.Encoding.Unicode);
						writerInput.Write(sb.ToString());
						writerInput.Flush();
						streamIn.Position = 0;
						XmlTextReader catalogReader = new XmlTextReader(streamIn);
						// A null resolver keeps the reader from fetching external resources.
						catalogReader.XmlResolver = null;

						while (!catalogReader.EOF)
						{
							if (!catalogReader.ReadToFollowing(Tag_RentaZoRoboHelpContentCatalog))
								throw new ApplicationException();

							while (catalogReader.ReadToFollowing(Tag_RentaZoRoboHelpContent))
							{
								// After the id attribute, Read moves to the element's content, and
								// an immediate end element means an empty snippet; int.Parse
								// throws on an id that is not a number.
								catalogReader.MoveToAttribute(Att_Id);
								int id = int.Parse(catalogReader.Value);
								catalogReader.Read();
								if (catalogReader.NodeType != XmlNodeType.EndElement)
								{
									int readId = catalog.AddContentIfNeeded(catalogReader.ReadString());
									if (readId != id) throw new ApplicationException();
								}
								else
								{
									int readId = catalog.AddContentIfNeeded("");
									if (readId != id) throw new ApplicationException();
								}
							}
						}

						processedMrdFile = tempFile;
					}
				}
			}
			catch (Exception)
			{
				IOHelper.DeleteFileRetry(tempFile);
				throw;
			}
			if (processedMrdFile != tempFile)
				IOHelper.DeleteFileRetry(tempFile);
			return catalog;
		}

		internal string GetContent(int id)
		{
			// An unknown id makes the dictionary indexer throw KeyNotFoundException.
			return contents[id];
		}
	}
}

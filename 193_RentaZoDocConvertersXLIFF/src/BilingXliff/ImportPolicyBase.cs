using System;

using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.IO;

using System.Windows.Forms;

using System.Globalization;
using RentaZo.Common;
using RentaZo.Common.Utils;
using RentaZo.DocConverterFramework;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Checksum;
using ICSharpCode.SharpZipLib;
using System.Runtime.Serialization.Formatters.Binary;


using System.Windows.Forms.VisualStyles;

namespace RentaZo.DocConverters.XLIFF.BilingXliff
{
	/// <summary>
	/// A base class for the XLIFF import filter.
	/// </summary>
	public class ImportPolicyBase
	{
		/// <summary>
		/// Types of BilingXliff files
		/// </summary>
		public enum BilingXliffOrigin
		{
			RentaZoBiling, MonolingRefDoc, BilingRefDoc, AlignmentRefDoc, Unknown
		}

		private ITagParser parser = new ITagParser();
		protected List<string> skeletalFiles = new List<string>();
		protected string workingDir = null;

		/// <summary>
		/// A readtotag function used by various importers.
		/// </summary>
		/// <param name="xliff">The XML reader.</param>
		/// <param name="name">The tag name string.</param>
		/// <returns>True if EOF reached, false otherwise.</returns>
		public static bool ReadToTag(XmlTextReader xliff, string name)
		{
			while (!xliff.EOF && xliff.Name != name)
			{
				xliff.Read();
			}

			return xliff.EOF;
		}

		/// <summary>
		/// A readwhitespace function used by various importers.
		/// </summary>
		/// <param name="xliff">The XML reader.s</param>
		public static void ReadWhiteSpace(XmlTextReader xliff)
		{
			while (!xliff.EOF && (xliff.NodeType == XmlNodeType.Whitespace || xliff.NodeType == XmlNodeType.SignificantWhitespace))
			{
				xliff.Read();
			}
		}

		/// <summary>
		/// Importer for a segment (source or target) based on an XML reader.
		/// </summary>
		/// <param name="xliff">The XML reader.</param>
		/// <param name="s">The segment to read data into.</param>
		/// <param name="source">True iff this is a source segment to be read.</param>
		public void ReadSegment(XmlTextReader xliff, Segment s, bool source)
		{
			string errorMessage;
			List<CharFormat> formatHolder = new List<CharFormat>();
			List<Tag> tagHolder = new List<Tag>();
			List<int> rptHolder = new List<int>();

			// represents segments with no text
			bool IsEmptyElement = xliff.IsEmptyElement;
			xliff.Read();
			if (!IsEmptyElement)
			{
				while (xliff.Name != (source ? "source" : "target"))
				{
					switch (xliff.NodeType)
					{
						case XmlNodeType.Text:
						case XmlNodeType.Whitespace:
						case XmlNodeType.SignificantWhitespace:
							s.resetText(s.Text + xliff.Value);
							break;
						case XmlNodeType.Element:
							switch (xliff.Name)
							{
								case "x":
									if (xliff.MoveToAttribute("id"))
									{
										SegmentPart sp = new SegmentPart();
										sp.HasFollowingObject = true;
										sp.pos = s.Text.Length;
										sp.PartID = xliff.Value;
										tagHolder.Add(sp);
										break;
									}
									else
									{
										errorMessage = RentaZoResourceManager.Instance.GetString("BiLingXliffImporter.SegPartIdMissing");
										AsyncProcessingBase.ProcessingNoncriticalException.Throw(errorMessage);
										return;
									}
								case "ph":
								case "bpt":
								case "ept":
								case "it":
									// mq-supported inline tags...
									int linepos = xliff.LinePosition;
									string tName = xliff.Name;
									if (xliff.MoveToAttribute("ctype") &&
										(xliff.Value == "bold" || xliff.Value == "italic" || xliff.Value == "underline" || xliff.Value == "underlined"))
									{
										if (tName == "bpt")
										{
											CharFormat charFormat = new CharFormat();
											switch (xliff.Value)
											{
												case "bold":
													charFormat.FormatType = CharFormatType.Bold;
													break;
												case "italic":
													charFormat.FormatType = CharFormatType.Italic;
													break;
												case "underline":
												case "underlined":
													charFormat.FormatType = CharFormatType.Underline;
													break;
												default:
													break;
											}
											charFormat.Start = s.Text.Length;
											formatHolder.Add(charFormat);
											if (xliff.MoveToAttribute("id"))
											{
												rptHolder.Add(int.Parse(xliff.Value));
											}
											else
											{
												errorMessage = RentaZoResourceManager.Instance.GetString("BiLingXliffImporter.IdMissing");
												AsyncProcessingBase.ProcessingNoncriticalException.Throw(errorMessage);
												return;
											}
										}
										xliff.ReadString();
										break;
									}
									else if (tName == "ept" && xliff.MoveToAttribute("id"))
									{
										int id = int.Parse(xliff.Value);
										if (rptHolder.Contains(id))
										{
											int index = rptHolder.IndexOf(id);
											CharFormat charFormat = formatHolder[index];

											// this is safe as we always set the proper string at the end of this function
											charFormat.Length = s.Text.Length - charFormat.Start;
											formatHolder[index] = charFormat;
											xliff.ReadString();
											break;
										}
									}
									// one other possibility : the tags are *not* mq-supported tags (mostly fuzzy matched). Then, look for them
									// in our inline tag code and discard them if not found...
									string tagText = xliff.ReadString();
									ITag tag = parser.ResolveInline(tagText);
									if (tag == null)
									{
										string tagTextWithSemiolonEscaped = tagText.Replace("&", "&amp;")
											.Replace("<", "&lt;")
											.Replace(">", "&gt;")
											.Replace("\"", "&quot;")
											.Replace("'", "&apos;");

										string errorString = RentaZoResourceManager.Instance.GetString("BiLingXliffImporter.InlineTagCouldNotBeParsed");
										errorMessage = String.Format(errorString, xliff.LineNumber, linepos, tagText, tagTextWithSemiolonEscaped);

										AsyncProcessingBase.ProcessingNoncriticalException.Throw(errorMessage);
										return;
									}
									tag.Position = s.Text.Length;
									tagHolder.Add((Tag)tag);
									break;

								default:
									break;
							}
							break;
						default:
							AsyncProcessingBase.ProcessingNoncriticalException.Throw("Something went wrong with this file.");
							break;
					}
					xliff.Read();
				}
				xliff.ReadEndElement();
			}
			s.Tags = tagHolder;
			for (int i = formatHolder.Count - 1; i >= 0; i--)
			{
				// if formatting exists and its length is zero, than it represents no formatting
				if (formatHolder[i].Length == 0)
					formatHolder.RemoveAt(i);
			}
			s.CharFormats = formatHolder.ToArray();
		}

		/// <summary>
		/// Converts from Unicode string/(UTF8) to ANSI string.
		/// </summary>
		protected static string ConvertToANSIString(string unicodeString)
		{
			// convert from Unicode string/(UTF8) to ANSI string...
			return System.Text.Encoding.Default.GetString(System.Text.Encoding.UTF8.GetBytes(unicodeString));
		}

		/// <summary>
		/// Converts from ANSI string to Unicode string/(UTF8).
		/// </summary>
		protected static string ConvertToUTF8String(string ANSIString)
		{
			return System.Text.Encoding.UTF8.GetString(System.Text.Encoding.Default.GetBytes(ANSIString));
		}

		/// <summary>
		/// Reads keywords for a project from properly specified project header node.
		/// </summary>
		/// <param name="orig"> the instance of XmlTextReader reader</param>
		/// <returns>List of key words</returns>
		protected static List<string> ReadKeyWords(XmlTextReader orig)
		{
			List<string> keywords = new List<string>();
			bool emptyKeywords = orig.IsEmptyElement;
			orig.Read();
			if (emptyKeywords) return keywords;
			while (!orig.EOF && orig.LocalName != "keywords")
			{
				if (orig.NodeType == XmlNodeType.Text) keywords.Add(orig.Value);
				orig.Read();
			}
			return keywords;
		}

		/// <summary>
		/// Creates filter configuration from base-64-formatted data.
		/// </summary>
		/// <param name="base64config">Base-64-encoded serialized config.</param>
		/// <returns>The new config object, or null if param was empty.</returns>
		protected RentaZo.DocConverterFramework.Sdk.DocumentConverterConfigurationBase CreateFilterConfig(string base64Config)
		{
			if (base64Config == null || base64Config.Length < 1) return null;		// no config, no filter

			byte[] configData = Convert.FromBase64String(base64Config);
			MemoryStream inputStream = new MemoryStream();
			inputStream.Write(configData, 0, configData.Length);
			inputStream.Position = 0;
			ZipInputStream zipStream = new ZipInputStream(inputStream);


			ZipEntry entry = zipStream.GetNextEntry();

			MemoryStream unzipped = new MemoryStream();
			byte[] bytes = new byte[65536];
			int len;
			while (true)
			{
				len = zipStream.Read(bytes, 0, bytes.Length);
				if (len <= 0)
					break;
				unzipped.Write(bytes, 0, len);
			}
			unzipped.Position = 0;

			BinaryFormatter formatter = new BinaryFormatter { Binder = Bridarix.Utils.Serialization.KnownTypesSerializationBinder.Instance };
			return (RentaZo.DocConverterFramework.Sdk.DocumentConverterConfigurationBase)formatter.Deserialize(unzipped);
		}

		/// <summary>
		/// Creates a directory for file previews from base-64-formatted data.
		/// </summary>
		/// <param name="base64Preview">Base-64-encoded serialized preview.</param>
		/// <returns>The name of preview folder, may be null.</returns>
		protected string CreatePreviewFolder(string base64Preview)
		{
			if (String.IsNullOrEmpty(base64Preview)) return null;
			string previewFolder = Bridarix.Utils.IOHelper.GetUniqueSubfolder(Bridarix.Utils.TempPathHelper.GetTempPathC(), "rdi");
			Directory.CreateDirectory(previewFolder);

			MemoryStream stream = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(stream);
			writer.Write(Convert.FromBase64String(base64Preview));
			stream.Position = 0;

			using (ZipInputStream zipStream = new ZipInputStream(stream))
			{
				ZipEntry theEntry;
				while ((theEntry = zipStream.GetNextEntry()) != null)
				{
					DirectoryInfo fi = new DirectoryInfo(previewFolder);
					if (!fi.Exists) fi.Create();

					string destPath = Path.GetFullPath(fi.FullName + "\\" + ConvertToUTF8String(theEntry.Name));
					if (theEntry.IsDirectory || !destPath.StartsWith(fi.FullName.TrimEnd('\\') + "\\", StringComparison.OrdinalIgnoreCase)) continue;
					if (!Directory.Exists(Path.GetDirectoryName(destPath)))
					{
						Directory.CreateDirectory(Path.GetDirectoryName(destPath));
					}

					using (FileStream streamWriter = File.Open(destPath, FileMode.Create, FileAccess.Write))
					{
						byte[] binbuffer = new byte[53000];
						while (true)
						{
							int byteCount = zipStream.Read(binbuffer, 0, binbuffer.Length);
							if (byteCount <= 0)
								break;
							streamWriter.Write(binbuffer, 0, byteCount);
						}
					}
				}
			}
			return previewFolder;
		}

		/// <summary>
		/// Verifies xliff/xlz file is valid BiLingualXliff file and donesn't contain RefDoc file.
		/// </summary>		
		/// <param name="filepath">string filepath</param>
		/// <param name="fileExt">string file extension</param>
		/// <returns>The detected origin of the file, Unknown if it cannot be recognized.</returns>
		public static BilingXliffOrigin VerifyOrigin(string filepath, string fileExt)
		{

			XmlTextReader xliff = null;
			try
			{
				// xlz files are handled differently
				if (fileExt.ToUpper(CultureInfo.InvariantCulture) == ".XLZ")
				{
					using ZipInputStream stream = new ZipInputStream(File.OpenRead(filepath));
					// we should enter the proper xlif entry...
					ZipEntry file = stream.GetNextEntry();
					string ext = Path.GetExtension(file.Name).ToLower(CultureInfo.InvariantCulture);
					while (ext != ".xlf" && ext != ".xlif" && ext != ".xliff")
					{
						file = stream.GetNextEntry();
						ext = Path.GetExtension(file.Name).ToLower(CultureInfo.InvariantCulture);
					}
					MemoryStream memstream = new MemoryStream();

					byte[] binbuffer = new byte[65536];
					while (true)
					{
						int byteCount = stream.Read(binbuffer, 0, binbuffer.Length);
						if (byteCount <= 0)
							break;
						memstream.Write(binbuffer, 0, byteCount);
					}
					memstream.Position = 0;
					xliff = new XmlTextReader(memstream);
				}

				// the file is not compressed
				else
				{
					// open an xml reader for the file to be imported...
					xliff = new XmlTextReader(new StreamReader(filepath));
				}
				xliff.XmlResolver = null;

				bool bHeader = false, bToolLocated = false;
				while (!xliff.EOF)
				{
					try
					{
						xliff.Read();
					}
					catch (System.Net.WebException) { }
					switch (xliff.Name)
					{
						case "file":
							if (xliff.NodeType == XmlNodeType.Element)
							{
								bHeader = false; bToolLocated = false;
							}
							if (xliff.NodeType == XmlNodeType.EndElement)
							{
								if (!bHeader)
								{
									return BilingXliffOrigin.Unknown;
								}
								if (bToolLocated) break;
								return BilingXliffOrigin.Unknown;
							}
							break;
						case "header":
							if (xliff.NodeType == XmlNodeType.Element)
								bHeader = true;
							break;
						case "tool":
							if (xliff.NodeType != XmlNodeType.Element) break;
							if (!bToolLocated)
							{
								bToolLocated = true;
							}
							else
								return BilingXliffOrigin.Unknown;
							if (xliff.MoveToAttribute("tool-id") && xliff.Value != "MQ")
								return BilingXliffOrigin.Unknown;
							if (xliff.MoveToAttribute("tool-name") && xliff.Value != "RentaZo")
								return BilingXliffOrigin.Unknown;
							if (xliff.MoveToAttribute("tool-company") && xliff.Value != "Bridarix")
								return BilingXliffOrigin.Unknown;
							Dictionary<string, string> namespaces = new Dictionary<string, string>(xliff.GetNamespacesInScope(XmlNamespaceScope.All));
							if (namespaces.ContainsKey("mq"))
							{
								string mq = namespaces["mq"];
								switch (mq)
								{
									case "MQXliff":
										return BilingXliffOrigin.RentaZoBiling;
									case "MQXliff-AlignmentRefDoc":
										return BilingXliffOrigin.AlignmentRefDoc;
									case "MQXliff-BiLingRefDoc":
										return BilingXliffOrigin.BilingRefDoc;
									case "MQXliff-MonoLingRefDoc":
										return BilingXliffOrigin.MonolingRefDoc;
								} //switch
							} //if containskey("mq")
							return BilingXliffOrigin.Unknown;

						case "body":
							return BilingXliffOrigin.Unknown;

						default:
							break;
					}
				} //while reader reads
			}
			//reading exceptions 
			catch
			{
				return BilingXliffOrigin.Unknown;
			}
			finally
			{
				if (xliff != null)
				{
					xliff.Close();
				}
			}
			return BilingXliffOrigin.Unknown;
		}
	}
}

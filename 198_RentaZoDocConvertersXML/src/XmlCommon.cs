using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk;
using System.IO.Abstractions;
using System.IO;

namespace RentaZo.DocConverters.XML
{
	public class XmlCommon
	{
		/// <summary>
		/// Trims whitespace characters from the given <see cref="StringBuilder"/>.
		/// </summary>
		/// <param name="sb">The given <see cref="StringBuilder"/></param>
		public static void SBTrim(StringBuilder sb)
		{
			if (sb == null)
				return;
			while (sb.Length > 0 && char.IsWhiteSpace(sb[0]))
				sb.Remove(0, 1);
			while (sb.Length > 0 && char.IsWhiteSpace(sb[sb.Length - 1]))
				sb.Remove(sb.Length - 1, 1);
		}

		/// <summary>
		/// Trims whitespace characters from the beginning of the given <see cref="StringBuilder"/>.
		/// </summary>
		/// <param name="sb">The given <see cref="StringBuilder"/></param>
		public static void SBTrimStart(StringBuilder sb)
		{
			if (sb == null)
				return;
			while (sb.Length > 0 && char.IsWhiteSpace(sb[0]))
				sb.Remove(0, 1);
		}

		/// <summary>
		/// Returns the first occurence of the given character within the given <see cref="StringBuilder"/> from the given index.
		/// </summary>
		/// <param name="sb">The given <see cref="StringBuilder"/></param>
		/// <param name="c">The given character</param>
		/// <param name="startidx">The given starting index</param>
		public static int SBIndexOf(StringBuilder sb, char c, int startidx)
		{
			for (int i = startidx; i < sb.Length; i++)
				if (sb[i] == c)
					return i;
			return (-1);
		}

		/// <summary>
		/// Returns the substring of the given <see cref="StringBuilder"/>, which is starting at the given starting position and is of the given length.
		/// </summary>
		public static StringBuilder SBSubstring(StringBuilder sb, int startpos, int length)
		{
			if (startpos < 0 || startpos >= sb.Length || startpos + length > sb.Length)
				throw new Exception("Index out of range!");
			StringBuilder s = new StringBuilder();
			for (int i = startpos; i < startpos + length; i++)
				s.Append(sb[i]);
			return s;
		}

		/// <summary>
		/// Replaces all prohibited character sequences to valid representation in xml opened tags.
		/// </summary>
		/// <param name="sb">The given <see cref="StringBuilder"/></param>
		public static void ReplaceXmlAttProhibitedChars(StringBuilder sb)
		{
			if (sb == null)
				return;
			// Ampersands must be escaped first; otherwise the "&" inside each entity added below
			// would be escaped again, turning "<" into "&amp;lt;".
			sb.Replace("&", "&amp;");
			sb.Replace("\'", "&apos;");
			sb.Replace("\"", "&quot;");
			sb.Replace(">", "&gt;");
			sb.Replace("<", "&lt;");
			// Newlines and carriage returns become character references so attribute-value
			// normalization does not turn them into spaces when the value is read back.
			sb.Replace("\n", "&#xa;"); 
			sb.Replace("\r", "&#xd;");
		}

		/// <summary>
		/// Resolves the predefined xml entities within the given <see cref="StringBuilder"/>.
		/// </summary>
		/// <param name="sb">The given <see cref="StringBuilder"/></param>
		public static void ResolveXmlEntities(StringBuilder sb)
		{
			if (sb == null)
				return;
			// "&amp;" is resolved last, so "&amp;lt;" becomes the text "&lt;" and is not turned
			// into "<".
			sb.Replace("&apos;", "\'");
			sb.Replace("&quot;", "\"");
			sb.Replace("&gt;", ">");
			sb.Replace("&lt;", "<");
			sb.Replace("&amp;", "&");
		}

		/// <summary>
		/// Resolves xml character references, passed in string format like: &#39 or &#x subscript
		/// </summary>
		/// <param name="name">String parameter describing the subscript and expainatory number</param>
		public static int ResolveCharacterReference(string name)
		{
			if (name.Length < 2)
				return (-1);
			if (name[0] != '#')
				return (-1);

			int i;
			// Only a lowercase 'x' marks hex; "#X41" falls to the decimal branch and int.Parse
			// throws. Any other bad or overflowing number also throws instead of returning -1.
			if (name[1] == 'x')
				i = int.Parse(name.Remove(0, 2), NumberStyles.HexNumber);
			else
				i = int.Parse(name.Remove(0, 1), NumberStyles.Integer);
			return i;
		}

		/// <summary>
		/// Searches entities within the given <see cref="StringBuilder"/> and tries to resolve them.
		/// </summary>
		/// <param name="sb">The given <see cref="StringBuilder"/></param>
		public static void ResolveCharacterReferences(StringBuilder sb)
		{
			int ampIdx = SBIndexOf(sb, '&', 0);
			if (ampIdx < 0)
				return;
			int semIdx = SBIndexOf(sb, ';', ampIdx);
			if (semIdx < 0)
				return;
			int nextAmpIdx = SBIndexOf(sb, '&', ampIdx + 1);
			while (ampIdx >= 0)
			{
				if (semIdx < 0)
					return;
				// A reference counts only when its ';' comes before the next '&'. In "&a &#65;"
				// the first '&' is skipped because another '&' appears before any ';'.
				if (semIdx < nextAmpIdx || nextAmpIdx < 0)
				{
					// Character reference is found
					int i = ResolveCharacterReference(SBSubstring(sb, ampIdx + 1, semIdx - ampIdx - 1).ToString());
					// Only a positive code replaces the text; "#0" and non-'#' names such as "amp"
					// stay unchanged. Codes above 0xFFFF become surrogate pairs.
					if (i > 0)
					{
						// Resolve character reference
						sb = sb.Remove(ampIdx, semIdx - ampIdx + 1);
						sb = (i > 0xFFFF && i <= 0x10FFFF) ? sb.Insert(ampIdx, char.ConvertFromUtf32(i)) : sb.Insert(ampIdx, (char)i);
					}
				}
				// Try to find the next '&' character position
				ampIdx = SBIndexOf(sb, '&', ampIdx + 1);
				if (ampIdx < 0)
					return;

				semIdx = SBIndexOf(sb, ';', ampIdx);
				if (semIdx < 0)
					return;
				nextAmpIdx = SBIndexOf(sb, '&', ampIdx + 1);
			}
		}

		internal static List<XmlEntity_v2> GetEntityList(string filename, Encoding defenc, IXmlTaglistUpdateProcessFormController tupfController)
		{
			IFileSystem fileSystem = DocConverterFileSystem.Default;
			string encoding = string.Empty;
			using (FileSystemStream stream = fileSystem.File.OpenRead(filename))
			{
				encoding = RentaZoXmlReader.DetermineEncoding(stream, false);
			}
			// DetermineEncoding returning null falls back to the default encoding's BodyName; an
			// empty string is not treated as missing.
			if (encoding == null)
				encoding = defenc.BodyName;
			// Progress is added to the value already reported, so several files can share one
			// progress bar.
			long tupProgress = tupfController.GetCurrentProgress();
			try
			{
				var tmpEnc = Encoding.GetEncoding(encoding);
				using (FileSystemStream stream = fileSystem.File.OpenRead(filename))
				{
					using (RentaZoXmlReader reader = new RentaZoXmlReader(new StreamReader(stream, tmpEnc, false)))
					{
						List<XmlEntity_v2> list = new List<XmlEntity_v2>();

						while ((!reader.EOF) && (!tupfController.IsCancelling()))
						{
							tupfController.SetCurrentProgress(tupProgress + reader.Position);

							reader.Read();

							if (reader.State == RentaZoXmlReaderStates.sentity)
							{
								StringBuilder oldEntity = new StringBuilder("&" + reader.Name + ";");
								StringBuilder newEntity = new StringBuilder("&" + reader.Name + ";");

								ResolveXmlEntities(newEntity);
								ResolveCharacterReferences(newEntity);

								// The entity is listed only when neither the predefined entities
								// nor a numeric reference changed it. For example "&copy;" is kept
								// and "&#169;" is dropped. Names are listed once, case-sensitive.
								if (newEntity.Equals(oldEntity))
								{
									bool iscontained = false;

									foreach (XmlEntity_v2 xmle in list)
									{
										if (xmle.Name == reader.Name)
										{
											iscontained = true;
											break;
										}
									}

									if (iscontained == false)
										list.Add(new XmlEntity_v2(reader.Name));
								}
							}
						}

						reader.Close();

						return list;
					}
				} 
			}
			catch
			{
				// Any failure, including an unknown encoding name, an unreadable file or a bad
				// numeric reference, returns null rather than a partial list.
				return null;
			}
		}

		internal static XmlTagList_v2 GetTagList(string filename, Encoding defenc, IXmlTaglistUpdateProcessFormController tupfController)
		{
			IFileSystem fileSystem = DocConverterFileSystem.Default;
			XmlTagList_v2 taglist = new XmlTagList_v2();
			if (!fileSystem.File.Exists(filename))
				return taglist;
			List<StackEntry> fsl = new List<StackEntry>();
			string encoding;
			using (FileSystemStream stream = fileSystem.File.OpenRead(filename))
			{
				encoding = RentaZoXmlReader.DetermineEncoding(stream, false);
			}
			if (encoding == null)
			{
				using (FileSystemStream stream = fileSystem.File.OpenRead(filename))
				{
					encoding = RentaZoXmlReader.DetermineEncodingByBOM(stream);
				}
			}
			if (encoding == null)
				encoding = defenc.BodyName;

			string beforeFullValue = null;
			RentaZoXmlReaderStates beforeState = RentaZoXmlReaderStates.stag;
			RentaZoXmlITagType beforeTag = RentaZoXmlITagType.Open;
			XmlTag_v2 nt = null;
			long tupProgress = tupfController.GetCurrentProgress();
			try
			{
				var tmpEnc = Encoding.GetEncoding(encoding);
				using (FileSystemStream stream = fileSystem.File.OpenRead(filename))
				{
					using (RentaZoXmlReader reader = new RentaZoXmlReader(new StreamReader(stream, tmpEnc, false)))
					{
						while ((!reader.EOF) && (!tupfController.IsCancelling()))
						{
							tupfController.SetCurrentProgress(tupProgress + reader.Position);

							// The reader's state before Read() is saved so the new tag can be
							// marked inline when non-blank text came just before it.
							beforeState = reader.State;
							beforeFullValue = reader.FullValue;
							if (reader.Tag != null)
								beforeTag = reader.Tag.Type;

							reader.Read();

							if (reader.State == RentaZoXmlReaderStates.stag)
							{
								RentaZoXmlITag itag = reader.Tag;

								switch (itag.Type)
								{
									case RentaZoXmlITagType.OpenClose:
										{
											string[] attr = new string[itag.Attributes.Length];
											for (int i = 0; i < itag.Attributes.Length; i++)
												attr[i] = itag.Attributes[i].Name;

											nt = taglist.AddTag(itag.Name, attr, reader.TagBeginningLine, reader.Line, ShouldBeInline(beforeState, beforeFullValue));
											break;
										}
									case RentaZoXmlITagType.Open:
										{
											string[] attr = new string[itag.Attributes.Length];
											for (int i = 0; i < itag.Attributes.Length; i++)
												attr[i] = itag.Attributes[i].Name;

											nt = taglist.AddTag(itag.Name, attr, reader.TagBeginningLine, -1, ShouldBeInline(beforeState, beforeFullValue));
											fsl.Add(new StackEntry(itag.Name, reader.TagBeginningLine, reader.TagBeginningColumn));
											break;
										}
									case RentaZoXmlITagType.Close:
										{
											// Open tags above the matching one are taken as
											// implicitly closed at the line where this end tag
											// begins. An end tag with no matching open entry
											// empties the stack and records nothing.
											while (fsl.Count > 0 && fsl[fsl.Count - 1].Name != itag.Name)
											{
												taglist.AddEndOccurence(fsl[fsl.Count - 1].Name, reader.TagBeginningLine);
												fsl.RemoveAt(fsl.Count - 1);
											}

											if (fsl.Count > 0)
											{
												// The matched close uses reader.Line, the line where
												// the end tag finishes, while implicit closes use
												// TagBeginningLine.
												taglist.AddEndOccurence(itag.Name, reader.Line);
												fsl.RemoveAt(fsl.Count - 1);
											}
											break;
										}
								}
							}

							if (nt != null)
							{
								// After a single or end tag, a tag recorded in an earlier pass is
								// marked inline when non-blank content follows it directly. nt is
								// cleared below as soon as a non-tag item is read.
								if (beforeTag == RentaZoXmlITagType.OpenClose || beforeTag == RentaZoXmlITagType.Close)
									if (ShouldBeInline(reader.State, reader.FullValue))
										nt.Inline = true;
							}

							if (reader.State != RentaZoXmlReaderStates.stag)
								nt = null;

						}

						// Tags still open at end of file, or at cancellation, are closed at the
						// reader's last line.
						while (fsl.Count > 0)
						{
							taglist.AddEndOccurence(fsl[fsl.Count - 1].Name, reader.Line);
							fsl.RemoveAt(fsl.Count - 1);
						}

						reader.Close();
					}
				}
			}
			catch
			{
				// On failure the partially filled tag list is returned, so callers cannot tell it
				// apart from a complete scan.
				return taglist;
			}

			return taglist;
		}

		private static bool ShouldBeInline(RentaZoXmlReaderStates beforeState, string beforeFullValue)
		{
			// Only non-blank text content counts; whitespace between tags never makes a tag
			// inline.
			if (beforeState != RentaZoXmlReaderStates.sbase)
				return false;
			if (string.IsNullOrEmpty(beforeFullValue))
				return false;
			if (string.IsNullOrEmpty(beforeFullValue.Trim()))
				return false;
			return true;
		}
	}
}

/*
 * Helpers for scanning XML files through RentaZoXmlReader and for escaping and unescaping text
 * held in StringBuilders. GetEntityList, GetTagList and GetDTD each open the file once to detect
 * its encoding, falling back to the given default's BodyName, then reopen it and read it token by
 * token. GetEntityList uses ResolveXmlEntities and ResolveCharacterReferences to keep only the
 * entity names that neither of them resolves. GetTagList pairs open and close tags on a stack and
 * uses ShouldBeInline to mark tags that sit within text as inline. Both report progress to the
 * controller and stop early when it is cancelling.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using System.IO;
using RentaZoXmlReader = RentaZo.Common.RentaZoXmlReader;
using RentaZo.Common;
using RentaZo.DocConverters.XML;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Utils;
using Bridarix.Utils;

namespace RentaZo.DocConverters.MuLiXML
{
	public class XmlCommon
	{
		/// <summary>
		/// Removes whitespace from both ends in place, one character at a time; a null builder is
		/// ignored and an all-whitespace builder ends up empty.
		/// </summary>
		public static void SBTrim(StringBuilder sb)
		{
			if (sb == null)
				return;
			while (sb.Length > 0 && char.IsWhiteSpace(sb[0]))
				sb.Remove(0, 1);
			while (sb.Length > 0 && char.IsWhiteSpace(sb[sb.Length - 1]))
				sb.Remove(sb.Length - 1, 1);
		}

		public static void SBTrimStart(StringBuilder sb)
		{
			if (sb == null)
				return;
			while (sb.Length > 0 && char.IsWhiteSpace(sb[0]))
				sb.Remove(0, 1);
		}

		/// <summary>
		/// Linear search starting at startidx; returns -1 when c does not occur at or after that
		/// index.
		/// </summary>
		public static int SBIndexOf(StringBuilder sb, char c, int startidx)
		{
			for (int i = startidx; i < sb.Length; ++i)
				if (sb[i] == c)
					return i;
			return -1;
		}

		public static StringBuilder SBSubstring(StringBuilder sb, int startpos, int length)
		{
			// A zero-length request still needs startpos inside the builder, so a startpos equal
			// to sb.Length throws even when length is 0.
			if (startpos < 0 || startpos >= sb.Length || startpos + length > sb.Length)
				throw new Exception("Index out of range!");
			StringBuilder res = new StringBuilder();
			for (int i = startpos; i < startpos + length; ++i)
				res.Append(sb[i]);
			return res;
		}

		public static void ReplaceXmlAttProhibitedChars(StringBuilder sb)
		{
			if (sb == null)
				return;
			// The ampersand must be replaced first; replaced later, it would also hit the
			// ampersands of the entities inserted here and turn "<" into "&amp;lt;".
			sb.Replace("&", "&amp;");
			sb.Replace("'", "&apos;");
			sb.Replace("\"", "&quot;");
			sb.Replace(">", "&gt;");
			sb.Replace("<", "&lt;");
			sb.Replace("\n".ToString(), "&#xa;");
			sb.Replace("\r".ToString(), "&#xd;");
		}

		public static void ResolveXmlEntities(StringBuilder sb)
		{
			if (sb == null)
				return;
			// "&amp;" is resolved last, so "&amp;lt;" becomes the text "&lt;" and is not turned
			// into "<".
			sb.Replace("&apos;", "'");
			sb.Replace("&quot;", "\"");
			sb.Replace("&gt;", ">");
			sb.Replace("&lt;", "<");
			sb.Replace("&amp;", "&");
		}

		public static int ResolveCharacterReference(string name)
		{
			// Takes the text between '&' and ';'. For example, "#x41" gives 65 and "#65" gives 65,
			// while a name without a leading '#', such as "lt", gives -1. Only a lowercase 'x' is
			// taken as the hex prefix, and digits that int.Parse rejects throw.
			if (name.Length < 2)
				return -1;

			if (name[0] != '#')
				return -1;
			
			int multiplier;
			
			if (name[1] == 'x')
				multiplier = int.Parse(name.Remove(0, 2), System.Globalization.NumberStyles.HexNumber);
			else
				multiplier = int.Parse(name.Remove(0, 1), System.Globalization.NumberStyles.Integer);
			
			return multiplier;
		}

		public static void ResolveCharacterReferences(StringBuilder sb)
		{
			// Walks each '&' in turn and replaces "&...;" with the character its number gives, but
			// only when the ';' comes before the next '&'; otherwise that '&' is skipped. For
			// "a&#x41;b" the span "#x41" yields 65, so the six characters "&#x41;" are removed and
			// 'A' is inserted, giving "aAb".
			int AmpIdx = SBIndexOf(sb, '&', 0);
			if (AmpIdx < 0)
				return;
			int SemicolonIdx = SBIndexOf(sb, ';', AmpIdx);
			if (SemicolonIdx < 0)
				return;
			int NextAmpIdx = SBIndexOf(sb, '&', AmpIdx + 1);
			while (AmpIdx >= 0)
			{
				if (SemicolonIdx < 0)
					return;
				if (SemicolonIdx < NextAmpIdx || NextAmpIdx < 0)
				{
					int now = ResolveCharacterReference(SBSubstring(sb, AmpIdx + 1, SemicolonIdx - AmpIdx - 1).ToString());
					// Zero, and the -1 returned for a non-numeric name, leave the text as it was,
					// so named entities such as "&lt;" stay.
					if (now > 0)
					{
						sb = sb.Remove(AmpIdx, SemicolonIdx - AmpIdx + 1);
						// Code points above 0xFFFF up to 0x10FFFF need a surrogate pair, so they
						// go through ConvertFromUtf32; smaller values are inserted as a single
						// char.
						sb = (now > 0xFFFF && now <= 0x10FFFF) ? sb.Insert(AmpIdx, char.ConvertFromUtf32(now)) : sb.Insert(AmpIdx, (char)now);
					}
				}
				// The search restarts one past AmpIdx, so an '&' produced by a reference such as
				// "&#38;" is not read again.
				AmpIdx = SBIndexOf(sb, '&', AmpIdx + 1);
				if (AmpIdx < 0)
					return;
				SemicolonIdx = SBIndexOf(sb, ';', AmpIdx);
				if (SemicolonIdx < 0)
					return;
				NextAmpIdx = SBIndexOf(sb, '&', AmpIdx + 1);
			}
		}

		/// <summary>
		/// Position and text of the document type declaration found by GetDTD; they are -1, -1 and
		/// an empty string when no declaration is found.
		/// </summary>
		public struct DTDInfo
		{
			public int Line;
			public int Column;
			public string DTD;
		}

		/// <summary>Returns null if the file fails to be parsed</summary>		
		internal static List<XmlEntity_v2> GetEntityList(string filename, Encoding defenc, IMuLiXMLTaglistUpdateProcessFormController tupf)
		{
			var fileSystem = DocConverterFileSystem.Default;
			
			// Get the encoding of the file
			string filecharset;
			// This first open lies outside the try, so a missing or unreadable file throws to the
			// caller instead of yielding null.
			using (var s = fileSystem.File.OpenRead(filename))
				filecharset = RentaZoXmlReader.DetermineEncoding(s, false);
			if (filecharset == null)
				filecharset = defenc.BodyName;

			// Parse the file			
			List<XmlEntity_v2> res = new List<XmlEntity_v2>();
			try
			{
				// Progress is set to the controller's value on entry plus the reader position, so
				// it keeps counting up from earlier work.
				long StartPosition = tupf.GetCurrentProgress();

				using (var s = fileSystem.File.OpenRead(filename))
				using (RentaZoXmlReader XmlR = new RentaZoXmlReader((Encoding.GetEncoding(filecharset) != null) ? new StreamReader(s, Encoding.GetEncoding(filecharset), false) : new StreamReader(s, true), null, false))
				{
					while (!XmlR.EOF && !tupf.IsCancelling())
					{
						tupf.SetCurrentProgress(StartPosition + XmlR.Position);
						
						XmlR.Read();

						if (XmlR.State == RentaZo.Common.RentaZoXmlReaderStates.sentity)
						{
							// A name is kept only when rebuilding "&name;" and resolving both
							// predefined entities and numeric references changes nothing. So
							// "&amp;" and "&#65;" are dropped, while "&nbsp;" is collected.
							StringBuilder sbOrig = new StringBuilder("&" + XmlR.Name + ";");
							StringBuilder sbConv = new StringBuilder("&" + XmlR.Name + ";");
							XmlCommon.ResolveXmlEntities(sbConv);
							XmlCommon.ResolveCharacterReferences(sbConv);
							// Won't resolve "?Processing inst..?", comments "!--"
							// If it failes to convert, it is of our intrest
							if (sbConv.Equals(sbOrig))
							{
								bool found = false;
								// Linear duplicate check by name, so each entity appears once, in
								// the order it was first met.
								foreach (XmlEntity_v2 e in res)
									if (e.Name == XmlR.Name)
									{
										found = true;
										break;
									}
								if (!found)
									res.Add(new XmlEntity_v2(XmlR.Name));
							}
						}
					}
					XmlR.Close();
					return res;
				}
			}
			catch { return null; }
		}

		internal static XmlTagList_v2 GetTagList(string filename, Encoding defenc, IMuLiXMLTaglistUpdateProcessFormController tupf)
		{
			var fileSystem = DocConverterFileSystem.Default;

			XmlTagList_v2 res = new XmlTagList_v2();

			// A missing file yields an empty tag list rather than an exception.
			if (!fileSystem.File.Exists(filename))
				return res;			

			// Holds the open tags not yet closed, with the innermost last.
			List<StackEntry> stack = new List<StackEntry>();
			string filecharset;
			using (var s = fileSystem.File.OpenRead(filename))
				filecharset = RentaZoXmlReader.DetermineEncoding(s, false);
				
			if (filecharset == null)
				filecharset = defenc.BodyName;

			// These hold the state, text and tag type of the token before the current Read, which
			// ShouldBeInline needs in order to judge whether a tag follows text.
			RentaZoXmlReaderStates LastState = RentaZoXmlReaderStates.stag;
			string LastTextValue = null;
			RentaZoXmlITagType LastTagType = RentaZoXmlITagType.Open;
			XmlTag_v2 added = null;
			try
			{
                long StartPosition = tupf.GetCurrentProgress();
                
                using (var s = fileSystem.File.OpenRead(filename))
                using (RentaZoXmlReader XmlR = new RentaZoXmlReader((Encoding.GetEncoding(filecharset) != null) ? new StreamReader(s, Encoding.GetEncoding(filecharset), false) : new StreamReader(s, true), null, false))
				{
					while (!XmlR.EOF && !tupf.IsCancelling())
					{
                        tupf.SetCurrentProgress(StartPosition + XmlR.Position);
                        
						LastState = XmlR.State;
						LastTextValue = XmlR.FullValue;
						if (XmlR.Tag != null)
							LastTagType = XmlR.Tag.Type;

						XmlR.Read();

						if (XmlR.State == RentaZoXmlReaderStates.stag)
						{
							RentaZoXmlITag tag = XmlR.Tag;
							switch (tag.Type)
							{
								case RentaZoXmlITagType.OpenClose:
									{
										string[] attnames = new string[tag.Attributes.Length];
										for (int i = 0; i < tag.Attributes.Length; ++i)
											attnames[i] = tag.Attributes[i].Name;

										// A self-closing tag starts and ends here, so its end line
										// is known at once; an open tag passes -1 and gets its end
										// later through AddEndOccurence.
										added = res.AddTag(tag.Name, attnames, XmlR.TagBeginningLine,
																	   XmlR.Line, ShouldBeInline(LastState, LastTextValue));
									}
									break;
								case RentaZoXmlITagType.Open:
									{
										string[] attnames = new string[tag.Attributes.Length];
										for (int i = 0; i < tag.Attributes.Length; ++i)
											attnames[i] = tag.Attributes[i].Name;

										added = res.AddTag(tag.Name, attnames, XmlR.TagBeginningLine,
																	   -1, ShouldBeInline(LastState, LastTextValue));
										stack.Add(new StackEntry(tag.Name, XmlR.TagBeginningLine, XmlR.TagBeginningColumn));
									}
									break; // Start element
								case RentaZoXmlITagType.Close:
									// Entries above the matching name were never closed in the
									// markup, so they end at this close tag's beginning line. A
									// close tag that matches no entry ends every open entry.
									while (stack.Count > 0 && stack[stack.Count - 1].Name != tag.Name)
									{
										res.AddEndOccurence(stack[stack.Count - 1].Name, XmlR.TagBeginningLine);
										stack.RemoveAt(stack.Count - 1);
									}
									// Just for paranoia:
									if (stack.Count > 0)
									{
										res.AddEndOccurence(tag.Name, XmlR.Line);
										stack.RemoveAt(stack.Count - 1);
									}
									break;
							}//switch
						}//if

						// Set inline flags
						if (added != null)
						{
							// added lasts only through consecutive tag tokens, because it is
							// cleared below on any other token. So a tag also becomes inline when
							// the token before the current one was a close or self-closing tag and
							// the current token is non-whitespace text.
							if (LastTagType == RentaZoXmlITagType.Close || LastTagType == RentaZoXmlITagType.OpenClose)
								if (ShouldBeInline(XmlR.State, XmlR.FullValue))
									added.Inline = true;
						}

						if (XmlR.State != RentaZoXmlReaderStates.stag)
							added = null;
					}

					// Tags still open at the end of the file, or when reading was cancelled, end
					// at the reader's last line.
					while (stack.Count > 0)
					{
						res.AddEndOccurence(stack[stack.Count - 1].Name, XmlR.Line);
						stack.RemoveAt(stack.Count - 1);
					}

					XmlR.Close();

					return res;
				}
			}
			catch
			{
				// A failure returns the tags gathered so far rather than null.
				return res;
			}
		}

		internal static XmlCommon.DTDInfo GetDTD(string filename, Encoding defenc)
		{
			string filecharset;
            var fileSystem = DocConverterFileSystem.Default;
			
			using (var s = fileSystem.File.OpenRead(filename))
				filecharset = RentaZoXmlReader.DetermineEncoding(s, false);
				
			if (filecharset == null)
				filecharset = defenc.BodyName;
			
			DTDInfo resError = new DTDInfo();
			resError.Line = -1;
			resError.Column = -1;
			resError.DTD = "";
			DTDInfo res = new DTDInfo();
			try
			{
				using (var s = fileSystem.File.OpenRead(filename))
				using (RentaZoXmlReader XmlR = new RentaZoXmlReader((Encoding.GetEncoding(filecharset) != null) ? new StreamReader(s, Encoding.GetEncoding(filecharset), false) : new StreamReader(s, true), null, false))
				{
					// Records the reader position before each Read, so the DTD's line and column
					// are where the reader stood just before it read that token.
					int LastStartOfElementLine = 0, LastStartOfElementColumn = 0;
					// Only the prolog is searched: reaching the first element tag, or the end of
					// the file, without a DTD token leads to resError.
					while (!XmlR.EOF && XmlR.State != RentaZoXmlReaderStates.stag)
					{
						if (XmlR.State == RentaZoXmlReaderStates.sdtd)
							break;
						LastStartOfElementLine = XmlR.Line;
						LastStartOfElementColumn = XmlR.Column;
						XmlR.Read();
					}
					
					if (XmlR.State != RentaZoXmlReaderStates.sdtd)
					{
						res = resError;
					}
					else
					{
						res.Line = LastStartOfElementLine;
						res.Column = LastStartOfElementColumn;						
						res.DTD = XmlR.FullValue;
					}
					
					return res;
				}
			}
			catch
			{
				return resError;
			}
		}

		private static bool ShouldBeInline(RentaZoXmlReaderStates beforeState, string beforeFullValue)
		{
			// True only for a text token that has at least one non-whitespace character.
			if (beforeState != RentaZoXmlReaderStates.sbase)
				return false;
			if (beforeFullValue == null || beforeFullValue.Length == 0)
				return false;
			if (beforeFullValue.Trim().Length == 0)
				return false;
			return true;
		}

	}
}

/*
 * Models the pieces of an RTF document as DOM items: raw text fragments, control words split into
 * a base name and a numeric parameter, keyword handling rules, and a converter options object. A
 * SmartKeyword with an empty KeywordBase is treated as plain text and written out as is; any other
 * keyword is written with a leading backslash. Int32.MaxValue in Number means the keyword has no
 * parameter. RTFOptionsMRD writes itself into the RTF as a "\*\MQ" group of hex bytes, and
 * TryDeserializeFromRTFStream reads such a group back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;

using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk;
using Microsoft.Extensions.DependencyInjection;

namespace RentaZo.DocConverters.MSWord
{
	/// <summary>
	/// Holds the handling flags and states given to the constructor for one keyword and has no
	/// behaviour of its own.
	/// </summary>
	public class KeywordRule
	{
		public string keyword;
		public GroupShowState groupShowState;
		public ReplacementState replacementState;

		public char val;
		public bool fullMatch;
		public bool removeFromOutput;

		public KeywordRule(string keyword, bool fullMatch, bool removeFromOutput, GroupShowState groupShowState, ReplacementState replacementState, char val)
		{
			this.keyword = keyword;
			this.fullMatch = fullMatch;
			this.removeFromOutput = removeFromOutput;
			this.groupShowState = groupShowState;
			this.replacementState = replacementState;
			this.val = val;
		}
	}

	public class RTFFragment : RTFDomItem
	{
		public string content;

		public RTFFragment(string c)
		{
			this.content = c;
		}

		/// <summary>
		/// Export and ToString both return the stored content unchanged.
		/// </summary>
		public string Export()
		{
			return this.content;
		}

		public override string ToString()
		{
			return this.content;
		}
	}

	public abstract class RTFDomItem
	{
		private bool skip = false;

		public bool TradosBilingSourceSideSkip = false;	//Temp use for Trados bilingual file
		public bool DoesNotBelongToTheOriginalDoc = false;	//tell the change tracking export to not export this

		public bool Skip { get => this.skip; set => this.skip = value; }
	}

	[Serializable]
	public class RTFOptionsMRD
	{
		//null or empty string to deactivate
		public string TradosBilingualSourceColorCode;

		public static RTFOptionsMRD TryDeserializeFromRTFStream(string streamdata)
		{
			// Accepts the group with or without the leading " {", so it reads both the full group
			// and a stream that starts at the destination.
			if (!streamdata.StartsWith(" {\\*\\MQ") && !streamdata.StartsWith("\\*\\MQ")) return null;
			int i = 0;
			while (i < 15)
			{
				// Scans at most the first 15 characters for the first digit and starts the hex
				// data there.
				if (Char.IsDigit(streamdata[i])) break;	//converter numer has no digits so we are getting [the first data octet and not the source file byte count
				++i;
			}
			// Line breaks inside the hex data are removed before pairs of characters are parsed.
			streamdata = streamdata.Substring(i).Replace("\r\n", "");
			byte[] bytes = new byte[streamdata.Length / 2];
			i = 0;
			while (i < streamdata.Length - 1)
			{
				// Parsing stops at the first space or closing brace; any array entries after that
				// point stay zero.
				if (streamdata[i] == ' ' || streamdata[i] == '}') break;
				bytes[i / 2] = (byte)Int32.Parse(streamdata.Substring(i, 2), System.Globalization.NumberStyles.HexNumber);
				i += 2;
			}

			MemoryStream ms = new MemoryStream(bytes);
			IFormatter formatter = MSDependencyContainer.Instance.ServiceProvider.GetBinaryFormatter();
			// The binder makes deserialization fail for any type other than RTFOptionsMRD, and the
			// catch below turns that failure into a null result.
			formatter.Binder = new OptionsOnlyBinder();
			try
			{
				object o = formatter.Deserialize(ms);
				if (o != null && o is RTFOptionsMRD) return (RTFOptionsMRD)o;
			}
			catch { }
			return null;
		}

		public string SerializeAsStreamIntoRTF()
		{
			IFormatter formatter = MSDependencyContainer.Instance.ServiceProvider.GetBinaryFormatter();
			MemoryStream ms = new MemoryStream();
			formatter.Serialize(ms, this);

			byte[] bytes = new byte[ms.Length];
			bytes = ms.ToArray();

			StringBuilder sb = new StringBuilder();
			sb.Append("{\\*\\MQ{");
			for (int i = 0; i < bytes.Length; ++i)
			{
				// Each byte becomes two lowercase hex digits, padded with "0" when needed, so
				// TryDeserializeFromRTFStream can read the data back two characters at a time.
				string s = String.Format("{0:x}", bytes[i]);
				if (s.Length == 1) sb.Append("0");
				sb.Append(s);
			}
			sb.Append("}}");
			return sb.ToString();
		}

		/// <summary>
		/// Only lets the options type itself be read from the document.
		/// </summary>
		private sealed class OptionsOnlyBinder : SerializationBinder
		{
			/// <summary>
			/// Only the type name is compared; the assembly name is ignored.
			/// </summary>
			public override Type BindToType(string assemblyName, string typeName)
			{
				if (typeName == typeof(RTFOptionsMRD).FullName)
					return typeof(RTFOptionsMRD);
				throw new SerializationException("Unexpected type in options data");
			}
		}
	}

	/// <summary>
	/// RTF keyword:  \itap0 etc.
	/// </summary>
	public class SmartKeyword : RTFDomItem
	{
		public string Whole;
		public string KeywordBase;
		public int Number;
		public bool IsSpecialHiddenPlaintext = false;	//From the RTF parser

		public bool isBold = false;
		public bool isUnderline = false;
		public bool isItalic = false;

		/// <summary>
		/// Shared keyword instances with no parameter, so Whole equals the base and ToString gives,
		/// for example, "\stylesheet".
		/// </summary>
		public static SmartKeyword kwStylesheet = new SmartKeyword("stylesheet", Int32.MaxValue);
		public static SmartKeyword kwAnnotation = new SmartKeyword("annotation", Int32.MaxValue);
		public static SmartKeyword kwAsterix = new SmartKeyword("*", Int32.MaxValue);
		public static SmartKeyword kwFootnote = new SmartKeyword("footnote", Int32.MaxValue);
		public static SmartKeyword kwDptxbxtext = new SmartKeyword("dptxbxtext", Int32.MaxValue);//Part of Shapes Text
		public static SmartKeyword kwShptxt = new SmartKeyword("shptxt", Int32.MaxValue);

		public static SmartKeyword kwListtext = new SmartKeyword("listtext", Int32.MaxValue);
		public static SmartKeyword kwListtable = new SmartKeyword("listtable", Int32.MaxValue);


		public SmartKeyword(string fullKeyword, bool plainTextHack)
		{
			// In plain text mode the string is stored raw with an empty base, so every output
			// method writes it without a backslash.
			if (plainTextHack)
			{
				this.Whole = fullKeyword;
				this.KeywordBase = "";
				this.Number = Int32.MaxValue;
				return;
			}

			this.InitFromFull(fullKeyword);
		}

		public SmartKeyword(string fullKeyword)
		{
			// An empty string is stored as a plain text item, which avoids the Substring(1) call
			// in InitFromFull.
			if (fullKeyword.Length == 0)
			{
				this.Whole = fullKeyword;
				this.KeywordBase = "";
				this.Number = Int32.MaxValue;
				return;
			}

			this.InitFromFull(fullKeyword);
		}

		public SmartKeyword(string keywordOnly, int number)
		{
			this.KeywordBase = keywordOnly;
			// Int32.MaxValue means no parameter, so no number is appended to Whole.
			if (number == Int32.MaxValue)
				this.Whole = keywordOnly;
			else
				this.Whole = keywordOnly + number.ToString();
			this.Number = number;
		}

		/// <summary>
		/// Whole drops the leading backslash. For example, "\fs24" gives Whole "fs24", KeywordBase
		/// "fs" and Number 24. For "\-", KeywordOnly returns "" and the leftover "-" becomes the
		/// base. A parameter that does not parse becomes 0.
		/// </summary>
		public void InitFromFull(string fullKeyword)
		{
			this.Whole = fullKeyword.Substring(1);
			this.KeywordBase = KeywordOnly(fullKeyword);

			string numstr = fullKeyword.Substring(this.KeywordBase.Length + 1).Trim();
			if (numstr.Length > 0 && numstr[numstr.Length - 1] == ';')
				numstr = numstr.Remove(numstr.Length - 1);
			if (numstr.Length == 0)
				this.Number = Int32.MaxValue;
			else if (numstr == "-")
			{
				this.KeywordBase = "-";
				this.Number = Int32.MaxValue;
			}
			else
			{
				try
				{
					this.Number = Int32.Parse(numstr);
				}
				catch
				{
					this.Number = 0;
				}
			}

			if (this.Number < 0)
				this.Number += 65536;

		}

		public override string ToString()
		{
			if (this.KeywordBase != "")
				return "\\" + this.Whole;

			
			return this.Whole;
		}

		public string ToRtfString(int codepage)
		{
			if (this.KeywordBase != "")
				return "\\" + this.Whole;


			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < this.Whole.Length; i++)
			{
				// Plain text is passed character by character, together with the codepage, to
				// RTFDocumentHelper.SetCharacter2.
				sb.Append(RTFDocumentHelper.SetCharacter2(this.Whole[i], codepage, 1));
			}
			return sb.ToString();
		}


		public void ToString(StreamWriter streamWriter)
		{
			if (this.KeywordBase != "")
			{
				streamWriter.Write("\\");
				streamWriter.Write(this.Whole);
			}
			else
				streamWriter.Write(this.Whole);
		}

		/// <summary>
		///  Retrieves full keyword from any string type
		/// </summary>
		/// <param name="sb"></param>
		/// <returns></returns>
		public static string FullKeyword(StringBuilder sb)
		{
			// A two-character control symbol such as "\~" returns only its second character.
			if (sb.Length == 2)
				return sb.ToString(1, 1);

			StringBuilder fullKeyword_w2slash = new StringBuilder(sb.ToString(1, sb.Length - 1));
			string fullKeyword = sb.ToString();

			// fullKeyword[i] is the character at index i-1 in the copy that has no backslash, so
			// the loop removes trailing characters that are not letters or digits. For example,
			// "\par " gives "par".
			for (int i = fullKeyword_w2slash.Length; i > 0; i--)
				if (!Char.IsLetterOrDigit(fullKeyword[i]))
					fullKeyword_w2slash.Remove(fullKeyword_w2slash.Length - 1, 1);
				else break;

			return fullKeyword_w2slash.ToString();
		}

		public static string FullKeyword(string s)
		{
			//shortest one is '\~'
			if (s.Length == 2)
				return s.Substring(1, 1);

			StringBuilder fullKeyword_w2slash = new StringBuilder(s.Substring(1, s.Length - 1));

			for (int i = fullKeyword_w2slash.Length; i > 0; i--)
				if (!Char.IsLetterOrDigit(s[i]))
					fullKeyword_w2slash.Remove(fullKeyword_w2slash.Length - 1, 1);
				else break;

			return fullKeyword_w2slash.ToString();
		}

		/// <summary>
		///  Returns keyword without digits at the end.
		/// </summary>
		/// <param name="sb"></param>
		/// <returns>KeywordOnly</returns>
		public static string KeywordOnly(StringBuilder sb)
		{
			StringBuilder maskedKeyword = new StringBuilder();

			if (sb.Length < 2)
				return "";

			//'\' eater
			string s = sb.ToString();

			// A hex escape such as "\'e9" returns "'e9" with its digits intact.
			if (s.StartsWith("\\'"))
				return s.Substring(1);

			// The base ends at the first digit, '-', space or ';'. For example, "\fs24" gives
			// "fs".
			for (int i = 1; i < s.Length; i++)
				if ("0123456789- ;".IndexOf(s[i]) > -1)
					break;
				else
					maskedKeyword.Append(s[i]);

			return maskedKeyword.ToString();
		}

		public static string KeywordOnly(string s)
		{
			//shortest one is '\~'
			if (s.Length < 2)
				return "";

			//'\' eater
			if (s.StartsWith("\\'"))
				return s.Substring(1);

			int i = 1;
			for (; i < s.Length; i++)
				if ("0123456789- ;".IndexOf(s[i]) > -1)
					break;

			return s.Substring(1, i - 1);
		}

		public void ReplaceKeywordBase(string newKeywordBase)
		{
			if (KeywordBase == null) throw new InvalidOperationException("Keyword is not complete");
			if (Whole == null) throw new InvalidOperationException("Keyword is not complete");
			if (newKeywordBase == null) throw new ArgumentNullException();

			// Every occurrence of the old base inside Whole is replaced.
			Whole = Whole.Replace(KeywordBase, newKeywordBase);
			KeywordBase = newKeywordBase;
		}

		internal void ReplaceKeywordNumber(int newNumber)
		{
			if (Whole == null) throw new InvalidOperationException("Keyword is not complete");
			if (Number == Int32.MaxValue) throw new InvalidOperationException("Keyword does not have number");
			// Whole may still hold the original negative text (for example "-3913" for Number
			// 61623), so that form is looked for first, and the unsigned form is used otherwise.
			string oldText = Whole.Contains((Number - 65536).ToString()) ? (Number - 65536).ToString() : Number.ToString();
			Whole = Whole.Replace(oldText, newNumber.ToString());
			Number = newNumber;
		}
	}
}

/*
 * Collects text in a StringBuilder and renders it as MIF text. ToString escapes a copy of the
 * buffer and reads the escape flag and UsedForReferencedElement only at that moment, so both must
 * be set before rendering. ToStringWithoutUnnecessaryEscapes starts from that output and collapses
 * doubled backslashes inside angle-bracket blocks in two passes. GenerateElements reads the raw
 * buffer instead and splits it into String and Char elements wherever CharacterMapping names a
 * character.
 */
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace RentaZo.DocConverters.MIF2
{
	public class WrappedStringBuilder
	{
		public bool UsedForReferencedElement;

		private enum BlockRecognizerState
		{
			NoBlock,
			State1,
			BlockName
		}

		private StringBuilder innerStringBuilder = new StringBuilder();
		/// <summary>
		/// Defaults to true; when false, ToString leaves backslashes and '&gt;' untouched but still
		/// replaces both quote characters.
		/// </summary>
		private bool escapeBackSlashAndGreaterThanSignAtToString = true;

		public WrappedStringBuilder() { }

		public WrappedStringBuilder(string content, bool usedForReferencedElement = false)
		{
			innerStringBuilder.Append(content);
			UsedForReferencedElement = usedForReferencedElement;
		}

		public void Append(string newStr) => innerStringBuilder.Append(newStr);
		public void Append(char newCh) => innerStringBuilder.Append(newCh);
		public void Append(char? newCh) => innerStringBuilder.Append(newCh);
		public void Append(char[] newChs) => innerStringBuilder.Append(newChs);
		public void Remove(int startIndex, int length) => innerStringBuilder.Remove(startIndex, length);
		public int Length => innerStringBuilder.Length;

		public string GetInnerString() => innerStringBuilder.ToString();

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder(innerStringBuilder.ToString());
			if (escapeBackSlashAndGreaterThanSignAtToString)
			{
				// Backslashes are doubled before '>' becomes "\>" and before the quote codes are
				// added, so the backslashes these later replacements insert are not doubled again;
				// "a>b\" becomes "a\>b\\".
				sb = sb.Replace(@"\", @"\\");
				sb = sb.Replace(">", @"\>");
			}
			sb = sb.Replace("`", @"\Q");
			sb = sb.Replace("'", @"\q");
			if (UsedForReferencedElement)
			{
				//Replace special characters with their string representations
				sb = sb.Replace("\t", "\\\\t");
				// A carriage return gets the same code as the "␍" symbol replaced below.
				sb = sb.Replace("\r", "\\x09 ");

				sb = sb.Replace("\u2007", "\\x10 "); //10 for FigureSpace
				sb = sb.Replace("\u00A0", "\\x11 "); //11 for NBSP
				sb = sb.Replace("\u2002", "\\x13 "); //13 for EN space
				sb = sb.Replace("‑", "\\x15 "); //15 for NonbreakingHyphen
				sb = sb.Replace("␍", "\\x09 "); //09 for tab and line return, SpecialCharacter
			}
			return sb.ToString();
		}

		public bool EscapeBackSlashAndGreaterThanSignAtToString
		{
			// The getter is private, so outside code can only set the flag.
			private get { return escapeBackSlashAndGreaterThanSignAtToString; }
			set { escapeBackSlashAndGreaterThanSignAtToString = value; }
		}

		public string ToStringWithoutUnnecessaryEscapes()
		{
			string ret = ToString();

			//Removing escaped backslashes
			BlockRecognizerState blockRecognizer = BlockRecognizerState.NoBlock;
			// The first pass acts only inside blocks opened by "<$". A backslash directly after a
			// backslash that is not itself marked gets marked, so "<$a\\b>" loses one backslash
			// and "\\\\" keeps two. A '>' always ends the block, even an escaped one.
			List<int> escapedBackSlashIndices = new List<int>();
			for (int i = 0; i < ret.Length; i++)
			{
				char ch = ret[i];
				if (ch == '<')
				{
					blockRecognizer = BlockRecognizerState.State1;
					continue;
				}
				if (ch == '$')
				{
					if (blockRecognizer == BlockRecognizerState.State1)
						blockRecognizer = BlockRecognizerState.BlockName;
					continue;
				}
				if (ch == @"\"[0])
				{
					if (blockRecognizer == BlockRecognizerState.BlockName &&
						i > 1 && ret[i - 1] == @"\"[0] && !escapedBackSlashIndices.Contains(i - 1))
						escapedBackSlashIndices.Add(i);
					continue;
				}
				if (ch == '>')
				{
					blockRecognizer = BlockRecognizerState.NoBlock;
					continue;
				}
				if (blockRecognizer == BlockRecognizerState.BlockName)
					continue;
				blockRecognizer = BlockRecognizerState.NoBlock;
			}
			// Removing from the highest index down keeps the lower stored indices valid.
			for (int i = escapedBackSlashIndices.Count - 1; i >= 0; i--)
				ret = ret.Remove(escapedBackSlashIndices[i], 1);

			// remove unnecessary escaping
			escapedBackSlashIndices.Clear();
			// The second pass treats any '<' as opening a block and skips the already-marked
			// check, so every backslash that follows another one is removed and each run collapses
			// to a single backslash. A backslash at index 1 is never checked because of i > 1.
			for (int i = 0; i < ret.Length; i++)
			{
				char ch = ret[i];
				if (ch == '<')
				{
					blockRecognizer = BlockRecognizerState.BlockName;
					continue;
				}
				if (ch == @"\"[0])
				{
					if (blockRecognizer == BlockRecognizerState.BlockName &&
						i > 1 && ret[i - 1] == @"\"[0])
						escapedBackSlashIndices.Add(i);
					continue;
				}
				if (ch == '>')
				{
					blockRecognizer = BlockRecognizerState.NoBlock;
					continue;
				}
				if (blockRecognizer == BlockRecognizerState.BlockName)
					continue;
				blockRecognizer = BlockRecognizerState.NoBlock;
			}
			for (int i = escapedBackSlashIndices.Count - 1; i >= 0; i--)
				ret = ret.Remove(escapedBackSlashIndices[i], 1);
			// A "\xNN" code left raw by the import (one CharacterMapping does not map) gets its
			// doubled backslash back to one; other text after a doubled backslash stays as it is.
			ret = Regex.Replace(ret, @"\\\\(x[0-9a-fA-F]{2})", @"\$1");
			return ret;
		}

		public string ToStringWithoutUnnecessaryEscapesForNotTranslatedStringElements()
		{
			string ret = ToStringWithoutUnnecessaryEscapes();
			// After the reduction, a remaining "\\\>" (an escaped backslash followed by an escaped
			// '>') is shortened to "\>".
			return ret.Replace(@"\\\>", @"\>");
		}

		public List<IMifNode> GenerateElements()
		{
			// Each String val is escaped by that element's own builder using default settings, so
			// this instance's flags do not apply. Characters with a MIF name become Char elements,
			// and an empty name means the character is ordinary text. For "ab", then a mapped
			// character, then "c", the result is String "ab", Char, String "c". Adjacent mapped
			// characters give adjacent Char elements with no empty String between them.
			List<IMifNode> extractionResult = new List<IMifNode>();
			WrappedStringBuilder currentRegularText = new WrappedStringBuilder();
			string toInterpret = innerStringBuilder.ToString();
			for (int i = 0; i < toInterpret.Length; i++)
			{
				char ch = toInterpret[i];
				string specialCharMifName =
					CharacterMapping.Instance.ConvertCharToMifCharName(ch.ToString());
				if (specialCharMifName != string.Empty)
				{
					if (currentRegularText.Length > 0)
					{
						MifElement strElem = new MifElement() { Name = "String" };
						strElem.Attributes.Add(new MifAttribute("val",
							currentRegularText.ToString()));
						extractionResult.Add(strElem);
						// Clears the builder so it can collect the next run of ordinary text.
						currentRegularText.Remove(0, currentRegularText.Length);
					}
					extractionResult.Add(new MifElement("Char", specialCharMifName));
				}
				else
					currentRegularText.Append(ch);
			}
			// Flushes any trailing text; an empty buffer yields an empty list.
			if (currentRegularText.Length > 0)
			{
				MifElement strElem = new MifElement() { Name = "String" };
				strElem.Attributes.Add(new MifAttribute("val",
					currentRegularText.ToString()));
				extractionResult.Add(strElem);
			}
			return extractionResult;
		}
	}
}

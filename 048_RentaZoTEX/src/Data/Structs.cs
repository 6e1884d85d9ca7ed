using System;
using System.Collections.Generic;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;
using RentaZo.Common;
using RentaZo.Languages;
using RentaZo.Termbase.Common;
using RentaZo.Common.ResFx;

namespace RentaZo.TEX.Data
{
	/// <summary>
	/// Represents a single occurrence in the TB.
	/// </summary>
	[Serializable]
	public class TBOccurrence : IStoredCandidateOccurrence<TBOccurrence.KeyType>, ICompactSerializable
	{
		/// <summary>
		/// criteria to uniquely identify Entry in a TermBase
		/// </summary>
		public class KeyType : IEquatable<KeyType>
		{
			internal Guid resourceGuid; //project guid or termbase guid
			internal int entryID;

			internal KeyType() { }
			public KeyType(Guid resourceGuid, int entryID)
			{
				this.resourceGuid = resourceGuid;
				this.entryID = entryID;
			}
			#region IEquatable<KeykeyType> Members

			public bool Equals(KeyType other)
			{
				return this.resourceGuid == other.resourceGuid && this.entryID == other.entryID;
			}

			#endregion
			/// <summary>
			/// Any non-null argument that is not a KeyType throws InvalidCastException instead of
			/// returning false, so keys should only be compared with other keys.
			/// </summary>
			public override bool Equals(object obj)
			{
				if (obj == null)
					return base.Equals(obj);
				if (!(obj is KeyType))
					throw new System.InvalidCastException("The 'obj' argument is not a TBOccurrence.KeyType object.");
				return this.Equals(obj as KeyType);
			}
			public override int GetHashCode()
			{
				// Both fields that Equals compares feed the hash, so equal keys always hash alike.
				int hash = this.resourceGuid.GetHashCode() ^ this.entryID.GetHashCode();
				return hash;
			}
			/// <summary>
			/// Both operators call Equals on the left operand, so that operand must not be null.
			/// </summary>
			public static bool operator ==(KeyType k1, KeyType k2)
			{
				return k1.Equals(k2);
			}
			public static bool operator !=(KeyType k1, KeyType k2)
			{
				return !(k1.Equals(k2));
			}
		}
		KeyType key;
		public CandidateOccurrenceSources ResourceType
		{
			get { return CandidateOccurrenceSources.TB; }
		}
		public KeyType Key
		{
			get { return key; }
		}

		/// <summary>
		/// The name of the project TB.
		/// </summary>
		public string ResourceName { get; private set; }

		/// <summary>
		/// The entry which had the hit.
		/// </summary>
		public TBEntry Entry { get; private set; }

		// construction
		public TBOccurrence(TBHit tbHit)
		{
			this.ResourceName = tbHit.SourceTBName;
			// The hit's ProjectInfo must be a ResourceProjectInfo, or the cast throws
			// InvalidCastException.
			this.key = new KeyType(((ResourceProjectInfo)tbHit.ProjectInfo).Guid, tbHit.Entry.ID);
			this.Entry = tbHit.Entry;
		}

        /// <summary>
        /// Field order here (flags, guid, entry ID, name, entry) must match the reading constructor
        /// below exactly.
        /// </summary>
        public void CompactSave(ByteBuffer buff)
        {
            CompactSerializationHelper hlp = new CompactSerializationHelper(buff, false, false);
            hlp.SaveFlags();
            buff.WriteGUID(this.key.resourceGuid);
            buff.WriteInt(key.entryID);
            buff.WriteString(this.ResourceName);
            buff.WriteBinary(this.Entry);
        }

        /// <summary>
        /// Reads in the same order CompactSave writes. When the helper reports a skip region, the
        /// reader jumps to its end so the buffer ends up past this object.
        /// </summary>
        public TBOccurrence(ByteBuffer buff)
        {
            CompactSerializationHelper hlp = new CompactSerializationHelper(buff);
            this.key = new TBOccurrence.KeyType();
            this.key.resourceGuid = buff.ReadGUID();
            this.key.entryID = buff.ReadInt();
            this.ResourceName = buff.ReadString();
            this.Entry = buff.ReadBinary<TBEntry>();
            if (hlp.GetSkipBytes())
                hlp.SkipToEndOfSkipRegion();
        }

        internal static TBOccurrence Deserializer(ByteBuffer buf)
        {
            return new TBOccurrence(buf);
        }
	}

	/// <summary>
	/// Represents a single occurrence of an entry in a source string.
	/// </summary>
	[Serializable]
	public class TBOccurrenceHit : ILightCandidateOccurrence<TBOccurrence.KeyType>, ICompactSerializable
	{
		/// <summary>
		/// the key which can identify a unique Entry from a TB
		/// </summary>
		public TBOccurrence.KeyType Key { get; private set; }

		public int PositionInSource { get; private set; }

		public int LengthInSource { get; private set; }

		public int SourceTermIndex { get; private set; }

		public string SourceLanguage { get; private set; }

		public string SourceTerm;

		/// <summary>
		/// The offset of the occurrence in the term base file.
		/// </summary>
		public long Offset { get; set; }


		public TBOccurrenceHit(TBHit tbHit)
		{
			this.Key = new TBOccurrence.KeyType();
			this.Key = new TBOccurrence.KeyType(((ResourceProjectInfo)tbHit.ProjectInfo).Guid, tbHit.Entry.ID);
			// StartPosInSegment must have a value here; an empty nullable throws
			// InvalidOperationException.
			this.PositionInSource = tbHit.StartPosInSegment.Value;
			this.LengthInSource = tbHit.LengthInSegment;
			this.SourceTermIndex = tbHit.SourceTermIndex;
			this.SourceLanguage = tbHit.SourceLanguage;
			// Copies the text of the term at SourceTermIndex in the entry's source language, so
			// both must exist in the entry.
			this.SourceTerm = tbHit.Entry.Languages[tbHit.SourceLanguage].Terms[tbHit.SourceTermIndex].Text;
			// -1 marks an offset not yet known. It is written as an unsigned 8-byte value and cast
			// back, so -1 round-trips as 0xFFFFFFFFFFFFFFFF and reads back as -1.
			this.Offset = -1;
		}

		public void CompactSave(ByteBuffer buff)
		{
			CompactSerializationHelper hlp = new CompactSerializationHelper(buff, false, false);
			hlp.SaveFlags();
			buff.WriteGUID(this.Key.resourceGuid);
			buff.WriteInt(Key.entryID);
			buff.Write8ByteUint((ulong)this.Offset);
			buff.WriteCompactNumber(this.PositionInSource);
			buff.WriteCompactNumber(this.LengthInSource);
			buff.WriteCompactNumber(this.SourceTermIndex);
			buff.WriteString(this.SourceLanguage);
			buff.WriteString(this.SourceTerm);
		}

		/// <summary>
		/// Must read fields in exactly the order CompactSave writes them.
		/// </summary>
		public TBOccurrenceHit(ByteBuffer buff)
		{
			CompactSerializationHelper hlp = new CompactSerializationHelper(buff);
			
			this.Key = new TBOccurrence.KeyType();
			this.Key.resourceGuid = buff.ReadGUID();
			Key.entryID = buff.ReadInt();

            this.Offset = (long)buff.Read8ByteUint();
			this.PositionInSource = buff.ReadCompactNumber();
			this.LengthInSource = buff.ReadCompactNumber();
			this.SourceTermIndex = buff.ReadCompactNumber();
			this.SourceLanguage = buff.ReadString();
			this.SourceTerm = buff.ReadString();
			if (hlp.GetSkipBytes())
				hlp.SkipToEndOfSkipRegion();
		}
	}

	/// <summary>
	/// Represents a term in a language.
	/// </summary>
	[Serializable]
	public class Term : ICompactSerializable
	{
		/// <summary>
		/// After a prefix match, the rest of the longer word must contain none of these characters.
		/// </summary>
		private static char[] matchKillers = new char[] { '-', '/' };
		/// <summary>
		/// Levels of matching between two terms.
		/// </summary>
		public enum PrefixMatch
		{
			/// <summary>
			/// No match.
			/// </summary>
			No,
			/// <summary>
			/// Partial match.
			/// </summary>
			Partial,
			/// <summary>
			/// Full match.
			/// </summary>
			Full
		}

		private string[] _words;

		[NonSerialized] private string cachedAsString;

		/// <summary>
		/// The array of words which constitute this term.
		/// </summary>
		public string[] Words
		{
			get { return _words; }
			set
			{
				if (value == null)
					throw new System.ArgumentNullException();
				if (value.Length == 0)
					throw new System.ArgumentException();
				this._words = value;
				cachedAsString = null;
			}
		}

		/// <summary>
		/// True when the active word is a prefix of the other word, or matches up to its first
		/// wildcard character, and the rest of the other word has no '-' or '/'. With no wildcards,
		/// "print" matches "printer" but not "print-out". An empty active word matches any word
		/// free of '-' and '/'.
		/// </summary>
		private static bool MatchWords(string active, string other, string wildchars)
		{
			for (int i = 0; i <= active.Length; ++i)
			{
				if (i == active.Length)
				{
					return other.Substring(i).IndexOfAny(matchKillers) == -1;
				}
				if (wildchars.IndexOf(active[i]) != -1)
				{
					return other.Substring(i).IndexOfAny(matchKillers) == -1;
				}
				if (i == other.Length)
					return false;
				if (active[i] != other[i])
					return false;
			}
			return true;
		}
		/// <summary>
		/// Determines how two terms match each other.
		/// </summary>
		public static Term.PrefixMatch Match(Term active, Term other, string wildChars)
		{
			// A term with more words than the active term can never fit inside it.
			if (other.Words.Length > active.Words.Length)
				return PrefixMatch.No;
			// Sliding window for subtring matching
			int slidingWindow = active.Words.Length - other.Words.Length + 1;  
			bool foundSubmatch = false;               
			for (int i = 0; i < slidingWindow; ++i)
			{
				bool match = true;
				for (int j = 0; j < other.Words.Length; ++j)
				{
					if (!MatchWords(active.Words[i+j], other.Words[j], wildChars))
					{
						match = false;
						break;
					}
				}
				if (match)
				{
					foundSubmatch = true;
					break;
				}
			}
			if (foundSubmatch)
			{
				// Full only when the word counts are equal; a match inside a longer active term is
				// Partial.
				if (other.Words.Length == active.Words.Length)
					return PrefixMatch.Full;
				else
					return PrefixMatch.Partial;
			}
			else
				return PrefixMatch.No;
		}

		/// <summary>
		/// Returns the term as seen by the use.
		/// </summary>
		/// <returns>The term as a string</returns>
		public string AsString(string language)
		{
			if (this.cachedAsString == null) 
			{
			    if (LanguageData.IsJapaneseOrChinese(language)) 
				{
					System.Text.StringBuilder builder = new System.Text.StringBuilder(_words[0]);
					for (int i = 1; i < _words.Length; ++i)
					{
						// A space goes between words only when the previous word does not end and
						// the next word does not start with a CJK character. Every word must be non-empty, or indexing
						// its last character throws.
						if (!(CJK.IsCJK(_words[i-1][_words[i-1].Length-1]) || CJK.IsCJK(_words[i][0])))
						{
							builder.Append(" ");
						}
						builder.Append(_words[i]);
					}
					cachedAsString = builder.ToString();
				}
				else 
				{
					cachedAsString = string.Join(" ", _words);
				}
			}
		    return this.cachedAsString;
		}

		/// <summary>
		/// Constructs a new term out of the given word array.
		/// </summary>
		public Term(string[] words)
		{
			if (words==null)
				throw new System.ArgumentNullException("words");
			if (words.Length==0)
				throw new System.ArgumentException("words");
			this.Words = words;
		}

		/// <summary>
		/// Constructs a new term for the given termtest in the given language.
		/// </summary>
		public Term(string termText, string language)
		{
			
			// Only the exact codes "jpn" and "zho" take this path. Adjacent characters are grouped
			// into one word unless CJKSplit separates them. termText must be non-empty, since
			// Substring(0, 1) throws otherwise.
			if (language == "jpn" || language == "zho")
			{
                System.Collections.Generic.List<string> sSplit = new System.Collections.Generic.List<string>();
                sSplit.Add(termText.Substring(0, 1));
		
				for (int i=1; i<termText.Length; i++)
				{
					if (CJK.CJKSplit(termText[i-1], termText[i]))
						sSplit.Add(termText.Substring(i, 1));
					else
					{
						String s = sSplit[sSplit.Count - 1];
						s += termText.Substring(i, 1);
						sSplit[sSplit.Count - 1] = s;
					}	
				}

				this.Words = sSplit.ToArray();
				return;
			}
			// Splits on spaces and drops empty pieces, so whitespace-only text yields an empty
			// array and the Words setter throws ArgumentException.
			this.Words = termText.Split(new char[] {' '}, StringSplitOptions.RemoveEmptyEntries);
			return;
		}

		/// <summary>
		/// Constructs a new Term.
		/// </summary>
		public Term()
		{
		}

        /// <summary>
        /// Only the words are stored; the display string is rebuilt on demand after loading.
        /// </summary>
        public void CompactSave(ByteBuffer buff)
        {
            CompactSerializationHelper hlp = new CompactSerializationHelper(buff, false, false);
            hlp.SaveFlags();
            buff.CompactSaveArray(this._words, false);
        }

        public Term(ByteBuffer buff)
        {
            CompactSerializationHelper hlp = new CompactSerializationHelper(buff);
            // Assigns the field directly, so the setter's null and empty checks do not run on
            // loaded data.
            this._words = buff.CreateAndCompactLoadArrayString(false);
            if (hlp.GetSkipBytes())
                hlp.SkipToEndOfSkipRegion();
        }

	}
	//end Term
}

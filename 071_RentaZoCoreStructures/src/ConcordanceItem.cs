/*
 * Describes one concordance hit: a translation-memory or corpus entry, the matched text ranges,
 * optional scored translation ranges, and the name and GUID of the resource it came from.
 * ReverseLookup decides which side of the entry is the searched segment. HL turns the translation
 * ranges into per-character levels for one side. CompactSave and the ByteBuffer constructor share
 * one field order and one set of flags, with the translation ranges inside a skip region.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;

namespace RentaZo.CoreStructures
{
	[Serializable]
	public class ConcordanceItem : ICompactSerializable
	{
		/// <summary>
		/// Shared by all instances; the reading constructor uses it for every entry whose flag 3 is
		/// clear, so it must be set before such data is read.
		/// </summary>
		static ITMEntryDeserializer tmEntryDeserializer;
		public static ITMEntryDeserializer TMEntryDeserializer {
			set { tmEntryDeserializer = value; }
		}

	    private bool reverseLookup;
		public bool ReverseLookup {
			get { return reverseLookup; }
		}

		private int startPos;
		public int StartPos {
			get {return startPos;}
		}

		private int length;
		public int Length {
			get { return length; }
		}

        [OptionalField]
        private List<RangeInfo> concordanceTextRanges;
        public List<RangeInfo> ConcordanceTextRanges
	    {
            get { return concordanceTextRanges; }
	    }

	    [OptionalField]
        private List<TranslationRangeInfo> concordanceTranslationRanges;
        public List<TranslationRangeInfo> ConcordanceTranslationRanges
	    {
            get { return concordanceTranslationRanges; }
	    }

		/// <summary>
		/// Kept as object; Entry gives null when the stored value is not an ITMOrCorpusEntry.
		/// </summary>
		private object entry;

		public ITMOrCorpusEntry Entry {
			get { return entry as ITMOrCorpusEntry; }
		}

		/// <summary>
		/// With a reverse lookup the search ran on the target side, so the target segment is the
		/// searched one.
		/// </summary>
		public Segment SearchedSegment {
			get {
				return this.ReverseLookup ? Entry.TargetSegment : Entry.SourceSegment;
			}
		}

		public Segment NotSearchedSegment {
			get {
				return this.ReverseLookup ? Entry.SourceSegment : Entry.TargetSegment;
			}
		}

		private string sourceName;
		public string SourceName {
			get { return sourceName; }
		}

		private Guid sourceGuid;
		public Guid SourceGuid {
			get { return sourceGuid; }
		}

	    public ConcordanceItem(bool reverseLookup, ITMOrCorpusEntry entry, string sourceName, Guid sourceGuid, 
                                List<RangeInfo> concordanceTextRanges, List<TranslationRangeInfo> concordanceTranslationRanges)
		{
            this.reverseLookup = reverseLookup;
            // StartPos and Length copy the first text range, so the list must hold at least one
            // range; an empty list throws an index exception and a null list a null reference.
            startPos = concordanceTextRanges[0].Start;
            length = concordanceTextRanges[0].Length;
            this.entry = entry;
            this.sourceName = sourceName;
            this.sourceGuid = sourceGuid;
            this.concordanceTextRanges = concordanceTextRanges;
            this.concordanceTranslationRanges = concordanceTranslationRanges;
		}
		        
        /// <summary>
        /// Returns one pair per character of the chosen segment's final text, where First is a
        /// level scaled against the highest summed score (0 to 7 when scores are positive) and
        /// Second holds the plain-text strings of the ranges covering that character, shortest
        /// first. Returns null when there are no translation ranges.
        /// </summary>
        public Pair<uint, List<string>>[] HL(bool source) 
        {
            if (ConcordanceTranslationRanges == null || ConcordanceTranslationRanges.Count == 0)
                return null;

            Segment seg = source ? Entry.SourceSegment : Entry.TargetSegment;
            int finalTextLen = seg.FinalText.Length;
            string _toHL = seg.FinalView.PlainText;
            

            Pair<uint, List<string>>[] HL = new Pair<uint, List<string>>[finalTextLen];
            double[] HL2 = new double[finalTextLen];
            double maxScore = double.MinValue;
            foreach (TranslationRangeInfo info in ConcordanceTranslationRanges) 
            {
                // Ranges come in plain-text coordinates and are mapped into the final text so that
                // the indexes of HL and HL2 match FinalText, while the substring below still reads
                // from the plain text.
                IntRange pr = seg.FinalPlainTextRange2FinalRange(info.Start, info.Length);
                for (int i = pr.Start; i < pr.Start + pr.Length; ++i) 
                {
                    HL2[i] += info.Score;
                    maxScore = Math.Max(maxScore, HL2[i]);
                    string s = _toHL.Substring(info.Start, info.Length);
                    if (HL[i] == null)
                        HL[i] = new Pair<uint, List<string>>();
                    if (HL[i].Second == null)
                    {
                        HL[i].Second = new List<string>(1);
                        HL[i].Second.Add(s);
                    }
                    else
                    {
                        
                        // Finds the first string that is not shorter than s, so the list stays
                        // sorted by ascending length and a new string goes before others of equal
                        // length.
                        int pos = 0;
                        while (pos < HL[i].Second.Count && HL[i].Second[pos].Length < s.Length)
                            ++pos;
                        HL[i].Second.Insert(pos, s);
                    }
                }
            }

            for (int i = 0; i < finalTextLen; i++) {
                if (HL[i] == null)
                    HL[i] = new Pair<uint, List<string>>();

                // Rounds the scaled score up unless its fraction is under 0.001: a sum of 2 with a
                // maximum of 4 gives 2*7/4 = 3.5, which becomes 4; a character with no range gives
                // 0.999, so 0; the maximum gives 7.999, so 7.
                HL[i].First = (uint)(HL2[i] * 7 / maxScore + 0.999);
                
            }

            return HL;
        }

		public void CompactSave(ByteBuffer buf)
		{
            // Flag 1 marks a reverse lookup, 2 text ranges present, 3 an entry that is a
            // CorpusResultRow, and 4 translation ranges present; the reader chooses how to load
            // each part from these flags.
            CompactSerializationHelper csh = new CompactSerializationHelper(buf, true, false);
		    if (reverseLookup)
		        csh.SetFlag(1);
            if (concordanceTextRanges != null)
                csh.SetFlag(2);
            if (entry is CorpusResultRow)
                csh.SetFlag(3);
            if (concordanceTranslationRanges != null)
                csh.SetFlag(4);
            csh.SaveFlags();

			buf.WriteCompactNumber(startPos);
			buf.WriteCompactNumber(length);
            if (concordanceTextRanges != null)
                buf.CompactSaveArray(concordanceTextRanges, false);

			if (entry == null)
				throw new Exception("ConcordanceItem.Entry is null (detected in CompactSave)");

			((ICompactSerializable)Entry).CompactSave(buf);

			buf.WriteString(sourceName);
			buf.WriteGUID(sourceGuid);

            csh.StartSkipBytesRegion();
            if (concordanceTranslationRanges != null)
                buf.CompactSaveArray(concordanceTranslationRanges, false);
            csh.EndSkipBytesRegion();
		}

		public ConcordanceItem(ByteBuffer buf) 
		{
            CompactSerializationHelper csh = new CompactSerializationHelper(buf);
            reverseLookup = csh.IsFlagSet(1);
			startPos = buf.ReadCompactNumber();
			length = buf.ReadCompactNumber();
            
            if (csh.IsFlagSet(2))
                concordanceTextRanges = new List<RangeInfo>(buf.CreateAndCompactLoadArray(false,
                                                          delegate (ByteBuffer b) { return new RangeInfo(b); }));
            else
                concordanceTextRanges = null;

            if(csh.IsFlagSet(3))
				entry = new CorpusResultRow(buf);
            else
                entry = tmEntryDeserializer.DeserializeTMEntry(buf);

			sourceName = buf.ReadString();
			sourceGuid = buf.ReadGUID();

            if (csh.GetSkipBytes())
            {
                // Translation ranges are read only inside the skip region; otherwise the field
                // keeps its default of null.
                if (csh.IsFlagSet(4))
                    concordanceTranslationRanges = new List<TranslationRangeInfo>(buf.CreateAndCompactLoadArray(false,
                                                          delegate (ByteBuffer b) { return new TranslationRangeInfo(b); }));
                else
                    concordanceTranslationRanges = null;
                csh.SkipToEndOfSkipRegion();
            }
        }
	}
}

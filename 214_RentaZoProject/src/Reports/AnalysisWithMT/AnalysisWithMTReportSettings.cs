/*
 * Carries the base analysis settings plus the MT-specific options: hit acceptance, the
 * unambiguous-only switch and a list of TM entries. It writes and reads them in compact binary
 * form, after the base class's data. The save method and the buffer constructor must keep the same
 * field order: base data, a flag block, one byte for HitAcceptance, and then the TM array only
 * when flag 2 is set.
 */
using RentaZo.Common;
using RentaZo.Project.POVReports;
using Bridarix.Utils.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Project.Reports.AnalysisWithMT
{
	[Serializable]
	public class AnalysisWithMTReportSettings : AnalysisReportSettings, ICompactSerializable
	{
		public PreTranslateAcceptance HitAcceptance { get; }
		public bool OnlyUnambiguousMatches { get; }
		/// <summary>
		/// The property has no setter, so callers fill this list in place. A null or empty list is
		/// saved without flag 2 and always loads back as an empty list.
		/// </summary>
		public List<TmInfoForAnalysisWithMt> TranslationMemories { get; }

		public AnalysisWithMTReportSettings(
			double tagWeightChar,
			double tagWeightWord,
			bool includeSpacesInCharCount,
			short wordCountMode,
			bool projectTmsAndCorpora,
			bool homogenity,
			bool includeLockedRows,
			bool repetitionPreferenceOver100,
			bool disableCrossFileRepetition,
			bool showWeightedCounts,
			PreTranslateAcceptance hitAcceptance,
			bool onlyUnambiguousMatches)
			: base(
				tagWeightChar,
				tagWeightWord,
				includeSpacesInCharCount,
				wordCountMode,
				projectTmsAndCorpora,
				homogenity,
				includeLockedRows,
				repetitionPreferenceOver100,
				disableCrossFileRepetition,
				showWeightedCounts)
		{
			this.HitAcceptance = hitAcceptance;
			this.OnlyUnambiguousMatches = onlyUnambiguousMatches;
			this.TranslationMemories = new List<TmInfoForAnalysisWithMt>();
		}

		public override void CompactSave(ByteBuffer buf)
		{
			// The base fields go first because the buffer constructor calls base(buf) before it
			// reads anything of its own.
			base.CompactSave(buf);
			CompactSerializationHelper csh = new CompactSerializationHelper(buf, false, false);
			// Flag 1 holds OnlyUnambiguousMatches. Flag 2 tells the reader that a TM array follows
			// the HitAcceptance byte.
			csh.SetFlag_Bool(this.OnlyUnambiguousMatches, 1);
			if (this.TranslationMemories != null && this.TranslationMemories.Count > 0)
				csh.SetFlag(2);
			csh.SaveFlags();
			// The enum is written as a single byte, so only values from 0 to 255 survive the round
			// trip.
			buf.WriteByte((byte)this.HitAcceptance);
			if (this.TranslationMemories != null && this.TranslationMemories.Count > 0)
				buf.CompactSaveArray<TmInfoForAnalysisWithMt>((IList<TmInfoForAnalysisWithMt>)this.TranslationMemories, false);
		}

		public AnalysisWithMTReportSettings(ByteBuffer buf)
			: base(buf)
		{
			// The reads below mirror CompactSave exactly: flags, then the HitAcceptance byte, then
			// the array only when flag 2 is set.
			CompactSerializationHelper csh = new CompactSerializationHelper(buf);
			OnlyUnambiguousMatches = csh.IsFlagSet(1);
			this.HitAcceptance = (PreTranslateAcceptance)((int)buf.ReadByte());
			this.TranslationMemories = csh.IsFlagSet(2) ?
				buf.CreateAndCompactLoadArray(false, b => new TmInfoForAnalysisWithMt(b)).ToList()
				: new List<TmInfoForAnalysisWithMt>();
			// When the helper reports a skip region, the reader moves to its end, which passes
			// over any bytes this constructor does not read.
			if (csh.GetSkipBytes())
				csh.SkipToEndOfSkipRegion();
		}
	}
}

/*
 * Holds per-word diff records and turns the options of a patched hit into editor highlights.
 * DiffWord describes one word span with its diff type and, for moved words only, its position in
 * the other segment. MatchPatchHitHighlighter walks the options of a patched hit and looks up the
 * hit used for each one. makeHit then wraps that hit in a highlight source whose type depends on
 * where the hit came from. Corpus and MT fragments go through HighlightFragmentHit, which wraps a
 * synthetic TM hit.
 */
using System;
using System.Collections.Generic;
using RentaZo.CoreStructures;

namespace RentaZo.TranslationEnvironment
{	
	public class DiffWord
	{
		public int Start;
		public int Length;
		/// <summary>
		/// Start of the matching word in the other segment; set only for Move words, otherwise left
		/// at -1.
		/// </summary>
		public int PosInOtherSegment;
		public bool Punctuation;
		public bool Asian;
		/// <summary>
		/// Position of the word in its analyzed segment's word list.
		/// </summary>
		public int WordIndex;
		public DiffOperationTypes DiffType;

		public DiffWord(int start, int length, bool punctuation, bool asian, DiffOperationTypes diffType, int wordIndex, int posInOtherSeg = -1)
		{
			// These two checks keep PosInOtherSegment consistent with DiffType. A Move must carry
			// a position other than -1, and any other type must leave the default -1; either
			// violation throws ArgumentException.
			if ((diffType == DiffOperationTypes.Move) && (posInOtherSeg == -1)) throw new ArgumentException("If the word is moved, we need it's position!");
			if ((diffType != DiffOperationTypes.Move) && (posInOtherSeg != -1)) throw new ArgumentException("If the word is not moved, it can't have a position in the other segment!");

			Start = start;
			Length = length;
			Punctuation = punctuation;
			Asian = asian;
			DiffType = diffType;
			PosInOtherSegment = posInOtherSeg;
            WordIndex = wordIndex;
		}
	}

	/// <summary>
	/// HitImpl.IHighlightSource impl. for highlighting fragment hits, we don't want to use FuzzyHitSource, 
	/// because it's optimized for only tm hit.
	/// </summary>
	public class HighlightFragmentHit : RentaZo.CoreStructures.RowDecorations.IHighlightSource
	{
		private RentaZo.CoreStructures.IFuzzyHit fuzzyHit = null;

		/// <summary>
		/// Ctor.
		/// </summary>
		/// <param name="fragmentHit">TranslationMemory.Common.TMHit or RentaZo.CoreStructures.CorpusHit</param>
		public HighlightFragmentHit(RentaZo.CoreStructures.IFuzzyHit fragmentHit)
		{
            fuzzyHit = fragmentHit;
		}

		#region implementing RentaZo.CoreStructures.RowDecorations.IHighlightSource
		public string GetTooltip()
		{			
			// The tooltip is the plain text of the final view of the hit's second text.
			return fuzzyHit.GetText2.FinalView.PlainText;
		}

        public RentaZo.CoreStructures.ITextPairProvider GetCreatorObject()
        {
            // The wrapped hit itself is reported as the creator object.
            return fuzzyHit;
        }
        #endregion
    }

	public static class MatchPatchHitHighlighter
	{
		public static RentaZo.CoreStructures.RowDecorations.Highlight[] CreateHighlights(RentaZo.TranslationEnvironment.Common.PatchedHit hit, int caretPos, string sourceLang, string targetLang)
		{
			// The array is sized to every option, but only options whose used hit is found fill a
			// slot. j packs the filled slots at the front, so any trailing slots stay null.
			RentaZo.CoreStructures.RowDecorations.Highlight[] highlights = new RentaZo.CoreStructures.RowDecorations.Highlight[hit.Options.Count];

			int j = 0;
			foreach(KeyValuePair<int, List<TranslationEnvironment.Common.PatchedHit.Option>> item in hit.Options)
			{
				RentaZo.TranslationEnvironment.Common.UnitedHit h = hit.GetUsedHit(item.Key);

				if(h != null)
				{
					// The hit's start in the assembled segment is shifted by caretPos; e.g. start
					// 4 with the caret at 10 highlights from 14 for LengthInAssembledSegment
					// characters.
					highlights[j] = new RentaZo.CoreStructures.RowDecorations.Highlight(makeHit(h, sourceLang, targetLang), (CharIndex)(h.StartPosInAssembledSegment + caretPos), h.LengthInAssembledSegment);
					j++;
				}
			}

			return highlights;
		}

		private static RentaZo.CoreStructures.RowDecorations.IHighlightSource makeHit(RentaZo.TranslationEnvironment.Common.UnitedHit hit, string sourceLang, string targetLang)
		{
			// The highlight source type follows the hit's origin. Each source is built from the
			// unshifted start; TM hits reuse the termbase hit shape, and unlisted types reuse the
			// number hit shape.
			switch(hit.OriginalHitType)
			{
				case TranslationEnvironment.Common.UnitedHit.HitType.VeldeViklator: return new RentaZo.TranslationEnvironment.Common.VeldeViklatableHit(hit.S1, hit.S2, (CharIndex)(hit.StartPosInAssembledSegment), hit.LengthInAssembledSegment);
				case TranslationEnvironment.Common.UnitedHit.HitType.Termbase: return new RentaZo.Termbase.Common.TBHit(new RentaZo.Termbase.Common.TBEntry(), sourceLang, 0, hit.S1, targetLang, 0, hit.S2, 0, (CharIndex)(hit.StartPosInAssembledSegment), hit.LengthInAssembledSegment);
				case TranslationEnvironment.Common.UnitedHit.HitType.NonTranslatable: return new RentaZo.TranslationEnvironment.Common.NonTranslatableHit(hit.S1, (CharIndex)(hit.StartPosInAssembledSegment));
				case TranslationEnvironment.Common.UnitedHit.HitType.Acronym: return new RentaZo.TranslationEnvironment.Common.AcronymHit(hit.GetText1, hit.GetText2, (CharIndex)(hit.StartPosInAssembledSegment), hit.LengthInAssembledSegment);
				case TranslationEnvironment.Common.UnitedHit.HitType.URL: return new RentaZo.TranslationEnvironment.Common.URLHit(hit.GetText1, hit.GetText2, (CharIndex)(hit.StartPosInAssembledSegment), hit.LengthInAssembledSegment);
				case TranslationEnvironment.Common.UnitedHit.HitType.Number: return new RentaZo.TranslationEnvironment.Common.NumberHit(hit.GetText1, hit.GetText2, hit.GetText1.FinalView.PlainText, hit.GetText2.FinalView.PlainText, (CharIndex)(hit.StartPosInAssembledSegment), hit.LengthInAssembledSegment);
				case TranslationEnvironment.Common.UnitedHit.HitType.TM: return new RentaZo.Termbase.Common.TBHit(new RentaZo.Termbase.Common.TBEntry(), sourceLang, 0, hit.S1, targetLang, 0, hit.S2, 0, (CharIndex)(hit.StartPosInAssembledSegment), hit.LengthInAssembledSegment);
				case TranslationEnvironment.Common.UnitedHit.HitType.Corpus:
				// Corpus and MT fragments are wrapped in a TM hit with a fresh Guid, an entry
				// built from both texts and blank metadata, so HighlightFragmentHit can serve
				// them.
				case TranslationEnvironment.Common.UnitedHit.HitType.MT: return new HighlightFragmentHit(new TranslationMemory.Common.TMHit(Guid.NewGuid(), false, "", new TranslationMemory.Common.TMEntry(hit.GetText1, hit.GetText2, false, false, Roles.None, DateTime.MinValue, "", "", "", "", ""), 0, 0, UnambiguityCheckResult.Undefined));
				default:  return new RentaZo.TranslationEnvironment.Common.NumberHit(hit.GetText1, hit.GetText2, hit.GetText1.FinalView.PlainText, hit.GetText2.FinalView.PlainText, (CharIndex)(hit.StartPosInAssembledSegment), hit.LengthInAssembledSegment);
			}
		}
	}
}

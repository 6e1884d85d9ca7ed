using System;
using System.Globalization;

using RentaZo.CoreStructures;

/// <summary>
/// Word case detection and conversion helpers used when building indexed segments.
/// </summary>
internal static class IndexerHelpers
{
	/// <summary>No letter at the start of the word</summary>
	private const int TipoNone = 0;

	/// <summary>Lower case word</summary>
	private const int TipoLower = 1;

	/// <summary>First letter upper case, the rest not</summary>
	private const int TipoTitle = 2;

	/// <summary>All letters upper case</summary>
	private const int TipoUpper = 4;

	/// <summary>Mixed upper and lower case</summary>
	private const int TipoMixed = 8;

	/// <summary>Single upper case letter</summary>
	private const int TipoSingleUpper = 10;

	/// <summary>
	/// Builds the analyzed segment for the given entity analysis version.
	/// </summary>
	/// <param name="segment">the segment to analyze</param>
	/// <param name="eav">entity analysis version</param>
	/// <returns>the analyzed segment</returns>
	internal static AnalyzedSegment BuildAnalyzedSegment(SegmentFinalView segment, EngineCommon.eEntityAnalysisVersion eav)
	{
		switch (eav)
		{
			case EngineCommon.eEntityAnalysisVersion.Legacy:
				return AnalyzedSegment.BuildWordsForTMLegacy(segment);
			case EngineCommon.eEntityAnalysisVersion.Current:
				return AnalyzedSegment.BuildWordsForTM(segment);
		}
		// Values outside Legacy and Current are rejected rather than falling back to either
		// builder.
		throw new ArgumentException("invalid EngineCommon::eEntityAnalysisVersion value");
	}

	/// <summary>
	/// Determines the case type of a word.
	/// </summary>
	/// <param name="text">the text containing the word</param>
	/// <param name="wordStart">start of the word</param>
	/// <param name="wordLength">length of the word</param>
	/// <param name="culture">culture of the text</param>
	/// <returns>the case type</returns>
	internal static int GetTipo(string text, int wordStart, int wordLength, CultureInfo culture)
	{
		bool firstUpper = false;
		bool firstLower = false;
		bool hasUpper = false;
		bool hasLower = false;

		// A word that starts with a non-letter leaves both first flags false, so the result is
		// TipoNone however the rest is cased.
		if (char.IsLetter(text[wordStart]))
		{
			firstUpper = char.IsUpper(text[wordStart]);
			firstLower = !firstUpper;
		}

		if (wordLength == 1)
		{
			if (firstLower)
				return TipoLower;
			return firstUpper ? TipoSingleUpper : TipoNone;
		}

		int end = wordStart + wordLength;
		// Only letters after the first count; the loop stops once both cases are seen, since
		// nothing later can change the answer.
		for (int i = wordStart + 1; i < end; i++)
		{
			if (!char.IsLetter(text[i]))
				continue;

			if (!hasUpper && char.IsUpper(text[i]))
				hasUpper = true;
			if (!hasLower && char.IsLower(text[i]))
				hasLower = true;

			if (hasUpper && hasLower)
				break;
		}

		// For example "Hello" gives TipoTitle, "HELLO" TipoUpper, "HeLLo" TipoMixed and "hEllo"
		// TipoMixed.
		if (firstUpper)
		{
			if (!hasUpper)
				return TipoTitle;
			return hasLower ? TipoMixed : TipoUpper;
		}

		if (firstLower)
			return hasUpper ? TipoMixed : TipoLower;

		return TipoNone;
	}

	/// <summary>
	/// Converts a character to upper case, taking language specific rules into account.
	/// </summary>
	/// <param name="c">the character</param>
	/// <param name="culture">culture of the text</param>
	/// <param name="firstChar">true if the character is the first of the word</param>
	/// <param name="allCaps">true if the whole word is made upper case</param>
	/// <returns>the upper case character</returns>
	internal static char upperWithCultureAndPosition(char c, CultureInfo culture, bool firstChar, bool allCaps)
	{
		if (culture.ThreeLetterISOLanguageName == "deu")
			return char.ToUpper(c);

		if (culture.ThreeLetterISOLanguageName == "ell")
		{
			string accented = "άέήίόύώΆΈΉΊΌΎΏΐΰ";
			string unaccented = "ΑΕΗΙΟΥΩΑΕΗΙΟΥΩΪΫ";
			int idx = accented.IndexOf(c);
			if (idx == -1)
				return char.ToUpper(c);
			return unaccented[idx];
		}

		if (culture.ThreeLetterISOLanguageName == "tur")
		{
			if (c == 'i')
				return 'İ';
			if (c == 'ı')
				return 'I';
			return char.ToUpper(c);
		}

		return char.ToUpper(c);
	}

	/// <summary>
	/// Applies a case type to a range of the segment being built.
	/// </summary>
	/// <param name="sb">the segment builder</param>
	/// <param name="fmtStart">start of the range</param>
	/// <param name="fmtLength">length of the range</param>
	/// <param name="culture">culture of the text</param>
	/// <param name="tipo">the case type to apply</param>
	internal static void SetTipo(SegmentBuilder sb, int fmtStart, int fmtLength, CultureInfo culture, EngineCommon.sSegment.dTipo tipo)
	{
		// Mixed and unknown patterns cannot be rebuilt from one case type, so the range is left
		// unchanged.
		if (tipo == EngineCommon.sSegment.dTipo.tipoNone || tipo == EngineCommon.sSegment.dTipo.tipoMixed)
			return;

		bool upperFirst = tipo == EngineCommon.sSegment.dTipo.tipoTitle || tipo == EngineCommon.sSegment.dTipo.tipoUpper;
		bool allCaps = tipo == EngineCommon.sSegment.dTipo.tipoUpper;

		// fmtLength must be at least one, because the first element is read and replaced before
		// the length is checked.
		char first = sb.GetElementAt(fmtStart).CharValue;
		char newFirst;
		if (upperFirst)
			newFirst = upperWithCultureAndPosition(first, culture, true, allCaps);
		else
			newFirst = char.ToLower(first);
		sb.ReplaceCharacterAt(fmtStart, newFirst);

		int end = fmtStart + fmtLength;
		for (int i = fmtStart + 1; i < end; i++)
		{
			char ch = sb.GetElementAt(i).CharValue;
			char newChar;
			// Title case lowers every character after the first, so "hELLO" becomes "Hello".
			if (allCaps)
				newChar = upperWithCultureAndPosition(ch, culture, false, allCaps);
			else
				newChar = char.ToLower(ch);
			sb.ReplaceCharacterAt(i, newChar);
		}
	}
}

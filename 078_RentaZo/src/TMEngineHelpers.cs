/*
 * Converts option enums between the translation-memory layer and the engine, builds analyzed
 * segments, and reads and rewrites the letter case of words. GetTipo reads a word's case pattern
 * as an integer code. SetTipo applies a dTipo case pattern to a range of a SegmentBuilder in
 * place, using upperWithCultureAndPosition for uppercasing with Greek and Turkish special cases.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using EngineCommon;
using RentaZo.CoreStructures;
using RentaZo.TranslationMemory.Common;
using TMEngine;

internal static class TMEngineHelpers
{
	/// <summary>
	/// Picks the word-building routine by analysis version; values other than Legacy and Normal
	/// throw ArgumentException.
	/// </summary>
	internal static AnalyzedSegment BuildAnalyzedSegment(SegmentFinalView segment, eEntityAnalysisVersion eav)
	{
		return eav switch
		{
			eEntityAnalysisVersion.Legacy => AnalyzedSegment.BuildWordsForTMLegacy(segment), 
			eEntityAnalysisVersion.Normal => AnalyzedSegment.BuildWordsForTM(segment), 
			_ => throw new ArgumentException("invalid EngineCommon::eEntityAnalysisVersion value"), 
		};
	}

	/// <summary>
	/// Classifies a word's case by its first character and by whether the remaining letters include
	/// upper and lower case; non-letters are ignored. Traced: "hello" gives 1, "Hello" 2, "HELLO"
	/// 4, "HeLLo" or "hELLO" 8, a lone capital 10, and a word starting with a non-letter 0.
	/// </summary>
	internal static int GetTipo(string text, int wordStart, int wordLength, CultureInfo culture)
	{
		bool firstUpper = false;
		bool firstLower = false;
		bool restHasUpper = false;
		bool restHasLower = false;
		if (char.IsLetter(text[wordStart]))
		{
			firstUpper = char.IsUpper(text[wordStart]);
			firstLower = !firstUpper;
		}
		if (wordLength == 1)
		{
			if (firstLower)
			{
				return 1;
			}
			return firstUpper ? 10 : 0;
		}
		int end = wordStart + wordLength;
		// The scan stops early once both cases are seen, because later letters cannot change the
		// result.
		for (int i = wordStart + 1; i < end; i++)
		{
			if (char.IsLetter(text[i]))
			{
				if (!restHasUpper)
				{
					restHasUpper = char.IsUpper(text[i]);
				}
				if (!restHasLower)
				{
					restHasLower = char.IsLower(text[i]);
				}
				if (restHasUpper && restHasLower)
				{
					break;
				}
			}
		}
		if (firstLower)
		{
			return restHasUpper ? 8 : 1;
		}
		if (firstUpper)
		{
			if (!restHasUpper)
			{
				return 2;
			}
			return restHasLower ? 8 : 4;
		}
		return 0;
	}

	/// <summary>
	/// Legacy is rejected with ArgumentException, and any value other than Normal and Legacy falls
	/// back to the normal engine type.
	/// </summary>
	internal static sGlobalInfo.eTMEngineType ToEngineType(TMEngineType tmEngineType)
	{
		sGlobalInfo.eTMEngineType result;
		switch (tmEngineType)
		{
		case TMEngineType.Normal:
			return sGlobalInfo.eTMEngineType.TMEngine_Normal;
		case TMEngineType.Legacy:
			throw new ArgumentException("Unhandled TMEngineType");
		default:
			result = sGlobalInfo.eTMEngineType.TMEngine_Normal;
			break;
		}
		return result;
	}

	/// <summary>
	/// Maps each value one-to-one; unknown values throw rather than fall back to a default.
	/// </summary>
	internal static eInlineTagStrictness ToInlineTagStrictness(TMITagStrictness iTagStrictness)
	{
		eInlineTagStrictness result;
		switch (iTagStrictness)
		{
		case TMITagStrictness.Ignore:
			result = eInlineTagStrictness.Ignore;
			break;
		case TMITagStrictness.SourceStrict:
			result = eInlineTagStrictness.SourceStrict;
			break;
		case TMITagStrictness.Strict:
			result = eInlineTagStrictness.Strict;
			break;
		default:
			throw new ArgumentException("invalid TMITagStrictness value");
		}
		return result;
	}

	/// <summary>
	/// Uppercasing is chosen by the culture's three-letter ISO language name; any culture not
	/// matched here uses char.ToUpper.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U2)]
	internal static char upperWithCultureAndPosition([MarshalAs(UnmanagedType.U2)] char c, CultureInfo culture, [MarshalAs(UnmanagedType.U1)] bool firstChar, [MarshalAs(UnmanagedType.U1)] bool allCaps)
	{
		string threeLetterISOLanguageName = culture.ThreeLetterISOLanguageName;
		if (threeLetterISOLanguageName == "deu")
		{
			return char.ToUpper(c);
		}
		string threeLetterISOLanguageName2 = culture.ThreeLetterISOLanguageName;
		if (threeLetterISOLanguageName2 == "ell")
		{
			// Characters are paired by index, so both strings must keep the same length and order;
			// a character found in the first string returns its counterpart at the same position.
			string text = "άέήίόύώΆΈΉΊΌΎΏΐΰ";
			string text2 = "ΑΕΗΙΟΥΩΑΕΗΙΟΥΩΪΫ";
			int num = text.IndexOf(c);
			if (num != -1)
			{
				return text2[num];
			}
			return char.ToUpper(c);
		}
		string threeLetterISOLanguageName3 = culture.ThreeLetterISOLanguageName;
		if (threeLetterISOLanguageName3 == "tur")
		{
			// Turkish pairs dotted and dotless i explicitly: i becomes İ and ı becomes I.
			if (c == 'i')
			{
				return 'İ';
			}
			if (c == 'ı')
			{
				return 'I';
			}
			return char.ToUpper(c);
		}
		return char.ToUpper(c);
	}

	/// <summary>
	/// Rewrites the case of fmtLength characters from fmtStart in place. T0 and T8 leave the text
	/// unchanged, T2 capitalizes the first character and lowercases the rest, and T4 uppercases all
	/// of them. Any other tipo lowercases all of them. Example: "hELLO" with T2 becomes "Hello".
	/// </summary>
	internal static void SetTipo(SegmentBuilder sb, int fmtStart, int fmtLength, CultureInfo culture, sSegment.dTipo tipo)
	{
		if (tipo == sSegment.dTipo.Tipo_T0 || tipo == sSegment.dTipo.Tipo_T8)
		{
			return;
		}
		bool toUpper = tipo == sSegment.dTipo.Tipo_T2 || tipo == sSegment.dTipo.Tipo_T4;
		bool allCaps = tipo == sSegment.dTipo.Tipo_T4;
		char charValue = sb.GetElementAt(fmtStart).CharValue;
		char c = toUpper ? upperWithCultureAndPosition(charValue, culture, true, allCaps) : char.ToLower(charValue);
		sb.ReplaceCharacterAt(fmtStart, c);
		int num = fmtStart + 1;
		int num2 = fmtStart + fmtLength;
		while (num < num2)
		{
			char charValue2 = sb.GetElementAt(num).CharValue;
			char c2 = allCaps ? upperWithCultureAndPosition(charValue2, culture, false, allCaps) : char.ToLower(charValue2);
			sb.ReplaceCharacterAt(num, c2);
			num++;
		}
	}
}

namespace RentaZo.CoreStructures.DocElements.SegmentCheck
{
	public static class SegmentCheckFingerprintProvider
	{
		/// <summary>
		/// Packs provider, code, start and length into one int: provider 3 with code 180 gives
		/// 3180, shifted left 12 bits, plus start, shifted left 8 bits, plus length.
		/// </summary>
		public static int Fingerprint(ErrorWarningProviderID generatorId, int code, int positionStart, int positionLength, string shortText, string longText)
		{
			int generatorWithCode = (int)generatorId * 1000 + code;

			int result = generatorWithCode << 12;
			// Only the low 12 bits of the start and the low 8 bits of the length are kept, so
			// positions 4096 apart or lengths 256 apart give the same fingerprint; high bits of
			// the code are shifted out of the int.
			int start = positionStart & 4095;
			result += start;
			result = result << 8;
			int length = positionLength & 255;
			result += length;

			// NOTE: specific warning, which could be updated directly by the warning owner
			// we cannot determine position start and length in this case
			if (isTranslationLongerThanLimitPixelLengthQAWarning(generatorWithCode) && shortText != null)
			{
				// Mixing in the text tells apart warnings that would otherwise share a
				// fingerprint, since their position cannot be determined.
				return result ^ shortText.GetHashCode();    // XOR
			}

			if (isRegexMatchQAWarning(generatorWithCode) && longText != null)
			{
				return result ^ longText.GetHashCode();    // XOR
			}

			return result;
		}

		private static bool isTranslationLongerThanLimitPixelLengthQAWarning(int generatorWithCode)
		{
			// This is provider 3 with code 180, the same value as TranslationLongerThanLimit_2.
			return generatorWithCode == 3180;
		}

		private static bool isRegexMatchQAWarning(int generatorWithCode)
		{
			// These values match the regex QA codes ForbiddenRegexMatchInTargetForSource through
			// ForbiddenRegexMatchInTarget.
			return generatorWithCode >= 3200 && generatorWithCode <= 3206;
		}
	}
}

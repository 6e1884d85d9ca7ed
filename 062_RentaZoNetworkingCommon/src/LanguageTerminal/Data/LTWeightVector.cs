/*
 * Serializable, immutable set of nine byte weights, one per match category, each in the range 0 to
 * 255.
 */
using System;

namespace RentaZo.Networking.Common.LanguageTerminal.Data
{
	[Serializable]
	public class LTWeightVector
	{
		public readonly byte ContextMatch;
		public readonly byte ExactMatch;
		public readonly byte Match50_74;
		public readonly byte Match75_84;
		public readonly byte Match85_94;
		public readonly byte Match95_99;
		public readonly byte NoMatch;
		public readonly byte Repetition;
		public readonly byte XTranslated;

		/// <summary>
		/// Parameters run from noMatch upward to xTranslated, not in the order the fields are
		/// declared, so positional callers must follow this list.
		/// </summary>
		public LTWeightVector(
			byte noMatch,
			byte match50_74,
			byte match75_84,
			byte match85_94,
			byte match95_99,
			byte exactMatch,
			byte contextMatch,
			byte repetition,
			byte xTranslated)
		{
			NoMatch = noMatch;
			Match50_74 = match50_74;
			Match75_84 = match75_84;
			Match85_94 = match85_94;
			Match95_99 = match95_99;
			ExactMatch = exactMatch;
			ContextMatch = contextMatch;
			Repetition = repetition;
			XTranslated = xTranslated;
		}
	}
}

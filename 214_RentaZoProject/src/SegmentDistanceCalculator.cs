/*
 * Passes the fuzzy scoring of two segments for a language to the translation memory engine and
 * casts its result to uint.
 */
using RentaZo.CoreStructures;
using RentaZo.TMEngineWrapper;

namespace RentaZo.Project {
	public class SegmentDistanceCalculator {

		public static uint CalculateFuzzyScore(Segment source, Segment target, string language) {
			return (uint)RentaZo.TMEngineWrapper.TranslationMemory.CalculateFuzzyScore(source, target, language);
		}
	}
}

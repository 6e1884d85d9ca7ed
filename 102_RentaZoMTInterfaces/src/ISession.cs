using System;
using RentaZo.CoreStructures;

namespace RentaZo.MTInterfaces {
    /// <summary>
    /// MT plugin provider interface supporting sessions
    /// </summary>
    public interface ISession : IDisposable {
        /// <summary>
        /// Get translation with tm fuzzy match. This function is expected to call the external MT Provider API.
        /// </summary>
        /// <param name="segm">Target segment to be translated</param>
        /// <param name="tmSource">Source of a TM match</param>
        /// <param name="tmTarget">Target of a TM match</param>
        /// <returns>Translated segment</returns>
		TranslationResult TranslateCorrectSegment(Segment segm, Segment tmSource, Segment tmTarget);
        /// <summary>
        /// Get translation with tm fuzzy match. This function is expected to call the external MT Provider API.
        /// </summary>
        /// <param name="segs">Segments to be translated</param>
        /// <param name="tmSources">Sources of a TM match</param>
        /// <param name="tmTargets">Targets of a TM match</param>
        /// <returns>Translated segment</returns>
		TranslationResult[] TranslateCorrectSegment(Segment[] segs, Segment[] tmSources, Segment[] tmTargets);
	}
}

using System;
using RentaZo.CoreStructures;

namespace RentaZo.MTInterfaces {
    /// <summary>
    /// The result of translating a segment with the MT engine.
    /// </summary>
    public class TranslationResult {
        /// <summary>
        /// The translated segment.  Set this to null to indicate that no translation was possible.
        /// </summary>
        public Segment Translation;
        /// <summary>
        /// The translation confidence, in percent.  Applies only if Translation is set.  Default is 0.0%.
        /// </summary>
        public double Confidence;
        /// <summary>
        /// The detailed translation information, if any.
        /// </summary>
        public string Info;
        /// <summary>
        /// The exception occurred during translation. Default is null
        /// </summary>
        public Exception Exception;
    }
}

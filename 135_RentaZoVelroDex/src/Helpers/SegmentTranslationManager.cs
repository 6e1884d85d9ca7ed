using RentaZo.Addins.Common.DataStructures;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.VelroDex.Helpers
{
    internal class SegmentTranslationManager
    {
        private Segment translatee;
        private Dictionary<int, InlineTag> tags;
        private string textToTranslate;
        private string translatedText;

        /// <summary>
        /// The text that actually needs to be translated, with formatting and tags reduced from the original
        /// </summary>
        public string TextToTranslate => textToTranslate;
        
        /// <summary>
        /// Returns the translated segment with formatting and tags restored
        /// </summary>
        /// <param name="translatedText">The translation of the text returned from the machine translation engine</param>
        /// <returns>a new rentaZo.DataStructures.Segment object with the translated text with correct formatting and tags</returns>
        /// <exception cref="ArgumentNullException">Thrown if the passed in translation is null</exception>
        public Segment GetTranslatedSegment(string translatedText)
        {
            // An empty string is accepted and yields an empty segment.
            if(translatedText == null)
            {
                throw new ArgumentNullException("Null is not an appropriate translation");
            }

            // Tags are restored first so formatting positions are measured on the segment that
            // already holds them.
            return SegmentHelper.parseFormatting(SegmentHelper.parseTags(translatedText, this.tags)).ToSegment();
            
        }

        public SegmentTranslationManager(Segment translatee)
        {
            this.translatee = translatee;
            
            // The tag dictionary filled here is the one GetTranslatedSegment uses to map numbered
            // tags back, so one manager must serve both directions of the same segment.
            this.textToTranslate = SegmentHelper.getTranslatableContent(translatee, out tags);
        }

    }
}

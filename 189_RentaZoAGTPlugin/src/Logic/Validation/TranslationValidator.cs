/*
 * Rejects a machine translation that contains inline tags absent from the source. The result's
 * translation is cleared and an MTException is set in its place. Both segments are enumerated
 * through the SegmentExtension enumerator, and tags are compared by hash code only.
 */
using RentaZo.AGTPlugin.Logic.TagHandling;
using RentaZo.Addins.Common.DataStructures;
using RentaZo.MTInterfaces;
using System.Collections.Generic;

namespace RentaZo.AGTPlugin.Logic.Validation
{
    internal class TranslationValidator : ITranslationValidator
    {
        public void Validate(TranslationResult translationResult, Segment sourceSegment)
        {
            // A result that already carries an exception is left untouched, so the earlier error
            // is not overwritten.
            if (translationResult.Exception == null && !AreTargetTagsMatchingSourceTags(translationResult.Translation, sourceSegment))
            {
                translationResult.Translation = null;
                translationResult.Exception = new MTException("AGT service returned tag(s) not present in the source.", 
                    "AGT service returned tag(s) not present in the source", null);
            }
        }

        private static bool AreTargetTagsMatchingSourceTags(Segment translation, Segment sourceSegment)
        {
            var sourceHashCodes = GeTagHashCodes(sourceSegment);

            // Only membership is checked. A source tag may appear any number of times in the
            // translation, source tags may be missing, and a translation with no tags passes.
            foreach (var translatedTag in translation)
            {
                var translatedTagHash = translatedTag.GetHashCode();

                if (!sourceHashCodes.Contains(translatedTagHash))
                {
                    return false;
                }
            }

            return true;
        }

        private static HashSet<int> GeTagHashCodes(Segment sourceSegment)
        {
            var sourceHashCodes = new HashSet<int>();
            foreach (var tag in sourceSegment)
            {
                sourceHashCodes.Add(tag.GetHashCode());
            }

            return sourceHashCodes;
        }
    }
}

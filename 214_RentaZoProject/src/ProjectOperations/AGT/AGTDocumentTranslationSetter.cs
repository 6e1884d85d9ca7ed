/*
 * Writes machine translation results back into a document. SetTranslations pairs each bundle with
 * the result at the same index. For a result with a non-empty translation, it converts the
 * translation to a segment, stores it as the row's target, marks the row as machine translated and
 * not confirmed, and records an MT inserted match for the row.
 */
using System;
using System.Collections.Generic;
using RentaZo.CoreStructures;
using RentaZo.MTInterfaces;
using RentaZo.TranslationEnvironment.Common.AddinAdapters;
using RentaZo.Translation;

namespace RentaZo.Project.ProjectOperations.AGT
{
    public class AGTDocumentTranslationSetter : IAGTDocumentTranslationSetter
    {
        private readonly IDocumentAccessor documentAccessor;

        public AGTDocumentTranslationSetter(IDocumentAccessor documentAccessor)
        {
            this.documentAccessor = documentAccessor;
        }

        public void SetTranslations(IList<AGTTranslationBundle> agtBatch, TranslationResult[] translationResults)
        {
            // Bundles and results are paired by index, so lists of different lengths are rejected
            // before any row is changed.
            if (agtBatch.Count != translationResults.Length)
            {
                throw new ArgumentException("Batch size should be the same as the translation result!");
            }

            for (int i = 0; i < translationResults.Length; i++)
            {
                var bundle = agtBatch[i];
                var translationResult = translationResults[i];
                // A null or empty translation leaves the row's target, state and inserted match
                // unchanged.
                if (translationResult.Translation is not null &&
                    !translationResult.Translation.IsEmpty)
                {
                    Segment agtSegment = SegmentConverter.Convert(translationResult.Translation);
                    // The match stores the row's source as it was before the target is set, and
                    // the converted segment as its target.
                    InsertedMatch insertedMatch = new(InsertedMatch.MatchTypeMT, documentAccessor[bundle.DocumentRowIndex].Source, agtSegment, "MemoQAGT", 0, 0, false, false);
                    documentAccessor.SetTarget(bundle.DocumentRowIndex, agtSegment);
                    documentAccessor.SetTranslationStateNotConfirmed(bundle.DocumentRowIndex, TranslationStates.MachineTranslated);
                    documentAccessor.SetInsertedMatch(bundle.DocumentRowIndex, insertedMatch);
                }
            }
        }
    }
}

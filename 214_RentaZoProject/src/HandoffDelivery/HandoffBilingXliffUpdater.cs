/*
 * Decides whether an incoming bilingual row differs from what was last exported, by comparing it
 * with earlier minor versions of the same major version that were created by filtering
 * translations for export. The constructor lists those versions newest first and wraps each load
 * in a Lazy, so a version is loaded only when checkConditions first reaches it. When the document
 * has no version info, the list stays null and every row passes.
 */
using System.Collections.Generic;
using System.Linq;
using RentaZo.CoreStructures;
using RentaZo.Translation;
using RentaZo.Translation.Data;
using Bridarix.Utils.Utils;

namespace RentaZo.Project.HandoffDelivery
{
    public class HandoffBilingXliffUpdater : SplitJoinResolvingUpdater
    {
        private readonly int majorVersion = -1;

        private readonly List<Lazy<TranslationDocumentCore>> lastReceviedVersions;

        public HandoffBilingXliffUpdater(IDocumentAccessor docAccessor, System.Func<int, int, TranslationDocumentCore> loadMinorVersionFunc) 
            : base(true, true, BilingualUpdater.LastModifierUserBehaviors.Allow, false, null)
        {
            if (docAccessor.DocVersion != null)
            {
                majorVersion = docAccessor.DocVersion.MajorVersion;
                // With CurrentMinorVersion 3, indices 2, 1 and 0 are tested in that order, and
                // only those with the matching creation reason are kept.
                lastReceviedVersions = 
                    Enumerable.Range(0, docAccessor.DocVersion.CurrentMinorVersion)
                    .Reverse()
                    .Where(i => docAccessor.DocVersion.GetMinorVersionInfo(i).CreateReason == CoreStructures.Versioning.MinorCreationReason.FilterTranslationsFromExport)
                    .Select(i => new Lazy<TranslationDocumentCore>(() => loadMinorVersionFunc(docAccessor.DocVersion.MajorVersion, i)))
                    .ToList();
            }
        }

        protected override bool checkConditions(IDocumentAccessor document, int rowIdx, TranslationRowImpl updaterRow, BilingualUpdateReport report)
        {
            if (lastReceviedVersions == null) return true;

            var docRow = document[rowIdx];
            foreach (var version in lastReceviedVersions)
            {
                var prevrow = version.Value[docRow.RowID];
                // A version that lacks this RowID is skipped. A full match of source, target,
                // read-only reason set and translation state returns false at once, so older
                // versions may never be loaded.
                if (prevrow != null && Segment.Equals(prevrow.Source, updaterRow.Source) &&
                    Segment.Equals(prevrow.Target, updaterRow.Target) &&
                    prevrow.Decoration.ReadOnlyReasons.SetEquals(updaterRow.Decoration.ReadOnlyReasons) &&
                    prevrow.Decoration.TranslationState == updaterRow.Decoration.TranslationState)
                {
                    return false;
                }
            }

            return true;
        }
        protected override bool checkIsReadonly(IDocumentAccessor document, int docRowIX, TranslationRowImpl inputRow, BilingualUpdateReport report)
        {
            return false;
        }
    }
}

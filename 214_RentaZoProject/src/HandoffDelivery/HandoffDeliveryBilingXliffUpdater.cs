/*
 * Updates project rows from a delivered bilingual file. It refuses rows whose project-side
 * translation state is above the role's state, and it keeps the project's read-only reasons on the
 * rows it accepts.
 */
using Microsoft.Extensions.DependencyInjection;
using Bridarix.Utils;
using RentaZo.CoreStructures;
using RentaZo.Translation;
using RentaZo.Translation.Data;
using RentaZo.Translation.Data.LockSegment;

namespace RentaZo.Project.HandoffDelivery
{
    public class HandoffDeliveryBilingXliffUpdater : SplitJoinResolvingUpdater
    {
        private readonly ushort translationStateForRole;
        
        public HandoffDeliveryBilingXliffUpdater(ushort translationStateForRole, bool canSplitJoin, IDocumentChangeChecker documentChangeChecker = null)
            : base(canSplitJoin, false, BilingualUpdater.LastModifierUserBehaviors.Allow, false, documentChangeChecker)
        {
            this.translationStateForRole = translationStateForRole;
        }

        /// <summary>
        /// A rejected row is counted in report.SkippedSegmentLocked. IsHigherThanRole throws for
        /// any role state other than Reviewer1Confirmed, ManuallyConfirmed or Proofread, so the
        /// constructor argument must be one of these.
        /// </summary>
        protected override bool checkConditions(IDocumentAccessor document, int rowIdx, TranslationRowImpl updaterRow, BilingualUpdateReport report)
        {
            if (document[rowIdx].Decoration.TranslationState.IsHigherThanRole(translationStateForRole))
            {
                report.SkippedSegmentLocked++;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Overwrites the incoming read-only reasons with the project row's reasons, then calls the
        /// base with commentDeletionDisabled forced to true, whatever the caller passed.
        /// </summary>
        protected override bool updateDecorationForRow(IDocumentAccessor document, int rowIndexInProjectDoc, RowDecorationImpl decoration, bool onlyUpdateComments, bool commentDeletionDisabled = false, ILockSegmentChecker lockSegmentChecker = null)
        {
            decoration.SetReadOnlyReasons(document[rowIndexInProjectDoc].Decoration.ReadOnlyReasons, true);
            return base.updateDecorationForRow(document, rowIndexInProjectDoc, decoration, onlyUpdateComments, true, lockSegmentChecker);
        }
    }
}

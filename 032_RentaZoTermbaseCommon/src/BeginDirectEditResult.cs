/*
 * Carries the outcome of starting a direct edit: an edit session id, whether the edit is
 * reviewable, and the sort dimension and order to start with. All four values are set once in the
 * constructor and exposed through read-only properties, so an instance never changes after it is
 * created.
 */
using System;

namespace RentaZo.Termbase.Common
{
    [Serializable]
    public class BeginDirectEditResult
    {
        private readonly Guid editSessionId;
        private readonly bool isReviewable;
        private readonly TBSortDimension initialSortDimension;
        private readonly TBSortOrder initialSortOrder;

        public BeginDirectEditResult(Guid editSessionId, bool isReviewable, TBSortDimension initialSortDimension, TBSortOrder initialSortOrder)
        {
            this.editSessionId = editSessionId;
            this.isReviewable = isReviewable;
            this.initialSortDimension = initialSortDimension;
            this.initialSortOrder = initialSortOrder;
        }

        public Guid EditSessionId { get { return editSessionId; } }
        public bool IsReviewable { get { return isReviewable; } }
        public TBSortDimension InitialSortDimension { get { return initialSortDimension; } }
        public TBSortOrder InitialSortOrder { get { return initialSortOrder; } }
    }
}

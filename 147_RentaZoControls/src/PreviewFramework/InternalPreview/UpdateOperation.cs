/*
 * Operation that holds the structural labels to refresh and passes them to the control's Update on
 * Execute, throwing UpdateSegmentRangeFailedException when Update returns false. Merge folds
 * another pending update into this one.
 */
namespace RentaZo.Controls.PreviewFramework.InternalPreview
{
    using System.Collections.Generic;
    using System.Linq;
    using RentaZo.Controls;
    using RentaZo.CoreStructures;

    internal class UpdateOperation : PreviewOperationBase
    {
        private List<int> structuralLabels;

        public UpdateOperation(List<int> structuralLabels)
        {
            this.structuralLabels = structuralLabels;
        }

        public override PreviewOperationType OperationType => PreviewOperationType.Update;

        public override void Execute(IPreviewControl previewControl)
        {
            if (!previewControl.Update(this.structuralLabels))
            {
                throw new UpdateSegmentRangeFailedException();
            }
        }

        public void Merge(UpdateOperation otherOperation)
        {
            // Union keeps this list's order, appends labels from the other list that are not
            // already present, and drops duplicates; for example [3,1] merged with [1,5] gives
            // [3,1,5].
            this.structuralLabels = this.structuralLabels.Union(otherOperation.structuralLabels).ToList();
        }
    }
}

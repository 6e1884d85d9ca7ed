/*
 * Two accumulators tally DocItem entries for a user task. One counts documents by status, and the
 * other sums segment and weighted counts. Each AppendDoc call adds one document or slice, and the
 * properties read the running totals.
 */
using RentaZo.TranslationEnvironment;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.CoreStructures;

namespace RentaZo.Project.ProjectOperations.UserTasks
{
    public class UserTaskDocCountAccumulator {
        private int allDocsInTask;
        private int deliveredDocs;
        private int notStartedDocs;

        public int AllDocsInTask { get { return allDocsInTask; } }
        public int DeliveredDocs { get { return deliveredDocs; } }
        public int NotStartedDocs { get { return notStartedDocs; } }

        public void AppendDoc(DocItem docOrSlice, ushort assignmentRole) {
            allDocsInTask++;
            // The two status checks are separate ifs, so each one is tested on every document.
            if(UserTasksHelper.isDocStatusIsDelivered(docOrSlice.WorkflowStatus, assignmentRole)) { deliveredDocs++; }
            if(UserTasksHelper.isDocStatusNotStarted(docOrSlice.WorkflowStatus)) { notStartedDocs++; }
        }
    }

    public class UserTaskSegmentCountAccumulator {
        private WeightedCountsAccumulator weightedCounts = new WeightedCountsAccumulator();
        private SegmentCounts segmentCounts = new SegmentCounts();
        
        public SegmentCounts SegmentCounts { get { return segmentCounts; } }
        public ProjectWeightedCounts WeightedCounts { get { return weightedCounts.WeightedCounts; } }
        public void AppendDoc(DocItem docOrSlice) {
            this.segmentCounts.Add(docOrSlice.Counts);
            // The compound assignment reassigns the field with the result of the accumulator's +
            // operator.
            this.weightedCounts += docOrSlice.WeightedCounts;
        }
    }
}

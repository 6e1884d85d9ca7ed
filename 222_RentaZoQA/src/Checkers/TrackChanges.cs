/*
 * Warns when the source segment carries tracked deletions or insertions and the target has none of
 * that kind at all, using one problem code for each kind.
 */
namespace RentaZo.QA.Checkers
{
    using RentaZo.CoreStructures;
    using RentaZo.QA;
    using System.Linq;

    internal class TrackChanges : QACheckerBase
    {
        public TrackChanges(ProblemNameRegistry reg)
        {
            reg.Add(0xdc, QADefaultSeverity.Warning_CanChange);
            reg.Add(0xdd, QADefaultSeverity.Warning_CanChange);
        }

        public override bool Enabled(QAConfigurations qaConfig) => 
            qaConfig.CheckInsertionAndDeletionConsistency;

        public override void ProcessSegment(CheckableUnit unit, QAEnvironment ie, ErrorWarningRecorder ewr)
        {
            QAConfigurations qaConfig = ie.Config;
            Segment source = unit.Source;
            Segment target = unit.Target;
            // Only presence is compared, not counts: a source with three deletions and a target
            // with one raises nothing. The two checks are independent, so one segment can get both
            // warnings.
            if (source.Deletions.Any<ChangeTrackRange>() && !target.Deletions.Any<ChangeTrackRange>())
            {
                ewr.Add(0xdc, 6, null, true, new CharIndex?(CharIndex.Invalid), 0, target.GetHashCode(), false, null, false, false);
            }
            if (source.Insertions.Any<ChangeTrackRange>() && !target.Insertions.Any<ChangeTrackRange>())
            {
                ewr.Add(0xdd, 6, null, true, new CharIndex?(CharIndex.Invalid), 0, target.GetHashCode(), false, null, false, false);
            }
        }
    }
}

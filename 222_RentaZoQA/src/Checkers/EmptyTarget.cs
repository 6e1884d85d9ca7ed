/*
 * Records an unpositioned warning when the target's final view is empty, unless
 * SegmentBuilder.IsFullDeletion reports both source and target as full deletions.
 */
using RentaZo.QAInterfaces;
using RentaZo.CoreStructures;
using RentaZo.Translation;
using RentaZo.Languages;
using RentaZo.Common;
using RentaZo.TranslationEnvironment.Common;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.QA.Checkers
{
    /// <summary>
    /// Handles "Empty target" checking type.
    /// </summary>
    internal class EmptyTarget : QACheckerBase
    {
        public EmptyTarget(ProblemNameRegistry reg) : base()
        {
            reg.Add(10,		QADefaultSeverity.Warning_CanChange);
        }

        public override bool Enabled(QAConfigurations qaConfig)
        {
            return qaConfig.CheckEmptyTargetSegments;
        }

        public override void ProcessSegment(CheckableUnit unit, QAEnvironment ie, ErrorWarningRecorder ewr)
        {
            QAConfigurations Config = ie.Config;
            Segment source = unit.Source;
            Segment target = unit.Target;

            if (true == Config.CheckEmptyTargetSegments) {
                if (target.FinalView.IsEmpty) {
                    bool bSrcFullGat = SegmentBuilder.IsFullDeletion(source);
                    bool bTrgFullGat = SegmentBuilder.IsFullDeletion(target);

                    // Only the case where both sides are full deletions is exempt. An empty target
                    // alongside any other source is reported, with no character position.
                    if(!(bSrcFullGat && bTrgFullGat)) {
                        ewr.Add(10, 6, null,
                                true, CharIndex.Invalid, 0, 0, false, null, false, false);
                    }
                }
            }
        }
    }
}

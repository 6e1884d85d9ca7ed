/*
 * Compares how many structural tags the final views of a segment's source and target hold. It
 * records problem 1 when the target has more and problem 2 when it has fewer, and the check is
 * never disabled.
 */
using RentaZo.CoreStructures;

namespace RentaZo.QA.TagErrorCheckers
{
	internal class FormatTags : QACheckerBase
	{
		public FormatTags(ProblemNameRegistry reg)
		{
			reg.Add(1, QADefaultSeverity.Error_Fixed);
			reg.Add(2, QADefaultSeverity.Error_Fixed);
		}

        public override bool Enabled(QAConfigurations qaConfig)
        {
            return true;
        }

        public override void ProcessSegment(CheckableUnit unit, QAEnvironment ie, ErrorWarningRecorder ewr)
		{
			Segment sSrc = unit.Source;
			Segment sTgt = unit.Target;

			// Equal counts record nothing, even if the tags differ in kind or position.
			if (sSrc.FinalView.NumberOfStructuralTags < sTgt.FinalView.NumberOfStructuralTags)
				ewr.Add(1, (int)MQString.ProblemContext.Tag, null, false);
			else if (sSrc.FinalView.NumberOfStructuralTags > sTgt.FinalView.NumberOfStructuralTags)
				ewr.Add(2, (int)MQString.ProblemContext.Tag, null, false);
		}
	}
}

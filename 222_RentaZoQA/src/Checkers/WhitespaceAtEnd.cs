/*
 * Warns when a target ends in more whitespace characters than its source, and marks the target's
 * trailing whitespace as the warning range.
 */
namespace RentaZo.QA.Checkers
{
    using RentaZo.CoreStructures;
    using RentaZo.QA;
    using RentaZo.QA.Checkers;
    using System;

    internal class WhitespaceAtEnd : QACheckerBase
    {
        public WhitespaceAtEnd(ProblemNameRegistry reg)
        {
            reg.Add(110, QADefaultSeverity.Warning_CanChange);
        }

        private bool hasWhiteSpaceAtEnd(string text)
        {
            if (text.Length == 0)
            {
                return false;
            }
            return char.IsWhiteSpace(text[text.Length - 1]);
        }

        public override bool Enabled(QAConfigurations qaConfig) => 
            qaConfig.CheckWhitespaceAtEnd;

        /// <summary>
        /// Counts trailing whitespace by stripping the last character one at a time; for "ab  " it
        /// returns 2. An all-space text stops once the string is empty.
        /// </summary>
        private int numOfWhiteSpaceAtEnd(Segment seg)
        {
            string runningText = seg.FinalText.StoredText;
            int num = 0;
            while (this.hasWhiteSpaceAtEnd(runningText))
            {
                num++;
                runningText = runningText.Substring(0, runningText.Length - 1);
            }
            return num;
        }

        public override void ProcessSegment(CheckableUnit unit, QAEnvironment ie, ErrorWarningRecorder ewr)
        {
            QAConfigurations qaConfig = ie.Config;
            if (qaConfig.CheckWhitespaceAtEnd)
            {
                int startingPosition;
                Segment target = unit.Target;
                Segment source = unit.Source;
                // Equal counts pass, so "x " against "y " raises nothing; only extra trailing
                // whitespace in the target is reported.
                if (this.numOfWhiteSpaceAtEnd(target) > this.numOfWhiteSpaceAtEnd(source))
                {
                    // Walks back from the last character to the last non-whitespace one, then
                    // steps forward one. For "abc  " the loop stops at index 2, which gives start
                    // 3 and length 2. An all-whitespace target gives start 0.
                    for (startingPosition = target.FinalText.Length - 1; (startingPosition >= 0) && char.IsWhiteSpace(target.FinalText[startingPosition].CharValue); startingPosition--)
                    {
                    }
                    startingPosition++;
                    ErrorWarningRecorderHelper.AddWarningUsingFinalPosition(ewr, target, 110, 5, null, true, startingPosition, target.FinalText.Length - startingPosition, target.GetHashCode(), false, null, false, false);
                }
            }
        }
    }
}

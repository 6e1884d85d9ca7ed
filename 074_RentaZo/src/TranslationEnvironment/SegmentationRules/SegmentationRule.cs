using System;


namespace RentaZo.TranslationEnvironment.SegmentationRules
{
	[Serializable]
    public class SegmentationRule
    {
        /// <summary>
        /// Separator inside a rule expression: text before it must match before the break, text
        /// after it must match after the break.
        /// </summary>
        private const string DivisionPattern = "#!#";

        /// <summary>
        /// Returns, if the input contains the division pattern #!# to 
        /// divide into target and source expressions
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static bool IsValidExpression(string input) // public (was internal) for 183's older RulePreprocesser
        {
            // Only checks that the separator occurs; it does not check that either side is
            // non-empty or a valid regex.
            return input.Contains(DivisionPattern);
        }
    }
}

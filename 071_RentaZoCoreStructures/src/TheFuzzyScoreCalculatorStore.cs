/*
 * Holds one process-wide fuzzy score calculator that can be set only once. SetCalculator rejects
 * null and any second call, and GetCalculator returns null until a calculator is set.
 */
using System;


namespace RentaZo.CoreStructures
{
    public static class TheFuzzyScoreCalculatorStore
    {
        static IFuzzyScoreCalculator myCalculator;

        public static void SetCalculator(IFuzzyScoreCalculator calculator)
        {
            if (calculator == null)
            {
                throw new ArgumentNullException("SetCalculator");
            }
            
            if (myCalculator != null)
            {
                throw new InvalidOperationException();
            }
            
            myCalculator = calculator;
        }

        public static IFuzzyScoreCalculator GetCalculator()
        {
            return myCalculator;
        }
    }
}

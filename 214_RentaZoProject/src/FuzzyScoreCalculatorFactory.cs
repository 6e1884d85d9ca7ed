/*
 * Builds a new FuzzyScoreCalculator on each request, exposing it only through the
 * IFuzzyScoreCalculator interface.
 */
using RentaZo.CoreStructures;

namespace RentaZo.Project
{
    public class FuzzyScoreCalculatorFactory : IFuzzyScoreCalculatorFactory
    {
        #region IFuzzyScoreCalculatorFactory Members

        /// <summary>
        /// Virtual, so a subclass can override it to return a different calculator.
        /// </summary>
        public virtual IFuzzyScoreCalculator MakeFuzzyScoreCalculator()
        {
            return new FuzzyScoreCalculator();
        }

        #endregion
    }
}

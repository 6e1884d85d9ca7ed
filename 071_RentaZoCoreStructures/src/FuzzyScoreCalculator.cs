/*
 * Holds one process-wide factory for fuzzy score calculators. A caller registers it once through
 * SetFactory, and MakeFuzzyScoreCalculator then forwards each request to it, so registration must
 * come first.
 */
using System;

namespace RentaZo.CoreStructures
{
    public static class TheFuzzyScoreCalculatorFactory
    {
        private static IFuzzyScoreCalculatorFactory factory = null;

        public static void SetFactory(IFuzzyScoreCalculatorFactory factory)
        {
            if (factory == null)
            {
                throw new ArgumentNullException("factory");
            }

            // A second registration throws, even with the same instance, so the factory can be set
            // only once.
            if (TheFuzzyScoreCalculatorFactory.factory != null)
            {
                throw new InvalidOperationException();
            }

            TheFuzzyScoreCalculatorFactory.factory = factory;
        }

        public static IFuzzyScoreCalculator MakeFuzzyScoreCalculator()
        {
            return factory.MakeFuzzyScoreCalculator();
        }
    }

    public interface IFuzzyScoreCalculatorFactory
    {
        IFuzzyScoreCalculator MakeFuzzyScoreCalculator();
    }
}

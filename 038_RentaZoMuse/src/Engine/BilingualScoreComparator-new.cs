/*
 * Scores how strongly a source and a target expression co-occur. The correlation stage passes each
 * pair's source count, target count and accumulated co-occurrence weight to GetScore.
 * ComparatorBase holds the cut-off param and the case-uniting flag. DiceCoeffComparator applies
 * the Dice formula scaled by 1000 and zeroes any score below param.
 */
using Bridarix.Utils;
using Bridarix.Utils.Application;
using Bridarix.Utils.Serialization;
using RentaZo.Common;
using RentaZo.Muse.Common;

namespace RentaZo.Muse.Engine
{
    internal abstract class ComparatorBase : IComparator
    {
        protected int elementCount = 0;
        public int param = 0;
        protected bool uniteNormalisedScore = false;

        public bool UniteNormalisedScore
        {
            get { return uniteNormalisedScore; }
        }

        public ComparatorBase(int myParam, bool uniteNormalisedScoreFlag)
        {
            this.param = myParam;
            uniteNormalisedScore = uniteNormalisedScoreFlag;
        }

        public int ElementCount
        {
            set { elementCount = value; }
        }

        public override string ToString()
        {
            // For example, param 300 gives "300 (DiceCoeffComparator)".
            string content = param.ToString() + " (" + this.GetType().Name + ")";
            return content;
        }

        public abstract int GetScore(int xFreq, int yFreq, float xyFreq);
    }

    internal class DiceCoeffComparator : ComparatorBase
    {
        public DiceCoeffComparator(int myParam, bool uniteNormalisedScoreFlag) : base(myParam, uniteNormalisedScoreFlag)
        {
        }

        public override int GetScore(int xFreq, int yFreq, float xyFreq)
        {
            // This is float division because xyFreq is a float: xFreq 10, yFreq 10 and xyFreq 5
            // give 2000*5/20 = 500, truncated toward zero.
            int result = (int) (2000 * xyFreq / (xFreq + yFreq));
            if (result < param) result = 0;
            return result;
        }
    }
}

/*
 * Keeps the aligner's tunable numbers in public fields, with defaults set by the constructor.
 * AnchorFilter reads TStatValue and the two minimum point counts through aligner.config.
 */
using System;

namespace RentaZo.Alignment
{
    [Serializable]
    public class AlignerConfig
    {
        public AlignerConfig()
        {
            // Each penalty is the negative natural log of a constant below one, so it is positive
            // and a smaller constant gives a larger penalty. Pen0_1 and Pen1_0 share one constant,
            // and Pen2_1 and Pen1_2 share another.
            Pen0_1 = -(float)Math.Log(0.002061855707221379);
            Pen1_0 = -(float)Math.Log(0.002061855707221379);
            Pen2_1 = -(float)Math.Log(0.010309277816012142);
            Pen1_2 = -(float)Math.Log(0.010309277816012142);
            Pen2_2 = -(float)Math.Log(0.0061855668816325525);

            // AnchorFilter multiplies the residual standard error by this value to size its
            // confidence band, so a larger value widens the band and keeps more anchors.
            TStatValue = 2.2;

            // parameters of the confidence band filter
            MinHistoFilterPoints = 4;  // Magic number
            // AnchorFilter applies at least 3 points for either filter whatever these say, since
            // its band formula divides by N - 2.
            MinConfBandFilterPoints = 4;  // Magic number

            // HunAlign preservative config
            AnchorWeight = 80;
            MaxDistFromDPMDiagonal = 40;
            FormatWeight = 80;
            InlineTagWeight = 80;
            TBWeight = 80;
            NumberOfInlineTags = 5;
            NumberOfTBs = 5;
            FormatThreshold = (float)Math.Sqrt(2);
            InlineThreshold = (float)Math.Sqrt(2);
            TBThreshold = (float)Math.Sqrt(2);
            BaseComment = "null_comment_";
        }

        public float Pen0_1;
        public float Pen1_0;
        public float Pen1_2;
        public float Pen2_1;
        public float Pen2_2;

        public double TStatValue;

        public int MinHistoFilterPoints;
        public int MinConfBandFilterPoints;

        public float AnchorWeight;
        public int MaxDistFromDPMDiagonal;
        public float FormatWeight;
        public float InlineTagWeight;
        public float TBWeight;
        public int NumberOfInlineTags;
        public int NumberOfTBs;
        public float FormatThreshold;
        public float InlineThreshold;
        public float TBThreshold;
        public string BaseComment;
    }
}

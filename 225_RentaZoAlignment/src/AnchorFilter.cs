/*
 * Finds anchor points shared by the source and target text units and attaches those that fit the
 * overall alignment trend. SetAnchors runs three steps in order: SelectPossibleAnchors pairs
 * identical candidate texts across the two sides, FilterAnchors drops pairs whose positions stray
 * from a least-squares line of target position against source position, and SetTextUnitLinks adds
 * each survivor to both units' Anchors lists. The aligner's cancellation check runs between steps,
 * and its config supplies the t-value and the minimum point counts.
 */
using System;
using System.Collections;

// using RentaZo.Common.Plugins.Common; (no part holds that namespace; this file uses none of it)

namespace RentaZo.Alignment
{
    public class AnchorFilter
    {
        private Aligner aligner;
        private AlignerConfig config;

        public AnchorFilter(Aligner aligner)
        {
            this.aligner = aligner;
            this.config = aligner.config;
        }

        public void SetAnchors(ArrayList sUnits, ArrayList tUnits)
        {
            IList anchors = SelectPossibleAnchors(sUnits, tUnits);
            aligner.CheckCancellation();

            anchors = FilterAnchors(anchors);

            SetTextUnitLinks(sUnits, tUnits, anchors);
            aligner.CheckCancellation();
        }

        #region Select  candidates

        /// <summary>
        /// Candidates are keyed by their text, and only texts that occur in the source are tracked.
        /// A text yields anchors only when it occurs equally often on both sides, and then the i-th
        /// source occurrence is paired with the i-th target occurrence.
        /// </summary>
        private IList SelectPossibleAnchors(ArrayList sUnits, ArrayList tUnits)
        {
            IList ret = new ArrayList();

            IDictionary dict = new Hashtable();

            // Positions are made document-wide by adding the total length of all earlier units.
            // For example, with unit lengths 10 and 20, a candidate at position 3 of the second
            // unit gets position 13.
            int transCompensation = 0;
            for (int i = 0; i < sUnits.Count; i++)
            {
                TextUnit textUnit = (TextUnit)sUnits[(int)i];

                for (int j = 0; j < textUnit.AnchorCandidatePoints.Count; j++)
                {
                    AnchorCandidatePoint acp = (AnchorCandidatePoint)textUnit.AnchorCandidatePoints[(int)j];
                    AnchorCandidate candidate = (AnchorCandidate)dict[acp.Text];
                    if (candidate == null)
                        dict[acp.Text] = candidate = new AnchorCandidate();

                    candidate.SPositionV.Add(acp.Position + transCompensation);
                    candidate.STextUnitIndexV.Add(i);
                }
                transCompensation += textUnit.Length;
            }

            transCompensation = 0;
            for (int i = 0; i < tUnits.Count; i++)
            {
                TextUnit textUnit = (TextUnit)tUnits[i];
                for (int j = 0; j < textUnit.AnchorCandidatePoints.Count; j++)
                {
                    AnchorCandidatePoint acp = (AnchorCandidatePoint)textUnit.AnchorCandidatePoints[j];
                    AnchorCandidate candidate = (AnchorCandidate)dict[acp.Text];
                    // Target texts never seen in the source are ignored.
                    if (candidate != null)
                    {
                        candidate.TPositionV.Add(acp.Position + transCompensation);
                        candidate.TTextUnitIndexV.Add(i);
                    }
                }
                transCompensation += textUnit.Length;
            }

            // Hashtable enumeration order is unspecified, so the anchors, and later each unit's
            // Anchors list, come in no particular order.
            foreach (DictionaryEntry dictEntry in dict)
            {
                AnchorCandidate candidate = (AnchorCandidate)dictEntry.Value;
                // Texts with unequal occurrence counts produce no anchors. For example, 2 source
                // and 2 target occurrences give 2 anchors, while 2 and 1 give none.
                if (candidate.STextUnitIndexV.Count == candidate.TTextUnitIndexV.Count)
                {
                    for (int i = 0; i < candidate.STextUnitIndexV.Count; i++)
                    {
                        Anchor anchor = new Anchor();
                        anchor.Text = (string)dictEntry.Key;
                        anchor.STextUnitIndex = (int)candidate.STextUnitIndexV[i];
                        anchor.TTextUnitIndex = (int)candidate.TTextUnitIndexV[i];
                        anchor.SPosition = (int)candidate.SPositionV[i];
                        anchor.TPosition = (int)candidate.TPositionV[i];
                        ret.Add(anchor);
                    }
                }
            }

            return ret;
        }

        #endregion

        #region Filter Candidates

        private IList FilterAnchors(IList anchors)
        {
            IList notNearlyDiagonalAnchors = HistoFilterAnchors(anchors);
            aligner.CheckCancellation();

            IList anchorsInConf = ConfBandFilterAnchors(notNearlyDiagonalAnchors);
            aligner.CheckCancellation();

            // The band filter runs twice: the second pass refits the line to the survivors of the
            // first pass, so the tighter fit can drop further outliers.
            anchorsInConf = ConfBandFilterAnchors(anchorsInConf);
            aligner.CheckCancellation();

            return anchorsInConf;
        }

        /// <summary>
        /// Computes an ordinary least-squares fit over the points (SPosition, TPosition). Here sxx
        /// holds the centered cross sum and xd holds the centered square sum, which is stored as
        /// Sxx. For example, points (0,0), (10,20) and (20,40) give n 3, x 30, y 60, x2 500 and xy
        /// 1000, so sxx is 400, xd is 200, M is 2 and B is 0. If all source positions are equal, xd
        /// is 0 and M becomes infinite or NaN.
        /// </summary>
        private LinRegLine CalculateLinRegLine(IList anchors)
        {
            LinRegLine ret = new LinRegLine();

            double n;
            double x = 0;
            double x2 = 0;
            double xy = 0;
            double y = 0;
            // Calculate x; x2; xy and y
            n = (double)anchors.Count;
            foreach (Anchor ancPoint in anchors)
            {
                int X = ancPoint.SPosition;
                int Y = ancPoint.TPosition;

                x += X;
                x2 += (double)X * X;
                xy += (double)X * Y;
                y += Y;
            }
            // Calculate parameters of the linear regression line
            double sxx = (xy - (x * y) / n);
            double xd = (x2 - (x * x) / n);
            double m = sxx / xd;
            double b = (y - (m * x)) / n;
            double x_bar = x / n;
            ret.B = b;
            ret.X_bar = x_bar;
            ret.M = m;
            ret.Sxx = xd;
            ret.N = n;

            return ret;
        }

        /// <summary>
        /// Returns the vertical distance from the anchor's target position to the line at its
        /// source position.
        /// </summary>
        private double DistanceFromLinregPoint(Anchor anchor, LinRegLine linRegLine)
        {
            return (Math.Abs((linRegLine.M * anchor.SPosition) + linRegLine.B - anchor.TPosition));
        }

        // Remove points near the diagonal
        private IList HistoFilterAnchors(IList anchors)
        {
            // With fewer than max(MinHistoFilterPoints, 3) anchors, the list is returned
            // unfiltered.
            if (anchors.Count < Math.Max(config.MinHistoFilterPoints, 3))
                return anchors;

            IList retPoints = new ArrayList();

            LinRegLine linRegLine = CalculateLinRegLine(anchors);

            double[] distances = new double[anchors.Count];
            double avgDist, maxDist, minDist;

            distances[0] = DistanceFromLinregPoint((Anchor)anchors[0], linRegLine);
            minDist = distances[0];
            maxDist = distances[0];

            for (int i = 1; i < anchors.Count; i += 1)
            {
                double dist = DistanceFromLinregPoint((Anchor)anchors[i], linRegLine);
                distances[i] = dist;
                if (dist < minDist)
                    minDist = dist;
                if (dist > maxDist)
                    maxDist = dist;
            }

            // The distances are split into 1 + floor(ln count) equal-width buckets between the
            // smallest and the largest distance. For example, 10 anchors give 3 buckets, and with
            // distances from 0 to 30 each bucket is 10 wide.
            double transCompensation = (double)anchors.Count;
            transCompensation = Math.Log(transCompensation);
            int nBuckets = 1 + (int)transCompensation;
            avgDist = (maxDist - minDist) / nBuckets;

            // When all distances lie within 0.000001 of each other, no bucket is filled and the
            // method returns an empty list.
            if (avgDist > 0.000001)
            {
                // Assign anchors to distance buckets
                ArrayList[] distBuckets = new ArrayList[nBuckets + 1];
                for (int i = 0; i < distBuckets.Length; i += 1)
                    distBuckets[i] = new ArrayList();

                for (int i = 0; i < anchors.Count; i += 1)
                {
                    int bucket = (int)((distances[i] - minDist) / avgDist);
                    distBuckets[bucket].Add(anchors[i]);
                }

                // Save low-variance anchors
                for (int i = 0; i != distBuckets.Length; i += 1)
                {
                    if (distBuckets[i].Count == 0)
                        break;
                    foreach (Anchor anchor in distBuckets[i])
                        retPoints.Add(anchor);
                }
            }

            return retPoints;
        }

        // Remove points outside the confidence band
        private IList ConfBandFilterAnchors(IList anchors)
        {
            // At least 3 points are required because the band width divides by N - 2.
            if (anchors.Count < Math.Max(config.MinConfBandFilterPoints, 3))
                return anchors;

            IList retPoints = new ArrayList();

            LinRegLine linRegLine = CalculateLinRegLine(anchors);

            foreach (Anchor anchor in anchors)
            {
                if (AnchorInConfBand(anchor, anchors, linRegLine))
                    retPoints.Add(anchor);
            }

            return retPoints;
        }

        private bool AnchorInConfBand(Anchor anchor, IList anchors, LinRegLine linRegLine)
        {
            // Calculate enveloce of the pl1 with the confidence
            double linePoint = (linRegLine.M * anchor.SPosition) + linRegLine.B;

            double sumDist = 0;
            double dist;

            foreach (Anchor an in anchors)
            {
                dist = an.TPosition - ((linRegLine.M * an.SPosition) + linRegLine.B);
                sumDist += dist * dist;
            }

            // This is the residual standard error over all anchors of the fit: the square root of
            // the residual sum of squares divided by N - 2.
            sumDist = Math.Sqrt(sumDist / (linRegLine.N - 2));

            double g1 = anchor.SPosition - linRegLine.X_bar;
            g1 = g1 * g1;

            // The band's half-width is TStatValue times the error times sqrt(1/N + (x - X_bar)^2 /
            // Sxx), so the band widens away from the mean source position. For example, N 4 and a
            // residual sum of 8 give an error of 2, and at x = X_bar the half-width is 2.2 * 2 *
            // 0.5 = 2.2. An anchor farther than that from the line is rejected.
            double g2 = config.TStatValue * sumDist * Math.Sqrt(1 / linRegLine.N + g1 / linRegLine.Sxx);

            if (Math.Abs(anchor.TPosition - linePoint) > g2)
                return false;
            else
                return true;
        }

        #endregion

        #region Set Links

        /// <summary>
        /// The same Anchor object is added to both the source unit and the target unit, so the two
        /// units share it.
        /// </summary>
        private void SetTextUnitLinks(ArrayList sUnits, ArrayList tUnits, IList anchors)
        {
            foreach (Anchor anchor in anchors)
            {
                ((TextUnit)sUnits[anchor.STextUnitIndex]).Anchors.Add(anchor);
                ((TextUnit)tUnits[anchor.TTextUnitIndex]).Anchors.Add(anchor);
            }
        }

        #endregion
    }
}

namespace RentaZo.ReferenceDocuments.Alignment
{
	using System;
	using System.Collections;
	using System.Collections.Generic;

	/// <summary>
	/// This class is responsible for the filtering
	/// atchor candidates, if it is possible.
	/// The anchor candidates are identical terms
	/// in the source and target text units, which
	/// term are appear in several segment pairs too.
	/// The remained anchor points can help to the
	/// XLIFF feature extraction and other tasks.
	/// </summary>
	public class AnchorFilter
	{
		private Aligner aligner;
		private AlignerConfig config;

		/// <summary>
		/// Constructor of AnchorFilter.
		/// </summary>
		/// <param name="aligner">The Aligner itself.</param>
		public AnchorFilter(Aligner aligner)
		{
			this.aligner = aligner;
			this.config = aligner.config;
		}

		/// <summary>
		/// Builds an anchor point collection from the 
		/// possible anchor candidates, which can be
		/// the source and the target SegmentPairs.
		/// </summary>
		/// <param name="sUnits">The source SegmentPair collection.</param>
		/// <param name="tUnits">The target SegmentPair collection.</param>
		public void SetAnchors(List<TextUnit> sUnits, List<TextUnit> tUnits)
		{
			//selecting of the possible anchors
			IList anchors = SelectPossibleAnchors(sUnits, tUnits);
			aligner.CheckCancellation();

			//filtering of the possible anchors
			anchors = FilterAnchors(anchors);

			//setting the text unit links
			SetTextUnitLinks(sUnits, tUnits, anchors);
			aligner.CheckCancellation();
		}

		/// <summary>
		/// Positions are made document-global by adding the lengths of all previous units, so
		/// anchors from different units lie on one source/target axis for the regression.
		/// </summary>
		private IList SelectPossibleAnchors(List<TextUnit> sUnits, List<TextUnit> tUnits)
		{
			//all segment pairs contain terms,
			//which occur in other segment pairs too
			IList anchors = new ArrayList();
			//the content of this data structure is the following:
			//when the string is a key for the data the value of
			//this entry is an instance of AnchorCandidate containing
			//the text unit number, the index of token and the begin
			//index of the term,
			//where the term first appeared
			//this data structure is able to filter the
			//term, which appears more than once in the whole text
			//first appears means the first segment pair
			//it is cannot be used if the processing type is streaming
			IDictionary termsOccurrences = new Hashtable();
			int posShift = 0;
			//choosing of the possible anchors
			//source
			for(int sTextUnitIndex = 0; sTextUnitIndex < sUnits.Count;
				++sTextUnitIndex)
			{
				TextUnit sUnit = sUnits[sTextUnitIndex];
				foreach(AnchorCandidatePoint acp in sUnit.AnchorCandidatePoints)
				{
					//possible anchor point
					AnchorCandidate occurence = (AnchorCandidate)termsOccurrences[acp.Text];
					// Target occurrences are only recorded for terms that also occur in the
					// source, so target-only terms never become anchors.
					if(occurence == null)
						termsOccurrences[acp.Text] = occurence = new AnchorCandidate();

					//modifing the AnchorCandidate
					occurence.SPositionV.Add(acp.Position+posShift);
					occurence.STextUnitIndexV.Add(sTextUnitIndex);
				}
				posShift += sUnit.Length;
			}
			//target
			posShift = 0;
			for(int tTextUnitIndex = 0; tTextUnitIndex < tUnits.Count;
				++tTextUnitIndex)
			{
				TextUnit tUnit = tUnits[tTextUnitIndex];
				foreach(AnchorCandidatePoint acp in tUnit.AnchorCandidatePoints)
				{
					//for all candidate
					AnchorCandidate occurence = (AnchorCandidate)termsOccurrences[acp.Text];
					if(occurence == null)
						continue;

					//extending the anchor point
					//(if the anchor point exist in the source)
					occurence.TPositionV.Add(acp.Position+posShift);
					occurence.TTextUnitIndexV.Add(tTextUnitIndex);
				}
				posShift += tUnit.Length;
			}
			//creating the anchor points
			IDictionaryEnumerator e = termsOccurrences.GetEnumerator();
			while(e.MoveNext())
			{
				AnchorCandidate anchorCandidate = (AnchorCandidate)e.Value;

				//ignoring the terms appear only in the one document, and
				//maybe, several times
				if(anchorCandidate.STextUnitIndexV.Count != anchorCandidate.TTextUnitIndexV.Count)
					continue;
				//creating all anchor point
				for (int i = 0; i < anchorCandidate.STextUnitIndexV.Count; ++i)
				{
					Anchor anchor = new Anchor();
					anchor.Text = (string)e.Key;
					anchor.STextUnitIndex = (int)anchorCandidate.STextUnitIndexV[i];
					anchor.TTextUnitIndex = (int)anchorCandidate.TTextUnitIndexV[i];
					anchor.SPosition = (int)anchorCandidate.SPositionV[i];
					anchor.TPosition = (int)anchorCandidate.TPositionV[i];
					anchors.Add(anchor);
				}
			}

			return anchors;
		}

		private IList FilterAnchors(IList anchors)
		{
			// The confidence band filter runs twice because the second pass refits the line
			// without the outliers the first pass dropped.
			IList filteredAnchors = HistoFilterAnchors(anchors);  aligner.CheckCancellation();
			filteredAnchors = ConfBandFilterAnchors(filteredAnchors);  aligner.CheckCancellation();
			filteredAnchors = ConfBandFilterAnchors(filteredAnchors);  aligner.CheckCancellation();

			return filteredAnchors;
		}

		/// <summary>
		/// The first accumulator holds the plain sum of x, not squared deviations. If all x values
		/// are equal, Sxx is 0 and the slope becomes infinite or NaN.
		/// </summary>
		private LinRegLine CalculateLinRegLine(IList anchors)
		{
			LinRegLine linRegLine = new LinRegLine();
			double n;
			double sumXi_Xbar_Squared = 0;
			double sumXiSquare = 0;
			double sumXiM = 0;
			double sumM = 0;

			n = anchors.Count;

			foreach(Anchor anchor in anchors)
			{
				int sPosition = anchor.SPosition;
				int tPosition = anchor.TPosition;
				sumXi_Xbar_Squared += sPosition;
				sumXiSquare += (double)sPosition*sPosition;
				sumXiM += (double)sPosition*tPosition;
				sumM += tPosition;
			}

			double SumXY, SumXX;

			SumXY = sumXiM - sumXi_Xbar_Squared * sumM / n;
			SumXX = sumXiSquare - sumXi_Xbar_Squared*sumXi_Xbar_Squared/n;

			double m;
			double b;
			m = SumXY / SumXX;
			b = (sumM - m * sumXi_Xbar_Squared) / n;
			linRegLine.B = b;

			//calculating of xBar
			double xBar;
			xBar = sumXi_Xbar_Squared / n;

			linRegLine.X_bar = xBar;

			linRegLine.M = m;

			//saving some values to the LinRegLine
			linRegLine.Sxx = SumXX;
			linRegLine.N = n;

			return linRegLine;
		}

		private double DistanceFromLinregPoint(Anchor anchor, LinRegLine linRegLine)
		{
			return Math.Abs(linRegLine.M * anchor.SPosition + linRegLine.B - anchor.TPosition);
		}

		/// <summary>
		/// Bins the distances from the fitted line and keeps anchors only from the first bins up to
		/// the first empty one, dropping the far-off groups.
		/// </summary>
		private IList HistoFilterAnchors(IList anchors)
		{
			// At least 3 points are needed, because the confidence band later divides by N-2.
			int minHistoFilterPoints = Math.Max(config.MinHistoFilterPoints, 3);
			if(anchors.Count < minHistoFilterPoints)
				return anchors;

			IList filteredAnchors = new ArrayList();

			//calculating of the least-squares regression line y = mx+b
			LinRegLine line = CalculateLinRegLine(anchors);

			//calculting of thce histogram parameters
			//firstly, the distance values must be calculated
			double[] distances = new double[anchors.Count];
			distances[0] = DistanceFromLinregPoint((Anchor)anchors[0], line);
			double minDistance = distances[0];
			double maxDistance = distances[0];
			for(int i = 1; i < anchors.Count; ++i)
			{
				double distance = DistanceFromLinregPoint((Anchor)anchors[i], line);
				distances[i] = distance;
				if(minDistance > distance)
					minDistance = distance;
				if(maxDistance < distance)
					maxDistance = distance;
			}
			double n = anchors.Count;
			// Bin count is 1+floor(ln n); for example 20 anchors give 1+2 = 3 bins.
			int NrOfBins = 1+(int)(Math.Log(n));
			double binWidth = (maxDistance-minDistance)/NrOfBins;
			// When all distances are (nearly) equal every anchor falls in the first bin, so all are kept.
			if(binWidth <= 0.000001)
				return anchors;

			//putting the anchors into the correct bins
			ArrayList[] bins = new ArrayList[NrOfBins+1];
			for(int i = 0; i < bins.Length; ++i)
			{
				bins[i] = new ArrayList();
			}
			for(int i = 0; i < anchors.Count; ++i)
			{
				int binIndex = (int)((distances[i]-minDistance)/binWidth);
				bins[binIndex].Add(anchors[i]);
			}

			for(int i = 0; i != bins.Length; ++i)
			{
				if(bins[i].Count == 0)
					break;

				foreach(Anchor anchor in bins[i])
					filteredAnchors.Add(anchor);
			}

			return filteredAnchors;
		}

		private IList ConfBandFilterAnchors(IList anchors)
		{
			int minConfBandFilterPoints = Math.Max(config.MinConfBandFilterPoints, 3);
			if(anchors.Count < minConfBandFilterPoints)
				return anchors;

			IList filteredAnchors = new ArrayList();

			//calculating of the least-squares regression line y = mx+b
			LinRegLine line = CalculateLinRegLine(anchors);

			//filtering points out of the 95% confidence band
			foreach(Anchor anchor in anchors)
			{
				if(AnchorInConfBand(anchor, anchors, line))
					filteredAnchors.Add(anchor);
			}

			return filteredAnchors;
		}

		/// <summary>
		/// Tests whether the target position lies within TStatValue times the standard error of
		/// prediction around the line at this anchor's x.
		/// </summary>
		private bool AnchorInConfBand(Anchor anchor, IList anchors, LinRegLine linRegLine)
		{
			//regression equation: Yi = Bo+B1Xi
			double yi = linRegLine.M * anchor.SPosition + linRegLine.B; // Y value of the regression line

			//calculating the standard error of the 95% confidence band
			double se = 0;
			foreach(Anchor anch in anchors)
			{
				// The residual of each point is taken against its own predicted y.
				double temp = anch.TPosition-(linRegLine.M * anch.SPosition + linRegLine.B);
				se += temp*temp;
			}
			se = Math.Sqrt(se/(linRegLine.N-2));

			//calculating X_i value's square
			double dX_1 = anchor.SPosition - linRegLine.X_bar;
			double X_i = dX_1*dX_1; // the square of the deviation

			//calculating the standard error of a predicted value
			double pse = config.TStatValue*se*Math.Sqrt(1/linRegLine.N + X_i/linRegLine.Sxx);

			//Y_i value of our point
			double Y_i = anchor.TPosition-yi;
			
			if(Math.Abs(Y_i) > pse)
				return false;

			return true;
		}

		private void SetTextUnitLinks(List<TextUnit> sUnits, List<TextUnit> tUnits, IList anchors)
		{
			foreach(Anchor anchor in anchors)
			{
				//adding the anchor to the both SegmentPair
				sUnits[anchor.STextUnitIndex].Anchors.Add(anchor);
				tUnits[anchor.TTextUnitIndex].Anchors.Add(anchor);
			}
		}
	}
}

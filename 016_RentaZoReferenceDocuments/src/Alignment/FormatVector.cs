/*
 * Summarizes the character formatting of a group of aligner units as counts and ratios of bold,
 * italic and underlined characters, and scores how alike two such summaries are. A vector is
 * either built from given counts or built empty and then filled by calculateFromSegment. The
 * ratios and the NoFormatting flag are derived from the counts only at those two points, so
 * setting a count through its property later leaves them unchanged. differenceBasedDistance turns
 * ratio differences into a closeness score, and angleBasedDifference compares the direction of the
 * raw count vectors.
 */
using System;
namespace RentaZo.ReferenceDocuments.Alignment {
	class FormatVector {
		private uint numberOfBoldCharacters;
		private uint numberOfItalicCharacters;
		private uint numberOfUnderlineCharacters;
		private uint totalNumberOfCharacters;
		private double ratioOfBoldCharacters;
		private double ratioOfItalicCharacters;
		private double ratioOfUnderlineCharacters;
		private bool noFormatting;

		#region properties
		/// <summary>
		/// The number of bold-faced characters
		/// </summary>
		public uint NumberOfBoldCharacters 
		{
			get { return this.numberOfBoldCharacters; }
			set { this.numberOfBoldCharacters = value; }
		}
		
		/// <summary>
		/// The number of italic characters
		/// </summary>
		public uint NumberOfItalicCharacters 
		{
			get { return this.numberOfItalicCharacters; }
			set { this.numberOfItalicCharacters = value; }
		}

		/// <summary>
		/// The number of underlined characters
		/// </summary>
		public uint NumberOfUnderlineCharacters 
		{
			get { return this.numberOfUnderlineCharacters; }
			set { this.numberOfUnderlineCharacters = value; }
		}
		
		/// <summary>
		/// The total number of characters
		/// </summary>
		public uint TotalNumberOfCharacters 
		{
			get { return this.totalNumberOfCharacters; }
			set { this.totalNumberOfCharacters = value; }
		}
		
		/// <summary>
		/// The ratio of bold-faced characters 
		/// to the total number of characters
		/// </summary>
		public double RatioOfBoldCharacters 
		{
			get { return this.ratioOfBoldCharacters; }
		}
		
		/// <summary>
		/// The ratio of italic characters 
		/// to the total number of characters
		/// </summary>
		public double RatioOfItalicCharacters 
		{
			get { return this.ratioOfItalicCharacters; }
		}
		
		/// <summary>
		/// The ratio of underlined characters
		/// to the total number of characters
		/// </summary>
		public double RatioOfUnderlineCharacters 
		{
			get { return this.ratioOfUnderlineCharacters; }
		}

		/// <summary>
		/// Specifies whether there are bold, italic or underline-faced characters
		/// </summary>
		public bool NoFormatting
		{
			get
			{
				return this.noFormatting;
			}
		}
		#endregion
		#region constructors
		public FormatVector()
		{
			this.numberOfBoldCharacters = this.numberOfItalicCharacters = this.numberOfUnderlineCharacters = 0;
			this.totalNumberOfCharacters = 0;
			this.ratioOfBoldCharacters = this.ratioOfItalicCharacters = this.ratioOfUnderlineCharacters = 0;
			this.noFormatting = true;
		}

		public FormatVector(uint newNrOfBoldChar, 
							uint newNrOfItalicChar, 
							uint newNrOFUnderlineChar, 
							uint newTotalNumberOfCharacters)
		{
			numberOfBoldCharacters = newNrOfBoldChar;
			numberOfItalicCharacters = newNrOfItalicChar;
			numberOfUnderlineCharacters = newNrOFUnderlineChar;
			totalNumberOfCharacters = newTotalNumberOfCharacters;

			// With zero total characters the ratios stay at 0 instead of being divided by zero.
			if (totalNumberOfCharacters != 0)
			{
				ratioOfBoldCharacters = ((double) numberOfBoldCharacters) / totalNumberOfCharacters;
				ratioOfItalicCharacters = ((double) numberOfItalicCharacters) / totalNumberOfCharacters;
				ratioOfUnderlineCharacters = ((double) numberOfUnderlineCharacters) / totalNumberOfCharacters;
			}
			
			if (numberOfBoldCharacters == 0 && numberOfItalicCharacters == 0 && numberOfUnderlineCharacters == 0 )
			{
				noFormatting = true;
			}
			else
			{
				noFormatting = false;
			}
		}

		#endregion

		/// <summary>
		/// Formatting counts are added to the counters' current values, while the total is set from
		/// this call alone, summed from each segment's plain-text length. Marker items are skipped,
		/// and one character can count toward several formats.
		/// </summary>
		public void calculateFromSegment(AlignerUnitCollection aus)
		{
			uint actualNrOfChar = 0;
			foreach(AlignerUnit au in aus)
			{
				actualNrOfChar += (uint) (au.Segment.FinalView.PlainText.Length);
				
				for (int i = 0; i < au.Segment.FinalText.Length; i++)
				{
					if (!au.Segment.FinalText[i].IsMarker)
					{
						if (au.Segment.FinalText[i].IsFmtBold)
						{
							numberOfBoldCharacters++;
						}	
						
						if (au.Segment.FinalText[i].IsFmtItalic)
						{
							numberOfItalicCharacters++;
						}	
						
						if (au.Segment.FinalText[i].IsFmtUnderline)
						{
							numberOfUnderlineCharacters++;
						}	
					}
				}
			}
			
			if (numberOfBoldCharacters == 0 && numberOfItalicCharacters == 0 && numberOfUnderlineCharacters == 0)
			{
				noFormatting = true;
			}
			else
			{
				noFormatting = false;
			}

			this.totalNumberOfCharacters = actualNrOfChar;
			// If the units hold no plain text, the ratios keep their previous values.
			if (this.totalNumberOfCharacters != 0)
			{
				ratioOfBoldCharacters = ((double) numberOfBoldCharacters) / totalNumberOfCharacters;
				ratioOfItalicCharacters = ((double) numberOfItalicCharacters) / totalNumberOfCharacters;
				ratioOfUnderlineCharacters = ((double) numberOfUnderlineCharacters) / totalNumberOfCharacters;
			}
		}

		/// <summary>
		/// Returns a closeness score rather than a plain distance: larger means more alike, and 0
		/// means no match.
		/// </summary>
		public float differenceBasedDistance(FormatVector formatV, double threshold)
		{
			// A format that is present on one side but absent on the other rules the pair out with
			// 0; bold, italic and underline are checked in turn.
			if (numberOfBoldCharacters == 0 && formatV.numberOfBoldCharacters != 0 ||
				numberOfBoldCharacters != 0 && formatV.numberOfBoldCharacters == 0)
			{
				return 0; //no corresponding
			}
			else if (numberOfItalicCharacters == 0 && formatV.numberOfItalicCharacters != 0 ||
				numberOfItalicCharacters != 0 && formatV.numberOfItalicCharacters == 0)
			{
				return 0; //no corresponding
			}
			else if (numberOfUnderlineCharacters == 0 && formatV.numberOfUnderlineCharacters != 0 ||
				numberOfUnderlineCharacters != 0 && formatV.numberOfUnderlineCharacters == 0)
			{
				return 0; //no corresponding
			}
			else if (noFormatting && formatV.noFormatting)
			{
				// Two unformatted vectors also score 0, so formatting gives no evidence for the
				// pair.
				return 0;
			}

			float dist = 0;
			// Euclidean distance over the three ratio pairs; for example, bold ratios 0.5 and 0.2
			// with equal italic and underline ratios give 0.3.
			dist = (float) ( Math.Sqrt(
						Math.Pow(this.ratioOfBoldCharacters-formatV.ratioOfBoldCharacters,2) +
						Math.Pow(this.ratioOfItalicCharacters-formatV.ratioOfItalicCharacters,2) +
						Math.Pow(this.ratioOfUnderlineCharacters-formatV.ratioOfUnderlineCharacters,2)
						) );

			if (dist > threshold)
			{
				dist = 0;
			}
			else
			{
				// Maps distance d to |log10(1/(1+√2−d))|. For example, d = 0 gives about 0.383, d
				// = 0.3 about 0.325, and d = √2 (the default threshold) gives 0, so the score
				// falls as the vectors drift apart.
				dist = (float) ( Math.Abs( Math.Log10( 1/(1+Math.Sqrt(2)-dist) ) ) );
			}
			
			return dist;
		}

		/// <summary>
		/// Returns the angle in radians between the two count vectors. It ranges from 0 for
		/// identical proportions to π/2 when they share no format, for example bold-only against
		/// italic-only. It returns 0 when either side has no formatting.
		/// </summary>
		public double angleBasedDifference(FormatVector formatV)
		{
			double dist = 0;
			double[] vector1 = new double[3];
			double[] vector2 = new double[3];
			double length;
			
			// The counts are uint, so the products are taken in double to keep them from wrapping.
			length = Math.Sqrt( ((double)this.numberOfBoldCharacters * this.numberOfBoldCharacters) +
								((double)this.numberOfItalicCharacters * this.numberOfItalicCharacters) +
								((double)this.numberOfUnderlineCharacters * this.numberOfUnderlineCharacters) );
			if (length != 0)
			{
				vector1[0] = (double) this.numberOfBoldCharacters / length;
				vector1[1] = (double) this.numberOfItalicCharacters / length;
				vector1[2] = (double) this.numberOfUnderlineCharacters / length;
			
				length = Math.Sqrt( ((double)formatV.numberOfBoldCharacters * formatV.numberOfBoldCharacters) +
									((double)formatV.numberOfItalicCharacters * formatV.numberOfItalicCharacters) +
									((double)formatV.numberOfUnderlineCharacters * formatV.numberOfUnderlineCharacters) );
				if (length != 0)
				{
					vector2[0] = (double) formatV.numberOfBoldCharacters / length;
					vector2[1] = (double) formatV.numberOfItalicCharacters / length;
					vector2[2] = (double) formatV.numberOfUnderlineCharacters / length;
					
					for (int i = 0; i < 3; i++)
					{
						dist += vector1[i]*vector2[i];
					}
					
					// Rounding can push the dot product of two unit vectors slightly above 1,
					// which would make Acos return NaN, so it is clamped.
					dist = Math.Acos(Math.Min(1.0, dist));
				}
			}

			return dist;
		}
	}
}

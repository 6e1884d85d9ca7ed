/*
 * Holds one recognized number in a segment: the source and target segments it came from, the
 * rewritten source and target number texts, its position and length, and an optional parsed number
 * structure. The type checks and the helpers that strip the measurement all read NumberStructure,
 * so they need one passed to the constructor. CorrectPositionRelatedData and SetTargetText later
 * replace the source or target side in place.
 */
using System;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.RowDecorations;
using RentaZo.TranslationEnvironment.Common.Numbers;
using RentaZo.CoreStructures.Lookup;

namespace RentaZo.TranslationEnvironment.Common
{
	/// <summary>
	/// Container of information about the results of recognized numbers and things in tb and tm.
	/// </summary>
	public class NumberHit : INumberHit, IHighlightSource, ITextPairProvider, IPositionTransformableHit
	{
		public enum NumberType
		{
			Symbols = 50,
			UnGrouped = 100,
			Grouped = 200,
			Date = 250,
			Other = 300,
			XNumber = 400,
			MixedAnything = 500,
			VeryLowPriorityMixed = 600,
			JustDigits = 700
		}

		public override string ToString()
		{
			return this.Description;
		}

		#region INumberHit members
		private FormattedString sourceText;
		public FormattedString SourceText
		{
			get
			{
				return this.sourceText;
			}
		}

		private FormattedString targetText;
		public FormattedString TargetText
		{
			get
			{
				// A hit built without a target text reports an empty string rather than null.
				return this.targetText ?? FormattedString.Empty;
			}
		}

		private CharIndex startPosInSegment;
		public CharIndex StartPosInSegment
		{
			get
			{
				return this.startPosInSegment;
			}
		}

		private int lengthInSegment;
		public int LengthInSegment
		{
			get
			{
				return this.lengthInSegment;
			}
		}

        /// <summary>
        /// Drops the trailing AfterNumber part and one whitespace before it, indexing sourceText
        /// from zero. For "12 kg" with length 5 and AfterNumber "kg", 5 - 2 gives 3; the character
        /// at index 2 is a space, so the result is 2. A blank AfterNumber returns the full length.
        /// </summary>
        public virtual int LengthInSegmentWithoutMeasurement()
        {
            string afterNumber = this.NumberStructure.AfterNumber.ToString();
            if( String.IsNullOrWhiteSpace( afterNumber ) )
            {
                return this.lengthInSegment;
            }

            int lengthInSegmentWithoutMeasurement = this.lengthInSegment - this.NumberStructure.AfterNumber.Length;
            FormattedChar charBeforeMeasurement = this.sourceText[ lengthInSegmentWithoutMeasurement - 1 ];
            if( Char.IsWhiteSpace( charBeforeMeasurement.CharValue ) )
            {
                lengthInSegmentWithoutMeasurement--;
            }
            return lengthInSegmentWithoutMeasurement;
        }

		private Segment getText1;
		public Segment GetText1
		{
			get
			{
				return this.getText1;
			}
		}

		private Segment getText2;
		public Segment GetText2
		{
			get
			{
				return this.getText2;
			}
		}

		public string Description
		{
			get
			{
				return this.getText1.FinalView.PlainText;
			}
		}

        /// <summary>
        /// Works on text rather than positions: with Description "12 kg" and stored AfterNumber
        /// "kg", Remove(3) leaves "12 " and TrimEnd gives "12".
        /// </summary>
        public string HitWithoutMeasurement
        {
            get
            {
                string afterNumber = this.NumberStructure.AfterNumber.StoredText;
                if ( String.IsNullOrEmpty(afterNumber ))
                {
                    return this.Description;
                }
                return this.Description.Remove( this.Description.Length - afterNumber.Length ).TrimEnd();
            }
        }
		#endregion		

		private INumberStructure numberStructure;
		public INumberStructure NumberStructure
		{
			get { return this.numberStructure; }
		}
		
		public NumberHit(			
			Segment textInSource, Segment textInTarget,
			string rewrittenTextInSource, string rewrittenTextInTarget, 
			CharIndex startPosInSegment, int lengthInSegment,
			INumberStructure numberStructure = null )
		{
			//we expect that the sentence being looked up has done segmentation markup finalization
			this.getText1 = textInSource.GetFinalSegmentMarkup();
			this.getText2 = textInTarget.GetFinalSegmentMarkup();

			// sourceText and targetText come from the segments as passed, not from the
			// final-markup copies kept in getText1 and getText2.
			this.sourceText  = textInSource.FinalText;
			this.targetText = textInTarget.FinalText;

			this.startPosInSegment = startPosInSegment;
			this.lengthInSegment = lengthInSegment;

			this.numberStructure = numberStructure;
			this.sourceNumberPart = rewrittenTextInSource;
			this.targetNumberPart = rewrittenTextInTarget;
		}

		#region old properties
		private string sourceNumberPart;
		public string SourceNumberPart
		{
			get { return this.sourceNumberPart; }
		}

		private string targetNumberPart;
		public string TargetNumberPart
		{
			get { return this.targetNumberPart; }
		}

		public bool IsGroupedOrUngrouped
		{
			get
			{
				return this.NumberStructure.OriginalGroupType == NumberType.Grouped ||
					this.NumberStructure.OriginalGroupType == NumberType.UnGrouped;
			}
		}

		public decimal? NumericValue
		{
			get
			{
				return this.NumberStructure.NumericValue;
			}
		}

		/// <summary>
		/// True for any type other than grouped or ungrouped whose rewritten source text has no
		/// letter.
		/// </summary>
		public bool NotNumberButNoLetters()
		{
            return !this.IsGroupedOrUngrouped && !ContainsLetters();
		}

		/// <summary>
		/// Grouped and ungrouped numbers count as letter-free without a scan; any other type scans
		/// its rewritten source text, and a single letter anywhere makes the result true.
		/// </summary>
		public bool ContainsLetters()
		{
			if ( IsGroupedOrUngrouped )
			{
				return false;
			}

			string s = this.sourceNumberPart;

			for( int i = 0; i < s.Length; i++ )
			{
				char ch = s[i];
				if( Char.IsLetter( ch) )
				{
					return true;
				}
			}
			return false;			
		}

		/// <summary>
		/// Replaces all three target fields together, so TargetText, GetTooltip and
		/// TargetNumberPart stay consistent with the new segment.
		/// </summary>
		public void SetTargetText( Segment target, string trgNumberPart )
		{
			this.getText2 = target;
			this.targetText = target.FinalText;
			this.targetNumberPart = trgNumberPart;
		}
		#endregion

		#region IHighlightSource Members

		public string GetTooltip()
		{
			return this.getText2.FinalView.PlainText;
		}

		#endregion

		#region ITextPairProvider Members

		public ITextPairProvider GetCreatorObject()
		{
			return this;
		}

		#endregion

		#region IPositionTransformableHit Members
		/// <summary>
		/// Updates the position and getText1, and with them Description and HitWithoutMeasurement,
		/// but leaves sourceText, which SourceText and LengthInSegmentWithoutMeasurement still use.
		/// </summary>
		void IPositionTransformableHit.CorrectPositionRelatedData(
			CharRange range,
			Segment text1 )
		{
			this.startPosInSegment = range.Start;
			this.lengthInSegment = range.Length;
			this.getText1 = text1;
		}

		bool IPositionTransformableHit.CreatedInPlainTextPosition
		{
			get { return false; }
		}
		#endregion
	}
}

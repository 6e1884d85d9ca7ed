using RentaZo.CoreStructures;
using System.Text;
using System;
using System.Collections.Generic;

namespace RentaZo.TranslationEnvironment.Common
{
	public class PatchedHit : ITextPairProvider, IFuzzyHit
	{
		public enum OptionTypes
		{
			Used,
			Original,
			UsedOriginal,
			Unused
		}

		public class Option
		{
			private OptionTypes optionType;
			public OptionTypes OptionType
			{
				get
				{
					return this.optionType;
				}
				set
				{
					this.optionType = value;
				}
			}
			
			public UnitedHit Hit
			{
				get;
				private set;
			}

			public Option( OptionTypes type, UnitedHit hit )
			{
				this.OptionType = type;
				this.Hit = hit;

			}
			
			public int GetLengthTakenInPatchedSegment( List<Option> segmentsUsedOptions )
			{
				return 0;
			}
			
			public int GetStartInPatchedSegment( List<Option> segmentsUsedOptions )
			{
				return 0;
			}

			/// <summary>
			/// Create and return a deep copy of this option.
			/// </summary>
			/// <returns>The new copy.</returns>
			public PatchedHit.Option Clone()
			{
				PatchedHit.Option newOption = new PatchedHit.Option( optionType, this.Hit.Clone() );
				return newOption;
			}
		}
		
		protected Segment patchedTarget;
		protected IFuzzyHit originalTMCorpusHit;
		protected	Dictionary<int, List<PatchedHit.Option>> options;

		private int matchRate;

		private TextCompareData textCompareData;

		#region Properties

		/// <summary>
		/// The patched segment (target language). Should be the same as the FinalText from the result of the TargetText property.
		/// </summary>
		public Segment PatchedTarget
		{
			get
			{
				return this.patchedTarget;
			}			
		}

		/// <summary>
		/// The original hit from the TM Corpus that the patched version was based on.
		/// </summary>
		public IFuzzyHit OriginalTMCorpusHit
		{
			get
			{
				return this.originalTMCorpusHit;
			}			
		}
			
		public int OriginalMatchRate
		{
			get
			{
				return this.originalTMCorpusHit.MatchRate;
			}
		}

		/// <summary>
		/// Returns this hits options.
		/// </summary>
		public Dictionary<int, List<PatchedHit.Option>> Options
		{
			get
			{
				return this.options;
			}
		}

		#endregion

		public override string ToString()
		{
			StringBuilder description = new StringBuilder();

			description.Append( "Match rate: " );
			description.Append( this.matchRate );
			description.Append( "\r\n" );
			description.Append( this.GetText1.FinalView.PlainText );
			description.Append( "\r\n" );
			description.Append( this.GetText2.FinalView.PlainText );
			description.Append( "\r\n" );
			description.Append( this.patchedTarget.FinalView.PlainText );
			description.Append( "\r\n" );

			return description.ToString();
		}

		/// <summary>
		/// Create and return a (deep) copy of this hit's options.
		/// </summary>
		/// <returns>Options for use in constructing a new patcheed hit.</returns>
		public Dictionary<int, List<PatchedHit.Option>> CloneOptions()
		{
			Dictionary<int, List<PatchedHit.Option>> newOptions = new Dictionary<int, List<PatchedHit.Option>>();
			
			foreach( KeyValuePair<int, List<PatchedHit.Option>> option in this.options )
			{
				newOptions.Add( option.Key, new List<Option>() );

				foreach( PatchedHit.Option subOpt in option.Value )
				{
					newOptions[option.Key].Add( subOpt.Clone() );
				}
			}

			return newOptions;
		}

		/// <summary>
		/// Creates a new patched hit, it's only job is to store patch suggestions. 
		/// Takes over the special options list from the original TM corpus hit with modification.
		/// Since this patch is not loaded from an existing TM, the hit itself is created here. 
		/// </summary>
		/// <param name="originalTMCorpusHit"></param>
		/// <param name="patched">The patched segment, it will be wrapped in an inner wire tag.</param>
		/// <param name="patchedMatchRate">The match rate of the patched version. Will be equal to the hit's match rate or if the patched version was better, then it will be filled with the actual match rate.</param>
		/// <param name="options">The options used in the original hit;s construction.</param>
		protected PatchedHit( IFuzzyHit originalTMCorpusHit,
			Segment patched,			
			int patchedMatchRate,			
			Dictionary<int, List<PatchedHit.Option>> options )
		{
			this.patchedTarget = patched;
			this.originalTMCorpusHit = originalTMCorpusHit;
			this.matchRate = patchedMatchRate;			
			this.options = options;
			this.textCompareData = new TextCompareData();
			this.textCompareData.targetSegment = patched;			
		}

		#region ITextPairProvider Members

		public Segment GetText1
		{
			get
			{
				return this.originalTMCorpusHit.GetText1;
			}
		}

		public Segment GetText2
		{
			get
			{
				return this.originalTMCorpusHit.GetText2;
			}
		}

		public string Description
		{
			get
			{
				return this.ToString();
			}
		}

		#endregion

		#region IFuzzyHit Members

		public int MatchRate
		{
			get
			{
				return this.matchRate;
			}
		}

		public Roles Role
		{
			get
			{
				return this.originalTMCorpusHit.Role;
			}
		}

		public bool BelowFuzzyThreshold
		{
			get
			{
				return this.originalTMCorpusHit.BelowFuzzyThreshold;
			}
		}

		public NearExactFreckles NearExactFreckles
		{
			get
			{
				return this.originalTMCorpusHit.NearExactFreckles;
			}
		}

		public bool FragmentHit
		{
			get
			{
				return this.originalTMCorpusHit.FragmentHit;
			}
		}

		public int FragmentStart
		{
			get
			{
				return this.originalTMCorpusHit.FragmentStart;
			}
		}

		public int FragmentLength
		{
			get
			{
				return this.originalTMCorpusHit.FragmentLength;
			}
		}

		public DateTime LastModified
		{
			get
			{
				return this.originalTMCorpusHit.LastModified;
			}
		}

		public string UserName
		{
			get
			{
				return this.originalTMCorpusHit.UserName;
			}
		}

		public Segment SourceSegment
		{
			get
			{
				return this.originalTMCorpusHit.SourceSegment;
			}
		}

		/// <summary>
		/// Returns the patched version of the two languages.
		/// </summary>
		public Segment TargetSegment
		{
			get
			{
				return this.patchedTarget;
			}
		}

		public Guid SourceResourceGuid
		{
			get
			{
				return originalTMCorpusHit.SourceResourceGuid;
			}
		}

		public string SourceResourceName
		{
			get
			{
				return originalTMCorpusHit.SourceResourceName;
			}
		}

		public void ChangeFragmentLength( int newFragmentLength )
		{
			this.originalTMCorpusHit.ChangeFragmentLength( newFragmentLength );
		}

		public TextCompareData TextCompareData
		{
			get
			{
				return this.textCompareData;
			}
			set
			{
				this.textCompareData = value;
				this.textCompareData.targetSegment = this.patchedTarget;
			}
		}
		
		public IFuzzyHit Clone()
		{
			PatchedHit clone = (PatchedHit)this.MemberwiseClone();
			clone.originalTMCorpusHit = this.originalTMCorpusHit.Clone();
			clone.options = this.CloneOptions();
			return clone;
		}

		/// <summary>
		/// Only because of IFuzzyHit, this method is so stupid.
		/// Avoid calling unnecessarily.
		/// </summary>
		public UnambiguityCheckResult Unambiguity
		{
			get
			{
				UnambiguityCheckResult res = UnambiguityCheckResult.Undefined;
				return res;
			}			
		}
		
		/// <summary>
		/// Convert the position in the original segment to a position in the patched segment.
		/// </summary>
		/// <param name="originalPos">The position in the original segment.</param>
		/// <returns>The position in the patched segment.</returns>
		public int GetPatchedPositionFromOriginal( int originalPos )
		{
			Option correspondingOption = null;
			Option usedOption = null;
			int returnValue = 0;
			
			foreach( KeyValuePair<int, List<Option>> option in this.options )
			{
				//get the corresponding subsegment
				Option originalAtKey = this.getOriginalOption( option.Key );
				Option usedAtKey = this.getUsedOption( option.Key );

				if( ( originalAtKey == null ) || ( usedAtKey == null ) )
				{
					throw new InvalidOperationException( "There is no option at this position!" );
				}
								
				if( originalPos < originalAtKey.Hit.StartPosInSourceSegment )
				{
					break;
				}

				correspondingOption = originalAtKey;
				usedOption = usedAtKey;
			}
			
			if( correspondingOption == null )
			{
				return originalPos;
			}			


			// now that we have both the original and the corresponding used option... 
			returnValue = usedOption.Hit.StartPosInAssembledSegment;			
			
			//check if the $pos is inside the subsegment, then the new position is equal to the start position in the assembled segment plus the relative position
			if( originalPos < ( correspondingOption.Hit.StartPosInSourceSegment + correspondingOption.Hit.LengthInSourceSegment ) )
			{
				// if the position is inside the original subsegment (ie. the subsegment in the original), then take the new position to be the same "relative" inside the new subsegment (located in the patched segment)
				returnValue += ( originalPos - correspondingOption.Hit.StartPosInSourceSegment );
				
				// if the take new position is outside the patched subsegment
				if( returnValue >= ( usedOption.Hit.StartPosInAssembledSegment + usedOption.Hit.LengthInAssembledSegment ) )
				{
					returnValue = ( usedOption.Hit.StartPosInAssembledSegment + usedOption.Hit.LengthInAssembledSegment ) - 1;
				}
			}
			else 
			{
				//position is after the subsegment, so count with difference in lengths of the subsegments
				returnValue += ( usedOption.Hit.LengthInAssembledSegment + ( originalPos - ( correspondingOption.Hit.StartPosInSourceSegment + correspondingOption.Hit.LengthInSourceSegment ) ) );
			}
			
			return returnValue;			
		}

		/// <summary>
		/// Convert the position in the patched segment to a position in the original segment. 
		/// </summary>
		/// <param name="patchedPos">The position in the patched segment.</param>
		/// <returns>The position in the original segment.</returns>
		public int GetOriginalPositionFromPatched( int patchedPos )
		{			
			Option correspondingOption = null;
			
			foreach( KeyValuePair<int, List<Option>> option in this.options )
			{
				if( ( this.options[option.Key] != null ) && ( this.options[option.Key].Count != 0 ) )
				{
					foreach( Option subOption in  this.options[option.Key] )
					{						
						if( ( subOption.OptionType == OptionTypes.Used ) || ( subOption.OptionType == OptionTypes.UsedOriginal ))
						{
							/* we break at the first option that contains, bigger then, or equal to the given position
							 * Since the options might overlap, we break here, and not after making sure that we've reached the last one that fits the criteria...
							 * This is OK, since this holds the case where the one that fits the criteria is inside an option that is contained inside another option.
							 */
							if( patchedPos < subOption.Hit.StartPosInAssembledSegment )
							{
								break;
							}							
							
							correspondingOption = subOption;							
						}
					}
				}	
			}			
			
			if( correspondingOption == null )
			{
				return patchedPos;
			}			
						
			if( correspondingOption.Hit.StartPosInAssembledSegment == patchedPos )
			{
				return correspondingOption.Hit.StartPosInSourceSegment;
			}			
			else if( ( patchedPos > correspondingOption.Hit.StartPosInAssembledSegment ) &&
					 ( patchedPos < ( correspondingOption.Hit.StartPosInAssembledSegment + correspondingOption.Hit.LengthInAssembledSegment ) ) )
			{
				// if the position is inside the original subsegment (ie. the subsegment in the original), then take the new position to be the same "relative" inside the new subsegment (located in the patched segment)
				int newPos = ( correspondingOption.Hit.StartPosInSourceSegment + ( patchedPos - correspondingOption.Hit.StartPosInAssembledSegment ) );

				// if the take new position is outside the patched subsegment
				if( newPos >= ( correspondingOption.Hit.StartPosInSourceSegment + correspondingOption.Hit.LengthInSourceSegment ) )
				{
					return ( correspondingOption.Hit.StartPosInSourceSegment + correspondingOption.Hit.LengthInSourceSegment ) - 1;					
				}

				return ( newPos ) ;
			}
			else
			{
				//position is after the suboption, so count with difference in lengths of the subsegments
				int newPos = ( correspondingOption.Hit.StartPosInSourceSegment + correspondingOption.Hit.LengthInSourceSegment + ( patchedPos - ( correspondingOption.Hit.StartPosInAssembledSegment + correspondingOption.Hit.LengthInAssembledSegment ) ) - 1 );
				return newPos;
			}
		}
		#endregion
		
		/// <summary>
		/// Sets the option at $optionIndex at the $originalSegmentPosition to be custom (only one per position allowed at the moment).
		/// </summary>
		/// <param name="originalSegmentPosition">At which subsegment.</param>
		/// <param name="optionIndex">Which option.</param>
		public void SetOptionToUsed( int originalSegmentPosition, int optionIndex )
		{
			if( !this.options.ContainsKey( originalSegmentPosition ) )
			{
				throw new InvalidOperationException( "There are no options at this position!" );
			}

			if( ( this.options[originalSegmentPosition] == null ) || ( this.options[originalSegmentPosition].Count == 0 ) )
			{
				throw new InvalidOperationException( "The options list contains no options at this position!" );
			}			

			if( this.options[originalSegmentPosition].Count <= optionIndex )
			{
				throw new InvalidOperationException( "There's no option at this index!" );
			}
			
			int patchedStart = this.GetPatchedPositionFromOriginal( this.options[originalSegmentPosition][optionIndex].Hit.StartPosInSourceSegment );

			for( int i=0; i<this.options[originalSegmentPosition].Count; i++ )
			{
				Option tmp = this.options[originalSegmentPosition][i];
				
				if( ( i == optionIndex ) && ( tmp.OptionType == OptionTypes.Original ) )
				{
					tmp.OptionType = OptionTypes.UsedOriginal;

					tmp.Hit.StartPosInAssembledSegment = patchedStart;

					tmp.Hit.LengthInAssembledSegment = tmp.Hit.GetText2.FinalView.Length;
				}
				else if( ( i == optionIndex ) && ( tmp.OptionType == OptionTypes.Unused ) )
				{
					tmp.OptionType = OptionTypes.Used;

					tmp.Hit.StartPosInAssembledSegment = patchedStart;
					
					tmp.Hit.LengthInAssembledSegment = tmp.Hit.GetText2.FinalView.Length;
				}
				else if( tmp.OptionType == OptionTypes.UsedOriginal )
				{
					tmp.OptionType = OptionTypes.Original;
					tmp.Hit.StartPosInAssembledSegment = -1;
					tmp.Hit.LengthInAssembledSegment = 0; 
				}
				else if( tmp.OptionType == OptionTypes.Used )
				{
					tmp.OptionType = OptionTypes.Unused;
					tmp.Hit.StartPosInAssembledSegment = -1;
					tmp.Hit.LengthInAssembledSegment = 0; 
				}			
			}
		}


		/// <summary>
		/// Get the hit that is the option used at patching at the requested position in the original segment.
		/// </summary>
		/// <param name="originalPos">The original position of the requested option.</param>
		/// <returns>The hit used at given position.</returns>
		public UnitedHit GetUsedHit( int originalPos )
		{
			Option usedOption = null;
			
			if( ( usedOption = this.getUsedOption( originalPos ) ) != null )
			{
				return usedOption.Hit;
			}				


			return null;
		}		
		
		/// <summary>
		/// Returns the option that should be used at $originalPos in the original segment.
		/// </summary>
		/// <param name="originalPos">The position in the original segment.</param>
		/// <returns>The option that is used or used and the original. null if missing.</returns>
		private Option getUsedOption( int originalPos )
		{
			if( this.options.ContainsKey( originalPos ) && ( this.options[originalPos] != null ) )
			{
				return this.options[originalPos].Find( ( o ) => 
				{ 
					return ( ( o.OptionType == OptionTypes.Used ) 
							|| ( o.OptionType == OptionTypes.UsedOriginal ) ); } );
			}			
			
			return null;
		}

		/// <summary>
		/// Returns the option that is the original at $originalPos in the original segment.
		/// </summary>
		/// <param name="originalPos">The position in the original segment.</param>
		/// <returns>The original option or null if missing.</returns>
		private Option getOriginalOption( int originalPos )
		{
			if( this.options.ContainsKey( originalPos ) && ( this.options[originalPos] != null ) )
			{
				return this.options[originalPos].Find( o => 
				{ 
					return ( ( o.OptionType == OptionTypes.Original ) 
						|| (o.OptionType == OptionTypes.UsedOriginal ) ); 
				} );
			}			
			
			return null;
		}

	}
}

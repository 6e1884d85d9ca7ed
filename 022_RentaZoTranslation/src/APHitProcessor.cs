/*
 * Turns the hits found for one source segment into a list of AutoPick entries, filtered by the
 * ImmersiveEditorSettings switches. The constructor does all the work in a fixed order. First,
 * caller-supplied lookup hits and recognizer hits are each converted by a type-specific builder
 * that rejects empty targets, out-of-range spans and duplicates at the same start. Next, the list
 * is sorted by source start. Last, extra entries are built that wrap hits in the inline tags
 * enclosing them. Builders copy the source formatting common to the hit span onto the target text
 * through setFormatting.
 */
using System;
using System.Collections.Generic;

using RentaZo.CoreStructures;
using RentaZo.Common;
using Segment = RentaZo.CoreStructures.Segment;
using ExceptionHandler = RentaZo.Common.Application.ExceptionHandler;

using RentaZo.TranslationEnvironment.Common;
using RentaZo.Termbase.Common;
using RentaZo.Controls.Application;
using RentaZo.Controls.Application.UserSettings;

using Bridarix.Utils;
using Bridarix.Utils.Application;


namespace RentaZo.Translation
{
	/// <summary>
	/// This class takes the recognized "hits" (from APRecognizer and the lookup results)
	/// and filters in those that we want to use for AutoPick with this settings: RentaZo.Controls.Application.UserSettings.ImmersiveEditorSettings.Instance.APRec*
	/// The hit types are in the APHitType enum.
	/// </summary>
	public class APHitProcessor
	{
		/// <summary>
		/// Supplies the tag, URL, acronym and number hits read in addAllHits, and also the source
		/// segment and target language.
		/// </summary>
		private APRecognizer apRecognizer;

		private Segment sourceSegment;
		/// <summary>
		/// The result list. Builders check it for duplicates and the TB filter removes from it
		/// while it is being filled, so its contents depend on the order of the incoming hits.
		/// </summary>
		private List<AutoPickInformation> apData;
		/// <summary>
		/// Passed to FillMetaValue for TB entries only.
		/// </summary>
		private GeneralMetaValues projectMetaValues;

		public Segment SourceSegment { get { return sourceSegment; } }
		public List<AutoPickInformation> APData { get { return apData; } }
		public string TargetLang { get; private set; }

		/// <summary>
		/// Builds the whole result during construction, so APData is complete once this returns.
		/// </summary>
		public APHitProcessor( List<ITextPairProvider> sourceList, APRecognizer apRecognizer, GeneralMetaValues projectMetaValues )
		{
			this.projectMetaValues = projectMetaValues;
			sourceSegment = apRecognizer.SourceSegment;
			this.apRecognizer = apRecognizer;
			TargetLang = apRecognizer.TargetLang;

			apData = new List<AutoPickInformation>();

			// A source longer than 6000 plain-text characters yields a single Warning entry
			// holding the localized message over range 0 to 1, with no hits and no tag entries.
			// APRecognizer stops at the same length, so its hit list is empty here anyway.
			if( sourceSegment.FinalPlainText.Length > 6000 )
			{
				Segment seg = SegmentBuilder.CreateFromString( RentaZoResourceManager.Instance.GetString( "TranslationDocument.Autopick.SegmentTooLong.Warning" ) );
				this.apData.Add( new AutoPickInformation( seg, CharRange.CreateFromStartEnd( CharIndex.Zero, new CharIndex( 1 ) ), APHitType.Warning ) );
				return;
			}

			addAllHits( sourceList );
			// Sorting must happen before makeHitListWithTags, which relies on hits with equal
			// starts being adjacent. The tag entries are appended after the sort, so only the
			// first part of the final list is ordered by start.
			sortHits();

			List<AutoPickInformation> addedTagHits = makeHitListWithTags( sourceSegment, apData );
			apData.AddRange( addedTagHits );
		}

		/// <summary>
		/// Converts the caller's lookup hits first, then the recognizer hits. Each builder sees the
		/// entries already added, so an earlier hit wins a duplicate check against a later one.
		/// </summary>
		private void addAllHits( List<ITextPairProvider> sourceList )
		{
			AutoPickInformation apInfo = null;

			foreach( ITextPairProvider tpProv in sourceList )
			{
				// All four lookup hit types share the one APRecHits switch, and any other provider
				// type is dropped.
				if( ImmersiveEditorSettings.Instance.APRecHits && tpProv is TBHit )
				{
					apInfo = makeAPFromTBHit( tpProv as TBHit );
				}
				else if( ImmersiveEditorSettings.Instance.APRecHits && tpProv is TranslationEnvironment.Common.VeldeViklatableHit )
				{
					apInfo = makeAPFromVeldeVikHit( tpProv as VeldeViklatableHit );
				}
				else if( ImmersiveEditorSettings.Instance.APRecHits && tpProv is TranslationEnvironment.Common.NonTranslatableHit )
				{
					apInfo = makeAPFromNonTransHit( tpProv as NonTranslatableHit );
				}
				else if( ImmersiveEditorSettings.Instance.APRecHits && tpProv is TerminologyHit )
				{
					apInfo = makeAPFromTerminologyHit( tpProv as TerminologyHit );
				}
				else
				{
					apInfo = null;
				}

				if( apInfo != null )
				{
					apData.Add( apInfo );
				}
			}

			foreach( object hit in apRecognizer.Hits )
			{
				// Each recognizer hit type has its own switch, the same ones APRecognizer used
				// when collecting.
				if( ImmersiveEditorSettings.Instance.APRecTags && hit is TagHit )
				{
					apInfo = makeAPFromTagHit( hit as TagHit );
				}
				else if( ImmersiveEditorSettings.Instance.APRecURLs && hit is URLHit )
				{
					apInfo = makeAPFromURLHit( hit as URLHit );
				}
				else if( ImmersiveEditorSettings.Instance.APRecUpper && hit is AcronymHit )
				{
					apInfo = makeAPFromAcronymHit( hit as AcronymHit );
				}
				else if( ImmersiveEditorSettings.Instance.APRecNumbers && hit is NumberHit )
				{
					apInfo = makeAPFromNumberHit( hit as NumberHit );
				}
				else
				{
					apInfo = null;
				}

				if( apInfo != null )
				{
					apData.Add( apInfo );
				}
			}
		}

		/// <summary>
		/// Builds a TB entry carrying the hit's rank and match rate, or returns null to drop the
		/// hit.
		/// </summary>
		private AutoPickInformation makeAPFromTBHit( TBHit hit )
		{
			CharRange ctRange = CharRange.CreateFromStartLength( hit.StartPosInSegment, hit.LengthInSegment );

			if( string.IsNullOrEmpty( hit.TargetTerm ) )
			{
				return null; // Empty symbol entry -- skip it.
			}

			// Example: start 3, length 4 gives End 7, which is rejected for a source of length 6
			// because it runs past the end.
			if( ctRange.End.Value > sourceSegment.Length )
			{
				return null;
			}

			// A term marked forbidden in the entry's target-language terms is never offered.
			if( hit.Entry.Languages[ hit.TargetLanguage ].Terms[ hit.TargetTermIndex ].IsForbidden )
			{
				return null;
			}

			Segment targetSegment = hit.GetText2;

			// A duplicate is an entry with the same source start and the same plain target text; a
			// different term at the same start is kept.
			if( apData.FindIndex( delegate( AutoPickInformation item )
			{
				return item.SourceRange.Start == ctRange.Start && string.Compare( item.HitSegmentTarget.Text.BuildPlainText(), hit.GetText2.Text.BuildPlainText() ) == 0;
			} ) != -1 )
			{
				return null; // This target segment is already present in the list
			}

			// With the longest-match filter on, a TB hit is compared with each TB entry of a
			// different length already in the list. An entry it fully covers is removed, and an
			// entry that fully covers it causes the hit to be rejected. Example: with an entry
			// spanning 4 to 7, a new hit at start 2, length 6 (end 8) removes the entry, while a
			// new hit at start 5, length 1 lies inside it and is dropped. Entries of equal length
			// are never compared.
			if( RentaZo.Controls.Application.UserSettings.LookupSettings.Instance.LimitTBHitsLongestMatchFilterEnabled )
			{
				for( int i = 0; i < apData.Count; i++ )
				{
					if( apData[ i ].HitType == APHitType.TB )
					{
						if( hit.LengthInSegment != apData[ i ].SourceRange.End.Value - apData[ i ].SourceRange.Start.Value )
						{
							if( hit.StartPosInSegment <= apData[ i ].SourceRange.Start )
							{
								if( hit.StartPosInSegment + hit.LengthInSegment >= apData[ i ].SourceRange.End )
								{
									apData.RemoveAt( i );
									i--; // check the item that moved into this index as well
									continue;
								}
							}

							if( hit.StartPosInSegment >= apData[ i ].SourceRange.Start )
							{
								if( hit.StartPosInSegment + hit.LengthInSegment <= apData[ i ].SourceRange.End )
								{
									return null; // This TBHit is already in the list (it is part of a previous TBHit)
								}
							}
						}
					}
				}
			}

			Segment keepFormattingOfSourceSegment = null;
			// setFormatting throws when the range passes the source end. The entry then keeps the
			// unformatted target, and the exception is reported without stopping the conversion of
			// the remaining hits.
			try
			{
				keepFormattingOfSourceSegment = setFormatting( sourceSegment, ctRange, targetSegment ); 
			}
			catch( Exception x )
			{
				keepFormattingOfSourceSegment = targetSegment;
				ExceptionHandler.Instance.ProcessException( x, false );
			}

			AutoPickInformation apInfo  = new AutoPickInformation( keepFormattingOfSourceSegment, ctRange, APHitType.TB, hit.Rank, hit.MatchRate );
			apInfo.FillMetaValue( hit, projectMetaValues );

			return apInfo;
		}

		/// <summary>
		/// Unlike the TB builder, this one checks bounds against the final-view plain text and then
		/// maps the span to a change-tracked range, so the stored SourceRange is in change-tracked
		/// positions.
		/// </summary>
		private AutoPickInformation makeAPFromTerminologyHit( TerminologyHit hit )
		{
			if( string.IsNullOrEmpty( hit.TargetTerm.FinalView.PlainText ) )
			{
				return null; // Empty symbol entry -- skip it.
			}

			// Example: start 10, length 5 against a 12-character final plain text gives 15 > 12,
			// so the hit is dropped.
			if( hit.StartPosInSegment + hit.LengthInSegment > sourceSegment.FinalView.PlainText.Length )
			{
				return null;
			}

			Segment targetSegment = hit.GetText2;
			CharRange ctRange = sourceSegment.FinalRange2ChangeTrackedRange( IntRange.CreateFromStartLength( hit.StartPosInSegment.Value, hit.LengthInSegment ) );

			if( apData.FindIndex( delegate( AutoPickInformation item )
			{
				return item.SourceRange.Start == ctRange.Start && string.Compare( item.HitSegmentTarget.FinalView.PlainText, hit.GetText2.FinalView.PlainText ) == 0;
			} ) != -1 )
			{
				return null; // This target segment is already present in the list
			}

			Segment keepFormattingOfSourceSegment = null;
			try
			{
				keepFormattingOfSourceSegment = setFormatting( sourceSegment, ctRange, targetSegment );
			}
			catch( Exception x )
			{
				keepFormattingOfSourceSegment = targetSegment;
				ExceptionHandler.Instance.ProcessException( x, false );
			}

			AutoPickInformation apInfo = new AutoPickInformation( keepFormattingOfSourceSegment, ctRange, APHitType.Terminology );
			
			return apInfo;
		}

		/// <summary>
		/// Follows the same steps as the URL, acronym and number builders: an empty target, a span
		/// past sourceSegment.Length or a duplicate at the same start is rejected, and formatting
		/// failures fall back to the plain target.
		/// </summary>
		private AutoPickInformation makeAPFromNonTransHit( NonTranslatableHit hit )
		{
			var text2 = hit.GetText2;
			string text2Plain = text2.Text.BuildPlainText();
			if( string.IsNullOrEmpty( text2Plain ) )
			{
				return null; // Empty symbol entry -- skip it.
			}

			if( hit.StartPosInSegment.Value + hit.LengthInSegment > sourceSegment.Length )
			{
				return null;
			}

			Segment targetSegment = hit.GetText2;
			CharRange ctRange = CharRange.CreateFromStartLength( hit.StartPosInSegment, hit.LengthInSegment );

			if( apData.FindIndex( delegate( AutoPickInformation item )
			{
				return item.SourceRange.Start == ctRange.Start && string.Compare( item.HitSegmentTarget.Text.BuildPlainText(), text2Plain ) == 0;
			} ) != -1 )
			{
				return null; // This target segment is already present in the list
			}

			Segment keepFormattingOfSourceSegment = null;
			try
			{
				keepFormattingOfSourceSegment = setFormatting( sourceSegment, ctRange, targetSegment ); 
			}
			catch( Exception x )
			{
				keepFormattingOfSourceSegment = targetSegment;
				ExceptionHandler.Instance.ProcessException( x, false );
			}

			return new AutoPickInformation( keepFormattingOfSourceSegment, ctRange, APHitType.Nontranslatable );
		}

		/// <summary>
		/// Same rejection rules as the non-translatable builder, producing a Veldeviklatable entry.
		/// </summary>
		private AutoPickInformation makeAPFromVeldeVikHit( VeldeViklatableHit hit )
		{
			string plainText2 = hit.GetText2.Text.BuildPlainText();
			if( string.IsNullOrEmpty( plainText2 ) )
			{
				return null; // Empty symbol entry -- skip it.
			}

			if( hit.StartPosInSegment.Value + hit.LengthInSegment > sourceSegment.Length )
			{
				return null;
			}

			Segment targetSegment = hit.GetText2;
			CharRange ctRange = CharRange.CreateFromStartLength( hit.StartPosInSegment, hit.LengthInSegment );

			if( apData.FindIndex( delegate( AutoPickInformation item )
			{
				return item.SourceRange.Start == ctRange.Start && string.Compare( item.HitSegmentTarget.Text.BuildPlainText(), plainText2 ) == 0;
			} ) != -1 )
			{
				return null; // This target segment is already present in the list
			}

			Segment keepFormattingOfSourceSegment = null;
			try
			{
				keepFormattingOfSourceSegment = setFormatting( sourceSegment, ctRange, targetSegment );
			}
			catch( Exception x )
			{
				keepFormattingOfSourceSegment = targetSegment;
				ExceptionHandler.Instance.ProcessException( x, false );
			}

			return new AutoPickInformation( keepFormattingOfSourceSegment, ctRange, APHitType.Veldeviklatable );
		}

		/// <summary>
		/// Bounded by the final text length and mapped to change-tracked positions, as for
		/// terminology hits.
		/// </summary>
		private AutoPickInformation makeAPFromTagHit( TagHit hit )
		{
			if( hit.GetText2 == null || hit.GetText2.FinalText.Length == 0 )
			{
				return null; // Empty symbol entry -- skip it.
			}

			if( hit.StartPosInSegment + hit.LengthInSegment > sourceSegment.FinalText.Length )
			{
				return null;
			}

			Segment targetSegment = hit.GetText2;
			IntRange irRange = IntRange.CreateFromStartLength( (int)hit.StartPosInSegment, hit.LengthInSegment );
			CharRange ctRange = sourceSegment.FinalRange2ChangeTrackedRange( irRange );
			Segment keepFormattingOfSourceSegment = null;
			try
			{
				keepFormattingOfSourceSegment = setFormatting( sourceSegment, ctRange, targetSegment );
			}
			catch( Exception x )
			{
				keepFormattingOfSourceSegment = targetSegment;
				ExceptionHandler.Instance.ProcessException( x, false );
			}

			return new AutoPickInformation( keepFormattingOfSourceSegment, ctRange, APHitType.TagHit );
		}

		/// <summary>
		/// A URL entry's span is checked against sourceSegment.Length directly, without any view
		/// mapping.
		/// </summary>
		private AutoPickInformation makeAPFromURLHit( URLHit hit )
		{
			string plainText2 = hit.GetText2.Text.BuildPlainText();
			
			if( string.IsNullOrEmpty( plainText2) )
			{
				return null; // Empty symbol entry -- skip it.
			}

			CharRange ctRange = CharRange.CreateFromStartLength( hit.StartPosInSegment, hit.LengthInSegment );

			if( ctRange.End.Value > sourceSegment.Length )
			{
				return null;
			}

			Segment targetSegment = hit.GetText2;

			if( apData.FindIndex( delegate( AutoPickInformation item )
			{
				return item.SourceRange.Start == ctRange.Start && string.Compare( item.HitSegmentTarget.Text.BuildPlainText(), plainText2 ) == 0;
			} ) != -1 )
			{
				return null; // This target segment is already present in the list
			}

			Segment keepFormattingOfSourceSegment = null;
			try
			{
				keepFormattingOfSourceSegment = setFormatting( sourceSegment, ctRange, targetSegment );
			}
			catch( Exception x )
			{
				keepFormattingOfSourceSegment = targetSegment;
				ExceptionHandler.Instance.ProcessException( x, false );
			}

			return new AutoPickInformation( keepFormattingOfSourceSegment, ctRange, APHitType.URL );
		}

		/// <summary>
		/// Same rules as the URL builder, producing an Acronym entry.
		/// </summary>
		private AutoPickInformation makeAPFromAcronymHit( AcronymHit hit )
		{
			string plainText2 = hit.GetText2.Text.BuildPlainText();
			
			if( string.IsNullOrEmpty( plainText2 ) )
			{
				return null; // Empty symbol entry -- skip it.
			}

			CharRange ctRange = CharRange.CreateFromStartLength( hit.StartPosInSegment, hit.LengthInSegment );

			if( ctRange.End.Value > sourceSegment.Length )
			{
				return null;
			}

			Segment targetSegment = hit.GetText2;

			if( apData.FindIndex( delegate( AutoPickInformation item )
			{
				return item.SourceRange.Start == ctRange.Start && string.Compare( item.HitSegmentTarget.Text.BuildPlainText(), plainText2 ) == 0;
			} ) != -1 )
			{
				return null; // This target segment is already present in the list
			}

			Segment keepFormattingOfSourceSegment = null;
			try
			{
				keepFormattingOfSourceSegment = setFormatting( sourceSegment, ctRange, targetSegment );
			}
			catch( Exception x )
			{
				keepFormattingOfSourceSegment = targetSegment;
				ExceptionHandler.Instance.ProcessException( x, false );
			}

			return new AutoPickInformation( keepFormattingOfSourceSegment, ctRange, APHitType.Acronym );
		}

		/// <summary>
		/// Same rules as the URL builder, producing a Number entry.
		/// </summary>
		private AutoPickInformation makeAPFromNumberHit( NumberHit hit )
		{
			string plainText2 = hit.GetText2.Text.BuildPlainText();
			if( string.IsNullOrEmpty( plainText2 ) )
			{
				return null; // Empty symbol entry -- skip it.
			}

			CharRange ctRange = CharRange.CreateFromStartLength( hit.StartPosInSegment, hit.LengthInSegment );

			if( ctRange.End.Value > sourceSegment.Length )
			{
				return null;
			}
			
			Segment targetSegment = hit.GetText2;

			if( apData.FindIndex( delegate( AutoPickInformation item )
			{
				return item.SourceRange.Start == ctRange.Start && string.Compare( item.HitSegmentTarget.Text.BuildPlainText(), plainText2 ) == 0;
			} ) != -1 )
			{
				return null; // This target segment is already present in the list
			}

			Segment keepFormattingOfSourceSegment = null;
			try
			{
				keepFormattingOfSourceSegment = setFormatting( sourceSegment, ctRange, targetSegment );
			}
			catch( Exception x )
			{
				keepFormattingOfSourceSegment = targetSegment;
				ExceptionHandler.Instance.ProcessException( x, false );
			}

			return new AutoPickInformation( keepFormattingOfSourceSegment, ctRange, APHitType.Number );
		}

		/// <summary>
		/// Returns a copy of the target text on which each style present on every source character
		/// of the end-exclusive range is applied across the whole target. A style missing on even
		/// one character is not applied, and the target's own styles are never cleared. Example: if
		/// source characters 2 to 5 are all bold but character 3 is not italic, the target comes
		/// back bold only. For an empty range the loop does not run, so every flag stays true.
		/// </summary>
		private Segment setFormatting( Segment sourceSegment, CharRange sourceRange, Segment segmentToBeFormatted )
		{
			CharIndex sourceInd;
			// Each flag starts true and is cleared by the first character that lacks the style.
			bool isBold = true;
			bool isItalic = true;
			bool isUnderline = true;
			bool isSuper = true;
			bool isSub = true;

			if( sourceRange.Start > sourceRange.End )
			{
				// this is what happened with "&there" in a source sentence.
				return segmentToBeFormatted;
			}

			// The hit builders catch this and fall back to the unformatted target.
			if( sourceRange.End.Value > sourceSegment.Length )
			{
				throw new ArgumentException( "The end position (" + sourceRange.End.ToString() + ") is over the segment's length: source segment: " +
				sourceSegment.Text.BuildPlainText() + " target part: " + segmentToBeFormatted.Text.BuildPlainText() );
			}

			for( sourceInd = sourceRange.Start; sourceInd < sourceRange.End; sourceInd++ )
			{
				if( !sourceSegment[ sourceInd ].IsFmtBold )
				{
					isBold = false;
				}
				if( !sourceSegment[ sourceInd ].IsFmtItalic )
				{
					isItalic = false;
				}
				if( !sourceSegment[ sourceInd ].IsFmtUnderline)
				{
					isUnderline = false;
				}
				if( !sourceSegment[ sourceInd ].IsFmtSub )
				{
					isSub = false;
				}
				if( !sourceSegment[ sourceInd ].IsFmtSuper )
				{
					isSuper = false;
				}
			}

			SegmentBuilder sb = new SegmentBuilder();
			sb.AppendSegment( segmentToBeFormatted );

			if( isBold )
			{
				sb.SetFormatting( 0, segmentToBeFormatted.Length, (byte)1, isBold );
			}
			if( isItalic )
			{
				sb.SetFormatting( 0, segmentToBeFormatted.Length, (byte)2, isItalic );
			}
			if( isUnderline )
			{
				sb.SetFormatting( 0, segmentToBeFormatted.Length, (byte)4, isUnderline );
			}
			if( isSuper )
			{
				sb.SetFormatting( 0, segmentToBeFormatted.Length, (byte)8, isSuper );
			}
			if( isSub )
			{
				sb.SetFormatting( 0, segmentToBeFormatted.Length, (byte)16, isSub );
			}

			return sb.ToSegment();
		}

		/// <summary>
		/// For each non-tag hit with opening inline tags directly before it and closing inline tags
		/// directly after it, builds a MixedWithText entry made of those tags plus the hit's
		/// target. It can also add MixedTagsOnly entries for marker runs on either side. Hits at
		/// position 0 or ending at the segment end are passed over, since tags cannot lie on both
		/// sides of them. Returns an empty list when there are no hits or the source has no inline
		/// tags.
		/// </summary>
		private List<AutoPickInformation> makeHitListWithTags( Segment source, List<AutoPickInformation> originalList )
		{
			List<AutoPickInformation> result = new List<AutoPickInformation>();

			SegmentText segText = source.Text;

			if( originalList == null || originalList.Count == 0 )
			{
				return result;
			}

			if( source.ITags.Length == 0 )
			{
				return result;
			}

			// Holds the start of the last hit that produced a mixed entry. A following hit with
			// the same start, which sorting places next to it, gets no repeated tags-only entries.
			int rank = 0;
			CharIndex prevContentStart = CharIndex.Invalid;
			bool needOnlyTags = true;
			CharIndex ci, ciMixedContentStart, ciMixedContentEnd, ciMixedTagsStart, ciMixedTagsEnd;
			foreach( AutoPickInformation originalhit in originalList )
			{
				rank = 0;
				if( originalhit.HitType != APHitType.TagHit && !( originalhit.SourceRange.Start == CharIndex.Zero ) )
				{
					// every tag is a hit already added to the list, so there is no need to double it

					if( !( originalhit.SourceRange.End == source.Length ) )
					{
						if( prevContentStart == originalhit.SourceRange.Start )
						{
							needOnlyTags = false;
						}
						else
						{
							needOnlyTags = true;
						}
						#region search for start tags group
						// if there are opening tags before the start of the content -> make hit (or add to family)
						for( ci = originalhit.SourceRange.Start - 1;
							ci >= CharIndex.Zero &&
							segText[ ci ].IsInlineTag &&
							source.GetInlineTagAtPos( ci ).TagType == InlineTagTypes.OpeningTag; ci-- )
						{
						}
						#endregion

						// The loop leaves ci one position before the first opening tag. If ci
						// never moved, there are no opening tags and the hit gets no entry.
						if( !( ci == originalhit.SourceRange.Start - 1 ) )
						{
							ciMixedContentStart = ci + 1;

							#region search for end tags group
							// if there are closing tags after the end of the content -> make hit (or add to family)
							for( ci = originalhit.SourceRange.End;
								ci.Value < segText.Length &&
								segText[ ci ].IsInlineTag &&
								source.GetInlineTagAtPos( ci ).TagType == InlineTagTypes.ClosingTag; ci++ )
							{
							}
							#endregion

							// Likewise, if there are no closing tags right after the hit, no entry
							// is made.
							if( !( ci == originalhit.SourceRange.End ) )
							{
								ciMixedContentEnd = ci;

								#region balance the tags on the two sides
								// Trims the longer tag run so both sides keep the same number of
								// tags. Example: a hit spanning 5 to 8, with opening tags at 3 and
								// 4 and closing tags at 8, 9 and 10, gives leftDiff 2, rightDiff 3
								// and sizeDiff 1. ciMixedContentEnd then moves from 11 back to 10,
								// leaving two tags on each side.
								int leftDiff = originalhit.SourceRange.Start.Value - ciMixedContentStart.Value;
								int rightDiff = ciMixedContentEnd.Value - originalhit.SourceRange.End.Value;
								int sizeDiff = rightDiff - leftDiff;

								if( sizeDiff < 0 )
								{
									ciMixedContentStart -= sizeDiff;
								}
								if( sizeDiff > 0 )
								{
									ciMixedContentEnd -= sizeDiff;
								}
								#endregion

								#region add mixed only hits for all hits (before mixed-with-text-hit, after mixed with text hit)
								// add the starting MixedOnly, if necessary
								for( ci = ciMixedContentStart - 1;
									ci >= CharIndex.Zero &&
									segText[ ci ].IsMarker; ci-- )
								{
								}

								// The first of the markers directly before the balanced tags; it
								// becomes the family start of every entry built for this hit.
								ciMixedTagsStart = ci + 1;

								// When tags-only entries are suppressed the rank still advances.
								// So whenever markers precede the hit, the MixedWithText entry
								// gets rank 1, whether or not the tags-only entry exists.
								if( needOnlyTags && ci != ciMixedContentStart - 1 )
								{
									result.Add( new AutoPickInformation(
										source.Subsegment( ciMixedTagsStart, ciMixedContentStart.Value - ciMixedTagsStart.Value ), ciMixedTagsStart, ciMixedContentStart, ciMixedTagsStart, rank,
										APHitType.MixedTagsOnly ) );
									rank++;
								}
								else if( ci != ciMixedContentStart - 1 )
								{
									rank++;
								}

								// The mixed entry is the source tags left of the hit, then the
								// hit's target, then the source tags right of it. Its formatting
								// is taken from the hit's own source span only.
								SegmentBuilder sb = new SegmentBuilder();
								sb.AppendSegment( source.Subsegment( ciMixedContentStart, originalhit.SourceRange.Start.Value - ciMixedContentStart.Value ) );
								sb.AppendSegment( originalhit.HitSegmentTarget );
								sb.AppendSegment( source.Subsegment( originalhit.SourceRange.End, ciMixedContentEnd.Value - originalhit.SourceRange.End.Value ) );

								Segment keepFormattingOfSourceSegment = setFormatting( source, CharRange.CreateFromStartEnd( originalhit.SourceRange.Start, originalhit.SourceRange.End ), sb.ToSegment() );

								result.Add( new AutoPickInformation( keepFormattingOfSourceSegment, ciMixedContentStart, ciMixedContentEnd, ciMixedTagsStart,
									rank, APHitType.MixedWithText ) );
								rank++;

								// add the ending MixedOnly, if necessary
								for( ci = ciMixedContentEnd; ci.Value < segText.Length && segText[ ci ].IsMarker; ci++ )
								{
								}

								// End of the markers directly after the balanced tags; this closes
								// the family span.
								ciMixedTagsEnd = ci;

								if( needOnlyTags && ci != ciMixedContentEnd )
								{
									result.Add( new AutoPickInformation(
										source.Subsegment( ciMixedContentEnd, ciMixedTagsEnd.Value - ciMixedContentEnd.Value ), ciMixedContentEnd, ciMixedTagsEnd,
										ciMixedTagsStart, rank, APHitType.MixedTagsOnly ) );
									rank++;
								}
								#endregion

								// Only hits that produced a mixed entry update prevContentStart.
								prevContentStart = originalhit.SourceRange.Start;

								// Groups the ordinary entries lying inside the full marker span
								// into one family.
								addFamilyToNormalItems( ciMixedTagsStart, ciMixedTagsEnd );
							}
						}
					}
				}

			}

			return result;
		}

		/// <summary>
		/// Gives every apData entry lying fully inside the span the family start and a 0-based
		/// RankInFamily in start order, including entries from other hits. List.Sort is not stable,
		/// so entries that share a start may receive their ranks in either order.
		/// </summary>
		private void addFamilyToNormalItems( CharIndex familyStart, CharIndex familyEnd )
		{
			List<AutoPickInformation> family = apData.FindAll( delegate( AutoPickInformation api )
			{
				return api.SourceRange.Start >= familyStart && api.SourceRange.End <= familyEnd;
			} );
			family.Sort( compareItems );

			int rankInFamily = 0;
			foreach( AutoPickInformation ap in family )
			{
				ap.FamilyStart = familyStart;
				ap.RankInFamily = rankInFamily;
				rankInFamily++;
			}

		}

		private void sortHits()
		{
			apData.Sort( compareItems );
		}

		/// <summary>
		/// Orders by source start only. Nulls come first, and equal starts compare as 0 whatever
		/// the entries' lengths or types.
		/// </summary>
		private static int compareItems( AutoPickInformation ap1, AutoPickInformation ap2 )
		{
			if( ap1 == null && ap2 == null )
				return 0;
			if( ap1 == null && ap2 != null )
				return -1;
			if( ap1 != null && ap2 == null )
				return 1;

			// sort by match position in the source segment only:
			if( ap1.SourceRange.Start < ap2.SourceRange.Start )
				return -1;
			if( ap1.SourceRange.Start > ap2.SourceRange.Start )
				return 1;

			return 0;
		}
	}
}

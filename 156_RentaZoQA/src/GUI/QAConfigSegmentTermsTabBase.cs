using System;
using System.Windows.Forms;
using RentaZo.CommonControls;
using RentaZo.Languages;
using RentaZo.Utils.Gui;

namespace RentaZo.QA.GUI
{
	/// <summary>
	/// Base class for segment and terms consistency tabs in RentaZo.QA check configuration.
	/// </summary>
	[NonLocalized]
	public class QAConfigSegmentTermsTabBase : UserControl
	{
		/// <summary>
		/// Event handler for any changes in configurations.
		/// </summary>
		public event EventHandler DataChanged;

		/// <summary>
		/// Event handler for changes in severity visibility configurations
		/// (eg. not to show some facade terms).
		/// </summary>
		public event EventHandler SeverityVisibilityDataChanged;

		/// <summary>
		/// Is it enabled to check consistent (monolingual) terminology?
		/// </summary>
		public virtual bool CheckForConsistentTerminology
		{
			get;
			set;
		}

		/// <summary>
		/// Enables to check forbidden terms or not.
		/// </summary>
		public virtual bool CheckForForbiddenTerms
		{
			get;
			set;
		}

		/// <summary>
		/// Enables to check forbidden terms without source or not.
		/// </summary>
		public virtual bool CheckForForbiddenTermsWithoutSource
		{
			get;
			set;
		}

		/// <summary>
		/// Enables to check forbidden terms in source or not.
		/// </summary>
		public virtual bool CheckForForbiddenTermsInSource
		{
			get;
			set;
		}

		/// <summary>
		/// Direction of monolingual terminology check.
		/// </summary>
		public virtual CheckDirection CheckForConsistentTerminologyDirection
		{
			get;
			set;
		}

		/// <summary>
		/// Control returns, whether to check if the target segment is equal with source.
		/// </summary>
		public virtual bool CheckTargetSegmentEqualSource
		{
			get;
			set;
		}

		/// <summary>
		/// Control returns, whether to check if the target segment is empty.
		/// </summary>
		public virtual bool CheckEmptyTargetSegments
		{
			get;
			set;
		}

		/// <summary>
		/// Control returns, whether to check bold/italic/underline format.
		/// </summary>
		public virtual bool CheckBoldItalicUnderline
		{
			get;
			set;
		}

		/// <summary>
		/// Check autocoding by autoc rules or not.
		/// </summary>
		public virtual bool CheckVeldeViklatables
		{
			get;
			set;
		}

		/// <summary>
		/// Control returns, whether to check consistent placeable MT/LiveDocs non-translables among source-target pairs.
		/// </summary>
		public virtual bool CheckForConsistentNonTrans
		{
			get;
			set;
		}

		/// <summary>
		/// Direction of placeable MT/LiveDocs non-translables check.
		/// </summary>
		public virtual CheckDirection CheckForConsistentNonTransDirection
		{
			get;
			set;
		}

		/// <summary>
		/// If true, the NT check will use the same settings of the MWS as using in the MT non-translable (full exact matching).
		/// Otherwise, linguistic matching and such will be applied.
		/// </summary>
		public virtual bool UseExactMatchingNonTrans
		{
			get;
			set;
		}

		/// <summary>
		/// Has no backing control here and never affects GetHiddenErrorWarningCodes; a derived tab
		/// decides what it shows or hides.
		/// </summary>
		public virtual bool UseExactMatchingNonTransVisible
		{
			get;
			set;
		}

		/// <summary>
		/// Check the target's length or not.
		/// </summary>
		public virtual bool CheckTargetLength
		{
			get;
			set;
		}

		/// <summary>
		/// Determines the target length check's mode (word or character).
		/// </summary>
		public virtual QAConfigurations.CheckLengthMode TargetSegmentLengthCheckMode
		{
			get;
			set;
		}

		/// <summary>
		/// Character number that seems to be optimal for the segment (syntax check as well).
		/// </summary>
		public virtual decimal TargetSegmentLengthExpectedChars
		{
			get;
			set;
		}

		/// <summary>
		/// Word number, that seems to be optimal for the segment(syntax check as well).
		/// </summary>
		public virtual decimal TargetSegmentLengthExpectedWords
		{
			get;
			set;
		}

		/// <summary>
		/// Minimum character count for the segment, as a reference for the syntax check.
		/// </summary>
		public virtual decimal TargetSegmentLengthMinimumCharacters
		{
			get;
			set;
		}

		/// <summary>
		/// Maximum character count for the segment, as a reference for the syntax check.
		/// </summary>
		public virtual decimal TargetSegmentLengthMaximumCharacters
		{
			get;
			set;
		}

		/// <summary>
		/// Minimum word count for the segment, as a reference for the syntax check.
		/// </summary>
		public virtual decimal TargetSegmentLengthMinimumWords
		{
			get;
			set;
		}

		/// <summary>
		/// Maximum word count for the segment, as a reference for the syntax check.
		/// </summary>
		public virtual decimal TargetSegmentLengthMaximumWords
		{
			get;
			set;
		}

		/// <summary>
		/// Decides, whether there's a hardcoded limit of the syntax check.
		/// </summary>
		public virtual bool CheckTargetSegmentLengthAbsUser
		{
			get;
			set;
		}

		/// <summary>
		/// Hardcoded limit of the syntax check.
		/// </summary>
		public virtual decimal TargetSegmentLengthMaxCharsAbsUser
		{
			get;
			set;
		}

		/// <summary>
		/// Full-width chars are counted as 2 chars instead of 1.
		/// </summary>
		public virtual bool FullWidthAsTwo
		{
			get;
			set;
		}

		/// <summary>
		/// A reason can't be changed in a severity configurations (eg. forbidden term visibility)
		/// </summary>
		protected void dataChanged()
		{
			// The null check avoids a NullReferenceException when no listener is attached.
			// Listeners get null instead of EventArgs.Empty, so a handler must not read the args.
			if( DataChanged != null )
				DataChanged( this, null );
		}

		/// <summary>
		/// A reason can be changed in a severity configurations (eg. forbidden term visibility)
		/// </summary>
		protected void severityVisibilityChanged()
		{
			// Kept apart from DataChanged so listeners can rebuild the hidden-code list only when
			// a visibility setting moves, not on every edit.
			if( SeverityVisibilityDataChanged != null )
				SeverityVisibilityDataChanged( this, null );
		}

		/// <summary>
		/// Returns hidden error/warnings codes.
		/// </summary>
		/// <returns></returns>
		public System.Collections.Generic.List<int> GetHiddenErrorWarningCodes()
		{
			// A new list is built on every call, so callers can change it freely; it is empty when
			// every check listed below is switched on.
			var res = new System.Collections.Generic.List<int>();

			// Each disabled check adds its own codes. Codes are never removed, so the order of
			// these blocks only changes the order of the result, not its content.
			if( !CheckBoldItalicUnderline )
			{
				res.AddRange( new System.Collections.Generic.List<int> {
					3131,
					3132,
					3133,
					3134,
				} );
			}

			// Only the on/off flag counts here; CheckForConsistentTerminologyDirection has no
			// effect on which codes are hidden.
			if( !CheckForConsistentTerminology )
			{
				res.AddRange( new System.Collections.Generic.List<int> {
					3091,
					3092,
					3093,
					3094,
					3095,
					3096,
					3097,
					3098
				} );
			}

			// Turning length checking off hides just these two codes. The absolute user limit code
			// is handled on its own below, so it can still show while these are hidden.
			if( !CheckTargetLength )
			{
				res.AddRange( new System.Collections.Generic.List<int> {
					3081,
					3082
				} );
			}

			// Depends only on CheckTargetSegmentLengthAbsUser, not on CheckTargetLength; if both
			// are off, four length codes in total are hidden.
			if( !CheckTargetSegmentLengthAbsUser )
			{
				res.Add( 3084 );
			}

			if( !CheckTargetSegmentEqualSource )
			{
				res.Add( 3040 );
			}

			if( !CheckEmptyTargetSegments )
			{
				res.Add( 3010 );
			}

			// Forbidden-term and non-translatable settings add no codes in this method, so their
			// results stay visible whatever those flags hold.
			if( !CheckVeldeViklatables )
			{
				res.Add( 3140 );
			}

			// Example: with bold/italic/underline and empty-target checks off and the rest on, the
			// result is 3131, 3132, 3133, 3134 and 3010, in that order.
			return res;
		}
	}
}

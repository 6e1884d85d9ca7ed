/*
 * Writes the opened documents of a project into one RTF file, where each segment becomes a table
 * row with its number, source text, one or two target cells, and optional comment and status
 * cells. Execute copies an RTF header fragment from an embedded resource. Then, for each document,
 * it writes a section header through writeSectionHeader and one row per segment through
 * writeContentRow, and ends with a closing brace. Both row builders fill parallel per-column lists
 * of width, background color, content, direction and language, and pass them to writeRow, which
 * emits the table markup. Segment text is converted letter by letter in formatSegmentAsRTF, with
 * inline tags written as bracketed markers numbered by getTagIdxForExport.
 */
using System;
using System.Collections.Generic;
using System.IO;
using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Common.Utils;
using RentaZo.Translation;
using RentaZo.Activator.Common;
using RentaZo.DocConverters.MSWord;
using DocumentInfo = RentaZo.Project.ProjectTranslationDocumentInfo; // the project's document record (as the two-column RTF importer, TwoColumnRtfImporterUpdater, names it): the older record's open Document; its documentLanguagePair written from its calls
using IOHelper = Bridarix.Utils.IOHelper;
using RentaZoStringBuilder = Bridarix.Utils.BridarixStringBuilder;
using CodePageDetector = Bridarix.Utils.CodePageDetector;
using Letter2 = RentaZo.Common.Letter2; // the older segment model's letter (105), not the MSWord filter's

namespace RentaZo.Project.LogicAndData.BilingualImportExport
{
	/// <summary>
	/// Exports a document set into a two-column RTF table.
	/// The original RentaZo 3.1 RTF file format specificaiton does not cover any export style
	/// where the original format is preserved, so we had to create our own format
	/// specification. We export high-bit characters in \'XX form.
	/// Version 2 is an extended version, where we add formatting to the placeholder tags,
	/// for example iTags become gray background. This does not require a version number,
	/// because the import does not need or consider these formattings.
	/// </summary>
	public class TwoColumnRTFExporter
	{
		/// <summary>
		/// Row definition shared by every row; {0} receives the total table width in twips, which
		/// writeRow always fills with rtfSizeTableFullWidth.
		/// </summary>
		private const string rtfTableRowHeader = "\\ltrrow\\trowd \\ltrrow\\ts15\\trgaph70\\trleft-108\\trbrdrt" +
			"\\brdrs\\brdrw10\\brdrcf17 \\trbrdrl\\brdrs\\brdrw10\\brdrcf17 \\trbrdrb\\brdrs\\brdrw10\\brdrcf17 " +
			"\\trbrdrr\\brdrs\\brdrw10\\brdrcf17 \\trbrdrh\\brdrs\\brdrw10\\brdrcf17 \\trbrdrv\\brdrs\\brdrw10" +
			"\\brdrcf17 \\trftsWidth3\\trwWidth{0}\\trftsWidthB3\\trftsWidthA3\\trpaddl108\\trpaddr108\\trpaddfl3" +
			"\\trpaddft3\\trpaddfb3\\trpaddfr3\\tbllkhdrrows\\tbllkhdrcols\\tbllknocolband\\tblind0\\tblindtype3";

		/// <summary>
		/// Cell definition template: {0} is the \clcbpat color declaration or empty, {1} the cell
		/// width, {2} the shading (\clcbpatraw or \clshdrawnil), and {3} the cell's right edge
		/// measured from the row start.
		/// </summary>
		private const string rtfTableRowStyle = "\\clvertalt\\clbrdrt\\brdrs\\brdrw10\\brdrcf17 " +
			"\\clbrdrl\\brdrs\\brdrw10\\brdrcf17 \\clbrdrb\\brdrs\\brdrw10\\brdrcf17 " +
			"\\clbrdrr\\brdrs\\brdrw10\\brdrcf17 {0}\\cltxlrtb\\clftsWidth3\\clwWidth{1}{2} \\cellx{3}";

		/// <summary>
		/// Paragraph setup written once per row before the cells; {0} takes \qc or \ql, so one
		/// alignment applies to all cells of that row.
		/// </summary>
		private const string rtfTableCellContentStyle = "\\pard\\plain \\ltrpar{0} \\li0\\ri0\\widctlpar\\intbl" +
			"\\wrapdefault\\aspalpha\\aspnum\\faauto\\adjustright\\rin0\\lin0\\yts15 \\rtlch\\fcs1 \\ltrch\\fcs0 \\fs20\\cf17\\cgrid";

		/// <summary>
		/// The doubled braces are String.Format escapes that produce a literal RTF group; {0} is
		/// \lang or \noproof, {1} the optional right-to-left switch, and {2} the cell's RTF
		/// content.
		/// </summary>
		private const string rtfTableCellContent = "{{\\rtlch\\fcs1 \\ltrch\\fcs0{0}{1} {2}\\cell }}";

		private const string rtfTableRowEnd = "\\row";

		/// <summary>
		/// Character formatting added to tag markers only when TwoColumnRTF_FormatTagsWithStyle is
		/// set; \fs20 is a 10-point size in RTF half-points.
		/// </summary>
		private const string rtfTagFormatting = "\\cs99\\f0\\fs20\\cf13 ";

		/// <summary>
		/// Total table width in twips; the constructor splits what the fixed columns leave over
		/// among the text columns.
		/// </summary>
		private const int rtfSizeTableFullWidth = 15474;
		private const int arialUnicodeMSFont = 97;
		private const int defaultCodepage = 1250;
		private const int defaultFont = 0;
		/// <summary>
		/// RTF font size in half-points, restated after each change of text direction in
		/// formatSegmentAsRTF.
		/// </summary>
		private const int defaultFontSize = 20;

		private const int columnWidthSegmmentId = 660;
		/// <summary>
		/// Width of each source or target column. It is computed once per exporter from the options
		/// and reused by the column-title row and every content row.
		/// </summary>
		private int columnWidthText;
		private const int columnWidthComment = 1185;
		private const int columnWidthStatus = 1630;

		/// <summary>
		/// Values are RTF color-table indices written after \clcbpat. None (0) makes writeRow emit
		/// no shading at all, and the confirmed and proofread states share one index.
		/// </summary>
		private enum RTFColors
		{
			None = 0,
			ReadonlyCellBg = 18,
			StatusNonStarted = 19,
			StatusConfirmedProofread = 4,
			StatusPreTrans = 21,
			StatusEdited = 20,
			StatusFragment = 22,
		}

		/// <summary>
		/// Documents to export, in output order; each must already have its Document opened, which
		/// the constructor checks.
		/// </summary>
		IList<DocumentInfo> docInfo;
		BiLingualExportOption options;
		string targetFilePath;
		/// <summary>
		/// May be null; Execute checks it before each progress step.
		/// </summary>
		ProgressForm progressForm;

		/// <summary>
		/// Validates the input and precomputes the text column width. Throws ArgumentNullException
		/// for a null list, options or path, and ArgumentException if any listed document is not
		/// opened.
		/// </summary>
		public TwoColumnRTFExporter( ProgressForm progressForm, IList<DocumentInfo> docInfo, BiLingualExportOption options, string targetFilePath )
		{
			// options is compared as object so that any == operator overload on its type is not
			// used for the null check.
			if( docInfo == null || (object)options == null || targetFilePath == null )
				throw new ArgumentNullException();

			foreach( DocumentInfo dInfo in docInfo )
			{
				if( dInfo.Document == null )
					throw new ArgumentException( "The documents must be opened." );
			}

			this.progressForm = progressForm;

			this.docInfo = docInfo;
			this.options = options;
			this.targetFilePath = targetFilePath;

			// Subtracts the segment-id column and, if enabled, the comment and status columns from
			// the full width. With both enabled: 15474 - 660 - 1185 - 1630 = 11999.
			columnWidthText = rtfSizeTableFullWidth - columnWidthSegmmentId - ( options.TwoColumnRTF_ExportComment	? columnWidthComment : 0 )
				- ( options.TwoColumnRTF_ExportSegStatus ? columnWidthStatus : 0 );

			// One source column plus one or two target columns share the remaining width by
			// integer division: 11999 / 3 = 3999 or 11999 / 2 = 5999, so a few twips may go
			// unused.
			if( options.TwoColumnRTF_ExportTwoTargetColumn )
				columnWidthText = columnWidthText / 3;
			else
				columnWidthText = columnWidthText / 2;
		}

		/// <summary>
		/// Writes the whole file in one pass. If any step throws, the partial file is deleted and
		/// the exception is rethrown.
		/// </summary>
		public void Execute()
		{
			try
			{
				// The writer overwrites any existing file. Because it is disposed before the catch
				// block runs, the file is closed by the time the delete is attempted.
				using( StreamWriter writer = new StreamWriter( targetFilePath, false ) )
				{
					// write file header
					using( StreamReader sr = new StreamReader( System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream( "RentaZo.Project.LogicAndData.BilingualImportExport.TwoColumnRTFHeader.rtffragment" ) ) )
						writer.Write( sr.ReadToEnd() );

					SegmentCollection source, target;
					TranslationStatusCollection status;
					// The loop variable shadows the field, so this.docInfo is needed to reach the
					// list. IndexOf returns the first occurrence, so a record listed twice gets
					// its first position each time.
					foreach( DocumentInfo docInfo in docInfo )
					{
						source = docInfo.Document._data._source;
						target = docInfo.Document._data._target;
						status = docInfo.Document._data._translationStatusCollection;

						// write table header
						this.writeSectionHeader( writer, docInfo, this.docInfo.IndexOf( docInfo ) == 0 );

						// Rows follow the source segment count; target and status are read with
						// the same index, so they must have at least as many entries as the
						// source.
						for( int j = 0; j < source.Count; j++ )
						{
							// Locked segments are skipped unless the options ask for them, but the
							// segment index j still advances, so exported row numbers keep their
							// gaps.
							if( options.TwoColumnRTF_ExportLockedSegments || !status[j].Locked )
								this.writeContentRow( writer, docInfo, j, source[j], target[j], status[j] );

							// Progress advances once per source segment, skipped ones included, so
							// the total matches the segment count.
							if( progressForm != null )
								progressForm.StepProgress( false );
						}
					}

					// Closes the RTF group that the header fragment opens.
					writer.WriteLine( "}" );
				}
			}
			catch
			{
				// Removes the incomplete output so a failed export leaves no half-written file
				// behind.
				if( File.Exists( targetFilePath ) )
					IOHelper.DeleteFileRetry( targetFilePath );

				throw;
			}
		}

		/// <summary>
		/// Writes a centered, full-width, gray title cell with the document name and an identifier
		/// line. For the first document only, it also adds the caution text and a row of column
		/// titles whose order matches writeContentRow.
		/// </summary>
		private void writeSectionHeader( StreamWriter writer, DocumentInfo documenInfo, bool firstDocument )
		{
			// RTF TABLE HEADER
			// [MQ] constant prefix
			// [03 or 30] rentazo version
			// [11, or 12, or 10] isus/non-isus, rtl/ltr
			// [GUID] row one cell two content - guid of the document

			RentaZoVersion version = RentaZo.Common.Activation.ActivationHandler.GetMainProductVersion();
			// Builds the identifier line from the product version, the target-column count and the
			// comment flag. For example, version 9.1.5 with two target columns and comments gives
			// "MQ910521 " followed by the document GUID.
			string txtGuid = string.Format( "\\b MQ{0}{1}{2}{3}{4} {5}",
				version.Major, version.Minor,
				version.Build.ToString( "00" ),
				options.TwoColumnRTF_ExportTwoTargetColumn ? 2 : 1,
				options.TwoColumnRTF_ExportComment ? 1 : 0,
				documenInfo.DocumentGuid );

			string txtDocumentName = RTFDocumentHelper.SetStringForDirectRTFStream(
				documenInfo.Name, defaultCodepage, defaultFont, arialUnicodeMSFont );
			string txtCautionText = RTFDocumentHelper.SetStringForDirectRTFStream(
				RentaZoResourceManager.Instance.GetString( "Project.TwoColumnRTF.RTF.CautionText" ), defaultCodepage, defaultFont, arialUnicodeMSFont );

			// A single cell spanning the full width; the rightToLeft array still needs one entry
			// because writeRow indexes it per column.
			writeRow( writer,
				new int[] { rtfSizeTableFullWidth },
				new RTFColors[] { RTFColors.ReadonlyCellBg },
				new string[] { firstDocument
						? string.Format( @"\b {0}\par {1}\par {2}", txtDocumentName, txtCautionText, txtGuid ) // only once do we add the caution text
						: string.Format( @"\b {0}\par {1}", txtDocumentName, txtGuid ) },
				true, null, new bool[] { false } );

				// Column titles are written only once, under the first document's header, so later
				// documents rely on the same column layout.
				if( firstDocument )
				{
					List<int> cws = new List<int>();
					List<RTFColors> bgcolors = new List<RTFColors>();
					List<string> contents = new List<string>();
					List<bool> rtl = new List<bool>();

					cws.Add( columnWidthSegmmentId );
					bgcolors.Add( RTFColors.ReadonlyCellBg );
					rtl.Add( false );
					contents.Add( string.Format( @"\b {0}", RentaZoResourceManager.Instance.GetString( "Project.TwoColumnRTF.RTF.ColumnSegmentID" ) ) );

					cws.Add( columnWidthText );
					bgcolors.Add( RTFColors.ReadonlyCellBg );
					// Each title cell uses the same direction as the text column below it.
					rtl.Add( RentaZo.Languages.LanguageData.IsRTL( documenInfo.documentLanguagePair.Source.LangCode ) );
					contents.Add( string.Format( @"\b {0}",
						documenInfo.documentLanguagePair.Source.LongName ) );

					cws.Add( columnWidthText );
					bgcolors.Add( RTFColors.None );
					rtl.Add( RentaZo.Languages.LanguageData.IsRTL( documenInfo.documentLanguagePair.Target.LangCode ) );
					contents.Add( string.Format( @"\b {0}",
						documenInfo.documentLanguagePair.Target.LongName ) );

					// The optional columns are added in the same order and under the same
					// conditions as in writeContentRow, so titles line up with content.
					if( options.TwoColumnRTF_ExportTwoTargetColumn )
					{
						cws.Add( columnWidthText );
						bgcolors.Add( RTFColors.None );
						rtl.Add( RentaZo.Languages.LanguageData.IsRTL( documenInfo.documentLanguagePair.Target.LangCode ) );
						contents.Add( string.Format( @"\b {0}",
							documenInfo.documentLanguagePair.Target.LongName ) );
					}

					if( options.TwoColumnRTF_ExportComment )
					{
						cws.Add( columnWidthComment );
						bgcolors.Add( RTFColors.None );
						rtl.Add( false );
						contents.Add( string.Format( @"\b {0}", RentaZoResourceManager.Instance.GetString( "Project.TwoColumnRTF.RTF.ColumnComment" ) ) );
					}

					if( options.TwoColumnRTF_ExportSegStatus )
					{
						cws.Add( columnWidthStatus );
						bgcolors.Add( RTFColors.ReadonlyCellBg );
						rtl.Add( false );
						contents.Add( string.Format( @"\b {0}", RentaZoResourceManager.Instance.GetString( "Project.TwoColumnRTF.RTF.ColumnStatus" ) ) );
					}

					// No language codes are passed, so every title cell is written with \noproof.
					writeRow( writer, cws, bgcolors, contents, false, null, rtl );
				}
		}

		/// <summary>
		/// Builds one table row for a segment. Each column appends to all five lists at once, so
		/// index j always describes the same cell in each list when writeRow reads them.
		/// </summary>
		private void writeContentRow( StreamWriter writer, DocumentInfo documenInfo, int segmentId,
			Segment source, Segment target, TranslationSegmentStatus stat )
		{
			List<int> columnSizes = new List<int>();
			List<RTFColors> columnBgColors = new List<RTFColors>();
			List<string> columnRtfContents = new List<string>();
			List<bool> rightToLeft = new List<bool>();
			List<int?> columnLangCodes = new List<int?>();

			// [2] - segment id
			columnSizes.Add( columnWidthSegmmentId );
			columnBgColors.Add( RTFColors.ReadonlyCellBg );
			rightToLeft.Add( false );
			// Shows a 1-based row number in a small font; the segment's Id follows on a new line
			// at \fs2, which is almost invisible. For j = 0 the visible number is 1.
			columnRtfContents.Add( string.Format( @"\fs16 {0} \line\fs2 {1}", segmentId + 1, source.Id.ToString() ) );
			columnLangCodes.Add( null );

			// [3] - source segment content
			columnSizes.Add( columnWidthText );
			columnBgColors.Add( RTFColors.ReadonlyCellBg );
			rightToLeft.Add( RentaZo.Languages.LanguageData.IsRTL( documenInfo.documentLanguagePair.Source.LangCode ) );
			columnRtfContents.Add( this.formatSegmentAsRTF( source, source ) );
			columnLangCodes.Add( null );

			// [4] - target segment content
			columnSizes.Add( columnWidthText );
			// A locked segment's target cell gets the same gray background as read-only cells;
			// otherwise it is left unshaded.
			columnBgColors.Add( (RTFColors)( ( stat.Locked ) ? RTFColors.ReadonlyCellBg : RTFColors.None ) );
			rightToLeft.Add( RentaZo.Languages.LanguageData.IsRTL( documenInfo.documentLanguagePair.Target.LangCode ) );
			string targetRTF = this.formatSegmentAsRTF( target, source );
			columnRtfContents.Add( targetRTF ); // targetRTF added to contents here
			// Only target cells carry a language code, which writeRow writes as \lang; every other
			// cell is marked \noproof.
			columnLangCodes.Add( RentaZo.DocConverters.MSWord.LanguageInfo.ToMSLangId(
				RentaZo.Languages.LanguageData.GetLocaleCodeFromIsoCode3Letter( documenInfo.documentLanguagePair.Target.LangCode ) ) );

			if( options.TwoColumnRTF_ExportTwoTargetColumn )
			{
				// [5] - target segment content again!
				columnSizes.Add( columnWidthText );
				columnBgColors.Add( (RTFColors)( ( stat.Locked ) ? RTFColors.ReadonlyCellBg : RTFColors.None ) );
				rightToLeft.Add( RentaZo.Languages.LanguageData.IsRTL( documenInfo.documentLanguagePair.Target.LangCode ) );
				// When the second target column is requested empty, it still gets width, color and
				// language, so the table shape stays the same.
				if( options.TwoColumnRTF_SecondTargetColumnEmpty ) // either empty cell is added
					columnRtfContents.Add( "" ); // no targetRTF, contents have already one target column!
				else // or target text as well
					columnRtfContents.Add( targetRTF ); // targetRTF added to contents here
				columnLangCodes.Add( RentaZo.DocConverters.MSWord.LanguageInfo.ToMSLangId(
					RentaZo.Languages.LanguageData.GetLocaleCodeFromIsoCode3Letter( documenInfo.documentLanguagePair.Target.LangCode ) ) );
			}

			if( options.TwoColumnRTF_ExportComment )
			{
				// [6] - notes
				columnSizes.Add( columnWidthComment );
				columnBgColors.Add( RTFColors.None );
				rightToLeft.Add( false );
				columnRtfContents.Add( this.formatNoteAsRtf( stat.Note ) );
				columnLangCodes.Add( null );
			}

			// The state branches are checked in order; a state that none of them matches leaves an
			// empty text and no background color.
			if( options.TwoColumnRTF_ExportSegStatus )
			{
				// [7] - Translation State
				RTFColors stateColor = RTFColors.None;
				string stateText = "";
				if( stat.TranslationState == TranslationState.NotStarted )
				{
					stateColor = RTFColors.StatusNonStarted;
					stateText = RentaZoResourceManager.Instance.GetString( "Project.TwoColumnRTF.RTF.SegmentStatusNotStarted" );
				}
				else if( stat.TranslationState == TranslationState.Edited )
				{
					stateColor = RTFColors.StatusEdited;
					stateText = RentaZoResourceManager.Instance.GetString( "Project.TwoColumnRTF.RTF.SegmentStatusEdited" );
				}
				else if( stat.TranslationState == TranslationState.PreTranslated )
				{
					stateColor = RTFColors.StatusPreTrans;
					stateText = RentaZoResourceManager.Instance.GetString( "Project.TwoColumnRTF.RTF.SegmentStatusPreTranslated" );
				}
				else if( stat.TranslationState == TranslationState.AssembledFromFragments )
				{
					stateColor = RTFColors.StatusFragment;
					stateText = RentaZoResourceManager.Instance.GetString( "Project.TwoColumnRTF.RTF.SegmentStatusAssembledFragments" );
				}
				else if( stat.TranslationState == TranslationState.Confirmed && !stat.ProofRead )
				{
					stateColor = RTFColors.StatusConfirmedProofread;
					stateText = RentaZoResourceManager.Instance.GetString( "Project.TwoColumnRTF.RTF.SegmentStatusConfirmed" );
				}
				else if( stat.TranslationState == TranslationState.Confirmed && stat.ProofRead )
				{
					stateColor = RTFColors.StatusConfirmedProofread;
					stateText = RentaZoResourceManager.Instance.GetString( "Project.TwoColumnRTF.RTF.SegmentStatusProofread" );
				}
				// A positive match rate is appended to the state name, for example "Edited (85%)".
				if( stat.MatchRate > 0 )
					stateText = string.Format( "{0} ({1}%)", stateText, stat.MatchRate );

				stateText = RTFDocumentHelper.SetStringForDirectRTFStream( stateText, defaultCodepage, defaultFont, arialUnicodeMSFont );
				stateText = string.Format( @"\fs16 {0}", stateText );
				// For locked segments, a localized lock marker in square brackets is added on its
				// own line after the state text.
				if( stat.Locked )
					stateText = string.Format( "{0} \\line[{1}]", stateText,
						RTFDocumentHelper.SetStringForDirectRTFStream( RentaZoResourceManager.Instance.GetString( "Project.TwoColumnRTF.RTF.SegmentLocked" ),
						defaultCodepage, defaultFont, arialUnicodeMSFont ) );

				columnSizes.Add( columnWidthStatus );
				columnBgColors.Add( stateColor );
				rightToLeft.Add( false );
				columnRtfContents.Add( stateText );
				columnLangCodes.Add( null );
			}

			writeRow( writer, columnSizes, columnBgColors, columnRtfContents, false, columnLangCodes, rightToLeft );
		}

		/// <summary>
		/// Converts a segment to RTF, emitting formatting changes, direction changes and tag
		/// markers before the letter they precede. sourceSegment is only used to number tags; the
		/// source passes itself and the target passes its source.
		/// </summary>
		private string formatSegmentAsRTF( Segment segment, Segment sourceSegment )
		{
			RentaZoStringBuilder text = new RentaZoStringBuilder();

			bool textIsOnAnRTLRun = false;
			bool bold = false;
			bool italic = false;
			bool underline = false;

			// One entry per character, carrying that character's formatting flags and the tags
			// placed just before it.
			List<Letter2> letters = new List<Letter2>();
			int j;

			// process string
			for( j = 0; j < segment.Text.Length; j++ )
				letters.Add( new Letter2( segment.Text[j], j, j, false, false, false, false, false ) );

			// Tags whose position equals the text length have no letter to attach to and are
			// written after the last letter.
			List<Tag> tagsAtEnd = new List<Tag>();

			foreach( Tag tag in segment.Tags )
			{
				ITag iTag = tag as ITag;
				if( iTag != null )
				{
					// Tag positions must lie between 0 and the text length; a larger position
					// would index past the letter list.
					if( iTag.Position == segment.Text.Length )
						tagsAtEnd.Add( iTag );
					else
						letters[iTag.Position].iTagsBefore.Add( iTag );
				}
				else
				{
					RentaZo.Common.SegmentPart part = tag as RentaZo.Common.SegmentPart;
					if( part != null )
					{
						// A SegmentPart at the end is kept only if it is not the last entry in the
						// tag list, so the final one is never written.
						if( part.pos == segment.Text.Length )
						{
							// if this segment part does not equal to the last segment part (the actual segment end in the tag list)
							// then add this segment part to the list which will be added at the end (after the last letter).
							if( part != segment.Tags[segment.Tags.Count - 1] )
								tagsAtEnd.Add( part );
						}
						else
							letters[part.pos].segPartsBefore.Add( part );
					}
				}
			}

			// determine formatting
			foreach( CharFormat cf in segment.CharFormats )
			{
				if( cf.Length > 0 )
				{
					// Because Length is positive here, last is Start + Length - 1; for example,
					// Start 3 and Length 2 mark letters 3 and 4.
					int last = Math.Max( cf.Start, cf.Start + cf.Length - 1 );
					for( int i = cf.Start; i <= last; i++ )
					{
						if( cf.FormatType == CharFormatType.Bold )
							letters[i].isBold = true;
						else if( cf.FormatType == CharFormatType.Italic )
							letters[i].isItalic = true;
						else if( cf.FormatType == CharFormatType.Underline )
							letters[i].isUnderline = true;
					}
				}
			}

			// Runs are marked per letter only when the segment is not flagged as entirely
			// right-to-left.
			if( segment.RightToLeftRuns != null && segment.RTLIndication != Segment.RTLIndicationOptions.AllCharactersInText ) // the older Run (runs given): the current model's two values, None or all characters
			{
				foreach( RightToLeftRun runToLeft in segment.RightToLeftRuns )
				{
					if( runToLeft.Length > 0 )
					{
						int last = Math.Max( runToLeft.Start, runToLeft.Start + runToLeft.Length - 1 );
						for( int i = runToLeft.Start; i <= last; i++ )
						{
							letters[i].isRightToLeft = true;
						}
					}
				}
			}

			// create rtf format
			bool empty = false;
			// Together with empty, these track which formatting is currently switched on in the
			// emitted RTF, so a control word is written only when a letter's state changes.
			bool sitalic = false; // immediate
			bool sunderline = false; // immediate
			foreach( Letter2 letter in letters )
			{
				// On each switch of direction, the new \rtlch or \ltrch is followed by a restated
				// font, size and formatting state, and the tracking flags are set to match what
				// was just written.
				if( textIsOnAnRTLRun != letter.isRightToLeft )
				{
					if( textIsOnAnRTLRun == false && letter.isRightToLeft == true )
						text.Append( @"\rtlch" );

					if( textIsOnAnRTLRun == true && letter.isRightToLeft == false )
						text.Append( @"\ltrch" );

					textIsOnAnRTLRun = !textIsOnAnRTLRun;
					text.Append( @"\f" + defaultFont );
					text.Append( @"\fs" + defaultFontSize );
					if( bold == false )
					{
						empty = false;
						text.Append( @"\b0" );
					}
					else
					{
						empty = true;
						text.Append( @"\b" );
					}
					if( italic == false )
					{
						sitalic = false;
						text.Append( @"\i0" );
					}
					else
					{
						sitalic = true;
						text.Append( @"\i" );
					}
					if( underline == true )
					{
						sunderline = false;
						text.Append( @"\ul0" );
					}
					else
					{
						sunderline = true;
						text.Append( @"\ul" );
					}
					text.Append( " " );
				}

				// Turning formatting on is checked before turning it off; for "aBc" with only B
				// bold, the output is a, then \b B, then \b0 c.
				if( empty == false && letter.isBold == true )
				{
					text.Append( @"\b " );
					empty = true;
				}
				if( sitalic == false && letter.isItalic == true )
				{
					text.Append( @"\i " );
					sitalic = true;
				}
				if( sunderline == false && letter.isUnderline == true )
				{
					text.Append( @"\ul " );
					sunderline = true;
				}

				if( empty == true && letter.isBold == false )
				{
					text.Append( @"\b0 " );
					empty = false;
				}
				if( sitalic == true && letter.isItalic == false )
				{
					text.Append( @"\i0 " );
					sitalic = false;
				}
				if( sunderline == true && letter.isUnderline == false )
				{
					text.Append( @"\ul0 " );
					sunderline = false;
				}

				// Tags are written after the formatting changes and before the letter, so they
				// appear in the text at their exact position.
				if( letter.iTagsBefore.Count > 0 )
				{
					foreach( ITag t in letter.iTagsBefore )
						text.Append( this.formatITagAsRTF( t, this.getTagIdxForExport( segment, sourceSegment, t ) ) );
				}

				if( letter.segPartsBefore.Count > 0 )
				{
					foreach( RentaZo.Common.SegmentPart part in letter.segPartsBefore )
						text.Append( this.formatSegPartAsRtf() );
				}

				// These characters also open tag markers in this format, so literal ones are
				// written with a leading backslash to tell them apart.
				if( letter.val == '[' || letter.val == '{' ) // these are special chars
					text.Append( RTFDocumentHelper.SetStringForDirectRTFStream( @"\" + letter.val,
						defaultCodepage, defaultFont, arialUnicodeMSFont ) );
				else
					text.Append( RTFDocumentHelper.SetCharacterForDirectRTFStream( letter.val,
						defaultCodepage, defaultFont, arialUnicodeMSFont ) );
			}

			// Closes the formatting left on by the last letter, so trailing tags are written
			// without it.
			if( letters.Count > 0 )
			{
				Letter2 l_last = letters[letters.Count - 1];
				if( l_last.isBold )
					text.Append( @"\b0 " );
				if( l_last.isItalic )
					text.Append( @"\i0 " );
				if( l_last.isUnderline )
					text.Append( @"\ul0 " );
			}

			// Trailing tags keep the order in which they appear in the tag list.
			foreach( Tag tag in tagsAtEnd )
			{
				if( tag is ITag )
					text.Append( this.formatITagAsRTF( tag as ITag,
						this.getTagIdxForExport( segment, sourceSegment, tag as ITag ) ) );
				else
					text.Append( this.formatSegPartAsRtf() );
			}

			return text.ToString();
		}
		/// <summary>
		/// Returns the 0-based number shown in a tag marker, taken from the tag's position in the
		/// source segment's ITags so that source and target markers match.
		/// </summary>
		private int getTagIdxForExport( Segment segment, Segment sourceSegment, ITag t )
		{
			// -1 is never displayed, because full-text tags print the tag name instead of a
			// number.
			if( options.TwoColumnRTF_ExportITagsFullText ) // no idx, all text in tag
				return -1;

			if( segment == sourceSegment ) // same segment, simple find
				return Array.IndexOf<ITag>( segment.ITags, t );

			// we try to find the tag's source pair first..
			List<ITag> sourcePairs = new List<ITag>();
			// Source tags count as pairs when Equals with the flag set matches them to t.
			for( int i = 0; i < sourceSegment.ITags.Length; i++ )
				if( sourceSegment.ITags[i].Equals( t, true ) )
					sourcePairs.Add( sourceSegment.ITags[i] );

			// if no source pair found, add the tag as the last of the tag list (appended at the end)
			if( sourcePairs.Count == 0 )
				return sourceSegment.ITags.Length;

			// if only one, we can return
			if( sourcePairs.Count == 1 )
				return Array.IndexOf<ITag>( sourceSegment.ITags, sourcePairs[0] );

			// With several equal source tags, the target tag's rank among its own equal tags picks
			// the source tag of the same rank.
			List<ITag> thisPairs = new List<ITag>();
			for( int i = 0; i < segment.ITags.Length; i++ )
				if( segment.ITags[i].Equals( t, true ) )
					thisPairs.Add( segment.ITags[i] );

			// index which tag to find (which of the pairs)
			int f = thisPairs.IndexOf( t ); // this is the target tag's idx in a tag set
			// The rank is capped at the last source match. For example, two equal source tags at
			// indices 1 and 4 and a third equal target tag (rank 2) both map to index 4, displayed
			// as 5.
			return Array.IndexOf<ITag>( sourceSegment.ITags, sourcePairs[Math.Min( f, sourcePairs.Count - 1 )] ); // fit to idx max and return
		}

		/// <summary>
		/// Writes a segment part as the literal marker {MQ} in its own RTF group with \noproof, so
		/// spell checking skips it.
		/// </summary>
		private string formatSegPartAsRtf()
		{
			RentaZoStringBuilder text = new RentaZoStringBuilder();
			text.Append( @"{\plain\noproof " );
			if( options.TwoColumnRTF_FormatTagsWithStyle )
				text.Append( rtfTagFormatting );

			// The braces are backslash-escaped so that RTF prints them instead of opening a group.
			text.Append( @"\{MQ\}" );
			text.Append( "}" );

			return text.ToString();
		}

		/// <summary>
		/// Writes an inline tag as a bracketed marker in its own \noproof group, either numbered or
		/// as full tag text.
		/// </summary>
		private string formatITagAsRTF( ITag t, int tagIdx )
		{
			RentaZoStringBuilder text = new RentaZoStringBuilder();
			text.Append( @"{\noproof" );
			if( options.TwoColumnRTF_FormatTagsWithStyle )
				text.Append( rtfTagFormatting );

			// Start tags open with a brace and all others with a square bracket; end tags close
			// with a brace and all others with a square bracket. With index 0 this gives {1] for a
			// start tag, [1} for an end tag and [1] for other tags.
			if( t.Type == ITagType.Start ) // add open bracket
				text.Append( @"\{" );
			else
				text.Append( "[" );

			// Full-text mode writes the tag name followed by name="value" pairs; an attribute
			// whose Value is null is written by name only.
			if( options.TwoColumnRTF_ExportITagsFullText )
			{
				// tag name
				text.Append( RTFDocumentHelper.SetStringForDirectRTFStream( t.Name, defaultCodepage, defaultFont, arialUnicodeMSFont ) );

				// attrs
				char c;
				if( t.Attributes != null && t.Attributes.Length > 0 )
				{
					foreach( RentaZo.Common.Attr attr in t.Attributes )
					{
						text.Append( ' ' );
						text.Append( RTFDocumentHelper.SetStringForDirectRTFStream( attr.Name, defaultCodepage, defaultFont, arialUnicodeMSFont ) );
						if( attr.Value != null ) // bracketed should be escaped
						{
							text.Append( "=\"" );
							string val = attr.Value;
							for( int i = 0; i < val.Length; i++ )
							{
								c = val[i];
								// Inside attribute values, [ and { get the same backslash prefix
								// as in segment text, and every other character is escaped
								// character by character.
								if( c == '[' || c == '{' ) // these are special chars
									text.Append( RTFDocumentHelper.SetStringForDirectRTFStream( @"\" + c,
										defaultCodepage, defaultFont, arialUnicodeMSFont ) );
								else
									text.Append( RTFDocumentHelper.SetStringEscapedForDirectRTFStream( c.ToString(),
										defaultCodepage, defaultFont, arialUnicodeMSFont ) );
							}
							text.Append( '"' );
						}
					}
				}
			}
			else // numeric index
				text.Append( ( tagIdx + 1 ).ToString() );

			if( t.Type == ITagType.End ) // add close bracket
				text.Append( @"\}" );
			else
				text.Append( "]" );

			text.Append( "}" );

			return text.ToString();
		}

		/// <summary>
		/// Converts a segment note to RTF text; a null note yields an empty string.
		/// </summary>
		private string formatNoteAsRtf( string note )
		{
			RentaZoStringBuilder text = new RentaZoStringBuilder();
			CodePageDetector detector = CodePageDetector.GetDetector( defaultCodepage );

			char c;
			int value;
			// The loop length treats null as empty, so note[i] is never read when note is null.
			for( int i = 0; i < ( note ?? "" ).Length; i++ )
			{
				c = note[i];
				value = RTFDocumentHelper.GetUnicodeValueOfChar( c );
				// \r becomes \line and \n is dropped, so both \r\n and a lone \r give one line
				// break, while a lone \n gives none.
				if( c == '\r' ) // line break
					text.Append( @"\line " );
				else if( c == '\n' ) // ignore
					continue;
				else
				{
					// Characters from 0x4E00 up are written in the default code page when the
					// detector finds them in it; otherwise they go in a group that switches to the
					// arialUnicodeMSFont font and carries the Unicode value.
					if( value >= 0x4E00 ) // unicode chars from 0x4e00 and above have to be escaped
					{
						if( detector.isThisCharPartOfTheEncoding( (int)c ) )
							text.Append( RTFDocumentHelper.SetCharacter( c, defaultCodepage, defaultFont ) );
						else
							text.Append( "{\\f" + arialUnicodeMSFont + RTFDocumentHelper.GetCharacterValueUnicode( value, defaultFont ) + "}" );
					}
					else
						text.Append( RTFDocumentHelper.SetCharacter( c, defaultCodepage, defaultFont ) );
				}
			}

			return text.ToString();
		}

		/// <summary>
		/// Emits one complete RTF table row. rightToLeft needs an entry for every column, and
		/// columnLangCodes, if given, does too, because both are read by index.
		/// </summary>
		private void writeRow( StreamWriter writer,
			IList<int> columnSizes, IList<RTFColors> columnBgColors, IList<string> rowRtfContents,
			bool alignCenter, IList<int?> columnLangCodes, IList<bool> rightToLeft )
		{
			// The count check covers sizes, colors and contents only.
			if( columnSizes.Count != columnBgColors.Count ||
				columnBgColors.Count != rowRtfContents.Count )
				throw new ArgumentException();

			// create row header
			writer.WriteLine( string.Format( rtfTableRowHeader, rtfSizeTableFullWidth ) );

			// declare row cells
			int curSize = 0;
			// \cellx takes each cell's right edge, so widths are summed; 660 and then 5999 give
			// edges 660 and 6659.
			for( int j = 0; j < columnSizes.Count; j++ )
			{
				// An unshaded cell gets \clshdrawnil instead of color declarations.
				curSize += columnSizes[j];
				writer.WriteLine( string.Format( rtfTableRowStyle,
					( ( columnBgColors[j] == RTFColors.None ) ? "" : "\\clcbpat" + (int)columnBgColors[j] ), // declare color is required
					columnSizes[j],
					( ( columnBgColors[j] == RTFColors.None ) ? "\\clshdrawnil" : "\\clcbpatraw" + (int)columnBgColors[j] ), // ommit bg color if colbgcolor is none
					curSize ) );
			}

			// add contents to each cell
			writer.WriteLine( rtfTableCellContentStyle, alignCenter ? @"\qc" : @"\ql" );
			// Contents are written in list order, matching the cell definitions above.
			for( int j = 0; j < columnSizes.Count; j++ )
				writer.WriteLine( string.Format( rtfTableCellContent, // if lang code provided, set. otherwise set as noproof
					( columnLangCodes != null && columnLangCodes[j] != null ) ? string.Format( @"\lang{0}", columnLangCodes[j].Value ) : @"\noproof",
					( rightToLeft[j] ? @"\rtlpar\qr" : "" ),
					rowRtfContents[j] ) );

			// finish row
			writer.WriteLine( rtfTableRowEnd );
		}
	}
}

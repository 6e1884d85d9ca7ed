/*
 * Turns a tracked-changes analysis result into an HTML report. The constructor obtains a temporary
 * folder and fixes a file path inside it. BuildHtml fills the placeholders of an embedded HTML
 * template with the result's figures and localized labels and writes the temporary file.
 * ExportHtml copies that file to a chosen place and deletes it. The calls must come in that order,
 * since ExportHtml fails when the temporary file is absent, and the handler owns the
 * temporary-folder handle until Dispose.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

using Bridarix.Utils;

using RentaZo.Common;
using RentaZo.CoreStructures;

namespace RentaZo.Project.ProjectOperations.TrackedChangesAnalysis
{
	/// <summary>
	/// This class helps the result of report generation: it contains all the to-be-re-used
	/// parts, and has methods to generate the result as HTML.
	/// </summary>
	public class TrackedChangesAnalysisResultHandler : IDisposable
	{
		/// <summary>
		/// Read only while the placeholders are built, so changes made to the result before
		/// BuildHtml still appear in the report.
		/// </summary>
		private TrackedChangesAnalysisResult analysisResult;

		/// <summary>
		/// Where BuildHtml writes and ExportHtml reads; set in the constructor and replaceable
		/// through TemporaryHtmlPath.
		/// </summary>
		private string temporaryHtmlPath = null;
		/// <summary>
		/// Handle for the temporary folder, held for the handler's lifetime and disposed in
		/// Dispose.
		/// </summary>
		private IDisposable htmlPathHandler;

		/// <summary>
		/// Manifest resource name of the embedded template; it has to match the embedded file's
		/// full resource name, or no template stream is found.
		/// </summary>
		private const string templateHtmlPath = "RentaZo.Project.ProjectOperations.TrackedChangesAnalysis.TrackedChangesAnalysisTemplate.html";

		/// <summary>
		/// Constructs a result handler.
		/// </summary>
		public TrackedChangesAnalysisResultHandler( TrackedChangesAnalysisResult analysisResult )
		{
			// Rejected at once because every placeholder value is read from this object.
			if ( analysisResult == null )
				throw new ArgumentNullException( "analysisResult" );

			this.analysisResult = analysisResult;
			string folderForReport = null;
			// The out parameter receives the folder path, and the returned handle is kept until
			// Dispose.
			this.htmlPathHandler = TempPathHelper.GetTempFolderForScope( out folderForReport );
			// Fixed file name, so repeated BuildHtml calls overwrite the same file.
			this.temporaryHtmlPath = Path.Combine( folderForReport, "TrackedChangesAnalysis.html" );
		}

		/// <summary>
		/// Home path of the temporary HTML file.
		/// </summary>
		public string TemporaryHtmlPath
		{
			get { return this.temporaryHtmlPath; }
			// Changing the path after BuildHtml makes ExportHtml look at the new path, which
			// throws unless a file already exists there.
			set { this.temporaryHtmlPath = value; }
		} // prop

		/// <summary>
		/// This function builds the HTML subsequently used for both QA report generation
		/// and preview.
		/// </summary>
		public void BuildHtml()
		{
			// Values are taken from the current state of the result and computed before any file
			// is opened, so a failure while formatting them leaves the output file untouched.
			HtmlPlaceholderReplacer.ReplacementPair[] placeholders = this.createPlaceholders();

			HtmlPlaceholderReplacer ratata = ( new HtmlPlaceholderReplacer( placeholders, "*PH" ) );

			// FileMode.Create truncates an existing report, and FileShare.None keeps other handles
			// from opening the file until it is closed.
			using ( var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream( templateHtmlPath ) )
			using ( Stream outSTr = new FileStream( this.temporaryHtmlPath, FileMode.Create, FileAccess.Write, FileShare.None ) )
			{
				// Streams the template through the replacer into the new file; both using blocks
				// close their streams even if substitution throws.
				ratata.SubstitutePlaceholders( stream, outSTr );
			} // using

			return;
		} // FUNC

		/// <summary>
		/// This function exports the temporary HTML report to a given location.
		/// </summary>
		public void ExportHtml( string exportPath )
		{
			// Enforces the call order: BuildHtml must have written the file, and each export
			// deletes it, so exporting twice without rebuilding throws.
			if ( string.IsNullOrWhiteSpace( this.temporaryHtmlPath ) || !File.Exists( this.temporaryHtmlPath ) )
			{
				throw new ApplicationException( "The HTML has to be generated first." );
			}

			// Overwrites any file already at exportPath.
			File.Copy( this.temporaryHtmlPath, exportPath, true );
			// Deleting after the copy means the temporary file exists only between a build and one
			// export.
			File.Delete( this.temporaryHtmlPath );
		} // FUNC

		/// <summary>
		/// This function creates the placeholders used during the string replacement
		/// process in the HTML template.
		/// </summary>
		private HtmlPlaceholderReplacer.ReplacementPair[] createPlaceholders()
		{
			// Names follow category.unit.column, e.g. TCMatch.Words.Insertions. Percentages are
			// held as fractions and multiplied by 100 before formatting with two decimals in the
			// UI culture, so 0.1234 shows as 12.34, or 12,34 in cultures with a decimal comma.
			// Counts use plain ToString(), and the creation time uses the current culture's short
			// date and time pattern "g". CleanExact and Match95_99 get only plain and percentage
			// values, with no insertions or deletions. Each Localize.X label is looked up under
			// the resource key CTAnalysisReportHTML.X.
			HtmlPlaceholderReplacer.ReplacementPair[] placeholders = new HtmlPlaceholderReplacer.ReplacementPair[]
			{
				// Top part: normal placeholders

				new HtmlPlaceholderReplacer.ReplacementPair( "Equivalent.Words", this.analysisResult.Equivalent.Words.ToString() ),
				new HtmlPlaceholderReplacer.ReplacementPair( "Equivalent.Characters", this.analysisResult.Equivalent.Characters.ToString() ),
				new HtmlPlaceholderReplacer.ReplacementPair( "TimeOfCreation", this.analysisResult.CreationTime.ToString( "g", CultureInfo.CurrentCulture )),
				new HtmlPlaceholderReplacer.ReplacementPair( "TagWeights.Words", this.analysisResult.TagWeights.Words.ToString( "F2", CultureInfo.CurrentUICulture )),
				new HtmlPlaceholderReplacer.ReplacementPair( "TagWeights.Characters", this.analysisResult.TagWeights.Characters.ToString( "F2", CultureInfo.CurrentUICulture )),
				new HtmlPlaceholderReplacer.ReplacementPair( "DocumentNames", this.getDocuments()),
				new HtmlPlaceholderReplacer.ReplacementPair( "TCMatch.Segments", this.analysisResult.Details.MatchTc.SegmentCount.ToString() ),
				new HtmlPlaceholderReplacer.ReplacementPair( "TCMatch.Words.Plain", this.analysisResult.Details.MatchTc.WordCount.PlainCount.ToString() ),
				new HtmlPlaceholderReplacer.ReplacementPair( "TCMatch.Words.Insertions", this.analysisResult.Details.MatchTc.WordCount.InsertionCount.ToString() ),
				new HtmlPlaceholderReplacer.ReplacementPair( "TCMatch.Words.Deletions", this.analysisResult.Details.MatchTc.WordCount.DeletionCount.ToString() ),
				new HtmlPlaceholderReplacer.ReplacementPair( "TCMatch.Words.Percentage", (this.analysisResult.Details.MatchTc.WordCount.Percentage*100).ToString("F2", CultureInfo.CurrentUICulture) ),
				new HtmlPlaceholderReplacer.ReplacementPair( "TCMatch.Characters.Plain", this.analysisResult.Details.MatchTc.CharacterCount.PlainCount.ToString() ),
				new HtmlPlaceholderReplacer.ReplacementPair( "TCMatch.Characters.Insertions", this.analysisResult.Details.MatchTc.CharacterCount.InsertionCount.ToString() ),
				new HtmlPlaceholderReplacer.ReplacementPair( "TCMatch.Characters.Deletions", this.analysisResult.Details.MatchTc.CharacterCount.DeletionCount.ToString() ),
				new HtmlPlaceholderReplacer.ReplacementPair( "TCMatch.Characters.Percentage", (this.analysisResult.Details.MatchTc.CharacterCount.Percentage*100).ToString("F2", CultureInfo.CurrentUICulture) ),
				new HtmlPlaceholderReplacer.ReplacementPair( "Repetition.Segments", this.analysisResult.Details.Repetition.SegmentCount.ToString() ),
				new HtmlPlaceholderReplacer.ReplacementPair( "Repetition.Words.Plain", this.analysisResult.Details.Repetition.WordCount.PlainCount.ToString() ),
				new HtmlPlaceholderReplacer.ReplacementPair( "Repetition.Words.Insertions", this.analysisResult.Details.Repetition.WordCount.InsertionCount.ToString() ),
				new HtmlPlaceholderReplacer.ReplacementPair( "Repetition.Words.Deletions", this.analysisResult.Details.Repetition.WordCount.DeletionCount.ToString() ),
				new HtmlPlaceholderReplacer.ReplacementPair( "Repetition.Words.Percentage", (this.analysisResult.Details.Repetition.WordCount.Percentage*100).ToString("F2", CultureInfo.CurrentUICulture) ),
				new HtmlPlaceholderReplacer.ReplacementPair( "Repetition.Characters.Plain", this.analysisResult.Details.Repetition.CharacterCount.PlainCount.ToString() ),
				new HtmlPlaceholderReplacer.ReplacementPair( "Repetition.Characters.Insertions", this.analysisResult.Details.Repetition.CharacterCount.InsertionCount.ToString() ),
				new HtmlPlaceholderReplacer.ReplacementPair( "Repetition.Characters.Deletions", this.analysisResult.Details.Repetition.CharacterCount.DeletionCount.ToString() ),
				new HtmlPlaceholderReplacer.ReplacementPair( "Repetition.Characters.Percentage", (this.analysisResult.Details.Repetition.CharacterCount.Percentage*100).ToString("F2", CultureInfo.CurrentUICulture) ),

				new HtmlPlaceholderReplacer.ReplacementPair( "CleanExact.Segments", this.analysisResult.Details.MatchCleanExact.SegmentCount.ToString() ),
				new HtmlPlaceholderReplacer.ReplacementPair( "CleanExact.Words.Plain", this.analysisResult.Details.MatchCleanExact.WordCount.PlainCount.ToString() ),
				new HtmlPlaceholderReplacer.ReplacementPair( "CleanExact.Words.Percentage", (this.analysisResult.Details.MatchCleanExact.WordCount.Percentage*100).ToString("F2", CultureInfo.CurrentUICulture) ),
				new HtmlPlaceholderReplacer.ReplacementPair( "CleanExact.Characters.Plain", this.analysisResult.Details.MatchCleanExact.CharacterCount.PlainCount.ToString() ),
				new HtmlPlaceholderReplacer.ReplacementPair( "CleanExact.Characters.Percentage", (this.analysisResult.Details.MatchCleanExact.CharacterCount.Percentage*100).ToString("F2", CultureInfo.CurrentUICulture) ),

				new HtmlPlaceholderReplacer.ReplacementPair( "Match95_99.Segments", this.analysisResult.Details.Match95_99.SegmentCount.ToString() ),
				new HtmlPlaceholderReplacer.ReplacementPair( "Match95_99.Words.Plain", this.analysisResult.Details.Match95_99.WordCount.PlainCount.ToString() ),
				new HtmlPlaceholderReplacer.ReplacementPair( "Match95_99.Words.Percentage", (this.analysisResult.Details.Match95_99.WordCount.Percentage*100).ToString("F2", CultureInfo.CurrentUICulture) ),
				new HtmlPlaceholderReplacer.ReplacementPair( "Match95_99.Characters.Plain", this.analysisResult.Details.Match95_99.CharacterCount.PlainCount.ToString() ),
				new HtmlPlaceholderReplacer.ReplacementPair( "Match95_99.Characters.Percentage", (this.analysisResult.Details.Match95_99.CharacterCount.Percentage*100).ToString("F2", CultureInfo.CurrentUICulture) ),

				new HtmlPlaceholderReplacer.ReplacementPair( "Other.Segments", this.analysisResult.Details.MatchOther.SegmentCount.ToString() ),
				new HtmlPlaceholderReplacer.ReplacementPair( "Other.Words.Plain", this.analysisResult.Details.MatchOther.WordCount.PlainCount.ToString() ),
				new HtmlPlaceholderReplacer.ReplacementPair( "Other.Words.Insertions", this.analysisResult.Details.MatchOther.WordCount.InsertionCount.ToString() ),
				new HtmlPlaceholderReplacer.ReplacementPair( "Other.Words.Deletions", this.analysisResult.Details.MatchOther.WordCount.DeletionCount.ToString() ),
				new HtmlPlaceholderReplacer.ReplacementPair( "Other.Words.Percentage", (this.analysisResult.Details.MatchOther.WordCount.Percentage*100).ToString("F2", CultureInfo.CurrentUICulture) ),
				new HtmlPlaceholderReplacer.ReplacementPair( "Other.Characters.Plain", this.analysisResult.Details.MatchOther.CharacterCount.PlainCount.ToString() ),
				new HtmlPlaceholderReplacer.ReplacementPair( "Other.Characters.Insertions", this.analysisResult.Details.MatchOther.CharacterCount.InsertionCount.ToString() ),
				new HtmlPlaceholderReplacer.ReplacementPair( "Other.Characters.Deletions", this.analysisResult.Details.MatchOther.CharacterCount.DeletionCount.ToString() ),
				new HtmlPlaceholderReplacer.ReplacementPair( "Other.Characters.Percentage", (this.analysisResult.Details.MatchOther.CharacterCount.Percentage*100).ToString("F2", CultureInfo.CurrentUICulture) ),

				new HtmlPlaceholderReplacer.ReplacementPair( "Total.Segments", this.analysisResult.Details.Total.SegmentCount.ToString() ),
				new HtmlPlaceholderReplacer.ReplacementPair( "Total.Words.Plain", this.analysisResult.Details.Total.WordCount.PlainCount.ToString() ),
				new HtmlPlaceholderReplacer.ReplacementPair( "Total.Words.Insertions", this.analysisResult.Details.Total.WordCount.InsertionCount.ToString() ),
				new HtmlPlaceholderReplacer.ReplacementPair( "Total.Words.Deletions", this.analysisResult.Details.Total.WordCount.DeletionCount.ToString() ),
				new HtmlPlaceholderReplacer.ReplacementPair( "Total.Words.Percentage", (this.analysisResult.Details.Total.WordCount.Percentage*100).ToString("F2", CultureInfo.CurrentUICulture) ),
				new HtmlPlaceholderReplacer.ReplacementPair( "Total.Characters.Plain", this.analysisResult.Details.Total.CharacterCount.PlainCount.ToString() ),
				new HtmlPlaceholderReplacer.ReplacementPair( "Total.Characters.Insertions", this.analysisResult.Details.Total.CharacterCount.InsertionCount.ToString() ),
				new HtmlPlaceholderReplacer.ReplacementPair( "Total.Characters.Deletions", this.analysisResult.Details.Total.CharacterCount.DeletionCount.ToString() ),
				new HtmlPlaceholderReplacer.ReplacementPair( "Total.Characters.Percentage", (this.analysisResult.Details.Total.CharacterCount.Percentage*100).ToString("F2", CultureInfo.CurrentUICulture) ),

				// Bottom part: Localization
				new HtmlPlaceholderReplacer.ReplacementPair( "Localize.CleanExact", RentaZoResourceManager.Instance.GetTrickyString( "CTAnalysisReportHTML.CleanExact" ) ),
				new HtmlPlaceholderReplacer.ReplacementPair( "Localize.Clean95_99", RentaZoResourceManager.Instance.GetTrickyString( "CTAnalysisReportHTML.Clean95_99" ) ),
				new HtmlPlaceholderReplacer.ReplacementPair( "Localize.characters", RentaZoResourceManager.Instance.GetTrickyString( "CTAnalysisReportHTML.characters" ) ),
				new HtmlPlaceholderReplacer.ReplacementPair( "Localize.CreatedOn", RentaZoResourceManager.Instance.GetTrickyString( "CTAnalysisReportHTML.CreatedOn" ) ),
				new HtmlPlaceholderReplacer.ReplacementPair( "Localize.Deleted", RentaZoResourceManager.Instance.GetTrickyString( "CTAnalysisReportHTML.Deleted" ) ),
				new HtmlPlaceholderReplacer.ReplacementPair( "Localize.Documents", RentaZoResourceManager.Instance.GetTrickyString( "CTAnalysisReportHTML.Documents" ) ),
				new HtmlPlaceholderReplacer.ReplacementPair( "Localize.Equivalent", RentaZoResourceManager.Instance.GetTrickyString( "CTAnalysisReportHTML.Equivalent" ) ),
				new HtmlPlaceholderReplacer.ReplacementPair( "Localize.Inserted", RentaZoResourceManager.Instance.GetTrickyString( "CTAnalysisReportHTML.Inserted" ) ),
				new HtmlPlaceholderReplacer.ReplacementPair( "Localize.Match", RentaZoResourceManager.Instance.GetTrickyString( "CTAnalysisReportHTML.Match" ) ),
				new HtmlPlaceholderReplacer.ReplacementPair( "Localize.NA", RentaZoResourceManager.Instance.GetTrickyString( "CTAnalysisReportHTML.NA" ) ),
				new HtmlPlaceholderReplacer.ReplacementPair( "Localize.Other", RentaZoResourceManager.Instance.GetTrickyString( "CTAnalysisReportHTML.Other" ) ),
				new HtmlPlaceholderReplacer.ReplacementPair( "Localize.Plain", RentaZoResourceManager.Instance.GetTrickyString( "CTAnalysisReportHTML.Plain" ) ),
				new HtmlPlaceholderReplacer.ReplacementPair( "Localize.Repetition", RentaZoResourceManager.Instance.GetTrickyString( "CTAnalysisReportHTML.Repetition" ) ),
				new HtmlPlaceholderReplacer.ReplacementPair( "Localize.Segs", RentaZoResourceManager.Instance.GetTrickyString( "CTAnalysisReportHTML.Segs" ) ),
				new HtmlPlaceholderReplacer.ReplacementPair( "Localize.TagWeight", RentaZoResourceManager.Instance.GetTrickyString( "CTAnalysisReportHTML.TagWeight" ) ),
				new HtmlPlaceholderReplacer.ReplacementPair( "Localize.TCMatch", RentaZoResourceManager.Instance.GetTrickyString( "CTAnalysisReportHTML.TCMatch" ) ),
				new HtmlPlaceholderReplacer.ReplacementPair( "Localize.Total", RentaZoResourceManager.Instance.GetTrickyString( "CTAnalysisReportHTML.Total" ) ),
				new HtmlPlaceholderReplacer.ReplacementPair( "Localize.TrackedChangesAnalysis", RentaZoResourceManager.Instance.GetTrickyString( "CTAnalysisReportHTML.TrackedChangesAnalysis" ) ),
				new HtmlPlaceholderReplacer.ReplacementPair( "Localize.Words", RentaZoResourceManager.Instance.GetTrickyString( "CTAnalysisReportHTML.Words" ) )
			};

			return placeholders;
		} // FUNC

		/// <summary>
		/// This method returns the document names for the HTML in a suitable format.
		/// </summary>
		private string getDocuments()
		{
			// Builds one quoted, escaped item per document name, each followed by a comma and a
			// line break; names a and b give "a", and "b", on separate lines, each with a trailing
			// comma, and an empty list gives an empty string.
			StringBuilder sb = new StringBuilder();
			// Names keep their list order, and duplicates are kept.
			foreach ( string docName in this.analysisResult.DocumentNames )
			{
				sb.Append( string.Format( "\"{0}\"," + Environment.NewLine, encodeJsString( docName ) ) );
			}

			return sb.ToString();
		} // FUNC

		/// <summary>
		/// Encodes a value for use inside a quoted JavaScript string literal embedded in HTML.
		/// </summary>
		private static string encodeJsString( string value )
		{
			// A null name becomes an empty string literal in the list rather than throwing.
			if ( value == null )
				return string.Empty;

			StringBuilder sb = new StringBuilder( value.Length );
			foreach ( char c in value )
			{
				if ( c < 0x20 || c == '"' || c == '\'' || c == '\\' || c == '<' || c == '>' || c == '&' || c == '\u2028' || c == '\u2029' )
					sb.AppendFormat( CultureInfo.InvariantCulture, "\\u{0:x4}", (int)c );
				else
					sb.Append( c );
			}

			return sb.ToString();
		} // FUNC

		#region IDisposable impl

		public void Dispose()
		{
			// Releases only the temporary-folder handle from the constructor; nothing here deletes
			// the temporary HTML file itself, which only ExportHtml does.
			this.htmlPathHandler.Dispose();
		} // fn

		#endregion
	} // CLASS
} // NS

using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace RentaZo.Project.POVReports
{
	/// <summary>
	/// A report yields results for some project's documents.
	/// </summary>
	[Serializable]
  [KnownType(typeof(AnalysisReports))]
  [KnownType(typeof(PostTransAnalysisReports))]
  [KnownType(typeof(ProgressReports))]
  [KnownType(typeof(ReviewerChangeReports))]
  [KnownType(typeof(ChangeTrackReports))]
  [KnownType(typeof(EditDistanceReports))]
  [KnownType(typeof(RentaZo.Project.Reports.LqaStatisticsReport))]
  [KnownType(typeof(RentaZo.Project.Reports.LqaStatisticsOverviewReport))]
  [KnownType(typeof(RentaZo.Project.Reports.LqaErrorListReport))]
  [KnownType(typeof(RentaZo.Project.Reports.AnalysisWithMT.AnalysisWithMTReports))]
	public abstract class Report
	{
		/// <summary>
		/// Information about this report.
		/// </summary>
		protected readonly ReportInfo info;

		/// <summary>
		/// The settings required to calculate this report.
		/// </summary>
		protected ReportSettings settings;

    /// <summary>
		/// Information about this report.
		/// </summary>
    public ReportInfo Info
    {
      get { return info; }
    }
    /// <summary>
		/// Settings to prepare this report.
		/// </summary>
    public ReportSettings Settings
    {
      get { return settings; }
    }
    /// <summary>
    /// Individual report per language.
    /// </summary>
    public Dictionary<string, Object> ReportsByLang
    {
      get { return reportsByLang; }
    }
    /// <summary>
		/// Individual reports per language.
		/// </summary>
		protected readonly Dictionary<string, Object> reportsByLang = new Dictionary<string, object>();


    /// <summary>
		/// Creates a report. Reports should be created through the Project Logic
		/// object. This constructor is only for the derived types.
		/// </summary>
		/// <param name="info">Information about the newly created report.</param>
		/// <param name="settings">Settings to apply when preparing the report.</param>
		protected Report( ReportInfo info, ReportSettings settings )
		{
			if ( info == null ) throw new ArgumentNullException( "info" );
			if ( settings == null ) throw new ArgumentNullException( "settings" );

			this.info = info;
			this.settings = settings;
		}

    /// <summary>
    /// Helper types create a report object of type T, and then keeps adding
    /// objects of this type stored under their language code to it.
    /// </summary>
    /// <typeparam name="T">Type of the report data.</typeparam>
    /// <param name="targetLangs">Target languages to use</param>
    /// <param name="adder">Adds one report data to the other one.</param>
    /// <returns></returns>
    protected T createAggregatred<T>(IList<string> targetLangs, Action<T, T> adder) where T : class, new()
    {
      if (targetLangs == null) throw new ArgumentNullException("targetLangs");

      T report = new T();

      foreach (var entry in reportsByLang)
      {
        if (targetLangs.Contains(entry.Key))
        {
          // A value that isn't a T is passed to the adder as null.
          adder(report, entry.Value as T);
        }
      }

      return report;
    }

    /// <summary>
    /// Helper method that enumerates the guid property for each (translatable)
    /// document in the variuos language reports. 
    /// </summary>
    /// <typeparam name="T">Type of the full report object to enumerate.</typeparam>
    /// <typeparam name="U">Type of an individual report data.</typeparam>
    /// <param name="listDocs">Returns the collection of U items for a T object,</param>
    /// <param name="selector">Returns the guid of a U item.</param>
    /// <param name="predicate">Called for a U item. If it returns false, the item is not returned from the outer enumeration.</param>
    /// <returns></returns>
    protected IEnumerable<Guid> listDocuments<T, U>(
      Func<T, IEnumerable<U>> listDocs,
      Func<U, Guid> selector,
      Func<U, bool> predicate = null
      ) where T : class
    {
      var res = new List<Guid>();
      foreach (var entry in reportsByLang)
      {
        var col = listDocs(entry.Value as T);
        if (predicate != null) col = col.Where(predicate);
        res.AddRange(col.Select(selector));
      }
      return res;
    }

    /// <summary>
    /// Returns the individual report data enumerable objects for all languages.
    /// </summary>
    /// <typeparam name="T">Full report object type.</typeparam>
    /// <typeparam name="U">Individual report data type.</typeparam>
    /// <param name="listDocs">Method that returns the list object from the report objects.</param>
    /// <returns>The aggregate enumerable.</returns>
    protected IEnumerable<U> enumerateByDocumentResults<T, U>(Func<T, IEnumerable<U>> listDocs)
      where T : class
    {
      foreach (var entry in reportsByLang)
      {
        foreach (U ld in listDocs(entry.Value as T))
        {
          yield return ld;
        }
      }
    }

    /// <summary>
    /// Returns the report data of a document from any of the language reports.
    /// </summary>
    /// <typeparam name="T">Report type</typeparam>
    /// <typeparam name="U">Report element type</typeparam>
    /// <param name="docGuid">Document guid</param>
    /// <param name="listDocs">Method that returns the list object from the report objects.</param>
    /// <param name="selector">Returns the guid of a report element.</param>
    /// <returns>The report element for the document guid, or the default value if there is none.</returns>
    protected U getReportOfDocument<T, U>(Guid docGuid, Func<T, IEnumerable<U>> listDocs, Func<U, Guid> selector)
      where T : class
    {
      foreach (var element in enumerateByDocumentResults(listDocs))
      {
        if (selector(element) == docGuid) return element;
      }
      return default(U);
    }

    /// <summary>
    /// Add one report for a language.
    /// </summary>
    /// <param name="langCode">Target language of the report.</param>
    /// <param name="report">The statistics of one target language.</param>
    protected void add( string langCode, object report )
    {
      if ( string.IsNullOrEmpty( langCode ) ) throw new ArgumentNullException( "langCode" );
      if ( report == null ) throw new ArgumentNullException( "report" );

      if ( this.ReportsByLang.ContainsKey( langCode ) ) throw new InvalidOperationException( "Report for the specified language is already added." );

      this.ReportsByLang.Add( langCode, report );
    }

    public abstract object CreateAggregated(IList<string> targetLangs);
    public abstract IEnumerable<Guid> ListDocuments();
    public abstract IEnumerable<object> ListContentByDocument();
  }
}

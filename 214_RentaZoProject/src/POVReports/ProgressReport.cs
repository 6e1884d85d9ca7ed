/*
 * Builds per-language progress reports from statistics results and merges them across languages.
 * ProgressReport turns a summary count, per-document infos and per-user counts into rows: each
 * document becomes a ProgressReportItem with a ReportItem for the whole and for each status
 * category, and each user becomes a ProgressByUserReportItem with locked segments subtracted.
 * ProgressReports stores one ProgressReport per language code through the base Report, and
 * CreateAggregated starts from an empty ProgressReport and calls Add for each selected language.
 * Add merges user rows by role and name, and document rows by document guid.
 * ReportDocumentMetaInfo carries document identity; a summary row is marked by an empty guid, and
 * its compact binary form flags empty fields so their values are not written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Bridarix.Utils.Serialization;

namespace RentaZo.Project.POVReports
{
  /// <summary>
  /// One per-user progress row: ReportItem counts plus the confirmed segment count, keyed by role
  /// and user name.
  /// </summary>
  [Serializable]
  public class ProgressByUserReportItem : ReportItem, IComparable<ProgressByUserReportItem>
  {
    /// <summary>
    /// Rows with this name are treated as placeholders: the ProgressReport constructor drops a
    /// whole role level when no row other than this one carries that role.
    /// </summary>
    public const string UnassignedUserName = "#unassigned#";

    /// <summary>
    /// UserName and Role together are the key that ProgressReport.Add matches rows on, and the
    /// order CompareTo sorts by.
    /// </summary>
    public readonly string UserName;
    public readonly ushort Role;

    // Confirmed segment count, for % calculation
    public int ConfirmedSegCount;

    /// <summary>
    /// Starts a row whose counts come from ReportItem's parameterless constructor;
    /// ProgressReport.Add uses it as a fresh target to add another report's row into.
    /// </summary>
    public ProgressByUserReportItem(string userName, ushort role)
    {
      UserName = userName;
      Role = role;
    }

    /// <summary>
    /// Every base count is the user total minus its locked part, so locked segments never count as
    /// work, e.g. 120 segments with 20 locked gives SegmentCount 100.
    /// </summary>
    public ProgressByUserReportItem(StatisticsResult.UserCountInfo uci) : base(
      uci.SegmentCount - uci.LockedSegmentCounts.SegmentCount,
      uci.SourceCharCount - uci.LockedSegmentCounts.SourceCharCount,
      uci.SourceWordCount - uci.LockedSegmentCounts.SourceWordCount,
      uci.SourceTagCount - uci.LockedSegmentCounts.SourceTagCount,
      uci.SourceNonAsianWordCount - uci.LockedSegmentCounts.SourceNonAsianWordCount,
      uci.SourceAsianCharCount - uci.LockedSegmentCounts.SourceAsianCharCount
      )
    {
      UserName = uci.UserName;
      Role = uci.DocumentAssignmentRole;
      // Locked confirmed segments are removed as well, keeping the numerator on the same footing
      // as SegmentCount.
      ConfirmedSegCount = uci.ConfirmedSegmentCount - uci.LockedConfirmedSegmentCount;
    }

    /// <summary>
    /// Rounds down confirmed over unlocked segments, e.g. 37 confirmed of 120 gives 3700 / 120 =
    /// 30.83, returned as 30.
    /// </summary>
    public int GetPercent()
    {
      // Nothing confirmed returns 0 before dividing, so a row with no segments and no
      // confirmations yields 0.
      if (ConfirmedSegCount == 0)
      {
        return 0;
      }
      return (int)Math.Floor(ConfirmedSegCount * 100.0 / this.SegmentCount);
    }

    #region IComparable<ProgressByUserReportItem> Members

    /// <summary>
    /// Orders rows by Role ascending, then by UserName with string.CompareTo. As an explicit
    /// interface implementation it is reached only through
    /// IComparable&lt;ProgressByUserReportItem&gt;, such as the default comparer used by List.Sort.
    /// </summary>
    int IComparable<ProgressByUserReportItem>.CompareTo(ProgressByUserReportItem other)
    {
      if (this.Role == other.Role)
      {
        return this.UserName.CompareTo(other.UserName);
      }
      else
      {
        if (this.Role < other.Role)
          return -1;
        else
          return 1;
      }
    }

    #endregion

    /// <summary>
    /// Sums every count field-by-field but leaves UserName and Role alone, so callers must match
    /// those before merging.
    /// </summary>
    public void Add(ProgressByUserReportItem other)
    {
      this.ConfirmedSegCount += other.ConfirmedSegCount;

      this.SegmentCount += other.SegmentCount;
      this.SourceAsianCharCount += other.SourceAsianCharCount;
      this.SourceCharCount += other.SourceCharCount;
      this.SourceNonAsianWordCount += other.SourceNonAsianWordCount;
      this.SourceTagCount += other.SourceTagCount;
      this.SourceWordCount += other.SourceWordCount;
    }
  }


  [Serializable]
  public class ProgressReport
  {
    private readonly string language;
    private readonly ProgressReportItem summary;
    private readonly List<ProgressReportItem> byDocument;
    private readonly List<ProgressByUserReportItem> byUser;

    public string Language
    {
      get { return this.language; }
    }

    public ProgressReportItem Summary
    {
      get { return this.summary; }
    }

    public List<ProgressReportItem> ByDocument
    {
      get { return this.byDocument; }
    }

    public List<ProgressByUserReportItem> ByUser
    {
      get { return this.byUser; }
    }

    /// <summary>
    /// Empty seed for aggregation; createAggregatred needs a parameterless constructor. Language
    /// stays null, and the summary starts from a zeroed item with an empty guid.
    /// </summary>
    public ProgressReport()
    {
      this.summary = new ProgressReportItem(ReportDocumentMetaInfo.CreateForSummary());
      this.byUser = new List<ProgressByUserReportItem>();
      this.byDocument = new List<ProgressReportItem>();
    }

    public ProgressReport(string lang,
      StatisticsResult.CountInfo summaryInfo,
      IEnumerable<StatisticsResult.DocumentInfo> documentInfos,
      StatisticsResult.UserCounts userCounts
      )
    {
      // An empty code is rejected with ArgumentNullException as well as null.
      if (string.IsNullOrEmpty(lang))
        throw new ArgumentNullException("lang");
      this.language = lang;

      // A null summaryInfo throws inside the ProgressReportItem constructor.
      this.summary = new ProgressReportItem(ReportDocumentMetaInfo.CreateForSummary(), summaryInfo);
      this.byDocument = new List<ProgressReportItem>();
      foreach (StatisticsResult.DocumentInfo di in documentInfos)
      {
        // Each document row takes its counts from the document's analysis group.
        this.ByDocument.Add(new ProgressReportItem(new ReportDocumentMetaInfo(di.DocInfo), di.AnalysisGroup.CountInfo));
      }
      this.byUser = new List<ProgressByUserReportItem>();
      // One row is added per UserCountInfo; duplicates are not merged here.
      foreach (StatisticsResult.UserCountInfo uci in userCounts)
      {
        this.ByUser.Add(new ProgressByUserReportItem(uci));
      }

      //Remove any placeholder records of empty user levels. 
      if (!ByUser.Exists(x => x.UserName != ProgressByUserReportItem.UnassignedUserName && x.Role == 1000))
      {
        // For role 1000, if every row is the unassigned placeholder, all rows of the role go; if a
        // named user exists, the placeholder row stays beside it. Roles 2000 and 3000 follow the
        // same rule below.
        ByUser.RemoveAll(x => x.Role == 1000);
      }

      if (!ByUser.Exists(x => x.UserName != ProgressByUserReportItem.UnassignedUserName && x.Role == 2000))
      {
        ByUser.RemoveAll(x => x.Role == 2000);
      }

      if (!ByUser.Exists(x => x.UserName != ProgressByUserReportItem.UnassignedUserName && x.Role == 3000))
      {
        ByUser.RemoveAll(x => x.Role == 3000);
      }

    }

    /// <summary>
    /// Merges another report into this one: the summary is summed, user rows are matched on Role
    /// and UserName, and document rows on DocumentGuid, each by linear search. Rows without a match
    /// are appended. Language is not changed.
    /// </summary>
    public void Add(ProgressReport other)
    {
      this.summary.Add(other.Summary);
      foreach (ProgressByUserReportItem pburi in other.ByUser)
      {
        bool found = false;
        foreach (ProgressByUserReportItem pburi2 in this.ByUser)
        {
          if (pburi2.Role == pburi.Role && pburi2.UserName == pburi.UserName)
          {
            // The break stops at the first match, so if this report already holds duplicate keys
            // only the first one grows.
            pburi2.Add(pburi);
            found = true;
            break;
          }
        }
        if (!found)
        {
          // No such row, we have to add
          // We first copy the old item so we won't get overflows, incrementing the original one
          ProgressByUserReportItem pburi2 =
            new ProgressByUserReportItem(pburi.UserName, pburi.Role);
          // Adding into a fresh row instead of appending pburi keeps the source report's row
          // object out of this list, so later merges into this report leave the source unchanged.
          pburi2.Add(pburi);
          this.ByUser.Add(pburi2);
        }
      }
      foreach (ProgressReportItem pritem in other.ByDocument)
      {
        bool found = false;
        foreach (ProgressReportItem pritem2 in this.ByDocument)
        {
          // Summary rows all carry Guid.Empty, so any such rows merge with each other.
          if (pritem2.DocumentInfo.DocumentGuid == pritem.DocumentInfo.DocumentGuid)
          {
            pritem2.Add(pritem);
            found = true;
            break;
          }
        }
        if (!found)
        {
          // No such row, we have to add
          // We first copy the old item so we won't get overflows, incrementing the original one
          ProgressReportItem pritem2 = new ProgressReportItem(pritem.DocumentInfo.Clone());
          // The meta info is cloned so the new row owns its own copy; its counts begin from the
          // internal zeroing constructor before the source counts are added.
          pritem2.Add(pritem);
          this.ByDocument.Add(pritem2);
        }
      }
    }
  }


  [Serializable]
  public class ProgressReportItem
  {
    /// <summary>
    /// Identifies the row; a Guid.Empty DocumentGuid makes IsSummary return true.
    /// </summary>
    public readonly ReportDocumentMetaInfo DocumentInfo;

    public readonly ReportItem All;

    public readonly ReportItem NotStarted;
    public readonly ReportItem PreTranslated;
    public readonly ReportItem Fragments;
    public readonly ReportItem Edited;
    public readonly ReportItem Rejected;

    public readonly ReportItem Confirmed;
    /// <summary>
    /// OptionalField lets deserialization accept data without this field; OnDeserializedMethod then
    /// fills it.
    /// </summary>
    [OptionalField]
    public readonly ReportItem Reviewer1Confirmed;

    public readonly ReportItem Proofread;
    public readonly ReportItem Locked;
    public readonly ReportItem XTranslated;

    [OptionalField]
    public readonly ReportItem MTTranslated;

    /// <summary>
    /// Builds a ProgressReportItem with all ReportItem fields initialized to zero
    /// </summary>
    /// <param name="documentInfo"></param>
    internal ProgressReportItem(ReportDocumentMetaInfo documentInfo)
    {
      this.DocumentInfo = documentInfo;
      this.All = new ReportItem();

      this.NotStarted = new ReportItem();
      this.PreTranslated = new ReportItem();
      this.Fragments = new ReportItem();
      this.Edited = new ReportItem();
      this.Rejected = new ReportItem();

      this.Confirmed = new ReportItem();
      this.Reviewer1Confirmed = new ReportItem();

      this.Proofread = new ReportItem();
      this.Locked = new ReportItem();
      this.XTranslated = new ReportItem();
      this.MTTranslated = new ReportItem();
    }

    /// <summary>
    /// Only statisticsCounts is checked for null; documentInfo is stored as given.
    /// </summary>
    public ProgressReportItem(ReportDocumentMetaInfo documentInfo, StatisticsResult.CountInfo statisticsCounts)
    {
      if (statisticsCounts == null)
        throw new ArgumentNullException("statisticsCounts");

      this.DocumentInfo = documentInfo;

      this.All = ReportItem.CreateFrom(statisticsCounts.All);

      // Distribute statuses
      this.NotStarted = ReportItem.CreateFrom(statisticsCounts.CountStatusReport.NotStarted);
      this.PreTranslated = ReportItem.CreateFrom(statisticsCounts.CountStatusReport.Pretranslated);
      this.Fragments = ReportItem.CreateFrom(statisticsCounts.CountStatusReport.FragAssembled);
      this.Edited = ReportItem.CreateFrom(statisticsCounts.CountStatusReport.Edited);
      this.Rejected = ReportItem.CreateFrom(statisticsCounts.CountStatusReport.Rejected);

      this.Confirmed = ReportItem.CreateFrom(statisticsCounts.CountStatusReport.Confirmed);
      this.Reviewer1Confirmed = ReportItem.CreateFrom(statisticsCounts.CountStatusReport.Reviewer1Confirmed);

      this.Proofread = ReportItem.CreateFrom(statisticsCounts.CountStatusReport.Proofread);
      // Locked and XTranslated come from top-level counts, while the other categories come from
      // CountStatusReport.
      this.Locked = ReportItem.CreateFrom(statisticsCounts.Locked);
      this.XTranslated = ReportItem.CreateFrom(statisticsCounts.XTranslated);
      this.MTTranslated = ReportItem.CreateFrom(statisticsCounts.CountStatusReport.MTTranslated);
    }

    /// <summary>
    /// Sums every category pairwise into this row's own ReportItem objects; DocumentInfo is left
    /// unchanged.
    /// </summary>
    internal void Add(ProgressReportItem other)
    {
      this.All.Add(other.All);
      this.NotStarted.Add(other.NotStarted);
      this.PreTranslated.Add(other.PreTranslated);
      this.Fragments.Add(other.Fragments);
      this.Edited.Add(other.Edited);
      this.Rejected.Add(other.Rejected);
      this.Confirmed.Add(other.Confirmed);
      this.Reviewer1Confirmed.Add(other.Reviewer1Confirmed);
      this.Proofread.Add(other.Proofread);
      this.Locked.Add(other.Locked);
      this.XTranslated.Add(other.XTranslated);
      this.MTTranslated.Add(other.MTTranslated);
    }

    public bool IsSummary()
    {
      return this.DocumentInfo.IsSummary();
    }

    // After deserialization, Reviewer1Confirmed may not be initialized
    [OnDeserialized]
    internal void OnDeserializedMethod(StreamingContext context)
    {
      if (this.Reviewer1Confirmed == null)
      {
        // The field is readonly, so it is set through reflection, since normal assignment is
        // allowed only in a constructor. The same applies to MTTranslated below.
        typeof(ProgressReportItem).GetField("Reviewer1Confirmed").SetValue(this, new ReportItem());
      }
      if (this.MTTranslated == null)
      {
        typeof(ProgressReportItem).GetField("MTTranslated").SetValue(this, new ReportItem());
      }
    }

  }

  /// <summary>
	/// Represents a collection of progress reports. Can be saved as a
	/// report template.
	/// </summary>
  [Serializable]
  public class ProgressReports : Report
  {
    /// <summary>
    /// Creates progress reports.
    /// </summary>
    /// <param name="info">Information about the new report.</param>
    /// <param name="settings">Settings to calculate the report with.</param>
    public ProgressReports(ReportInfo info, ReportSettings settings)
      : base(info, settings)
    {
      // The constructor changes the passed info object, marking it as a progress report and then
      // calling its SetFileNameForNewInfo.
      info.ReportType = ReportType.Progress;
      info.SetFileNameForNewInfo();
    }

    public void Add(string langCode, ProgressReport report)
    {
      // Only non-summary rows count toward NumberOfDocuments.
      info.NumberOfDocuments += report
        .ByDocument
        .Where(doc => !doc.IsSummary())
        .Count();
      // The base add throws if a report for this language code is already stored.
      this.add(langCode, report);
    }

    /// <summary>
    /// Shared delegate that ListDocuments and ListContentByDocument use to reach each language
    /// report's document rows.
    /// </summary>
    private static readonly Func<ProgressReport, IEnumerable<ProgressReportItem>> listDocs =
      report => report.ByDocument;

    #region Report Members

    public override object CreateAggregated(IList<string> targetLangs)
    {
      // Languages in targetLangs with no stored report are skipped; the result's Language stays
      // null.
      return this.createAggregatred<ProgressReport>(targetLangs, delegate (ProgressReport aggregate, ProgressReport other)
      {
        aggregate.Add(other);
      });
    }

    public override IEnumerable<Guid> ListDocuments()
    {
      // Collects guids of non-summary rows across all languages into a list. A document present in
      // several language reports appears once per report.
      return this.listDocuments<ProgressReport, ProgressReportItem>(
        listDocs,
        reportItem => reportItem.DocumentInfo.DocumentGuid,
        reportItem => !reportItem.IsSummary());
    }

    public override IEnumerable<object> ListContentByDocument()
    {
      // Yields each language report's ByDocument rows in dictionary order, lazily.
      return this.enumerateByDocumentResults<ProgressReport, ProgressReportItem>(listDocs);
    }

    #endregion
  }


  /// <summary>
  /// Contains the document info for a POV report. This should only contain
  /// information that is from the original context of the source document; the
  /// version of the analyzed document, the source language, the target language
  /// and the file name under which it was analyzed. The display name also belongs
  /// here, as it might not be the same as the document file name.
  /// </summary>
  [Serializable]
  public class ReportDocumentMetaInfo : Bridarix.Utils.Serialization.ICompactSerializable
  {
    /// <summary>
    /// Document name displayed by the project as in the document list.
    /// </summary>
    public string DocumentName;

    /// <summary>
    /// Guid.Empty marks a summary row, as CreateForSummary, IsSummary and the compact form rely on.
    /// </summary>
    public Guid DocumentGuid;

    /// <summary>
    /// Target language of the document.
    /// </summary>
    public string TargetLang;

    /// <summary>
    /// major/minor version of the document. Used to determine if this analysis
    /// was for the version we're looking at now, or older/newer, so lines must be delimited. 
    /// If the version is not known, both are set to -1.
    /// </summary>
    public int MajorVer;
    public int MinorVer;

    /// <summary>
    /// Source path of the document. Path will be like [fr-FR] x\y\z.html.sdlxliff .
    /// </summary>
    public string DocumentFilePath;

    /// <summary>
    /// Translator, reviewer1 and reviewer2 names
    /// </summary>
    public string TranslatorName;
    public string Reviewer1Name;
    public string Reviewer2Name;


    /// <summary>
    /// Used by CreateForSummary, which sets only the guid and name; the other strings stay null and
    /// the versions stay 0.
    /// </summary>
    private ReportDocumentMetaInfo()
    {
    }
    /// <summary>
    /// Constructor targetted at use on the server-side.
    /// </summary>
    /// <param name="doci">The document (base) object from the server model.</param>
    public ReportDocumentMetaInfo(RentaZo.CoreStructures.IDocumentInfo doci)
    {
      this.DocumentName = doci.DisplayName;
      this.DocumentGuid = doci.IdentifyingGuid;
      this.TargetLang = doci.TargetLangCode;
      this.TranslatorName = doci.TranslatorName;
      this.Reviewer1Name = doci.Reviewer1Name;
      this.Reviewer2Name = doci.Reviewer2Name;

      // Prefixes the target code in brackets, e.g. target fr-FR and path x\y.html give "[fr-FR]
      // x\y.html".
      this.DocumentFilePath = "[" + doci.TargetLangCode + "] " + doci.SourceFilePath;
      this.MajorVer = doci.MajorVersion;
      this.MinorVer = doci.MinorVersion;
    }

    /// <summary>
    /// Constructor targetted at use on the server-side.
    /// </summary>
    /// <param name="doci">The base document.</param>
    /// <param name="slice">A subdocument of the doc.</param>
    public ReportDocumentMetaInfo(RentaZo.CoreStructures.IDocumentInfo doci, RentaZo.CoreStructures.IDocumentSliceInfo slice)
    {
      // Row indexes are shown 1-based, e.g. FirstRowIndex 0 and LastRowIndex 49 give "[1-50] "
      // before the display name. The slice id replaces the document guid, and DocumentFilePath and
      // the versions are not set.
      this.DocumentName = string.Format("[{1}-{2}] {0}", doci.DisplayName, slice.FirstRowIndex + 1, slice.LastRowIndex + 1);
      this.DocumentGuid = slice.SliceId;
      this.TargetLang = doci.TargetLangCode;
      this.TranslatorName = slice.TranslatorName;
      this.Reviewer1Name = slice.Reviewer1Name;
      this.Reviewer2Name = slice.Reviewer2Name;
    }

    /// <summary>
    /// Creates a document info for a summary value, that is, there are values
    /// that are not tied to any particular document. This can be done in the
    /// statistics calculation code.
    /// </summary>
    public static ReportDocumentMetaInfo CreateForSummary()
    {
      return new ReportDocumentMetaInfo()
      {
        DocumentGuid = Guid.Empty,
        DocumentName = ""
      };
    }

    internal bool IsSummary()
    {
      return this.DocumentGuid == Guid.Empty;
    }

    /// <summary>
    /// Memberwise copy; the fields are strings, a Guid and ints, so the copy shares nothing that
    /// can be changed in place.
    /// </summary>
    internal ReportDocumentMetaInfo Clone()
    {
      return (ReportDocumentMetaInfo)this.MemberwiseClone();
    }

    #region ICompactSerializable Members

    /// <summary>
    /// Writes the flags first, then only the fields whose flag is clear, in the same order the
    /// ByteBuffer constructor reads them back. Null and empty strings both set a flag, so they load
    /// as string.Empty.
    /// </summary>
    public void CompactSave(ByteBuffer buf)
    {
      var flagger = new CompactSerializationHelper(buf, false, false);
      if (string.IsNullOrEmpty(DocumentName))
        flagger.SetFlag(1);
      if (this.DocumentGuid == Guid.Empty)
        flagger.SetFlag(2);
      if (string.IsNullOrEmpty(TargetLang))
        flagger.SetFlag(3);
      // One flag covers both versions: when MajorVer is 0 or less, neither is written and both
      // load as -1, e.g. 0 and 3 return as -1 and -1.
      if (MajorVer <= 0)
        flagger.SetFlag(4);
      if (string.IsNullOrEmpty(DocumentFilePath))
        flagger.SetFlag(5);
      if (string.IsNullOrEmpty(TranslatorName))
        flagger.SetFlag(6);
      if (string.IsNullOrEmpty(Reviewer1Name))
        flagger.SetFlag(7);
      if (string.IsNullOrEmpty(Reviewer2Name))
        flagger.SetFlag(8);

      flagger.SaveFlags();

      if (!string.IsNullOrEmpty(DocumentName))
        buf.WriteString(DocumentName);
      if (this.DocumentGuid != Guid.Empty)
        buf.WriteGUID(DocumentGuid);
      if (!string.IsNullOrEmpty(TargetLang))
        buf.WriteString(TargetLang);
      if (MajorVer > 0)
      {
        buf.WriteCompactNumber(MajorVer);
        buf.WriteCompactNumber(MinorVer);
      }
      if (!string.IsNullOrEmpty(DocumentFilePath))
        buf.WriteString(DocumentFilePath);
      if (!string.IsNullOrEmpty(TranslatorName))
        buf.WriteString(TranslatorName);
      if (!string.IsNullOrEmpty(Reviewer1Name))
        buf.WriteString(Reviewer1Name);
      if (!string.IsNullOrEmpty(Reviewer2Name))
        buf.WriteString(Reviewer2Name);
    }
    public ReportDocumentMetaInfo(ByteBuffer buf)
    {
      // Reading order must match CompactSave exactly; any field read out of order shifts every
      // later value.
      var flagger = new CompactSerializationHelper(buf);

      if (flagger.IsFlagSet(1))
        this.DocumentName = string.Empty;
      else
        this.DocumentName = buf.ReadString();

      if (flagger.IsFlagSet(2))
        this.DocumentGuid = System.Guid.Empty;
      else
        this.DocumentGuid = buf.ReadGUID();

      if (flagger.IsFlagSet(3))
        this.TargetLang = string.Empty;
      else
        this.TargetLang = buf.ReadString();

      if (flagger.IsFlagSet(4))
        this.MajorVer = this.MinorVer = -1;
      else
      {
        MajorVer = buf.ReadCompactNumber();
        MinorVer = buf.ReadCompactNumber();
      }

      if (flagger.IsFlagSet(5))
        this.DocumentFilePath = string.Empty;
      else
        this.DocumentFilePath = buf.ReadString();

      if (flagger.IsFlagSet(6))
        this.TranslatorName = string.Empty;
      else
        this.TranslatorName = buf.ReadString();

      if (flagger.IsFlagSet(7))
        this.Reviewer1Name = string.Empty;
      else
        this.Reviewer1Name = buf.ReadString();

      if (flagger.IsFlagSet(8))
        this.Reviewer2Name = string.Empty;
      else
        this.Reviewer2Name = buf.ReadString();

      // When the helper reports skip bytes, SkipToEndOfSkipRegion moves past the rest of that
      // region after the eight fields have been read.
      if (flagger.GetSkipBytes())
        flagger.SkipToEndOfSkipRegion();
    }

    #endregion
  }
}

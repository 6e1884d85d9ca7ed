using System;
using System.Runtime.Serialization;
using Bridarix.Utils;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.RowDecorations;

namespace RentaZo.Termbase.Common
{
  /// <summary>
  /// One hit in a termbase search. When searcing for multi-word terms, the
  /// start and length will refer to the whole match, while the Source term and 
  /// target term will contain only the relevant part of the match.
  /// </summary>
  /// <example>
  /// Performing search for 'car place' with an exact hit of the termbase term 
  /// 'car parking place' in the <see cref="TextPair"/> will return a TbHit with
  /// start=0 and length=8, but Source Term='car parking place', Target Term is 
  /// (according to termbase translations).
  /// </example>
  [Serializable]
  public class TBHit : ITextPairProvider, IHighlightSourceWithPosition
  {
    TBEntry entry;
    string sourceLang;
    int sourceTermIndex;
    string sourceTerm;
    string targetLang;
    int targetTermIndex;
    string targetTerm;
    int matchRate;
    int startPosInSegment;
    int lengthInSegment;
    string qTermWebAddress;

    /// <summary>
    /// ProjectInfo does not survive serialization. The termbase name is kept separately in
    /// sourceTBName so it is still available after a round trip.
    /// </summary>
    [NonSerialized]
    TBProjectInfo projectInfo;

    [OptionalField]
    public int Rank = 1000;

    string sourceTBName;

    Guid tbGuid;

    bool sourceTBIsReadOnly; //if true, this TBHit comes from a read only resource

    public TBHit(TBEntry entry, string sourceLang, int sourceTermIndex, string sourceTerm, string targetLang, int targetTermIndex, 
      string targetTerm, int matchRate, CharIndex startPosInSegment, int lengthInSegment)
    {
      this.entry = entry;
      this.sourceLang = sourceLang;
      this.sourceTermIndex = sourceTermIndex;
      this.sourceTerm = sourceTerm;
      this.targetLang = targetLang;
      this.targetTermIndex = targetTermIndex;
      this.targetTerm = targetTerm;
      this.matchRate = matchRate;
      // The position is stored as a plain character offset taken from CharIndex.Value, and the
      // StartPosInSegment getter wraps it again.
      this.startPosInSegment = startPosInSegment.Value;
      this.lengthInSegment = lengthInSegment;
    }



    public static TBHit CreateTBHitFromEngine(TBEntry entry, string sourceLang, int sourceTermIndex, string sourceTerm, string targetLang, int targetTermIndex,
      string targetTerm, int matchRate, int startPosInSegment, int lengthInSegment)
    {
      return new TBHit(entry, sourceLang, sourceTermIndex, sourceTerm, targetLang, targetTermIndex,
      targetTerm, matchRate, startPosInSegment, lengthInSegment);
    }
    #region TBHit data change

    /// <summary>
    /// Clone your own data.
    /// </summary>
    public TBHit Clone()
    {
      // The copy carries the guid, name, read-only flag and web address, but not ProjectInfo, and
      // Rank goes back to its default of 1000.
      return new TBHit(entry, sourceLang, sourceTermIndex, sourceTerm, targetLang, targetTermIndex,
      targetTerm, matchRate, this.StartPosInSegment, this.lengthInSegment)
        { tbGuid = tbGuid, sourceTBName = sourceTBName, SourceTBIsReadOnly = this.sourceTBIsReadOnly,
        qTermWebAddress = this.qTermWebAddress};
    }

    /// <summary>
    /// Changes the lengt of the tbhit
    /// </summary>
    public void ChangeLengthInSegment(int newLengthInSegment)
    {
      this.lengthInSegment = newLengthInSegment;
    }
    #endregion
    #region ITextPairProvider Members

    public string GetTooltip()
    {
      return Description;
    }

    public ITextPairProvider GetCreatorObject()
    {
      return this;
    }

    #endregion

    #region IHighlightSource Members

    public Segment GetText1
    {
      get { return SegmentBuilder.CreateFromString(SourceTerm); }
    }

    public Segment GetText2
    {
      get { return SegmentBuilder.CreateFromString(TargetTerm); }
    }

    #endregion

    public string Description
    {
      get
      {
        // The entry is read on every call, so a hit built with a null entry fails here and in
        // GetTooltip.
        string result = "EntryID: " + (entry.ID).ToString() + "\n";
        result += "Domain: " + entry.Domain + "\n";
        result += "Subject: " + entry.Subject + "\n";
        result += "Creator: " + entry.Creator + "\n";
        result += "Created: " + entry.Created.ToString() + "\n";
        result += "Modifier: " + entry.Modifier + "\n";
        result += "LastModified: " + entry.LastModified.ToString() + "\n";
        result += "Note: " + entry.Note + "\n";
        return result;
      }
    }

    public string SourceTerm { get { return sourceTerm; } }
    /// <summary>
    /// Null is returned as an empty string, so highlighting and GetText2 always get a string.
    /// </summary>
    public string TargetTerm { get { return targetTerm == null ? "" : targetTerm; } }
    public TBEntry Entry { get { return entry; } }

    public string SourceLanguage { get { return sourceLang; } }
    public int SourceTermIndex { get { return sourceTermIndex; } }
    public string TargetLanguage { get { return targetLang; } }
    public int TargetTermIndex { get { return targetTermIndex; } }

    public int MatchRate { get { return matchRate; } }
    public CharIndex StartPosInSegment { get { return startPosInSegment; } }

    public int LengthInSegment { get { return lengthInSegment; } }

    /// <summary>
    /// Qterm web address
    /// </summary>
    public string QTermWebAddress
    {
      get { return qTermWebAddress; }
      set { qTermWebAddress = value; }
    }

    public TBProjectInfo ProjectInfo
    {
      get
      {
        return projectInfo;
      }
      set
      {
        projectInfo = value;
        // A name set earlier, through SourceTBName or a clone, takes priority. The project's
        // database name only fills an empty one.
        if (string.IsNullOrEmpty(this.sourceTBName))
        {
          sourceTBName = projectInfo.GlobalInfo.Name;
        }
      }
    }

    public string SourceTBName
    {
      get { return sourceTBName; }
      set { sourceTBName = value; }
    }

    public bool SourceTBIsReadOnly
    {
      get { return sourceTBIsReadOnly; }
      set { sourceTBIsReadOnly = value; }
    }

    public Guid TBGuid
    {
      get { return tbGuid; }
      set { tbGuid = value; }
    }

    /// <summary>
    /// Position and length are replaced together, because they describe a single span of the
    /// segment.
    /// </summary>
    public void CorrectPositionInHit(CharIndex startpos, int len)
    {
      this.startPosInSegment = startpos.Value;
      this.lengthInSegment = len;
    }

    
  }

}

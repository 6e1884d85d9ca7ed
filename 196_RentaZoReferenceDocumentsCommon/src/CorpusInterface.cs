/*
 * Defines the plain data carriers passed between corpus search, indexing, storage and migration
 * code. IndexedRow records one search hit with its segments, language codes, penalty and source
 * details, and LookupSourceInfoBase holds those source details. Index changes are described by
 * SegmentToIndex, where the constructor chosen decides the action and which fields get filled.
 * CorpusBinaryRow carries raw source, target and tag blobs, and CorpusMigrationReport gathers
 * counts and per-document errors from a corpus migration.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using System.ComponentModel;

using RentaZo.CoreStructures;
using RentaZo.Security.Model;
using RentaZo.Common.Framework;

using Bridarix.Utils;

namespace RentaZo.ReferenceDocuments.Common
{
  /// <summary>
  /// This class is used to save the results of Corpus searches.
  /// </summary>
  public class IndexedRow
  {
    public int RetrievalInfoIdx;
    public Segment SourceSeg;
    public string SourceLangCode;
    public Segment TargetSeg;
    public string TargetLangCode;
    public int MetaPenalty;

    public LookupSourceInfoBase SourceInfo;

    public IndexedRow(int retrievalInfoIdx, Segment sourceSeg,
      string sourceLangCode, Segment targetSeg, string targetLangCode, int metaPenalty,
      LookupSourceInfoBase sourceInfo)
    {
      this.RetrievalInfoIdx = retrievalInfoIdx;
      this.SourceSeg = sourceSeg;
      this.SourceLangCode = sourceLangCode;
      this.TargetSeg = targetSeg;
      this.TargetLangCode = targetLangCode;
      this.MetaPenalty = metaPenalty;
      this.SourceInfo = sourceInfo;
    }

    /// <summary>
    /// Leaves every field at its default, with null references and zero numbers, for code that
    /// fills the fields one by one.
    /// </summary>
    public IndexedRow()
    { }
  }

  /// <summary>
  /// Describes where a hit came from: the corpus document, its row and its metadata. All fields are
  /// public, and any left unset keep their defaults.
  /// </summary>
  public class LookupSourceInfoBase
  {
    public uint CorpusDocumentId;
    public string DocumentName;
    public Guid DocumentGuid; 
    public uint DocRowIdx;
    public bool AlignmentFinished;
    public CorpusHitSources HitSource;
    public DateTime LastModified;
    public string UserName;
    public string[] Keywords;
    public string Description;
  }

  /// <summary>
  /// Immutable pair of a segment id and an upper estimate of its match rate, both fixed at
  /// construction.
  /// </summary>
  public class RetrievalInfo
  {
    public readonly uint SegmentId;
    public readonly int MatchRateUpperEstimate;

    public RetrievalInfo(uint segmentId, int matchRateUpperEstimate)
    {
      this.SegmentId = segmentId;
      this.MatchRateUpperEstimate = matchRateUpperEstimate;
    }
  }

  /// <summary>
  /// Describes one pending change to an index. Each constructor sets Action and only the fields
  /// that action uses, so the rest stay null, zero or DateTime.MinValue.
  /// </summary>
  public class SegmentToIndex
  {
    public enum Actions { Index, Unindex, UpdateContextPre, UpdateContextPost, UpdateLastModified };
    public readonly Actions Action;
    public readonly uint SegmentId;
    public readonly DateTime LastModified;
    public readonly Segment Segment;
    public readonly string ContextID;
    public readonly uint ContextHashPre;
    public readonly uint ContextHashPost;

    /// <summary>
    /// Unindex request: only SegmentId and Segment are set.
    /// </summary>
    public SegmentToIndex(uint segmentId, Segment segment)
    {
      Action = Actions.Unindex;
      SegmentId = segmentId;
      Segment = segment;
    }
    /// <summary>
    /// Index request: this is the only overload that sets ContextID and both context hashes
    /// together.
    /// </summary>
    public SegmentToIndex(uint segmentId, DateTime lastModified, Segment segment, string contextID, uint contextHashPre, uint contextHashPost)
    {
      Action = Actions.Index;
      SegmentId = segmentId;
      LastModified = lastModified;
      Segment = segment;
      ContextID = contextID;
      ContextHashPre = contextHashPre; ContextHashPost = contextHashPost;
    }
    /// <summary>
    /// Context update: updatePre true gives UpdateContextPre with ContextHashPre set to ctxtHash
    /// and ContextHashPost left at 0, and false gives UpdateContextPost with the reverse.
    /// </summary>
    public SegmentToIndex(uint segmentId, uint ctxtHash, bool updatePre)
    {
      Action = updatePre ? Actions.UpdateContextPre : Actions.UpdateContextPost;
      SegmentId = segmentId;
      if (updatePre) ContextHashPre = ctxtHash;
      else ContextHashPost = ctxtHash;
    }
    /// <summary>
    /// Timestamp-only update: no segment is carried, so Segment stays null.
    /// </summary>
    public SegmentToIndex(uint segmentId, DateTime lastModified)
    {
      Action = Actions.UpdateLastModified;
      SegmentId = segmentId;
      LastModified = lastModified;
    }
  }

  /// <summary>
  /// Raw source, target and tag bytes of one corpus row, each paired with a blob id.
  /// </summary>
  public class CorpusBinaryRow
  {
    public readonly uint BlobIdSource;
    public readonly byte[] BlobSource;

    public readonly uint BlobIdTarget;
    public readonly byte[] BlobTarget;

    public readonly uint BlobIdTag;
    public readonly byte[] BlobTag;

    /// <summary>
    /// Without explicit ids, every blob id is set to SpecialItemIds.None.
    /// </summary>
    public CorpusBinaryRow(byte[] blobSource, byte[] blobTarget, byte[] blobTag)
    {
      this.BlobIdSource = SpecialItemIds.None;
      this.BlobSource = blobSource;
      this.BlobIdTarget = SpecialItemIds.None;
      this.BlobTarget = blobTarget;
      this.BlobIdTag = SpecialItemIds.None;
      this.BlobTag = blobTag;
    }

    public CorpusBinaryRow(uint idSource, byte[] blobSource, uint idTarget, byte[] blobTarget, uint idTag, byte[] blobTag)
    {
      this.BlobIdSource = idSource;
      this.BlobSource = blobSource;

      this.BlobIdTarget = idTarget;
      this.BlobTarget = blobTarget;

      this.BlobIdTag = idTag;
      this.BlobTag = blobTag;
    }
  }

  public class CorpusDocMigrationError
  {
    public RefDocType DocumentType;
    public string DocumentName;
    public Guid DocumentGuid;
    public bool FailedCompletely;
    public Exception Exception;
  }

  public class CorpusMigrationReport
  {
    public CorpusMigrationResult CorpusMigrationResult;
    public Exception FatalException;
    /// <summary>
    /// True only for PartialSuccess or Success; any other result gives false.
    /// </summary>
    public bool MigrationSucceeded
    {
      get
      {
        return CorpusMigrationResult == CorpusMigrationResult.PartialSuccess ||
          CorpusMigrationResult == CorpusMigrationResult.Success;
      }
    }
    public int MonoLingDocCount;
    /// <summary>
    /// Failure counters start at -1 while document counts start at 0, so a reader should treat a
    /// negative value as not yet set rather than as a count.
    /// </summary>
    public int MonoLingDocsFailed = -1;
    public int MonoLingPreviewFailed = -1;

    public int BiLingDocCount;
    public int BiLingDocsFailed = -1;
    public int BiLingPreviewFailed = -1;

    public int AlignmentDocCount;
    public int AlignmentDocsFailed = -1;

    public int SegmentsMigrated;
    public int SegmentsLost;
    /// <summary>
    /// Starts as an empty list, so errors can be added without a null check.
    /// </summary>
    public List<CorpusDocMigrationError> DocMigrationErrors = new List<CorpusDocMigrationError>();
  }
}

using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.CoreStructures;
using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk; // the Ex* structures are 148's (ExcelXmlIo is in no part)
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.DocConverterFramework {
  /// <summary>
  /// Provides methods to transform the previous row, segment, tag and comment structures in a
  /// currenct one
  /// </summary>
  public class ExSegmentCollectionToRowAdapter {
    public List<TranslationRowImpl> Rows;
    public LabelTransformationDictionary LabelDictionary;


    /// <summary>
    /// source, target and status are indexed in parallel and must be at least as long as source, or
    /// the indexer fails.
    /// </summary>
    public ExSegmentCollectionToRowAdapter(ExSegmentCollection source, ExSegmentCollection target, ExTranslationStatusCollection status, string defaultCommentCreatorUser) {
      LabelDictionary = new LabelTransformationDictionary();
      Rows = new List<TranslationRowImpl>();

      var rowStatusConverter = new RowStatusConverter();
      for (int i = 0; i < source.Count; i++) {
        Rows.Add(UpgradeTranslationRow(rowStatusConverter, source[i], target[i], status[i], defaultCommentCreatorUser));
      }

      // Replaces the empty dictionary from above with the one collected while converting all rows.
      LabelDictionary = rowStatusConverter.GetLabelTransformationDictionary();

      // we need to execute this after processing the row list, because intra-row
      // references between translatableAttrs could still be missing
      FixTranslatableAttrReferences(Rows);
    }


    /// <summary>
    /// Builds a current translation row from a legacy source segment, target segment and row status.
    /// </summary>
    public static TranslationRowImpl UpgradeTranslationRow(RowStatusConverter statusConverter, ExSegment legacySrcSeg, ExSegment legacyTrgSeg, ExTranslationSegmentStatus legacyRowState, string defaultCommentCreatorUser) {
      RowMeta meta;
      RowDecorationImpl decoration;
      statusConverter.UpgradeRowStatus(legacyRowState, legacySrcSeg, out meta, out decoration, defaultCommentCreatorUser);
      return new TranslationRowImpl(ExSegmentConverter.UpgradeSegment(legacySrcSeg), ExSegmentConverter.UpgradeSegment(legacyTrgSeg), meta, decoration);
    }


    /// <summary>
    /// As opposed to previous ID systems of rentazo, the new system references to rows by their guid. I made a quick
    /// and dirty solution so that the translatableattr's reference is properly refetched after a conversion.
    /// </summary>
    public static void FixTranslatableAttrReferences(List<TranslationRowImpl> rows) {
      // Row IDs are collected once, so a relative offset can be turned into the GUID of another
      // row.
      var rowIds = rows.Select(row => row.RowID).ToArray();

      for (int i = 0; i < rows.Count; i++) {
        var source = FixSegmentTranslatableAttributeRowIds(rows[i].Source, i, rowIds);
        var target = FixSegmentTranslatableAttributeRowIds(rows[i].Target, i, rowIds);

        // A row is rebuilt only when at least one side changed. A null result means the segment
        // had no translatable attributes.
        if (source != null || target != null) {
          rows[i] = new TranslationRowImpl(source ?? rows[i].Source, target ?? rows[i].Target, rows[i].Meta, rows[i].__Decoration);
        }
      }
    }


    /// <summary>
    /// Returns null when nothing needs replacing. Otherwise it returns a new segment in which each
    /// separate-row attribute points to a real row GUID.
    /// </summary>
    public static Segment FixSegmentTranslatableAttributeRowIds(Segment segment, int currentRowIdx, Guid[] rowIds) {
      //Has translatable attribute
      if (segment.FinalITags != null && segment.FinalITags.Any(t => t.Attributes != null && t.Attributes.Any(a => a.IsSeparateRowTranslatable))) {
        var replacementTags = new List<InlineTag>();
        var replacementTagPositions = new List<int>();
        { //access
          for (int i = 0; i < segment.FinalText.Length; i++) //We iterate this way, because we want to replace the tags by the same index as the positions
          {
            if (segment.FinalView[i].IsInlineTag) //Is tag? (we can't cast or convert this towards inlinetag if we don't check first)
            {
              var inlineTag = segment.FinalView.GetInlineTagAtPos(i);
              if (inlineTag.Attributes.Any(a => a.IsSeparateRowTranslatable)) //this tag has a translatable attribute nomatter on which attrvalpair
              {
                var attributes = new List<AttrValPair>();
                foreach (var attrValPair in inlineTag.Attributes) {
                  if (attrValPair.IsSeparateRowTranslatable) {
                    // The first four bytes of the stored GUID hold a signed offset relative to the
                    // current row. For example, offset 2 at row 5 resolves to rowIds[7]. An offset
                    // outside the row list throws.
                    var offset = BitConverter.ToInt32(attrValPair.ValueRowGuid.ToByteArray().Take(4).ToArray(), 0);
                    attributes.Add(new AttrValPair(attrValPair.Name, rowIds[currentRowIdx + offset]));
                  }
                  else
                    attributes.Add(attrValPair);
                }
                replacementTags.Add(new InlineTag(inlineTag.TagType, inlineTag.Name, attributes.ToArray()));
                replacementTagPositions.Add(i);
              }
            }
          }
        }
        //Let's reuse the logic of replacing inline tags because we basically need to generate a new segment with
        //the replacement tags too
        return SegmentBuilder.ReplaceInlineTags(segment, replacementTagPositions, replacementTags);
      }
      return null;
    }
  };

#if EX_REPEATS_OF_148_SDK // repeat of 148's RentaZo.DocConverterFramework.Sdk.ExChangeTrackInfo (built)
  public class ExChangeTrackInfo {
    public int Start;
    public int Length;
    public bool IsDeletion;
    public string Author;
    public Bridarix.Utils.TimeStamp TimeStamp;
  }
#endif

#if EX_REPEATS_OF_148_SDK // repeat of 148's RentaZo.DocConverterFramework.Sdk.ExCharFormat (built)
  /// <summary>
  /// This is the data structure that carries the character formatting information for a specific ExSegment (TuView)
  /// Important: We do not argumentation check if this char formatting intersects with tags etc.
  /// When writing to converted rows, you need to check intersection yourself. The primary reason
  /// of its existance now is virtual char format support in rentazo.
  /// </summary>
  [Serializable]
  public struct ExCharFormat : IComparable<ExCharFormat> {
    public int Start;
    public int Length;
    public ExCharFormatType FormatType; // the character formatting type that is to be converted into mq specific format

    public ExCharFormat(ExCharFormatType formatType) {
      Start = 0;
      Length = 0;
      FormatType = formatType;
    }

    public ExCharFormat(ExCharFormatType formatType, int start, int length) {
      this.Start = start;
      this.Length = length;
      this.FormatType = formatType;
    }

    public bool Equals(ExCharFormat cf) {
      return Start == cf.Start && Length == cf.Length && FormatType == cf.FormatType;
    }

    /// <summary>
    /// Simple comparer to sort charformattings in an organized way in the ExTranslationDecoration
    /// </summary>
    /// <param name="other">The other</param>
    /// <returns>0 if equal by position and formatting type, -1 if it should stand before the other in an ordered collection, 1 if not</returns>
    public int CompareTo(ExCharFormat other) {
      if (this.Start < other.Start) {
        return -1;
      }

      if (this.Start == other.Start) {
        if (this.Length < other.Length) {
          return -1;
        }

        if (this.Length == other.Length) {
          if (this.FormatType < other.FormatType) {
            return -1;
          }

          if (this.FormatType == other.FormatType) {
            return 0;
          }

          return 1;
        }

        return 1;
      }

      return 1;
    }
  }

#endif

#if EX_REPEATS_OF_148_SDK // repeat of 148's RentaZo.DocConverterFramework.Sdk.ExInsertedMatch (built)
  /// <summary>
  /// Represents matches inserted by the export process in a segment
  /// </summary>
  public class ExInsertedMatch {
    public const Byte MatchTypeFuzzy = 0;
    public const Byte MatchTypeMT = 1;
    public const Byte MatchTypeXTranslate = 2;

    public readonly Byte MatchType;
    public readonly ExSegment Source;
    public readonly ExSegment Target;
    public readonly int MatchRate;
    public readonly string MatchSource = "";
    public readonly bool MultipleExactMatches;

    public ExInsertedMatch(byte matchType, ExSegment source, ExSegment target,
      string matchSource, int matchRate, bool multipleExactMatches) {
      // Only the three constants above are accepted as match types.
      if (matchType != MatchTypeFuzzy && matchType != MatchTypeMT && matchType != MatchTypeXTranslate) {
        throw new ArgumentOutOfRangeException("matchType");
      }
      if (matchRate < 0) {
        throw new ArgumentOutOfRangeException("matchRate");
      }
      // XTranslate matches must carry exactly 102.
      if (matchType == MatchTypeXTranslate && matchRate != 102) {
        throw new ArgumentException("XTranslate should have 102 match rate");
      }

      MatchType = matchType;
      Source = source;
      Target = target;
      // Null is stored as an empty string, so MatchSource is never null.
      MatchSource = matchSource ?? "";
      MatchRate = matchRate;
      MultipleExactMatches = multipleExactMatches;
    }
  }
#endif
}

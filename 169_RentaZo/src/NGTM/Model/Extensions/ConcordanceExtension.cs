/*
 * Converts concordance search settings from RentaZo structures into NGTM command parameters, and
 * converts NGTM concordance results back. Sorting is built from per-field enum maps that the
 * SortInfo conversion combines into one SortParams, so an unmapped value in any field makes the
 * whole conversion throw InvalidCastException. On the way back, each NGTM item becomes a RentaZo
 * item whose hit ranges are moved onto the segment chosen by the reverse flag. The optional
 * translation and error lists are copied only when present.
 */
using System;
using System.Linq;
using NGTM.Model.Commands;
using RentaZo.CoreStructures;
using RentaZo.TranslationMemory.Common;
using ConcordanceSettings = RentaZo.CoreStructures.ConcordanceSettings;

namespace NGTM.Model.Extensions
{
    public static class ConcordanceExtension
    {
        public static ColumnField ToNGTM(this ConcordanceSettings.ColumnField cf)
        {
            switch (cf)
            {
                // 071's columns: the three text columns (before, in, after the hit) sort by the
                // source text, the meta column by participants (judgement: 071 names other columns).
                case ConcordanceSettings.ColumnField.None:
                    return ColumnField.None;
                case ConcordanceSettings.ColumnField.Meta:
                    return ColumnField.Participants;
                case ConcordanceSettings.ColumnField.Source:
                    return ColumnField.Source;
                case ConcordanceSettings.ColumnField.Target:
                    return ColumnField.Target;
                case ConcordanceSettings.ColumnField.Prefix:
                case ConcordanceSettings.ColumnField.Middle:
                case ConcordanceSettings.ColumnField.Suffix:
                    return ColumnField.SourceText;
                default:
                    // Values outside the listed members throw instead of falling back to None.
                    throw new InvalidCastException();
            }
        }

        /// <summary>
        /// Only First and Last are accepted; any other value throws InvalidCastException.
        /// </summary>
        public static FirstLastField ToNGTM(this ConcordanceSettings.FirstLastField fl)
        {
            switch (fl)
            {
                case ConcordanceSettings.FirstLastField.First:
                    return FirstLastField.First;
                case ConcordanceSettings.FirstLastField.Last:
                    return FirstLastField.Last;
                default:
                    throw new InvalidCastException();
            }
        }

        /// <summary>
        /// Maps User to Creation and ModifTime to Change; any other MetaField value throws
        /// InvalidCastException.
        /// </summary>
        public static MetaField ToNGTM(this ConcordanceSettings.MetaField mf)
        {
            switch (mf)
            {
                case ConcordanceSettings.MetaField.User:
                    return MetaField.Creation;
                case ConcordanceSettings.MetaField.ModifTime:
                    return MetaField.Change;
                default:
                    throw new InvalidCastException();
            }
        }

        /// <summary>
        /// Ascending is copied as is, and the three enum fields go through the conversions above,
        /// so SortParams is only built when column, first/last and meta are all mapped.
        /// </summary>
        public static SortParams ToNGTM(this ConcordanceSettings.SortInfo si)
        {
            return new SortParams
            {
                Ascending = si.Ascending,
                Column = si.Column.ToNGTM(),
                FirstLast = si.FirstLast.ToNGTM(),
                Meta = si.Meta.ToNGTM()
            };
        }

        /// <summary>
        /// A null input yields null rather than an empty settings object, so an absent setting
        /// passes straight through. The three score limits are copied unchanged.
        /// </summary>
        public static NGTM.Model.Commands.ConcTransSettings ToNGTM(this RentaZo.CoreStructures.ConcTransSettings cts)
        {
            if (cts == null)
                return null;

            return new NGTM.Model.Commands.ConcTransSettings
            {
                AbsScoreLimit = cts.AbsScoreLimit,
                RelScoreLimit = cts.RelScoreLimit,
                TopScoreCount = cts.TopScoreCount
            };
        }

        // Convert ErrorType to an appropriate value 
        public static ConcordanceError.ErrorTypes ToRentaZoConcordanceErrorType(this ErrorTypes e)
        {
            // Unknown error types fall back to Unknown rather than
            // throwing.
            switch (e)
            {
                // 071's error kinds (judgement): values that cannot be searched are too common words.
                case ErrorTypes.SearchValuesUnrescueable:
                    return ConcordanceError.ErrorTypes.TooManySimilarWords;
                default:
                    return ConcordanceError.ErrorTypes.Unknown;
            }
        }

        // Convert NGTM ConcordanceResult to RentaZo ConcordanceResult
        public static RentaZo.CoreStructures.ConcordanceResult
            ToRentaZoConcordanceResult(this NGTM.Model.Commands.ConcordanceResult cr, bool reverse, 
                string sourceName, Guid sourceGuid)
        {
            // For each item, TextRanges are mapped onto the segment picked by reverse and
            // TransRanges onto the opposite one. For example, with reverse false, TextRanges go
            // through Segment(false) and TransRanges through Segment(true).
            Converter<NGTM.Model.Commands.ConcordanceItem, RentaZo.CoreStructures.ConcordanceItem> convertNGTMItemToRentaZo =
                (i) => new RentaZo.CoreStructures.ConcordanceItem(
                    reverse, i.EntryHit.ToRentaZoEntry(), sourceName, sourceGuid,
                    i.EntryHit.Segment(reverse).RangeTransform(i.TextRanges, true),
                    i.EntryHit.Segment(!reverse).TranslationRangeTransform(i.TransRanges));

            // TotalResultsNum is narrowed to int by a cast. Result is converted without a null
            // check, so it must be present. TransResult and Errors use null-conditional calls, so
            // a missing list leaves ConcTransArr or Errors null rather than empty.
            var rc = new RentaZo.CoreStructures.ConcordanceResult()
            {
                TotalResultsNum = (int)cr.TotalResultsNum,
                ResultArr = cr.Result.ConvertAll(convertNGTMItemToRentaZo).ToArray(),
                ConcTransArr = cr.TransResult?.ConvertAll(
                    x => new RentaZo.CoreStructures.ConcTransItem(x.Score, x.Expression)).ToArray(),
                Errors = cr.Errors?.ConvertAll(
                        x => new RentaZo.CoreStructures.ConcordanceError()
                        {
                            ErrorType = x.Type.ToRentaZoConcordanceErrorType(),
                            QueryPart = x.QueryPart
                        })
                        .ToArray()
            };
            return rc;
        }
    }
}

/*
 * Converts a segment to and from its wire form: a list of symbol DTOs plus a list of track-change
 * ranges whose positions are symbol indices. Symbols, formats and tags are delegated to the
 * injected symbol and tag converters. Going out, insertions and deletions are flattened into
 * ranges sorted by start. Coming back, the ranges are replayed in timestamp order onto a
 * per-symbol map, and each symbol is appended to a SegmentBuilder with its map entry, so
 * overlapping edits become insertions carrying embedded deletions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bridarix.Utils;
using RentaZo.CoreStructures;
using RentaZo.Networking.Common.Models.Segments;
using RentaZo.Networking.Common.Models.Segments.Symbols.Characters;
using RentaZo.Networking.Common.Models.Segments.Symbols.Tags.Attributes;
using RentaZo.Networking.Common.Models.Segments.TrackChange;

namespace RentaZo.Networking.Common.Model.Segments.Converters
{
    public class SegmentDtoConverter : ISegmentConverter
    {
        private readonly ITagConverter _tagConverter;
        private readonly ISymbolConverter _symbolConverter;
        public SegmentDtoConverter(ITagConverter tagConverter, ISymbolConverter symbolConverter)
        {
            _tagConverter = tagConverter;
            _symbolConverter = symbolConverter;
        }

        /// <summary>
        /// FromDto reads each range's Start as an index into Symbols, so both lists must come from
        /// the same segment.
        /// </summary>
        public SegmentDto ToDto(Segment segment) => new SegmentDto
        {
            Symbols = _symbolConverter.ToSymbolDtos(segment),
            TrackChangeRange = ToTrackChangeRangeDtos(segment)
        };

        /// <summary>
        /// Insertions are added before deletions, and OrderBy is stable, so an insertion and a
        /// deletion with the same start keep that order. For example, an insertion at 4 and
        /// deletions at 0 and 4 come out as deletion 0, insertion 4, deletion 4. Timestamps are
        /// converted to UTC.
        /// </summary>
        private List<TrackChangeRangeDto> ToTrackChangeRangeDtos(Segment segment)
        {
            var changeTrackRanges = new List<TrackChangeRangeDto>();
            foreach (ChangeTrackRange insertion in segment.Insertions)
            {
                changeTrackRanges.Add(new TrackChangeRangeDto()
                {
                    Author = insertion.Author,
                    Timestamp = insertion.TimeStamp.AsUtcDateTime(),
                    Type = TrackChangeTypeDto.Insertion,
                    Range = new RangeDto
                    {
                        Start = insertion.Start.Value,
                        Length = insertion.Length
                    }
                });
            }

            foreach (ChangeTrackRange deletion in segment.Deletions)
            {
                changeTrackRanges.Add(new TrackChangeRangeDto()
                {
                    Author = deletion.Author,
                    Timestamp = deletion.TimeStamp.AsUtcDateTime(),
                    Type = TrackChangeTypeDto.Deletion,
                    Range = new RangeDto
                    {
                        Start = deletion.Start.Value,
                        Length = deletion.Length
                    }
                });
            }

            if (!changeTrackRanges.Any())
            {
                //No track changed exist. Leave this property empty.
                return null;
            }

            //So it could be distinguished if a segment has multiple track-changes.
            return changeTrackRanges.OrderBy(c => c.Range.Start).ToList();
        }

        public Segment FromDto(SegmentDto dto)
        {
            var segmentBuilder = new SegmentBuilder();
            // A missing symbol list is treated as empty, which yields an empty segment; if ranges
            // are sent along with it, BuildTrackInfoMap throws.
            var symbols = dto.Symbols ?? new(0);
            //track changes are only valid if we can map all the symbols and identify the edited ranges.
            SegmentBuilder.ChangeTrackInfo[]? trackMap = BuildTrackInfoMap(dto.TrackChangeRange, symbols.Count);
            // The map is built and validated before any symbol is appended, so a bad range fails
            // the whole conversion up front.
            for (int index = 0; index < symbols.Count; index++)
            {
                Models.Segments.Symbols.SymbolDto symbolDto = symbols[index];
                // Format bits are decoded once per symbol and applied to whichever kind of symbol
                // it turns out to be.
                byte format = _symbolConverter.FromFormatDto(symbolDto.Format);
                switch (symbolDto)
                {
                    case CharacterDto characterDto:
                    {
                        var formattedChar = new FormattedChar(characterDto.Value, format);

                        // Without a map every symbol gets null; with a map, positions that no
                        // range covered carry the array's default entry.
                        segmentBuilder.AppendFormattedChar(formattedChar, trackMap?.ElementAt(index));
                        break;
                    }
                    case Models.Segments.Symbols.Tags.InlineTagDto tag:
                    {
                        InlineTagTypes inlineTagType = _tagConverter.FromDto(tag.InlineTagType);
                        string name = tag.Name;
                        // Attributes stay null when the DTO has none.
                        AttrValPair[] attributes = tag.Attributes?.Select(_tagConverter.FromDto).ToArray();
                        var inlineTag = new InlineTag(inlineTagType, name, attributes);
                        segmentBuilder.AppendInlineTag(inlineTag, format, trackMap?.ElementAt(index));
                        break;
                    }
                    // Symbol DTOs of any other type match no case and are left out of the built
                    // segment.
                    case Models.Segments.Symbols.Tags.StructuralTagDto _:
                        segmentBuilder.AppendStructuralTag(format, trackMap?.ElementAt(index));
                        break;
                }
            }

            return segmentBuilder.ToSegment();
        }

        /// <summary>
        /// Returns one entry per symbol index, or null when there are no ranges; throws when ranges
        /// exist but there are no symbols or a range falls outside them.
        /// </summary>
        private SegmentBuilder.ChangeTrackInfo[]? BuildTrackInfoMap(List<TrackChangeRangeDto>? trackChangeRanges,
            int segmentLength)
        {
            //no track-changes in segment.
            if (trackChangeRanges == null || !trackChangeRanges.Any()) return null;
            //we just mapped an emtpy segment.
            if (segmentLength == 0)
                throw new ArgumentException("Track changes are not resolvable without symbols.");

            //track changes can overlap each other.
            //Order them by timestamp. So we know which change order.
            var byTimestampOrder = trackChangeRanges.OrderBy(trackChange => trackChange.Timestamp).ToList();
            // Slots that no range touches keep the array's default value.
            SegmentBuilder.ChangeTrackInfo[] changeMap = new SegmentBuilder.ChangeTrackInfo[segmentLength];

            // Each range is checked as it is replayed. The test Start > segmentLength - Length
            // avoids ever computing Start + Length before it is known to fit: with 5 symbols,
            // start 3 length 2 passes, while start 3 length 3 throws.
            foreach (TrackChangeRangeDto trackChange in byTimestampOrder)
            {
                //every track-change has to lie within the mapped symbols.
                if (trackChange.Range.Start < 0 || trackChange.Range.Length < 0 ||
                    trackChange.Range.Start > segmentLength - trackChange.Range.Length)
                    throw new ArgumentException("Track change range is not resolvable within the segment symbols.");

                // A later insertion overwrites whatever an earlier change left in those slots,
                // deletions included.
                if (trackChange.Type == TrackChangeTypeDto.Insertion) //extent the map with a new insertion.
                {
                    for (int i = trackChange.Range.Start; i < trackChange.Range.Start + trackChange.Range.Length; i++)
                    {
                        changeMap[i] = CreateInsertion(trackChange);
                    }
                }
                else //Range.Type == Deletion
                {
                    //either change map is already set by an insertion. or we fill the array by a new deletion.
                    for (int i = trackChange.Range.Start; i < trackChange.Range.Start + trackChange.Range.Length; i++)
                    {
                        // A slot set earlier by a deletion is replaced by the later deletion
                        // instead of nesting inside it.
                        var insertionOptional = changeMap[i];
                        // Example: an insertion over 2..4 at time 1 and a deletion of index 3 at
                        // time 2 leave slots 2 and 4 as plain insertions and slot 3 as the
                        // insertion carrying an embedded deletion.
                        if (insertionOptional is { IsDeletion: false })
                        {
                            changeMap[i] = AddEmbeddedDeletion(insertionOptional, trackChange);
                        }
                        else
                        {
                            changeMap[i] = CreateDeletion(trackChange);
                        }
                    }
                }
            }

            return changeMap;
        }

        /// <summary>
        /// Keeps the insertion's author and timestamp and nests the new deletion in it; a deletion
        /// already nested in that slot is not carried over.
        /// </summary>
        private static SegmentBuilder.ChangeTrackInfo AddEmbeddedDeletion(SegmentBuilder.ChangeTrackInfo insertionOptional,
            TrackChangeRangeDto trackChangeRange)
        {
            var deletion = CreateDeletion(trackChangeRange);

            return new SegmentBuilder.ChangeTrackInfo(insertionOptional.Author, insertionOptional.TimeStamp, false, deletion);
        }

        /// <summary>
        /// The boolean marks the entry as a deletion; a fresh entry has no nested change.
        /// </summary>
        private static SegmentBuilder.ChangeTrackInfo CreateInsertion(TrackChangeRangeDto insertion)
        {
            return new SegmentBuilder.ChangeTrackInfo(insertion.Author, new TimeStamp(insertion.Timestamp), false, null);
        }

        /// <summary>
        /// Same shape as CreateInsertion, with the deletion flag set.
        /// </summary>
        private static SegmentBuilder.ChangeTrackInfo CreateDeletion(TrackChangeRangeDto deletion)
        {
            return new SegmentBuilder.ChangeTrackInfo(deletion.Author, new TimeStamp(deletion.Timestamp), true, null);
        }
    }
}

/*
 * Converts translation memory lookup results between domain types and their transport DTOs, with
 * one extension method per direction for each type. LookupResults is the root: its conversion
 * walks the exceptions, the source infos and a jagged array of hits. Each hit converts its entry,
 * the entry converts its segments and metadata, and the metadata converts each custom property
 * along with its type enum. Null collections and absent optional segments pass through as null,
 * while the two enum mappers throw InvalidOperationException on any value they do not list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using RentaZo.CoreStructures;
using RentaZo.TranslationMemory.Common;
using RentaZo.Networking.Common.Exceptions;
using RentaZo.Networking.Common.HeavyResources.Converters;
using RentaZo.Networking.Common.HeavyResources.Models;
using RentaZo.Networking.Common.HeavyResources.TranslationMemories.Models;

namespace RentaZo.Networking.Common.HeavyResources.TranslationMemories.Converters;

public static class LookupDtoConverterExtensions
{
    /// <summary>
    /// A hit without fragment ranges keeps FragmentRanges null, and FreckleFlags and the entry are
    /// read through the hit's getter methods.
    /// </summary>
    public static TmHitDto ToDto(this TMHit hit)
        => new TmHitDto
        {
            BelowFuzzyThreshold = hit.BelowFuzzyThreshold,
            FragmentHit = hit.FragmentHit,
            FragmentLength = hit.FragmentLength,
            FragmentRanges = hit.FragmentRanges?.Select(x => x.ToDto()).ToList(),
            FragmentStart = hit.FragmentStart,
            FreckleFlags = hit.GetFreckleFlags(),
            MatchRate = hit.MatchRate,
            ReverseLookup = hit.ReverseLookup,
            Unambiguity = hit.Unambiguity,
            SourceTmName = hit.SourceTMName,

            IsHitForOriginalSegementVersion = hit.HitForOriginalSegementVersion,
            TmEntry = hit.GetEntry().ToDto(),
            TmGuid = hit.SourceResourceGuid
        };

    /// <summary>
    /// Rebuilds the hit through its constructor in positional order, so any change to the TMHit
    /// constructor's parameter order must be mirrored here. The null-forgiving operator on the
    /// entry only silences the nullable warning and adds no runtime check.
    /// </summary>
    public static TMHit ToTmHit(this TmHitDto hit)
        => new TMHit(
            hit.TmGuid,
            hit.ReverseLookup,
            hit.SourceTmName,
            hit.TmEntry.ToTmEntry()!,
            hit.MatchRate,
            hit.BelowFuzzyThreshold,
            hit.FreckleFlags,
            hit.Unambiguity,
            hit.FragmentRanges?.Select(x => x.ToRangeInfo()).ToList(),
            hit.IsHitForOriginalSegementVersion);

    /// <summary>
    /// Preceding and following segments are optional and map to null when absent, while source,
    /// target and metadata are converted unconditionally.
    /// </summary>
    public static TmEntryDto ToDto(this TMEntry entry)
        => new TmEntryDto()
        {
            FollowingSegment = entry.FollowingSegment?.ToDto(),
            FromAlignment = entry.FromAlignment,
            ClientID = entry.ClientID,
            ContextID = entry.ContextID,
            CreatingUser = entry.CreatingUser,
            CreationDate = entry.CreationDate,
            Document = entry.Document,
            Domain = entry.Domain,
            IsCorrected = entry.IsCorrected,
            Key = entry.Key,
            Modified = entry.Modified,
            PrecedingSegment = entry.PrecedingSegment?.ToDto(),
            ProjectID = entry.ProjectID,
            Role = entry.Role,
            SourceSegment = entry.SourceSegment.ToDto(),
            Subject = entry.Subject,
            TargetSegment = entry.TargetSegment.ToDto(),
            UserName = entry.UserName,
            Metadata = entry.Metadata.ToDto()
        };

    /// <summary>
    /// Modified goes through DateTime.SpecifyKind, which changes only the Kind flag and not the
    /// ticks, so 10:00 Unspecified becomes 10:00 UTC rather than being shifted. Key is not a
    /// constructor parameter, so it is assigned in an object initializer after construction.
    /// </summary>
    public static TMEntry ToTmEntry(this TmEntryDto entry)
        => new TMEntry(
            sourceSeg: entry.SourceSegment.ToSegment(),
            targetSeg: entry.TargetSegment.ToSegment(),
            fromAlignment: entry.FromAlignment,
            isCorrected: entry.IsCorrected,
            role: entry.Role,
            modified: DateTime.SpecifyKind(entry.Modified, DateTimeKind.Utc),
            username: entry.UserName,
            creationDate: entry.CreationDate,
            creatingUser: entry.CreatingUser,
            subject: entry.Subject,
            domain: entry.Domain,
            clientID: entry.ClientID,
            projectID: entry.ProjectID,
            documentName: entry.Document,
            precedingSegment: entry.PrecedingSegment?.ToSegment(),
            followingSegment: entry.FollowingSegment?.ToSegment(),
            contextID: entry.ContextID,
            customFields: entry.Metadata.ToTmEntryMetadata())
        {
            Key = entry.Key
        };

    /// <summary>
    /// A null property list stays null, and each property goes through the single-property
    /// converter below.
    /// </summary>
    public static TmEntryMetadataDto ToDto(this TMEntryMetadata data)
        => new TmEntryMetadataDto
        {
            Properties = data.GetPropertyList()?.Select(ToDto).ToList()
        };

    /// <summary>
    /// Mirror of the metadata conversion above: a null property list becomes a null argument to the
    /// TMEntryMetadata constructor.
    /// </summary>
    public static TMEntryMetadata ToTmEntryMetadata(this TmEntryMetadataDto data)
        => new TMEntryMetadata(
            data.Properties?.Select(ToTmCustomProperty).ToList());

    public static TmCustomPropertyDto ToDto(this TMCustomProperty prop)
    {
        // PropertyType.ToDto() runs first, so an unlisted property type throws
        // InvalidOperationException before the value is read.
        var dto = new TmCustomPropertyDto
        {
            PropertyType = prop.PropertyType.ToDto(),
            Name = prop.Name
        };

        // The property type picks which typed DTO slot holds the value: a string list for
        // PickListMultiple, an int for Integer and a DateTime for Date. The direct casts throw
        // InvalidCastException if Value holds a different type.
        switch (prop.PropertyType)
        {
        case TMPropertyTypes.PickListMultiple:
            dto.StringListValue = (List<string>)prop.Value;
            break;
        case TMPropertyTypes.Integer:
            dto.IntegerValue = (int)prop.Value;
            break;
        case TMPropertyTypes.Date:
            dto.DateTimeValue = (DateTime)prop.Value;
            break;
        // PlainText and PickListSingle both land here and are carried as the string returned by
        // ValueAsString.
        default:
            dto.StringValue = prop.ValueAsString();
            break;
        }

        return dto;
    }

    public static TMCustomProperty ToTmCustomProperty(this TmCustomPropertyDto prop)
    {
        // Reads back only the slot that the forward conversion filled for this type and ignores
        // the others. For example, an Integer property named Pages with IntegerValue 12 becomes an
        // Integer TMCustomProperty holding 12.
        TMCustomProperty result = prop.PropertyType switch
        {
            TmPropertyTypesDto.PickListMultiple => new TMCustomProperty(prop.PropertyType.ToTmPropertyTypes(), prop.Name, prop.StringListValue),
            TmPropertyTypesDto.Integer          => new TMCustomProperty(prop.PropertyType.ToTmPropertyTypes(), prop.Name, prop.IntegerValue),
            TmPropertyTypesDto.Date             => new TMCustomProperty(prop.PropertyType.ToTmPropertyTypes(), prop.Name, prop.DateTimeValue),
            _                                   => new TMCustomProperty(prop.PropertyType.ToTmPropertyTypes(), prop.Name, prop.StringValue),
        };

        return result;
    }

    /// <summary>
    /// LSC hits use converters defined elsewhere, and a null hit list stays null.
    /// </summary>
    public static LookupSourceInfoDto ToDto(this LookupSourceInfo info)
        => new LookupSourceInfoDto
        {
            LscHits = info.LSCHits?.Select(x => x.ToDto()).ToArray(),
            TmName = info.TMName
        };

    public static LookupSourceInfo ToLookupSourceInfo(this LookupSourceInfoDto info)
        => new LookupSourceInfo(
            info.LscHits?.Select(x => x.ToLscHit()).ToArray(),
            info.TmName);

    /// <summary>
    /// Exceptions are reduced to ExceptionInfo records. Each inner array of the jagged Hits array
    /// is wrapped in a TmHitArrayDto so the nesting travels as an array of objects, and null inner
    /// arrays and null hits are kept as null.
    /// </summary>
    public static LookupResultsDto ToDto(this LookupResults res)
        => new LookupResultsDto
        {
            Exceptions = res.Exceptions?.Select(x => new ExceptionInfo(x)).ToArray(),
            SourceInfos = res.SourceInfos?.Select(x => x.ToDto()).ToArray(),
            Hits = res.Hits?
                .Select(x => new TmHitArrayDto {  Hits = x?.Select(y => y?.ToDto()).ToArray() })
                .ToArray()
        };

    /// <summary>
    /// Each exception comes back as a TmLookupException built from the recorded message and type,
    /// not as an instance of its original class, and the cast makes the array an Exception[]. A
    /// wrapper whose Hits is null yields a null inner array.
    /// </summary>
    public static LookupResults ToLookupResults(this LookupResultsDto res)
        => new LookupResults
        {
            Exceptions = res.Exceptions?.Select(x => (Exception)new TmLookupException(x.Message, x.ExceptionType)).ToArray(),
            SourceInfos = res.SourceInfos?.Select(x => x.ToLookupSourceInfo()).ToArray(),
            Hits = res.Hits?
                .Select(x => x.Hits?.Select(y => y?.ToTmHit()).ToArray())
                .ToArray()
        };

    /// <summary>
    /// Maps by name rather than by numeric cast, so the two enums need not share underlying values,
    /// and any value outside the five listed throws InvalidOperationException.
    /// </summary>
    public static TmPropertyTypesDto ToDto(this TMPropertyTypes types)
        => types switch
        {
            TMPropertyTypes.PlainText      => TmPropertyTypesDto.PlainText,
            TMPropertyTypes.Integer        => TmPropertyTypesDto.Integer,
            TMPropertyTypes.Date           => TmPropertyTypesDto.Date,
            TMPropertyTypes.PickListSingle => TmPropertyTypesDto.PickListSingle,
            TMPropertyTypes.PickListMultiple => TmPropertyTypesDto.PickListMultiple,
            _                              => throw new InvalidOperationException()
        };

    /// <summary>
    /// Inverse of the mapping above, so both switches must gain the same case when a property type
    /// is added.
    /// </summary>
    public static TMPropertyTypes ToTmPropertyTypes(this TmPropertyTypesDto types)
        => types switch
        {
            TmPropertyTypesDto.PlainText        => TMPropertyTypes.PlainText,
            TmPropertyTypesDto.Integer          => TMPropertyTypes.Integer,
            TmPropertyTypesDto.Date             => TMPropertyTypes.Date,
            TmPropertyTypesDto.PickListSingle   => TMPropertyTypes.PickListSingle,
            TmPropertyTypesDto.PickListMultiple => TMPropertyTypes.PickListMultiple,
            _                               => throw new InvalidOperationException()
        };
}

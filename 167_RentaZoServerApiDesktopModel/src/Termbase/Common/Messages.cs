/*
 * Each record below carries the arguments of one asynchronous termbase call as a message object,
 * and one record carries a call's results back. Every record has the same shape: a constructor
 * taking the values in a fixed order, init-only properties that are set when the object is built,
 * a parameterless constructor that chains to the first with default or null values, and a
 * Deconstruct method that returns the values in that same order. Because these are records,
 * equality compares property values, but array properties such as zipFile and tbGuids compare by
 * reference, not by contents.
 */
using System;
using RentaZo.Common.ResFx;
using RentaZo.Termbase.Common.Server;

namespace RentaZo.Server.Api.Desktop.Model.Termbase.Common;

/// <summary>
/// The request message of "ImportAddOrSetEntriesZippedAsync" method.
/// </summary>
public record ImportAddOrSetEntriesZipped_REQUEST
{
    /// <summary>
    /// Stores the caller's array reference as given, so later changes to that array show through
    /// zipFile; no null or size checks are made.
    /// </summary>
    public ImportAddOrSetEntriesZipped_REQUEST(global::System.Guid sessionId, byte[] zipFile)
    {
        this.sessionId = sessionId;
        this.zipFile = zipFile;
    }

    public global::System.Guid sessionId { get; init; }

    public byte[] zipFile { get; init; }

    /// <summary>
    /// Chains to the positional constructor so the assignments live in one place; the instance
    /// holds an empty Guid and a null zipFile until an object initializer sets the init properties.
    /// </summary>
    public ImportAddOrSetEntriesZipped_REQUEST() : this(default(global::System.Guid), null)
    {
    }

    /// <summary>
    /// Lets callers write var (sessionId, zipFile) = request; the out parameters must stay in
    /// constructor order, because positional deconstruction matches by position, not by name.
    /// </summary>
    public void Deconstruct(out global::System.Guid sessionId, out byte[] zipFile)
    {
        sessionId = this.sessionId;
        zipFile = this.zipFile;
    }
}

/// <summary>
/// The request message of "ListTBsForProjectAsync" method.
/// </summary>
public record ListTBsForProject_REQUEST
{
    public ListTBsForProject_REQUEST(global::System.Guid projectGuid, HeavyResourceFilterInfo filter)
    {
        this.projectGuid = projectGuid;
        this.filter = filter;
    }

    public global::System.Guid projectGuid { get; init; }

    public HeavyResourceFilterInfo filter { get; init; }

    /// <summary>
    /// A null filter is passed through unchanged; nothing here supplies a default filter.
    /// </summary>
    public ListTBsForProject_REQUEST() : this(default(global::System.Guid), null)
    {
    }

    public void Deconstruct(out global::System.Guid projectGuid, out HeavyResourceFilterInfo filter)
    {
        projectGuid = this.projectGuid;
        filter = this.filter;
    }
}

/// <summary>
/// The request message of "ManualLookupLiteAsync" method.
/// </summary>
public record ManualLookupLite_REQUEST
{
    public ManualLookupLite_REQUEST(global::System.Guid tbGuid, ManualLookupLiteParams param)
    {
        this.tbGuid = tbGuid;
        this.param = param;
    }

    public global::System.Guid tbGuid { get; init; }

    public ManualLookupLiteParams param { get; init; }

    public ManualLookupLite_REQUEST() : this(default(global::System.Guid), null)
    {
    }

    public void Deconstruct(out global::System.Guid tbGuid, out ManualLookupLiteParams param)
    {
        tbGuid = this.tbGuid;
        param = this.param;
    }
}

/// <summary>
/// The request message of "SearchTermsAsync" method.
/// </summary>
public record SearchTerms_REQUEST
{
    public SearchTerms_REQUEST(global::System.Guid[] tbGuids, SearchPatternInTBsParams param)
    {
        this.tbGuids = tbGuids;
        this.param = param;
    }

    public global::System.Guid[] tbGuids { get; init; }

    public SearchPatternInTBsParams param { get; init; }

    /// <summary>
    /// Both values start null here, including the Guid array, so code reading tbGuids must handle a
    /// missing array as well as an empty one.
    /// </summary>
    public SearchTerms_REQUEST() : this(null, null)
    {
    }

    public void Deconstruct(out global::System.Guid[] tbGuids, out SearchPatternInTBsParams param)
    {
        tbGuids = this.tbGuids;
        param = this.param;
    }
}

/// <summary>
/// The request message of "TryParseWildcardsAsync" method.
/// </summary>
public record TryParseWildcards_REQUEST
{
    /// <summary>
    /// outParam is accepted on the request and also returned in TryParseWildcards_RESPONSE, so a
    /// value of this type appears on both sides of the call.
    /// </summary>
    public TryParseWildcards_REQUEST(TryParseWildcardInParams inParam, TryParseWildcardOutParams outParam)
    {
        this.inParam = inParam;
        this.outParam = outParam;
    }

    public TryParseWildcardInParams inParam { get; init; }

    public TryParseWildcardOutParams outParam { get; init; }

    public TryParseWildcards_REQUEST() : this(null, null)
    {
    }

    public void Deconstruct(out TryParseWildcardInParams inParam, out TryParseWildcardOutParams outParam)
    {
        inParam = this.inParam;
        outParam = this.outParam;
    }
}

/// <summary>
/// The response message of "TryParseWildcardsAsync" method.
/// </summary>
public record TryParseWildcards_RESPONSE
{
    /// <summary>
    /// Pairs the boolean in RETURN with an outParam value; the parameterless constructor below
    /// starts them at false and null.
    /// </summary>
    public TryParseWildcards_RESPONSE(bool RETURN, TryParseWildcardOutParams outParam)
    {
        this.RETURN = RETURN;
        this.outParam = outParam;
    }

    public bool RETURN { get; init; }

    public TryParseWildcardOutParams outParam { get; init; }

    public TryParseWildcards_RESPONSE() : this(false, null)
    {
    }

    public void Deconstruct(out bool RETURN, out TryParseWildcardOutParams outParam)
    {
        RETURN = this.RETURN;
        outParam = this.outParam;
    }
}

/// <summary>
/// The request message of "UpdateEntryAsync" method.
/// </summary>
public record UpdateEntry_REQUEST
{
    public UpdateEntry_REQUEST(global::System.Guid guid, RentaZo.Termbase.Common.TBEntry entry, global::System.Guid projectGuid)
    {
        this.guid = guid;
        this.entry = entry;
        this.projectGuid = projectGuid;
    }

    public global::System.Guid guid { get; init; }

    public RentaZo.Termbase.Common.TBEntry entry { get; init; }

    public global::System.Guid projectGuid { get; init; }

    /// <summary>
    /// Both Guids default to the empty Guid and entry to null; since guid and projectGuid share a
    /// type, positional callers must keep guid first and projectGuid last or the values swap
    /// silently.
    /// </summary>
    public UpdateEntry_REQUEST() : this(default(global::System.Guid), null, default(global::System.Guid))
    {
    }

    public void Deconstruct(out global::System.Guid guid, out RentaZo.Termbase.Common.TBEntry entry, out global::System.Guid projectGuid)
    {
        guid = this.guid;
        entry = this.entry;
        projectGuid = this.projectGuid;
    }
}

/// <summary>
/// The request message of "UpdateMetaDefinitionsAsync" method.
/// </summary>
public record UpdateMetaDefinitions_REQUEST
{
    public UpdateMetaDefinitions_REQUEST(global::System.Guid tbGuid, RentaZo.Termbase.Common.TBMetaDefinitionData metaDefs)
    {
        this.tbGuid = tbGuid;
        this.metaDefs = metaDefs;
    }

    public global::System.Guid tbGuid { get; init; }

    public RentaZo.Termbase.Common.TBMetaDefinitionData metaDefs { get; init; }

    /// <summary>
    /// The parameterless form leaves metaDefs null, and this record does not check it.
    /// </summary>
    public UpdateMetaDefinitions_REQUEST() : this(default(global::System.Guid), null)
    {
    }

    public void Deconstruct(out global::System.Guid tbGuid, out RentaZo.Termbase.Common.TBMetaDefinitionData metaDefs)
    {
        tbGuid = this.tbGuid;
        metaDefs = this.metaDefs;
    }
}

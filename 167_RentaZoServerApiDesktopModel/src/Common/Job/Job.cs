/*
 * Plain immutable data records that pair a Guid, or arrays of Guids, with offsets, byte counts,
 * byte arrays and sizes, and hold no logic beyond storing and returning those values. Each record
 * has a constructor taking every value, a parameterless constructor that chains to it with zero,
 * null or default-Guid values, init-only properties, and a Deconstruct method that returns the
 * values in constructor order. Record equality compares the array properties by reference, so two
 * instances whose arrays hold the same contents but are different objects are not equal. Nullable
 * checks are off, so the array properties may be null without warnings.
 */
#nullable disable

using System;

namespace RentaZo.Server.Api.Desktop.Model.Common.Job;

/// <summary>
/// Has the same shape as GetBytes_RESPONSE but is a separate type, so a value of one cannot be
/// assigned to or compared equal with the other.
/// </summary>
public record GetBytes2_RESPONSE
{
    public GetBytes2_RESPONSE(int RETURN, byte[] data, long fileSize)
    {
        this.RETURN = RETURN;
        this.data = data;
        this.fileSize = fileSize;
    }

    /// <summary>
    /// A default-built instance has data set to null, so readers must null-check data before using
    /// its length.
    /// </summary>
    public GetBytes2_RESPONSE() : this(0, null, 0L)
    {
    }

    public int RETURN { get; init; }

    public byte[] data { get; init; }

    public long fileSize { get; init; }

    public void Deconstruct(out int RETURN, out byte[] data, out long fileSize)
    {
        RETURN = this.RETURN;
        data = this.data;
        fileSize = this.fileSize;
    }
}
    
/// <summary>
/// Unlike GetBytes_REQUEST it also carries byteCount, an int, so one request's size is bounded by
/// int.MaxValue even though offset is a long.
/// </summary>
public record GetBytes3_REQUEST
{
    public GetBytes3_REQUEST(Guid id, int byteCount, long offset)
    {
        this.id = id;
        this.byteCount = byteCount;
        this.offset = offset;
    }

    public GetBytes3_REQUEST() : this(default(Guid), 0, 0L)
    {
    }

    public Guid id { get; init; }

    public int byteCount { get; init; }

    public long offset { get; init; }

    public void Deconstruct(out Guid id, out int byteCount, out long offset)
    {
        id = this.id;
        byteCount = this.byteCount;
        offset = this.offset;
    }
}

public record GetBytes_REQUEST
{
    public GetBytes_REQUEST(Guid id, long offset)
    {
        this.id = id;
        this.offset = offset;
    }

    public GetBytes_REQUEST() : this(default(Guid), 0L)
    {
    }

    public Guid id { get; init; }

    public long offset { get; init; }

    public void Deconstruct(out Guid id, out long offset)
    {
        id = this.id;
        offset = this.offset;
    }
}
    
public record GetBytes_RESPONSE
{
    public GetBytes_RESPONSE(int RETURN, byte[] data, long fileSize)
    {
        this.RETURN = RETURN;
        this.data = data;
        this.fileSize = fileSize;
    }

    public GetBytes_RESPONSE() : this(0, null, 0L)
    {
    }

    public int RETURN { get; init; }

    public byte[] data { get; init; }

    public long fileSize { get; init; }

    public void Deconstruct(out int RETURN, out byte[] data, out long fileSize)
    {
        RETURN = this.RETURN;
        data = this.data;
        fileSize = this.fileSize;
    }
}

public record GetJobResultBytes_REQUEST
{
    public GetJobResultBytes_REQUEST(Guid jobId, long offset)
    {
        this.jobId = jobId;
        this.offset = offset;
    }

    public GetJobResultBytes_REQUEST() : this(default(Guid), 0L)
    {
    }

    public Guid jobId { get; init; }

    public long offset { get; init; }

    public void Deconstruct(out Guid jobId, out long offset)
    {
        jobId = this.jobId;
        offset = this.offset;
    }
}
    
public record GetJobResultBytes_RESPONSE
{
    /// <summary>
    /// The third value is named dataSize, not fileSize, so with-expressions and named arguments
    /// must use that name.
    /// </summary>
    public GetJobResultBytes_RESPONSE(int RETURN, byte[] data, long dataSize)
    {
        this.RETURN = RETURN;
        this.data = data;
        this.dataSize = dataSize;
    }

    public GetJobResultBytes_RESPONSE() : this(0, null, 0L)
    {
    }

    public int RETURN { get; init; }

    public byte[] data { get; init; }

    public long dataSize { get; init; }

    public void Deconstruct(out int RETURN, out byte[] data, out long dataSize)
    {
        RETURN = this.RETURN;
        data = this.data;
        dataSize = this.dataSize;
    }
}

public record GetJobUpdates_REQUEST
{
    /// <summary>
    /// Both arrays are stored by reference and not copied, so later changes the caller makes to
    /// them show up through this record.
    /// </summary>
    public GetJobUpdates_REQUEST(Guid[] jobIdsAllChanges, Guid[] jobIdsIsFinished)
    {
        this.jobIdsAllChanges = jobIdsAllChanges;
        this.jobIdsIsFinished = jobIdsIsFinished;
    }

    public GetJobUpdates_REQUEST() : this(null, null)
    {
    }

    public Guid[] jobIdsAllChanges { get; init; }
    
    public Guid[] jobIdsIsFinished { get; init; }

    public void Deconstruct(out Guid[] jobIdsAllChanges, out Guid[] jobIdsIsFinished)
    {
        jobIdsAllChanges = this.jobIdsAllChanges;
        jobIdsIsFinished = this.jobIdsIsFinished;
    }
}
    
public record SendBytes_REQUEST
{
    /// <summary>
    /// sentBytes is stored apart from data and may differ from data.Length; nothing here checks
    /// that they agree or that offset is non-negative.
    /// </summary>
    public SendBytes_REQUEST(Guid id, byte[] data, int sentBytes, long offset)
    {
        this.id = id;
        this.data = data;
        this.sentBytes = sentBytes;
        this.offset = offset;
    }

    public SendBytes_REQUEST() : this(default(Guid), null, 0, 0L)
    {
    }

    public Guid id { get; init; }

    public byte[] data { get; init; }

    public int sentBytes { get; init; }

    public long offset { get; init; }

    /// <summary>
    /// The out parameters follow constructor order, so var (id, data, sentBytes, offset) = request
    /// assigns them positionally.
    /// </summary>
    public void Deconstruct(out Guid id, out byte[] data, out int sentBytes, out long offset)
    {
        id = this.id;
        data = this.data;
        sentBytes = this.sentBytes;
        offset = this.offset;
    }
}

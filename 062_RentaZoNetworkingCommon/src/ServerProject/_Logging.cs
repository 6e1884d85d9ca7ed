#pragma warning disable 1591

namespace RentaZo.Networking.Common.ServerProject
{
  using global::System;
  using global::System.Collections.Generic;
  using global::System.Linq;

  
  /// <summary>
  /// Transport type used to return an event log. Derived class defines the event type code.
  /// </summary>
  [global::System.ObsoleteAttribute]
  public abstract class EventLogEntryDetailsBase : global::Bridarix.Utils.Serialization.ICompactSerializable
  { 
    /// <summary>
    /// Returns the unique type code which identifies the derived event log entry type.
    /// </summary>
    public abstract byte EntryType { get;}

    /// <summary>
    /// Serializes this instance.
    /// </summary>
    /// <param name="buf">The buffer.</param>
    public abstract void CompactSave(global::Bridarix.Utils.Serialization.ByteBuffer buf);

    /// <summary>
    /// Instantiates the derived event log entry details class, based on the entry type code.
    /// </summary>
    public static EventLogEntryDetailsBase GetDetails(byte entryType, global::Bridarix.Utils.Serialization.ByteBuffer buf)
    {
      // The type codes are wire values: changing or reusing a number makes stored or sent entries
      // decode as the wrong class.
      switch (entryType)
      {
        case 0: return new EventLogAutomationDocumentDetails(buf);
        case 1: return new EventLogAutomationTMDetails(buf);
        case 2: return new EventLogDocumentImportProblemDetails(buf);
      }
      // An unknown code yields null rather than an exception, so callers must handle a missing
      // details object.
      return null;
    }
  }

  /// <summary>
  /// Transport type for queiryng project event logs. Passed to the server.
  /// </summary>
  [Serializable()]
  [global::System.ObsoleteAttribute]
  public class EventLogEntryFilter
  {
    /// <summary>
    /// The server project guid.
    /// </summary>
    public readonly global::System.Guid ProjectGuid;

    /// <summary>
    /// Flag. If it is true the client requests also the dismissed event log entries.
    /// </summary>
    public readonly bool ListDismissedEntries;

    /// <summary>
    /// Only event log entries which are newer than StartDate are requested. (If not null.)
    /// </summary>
    public readonly global::System.DateTime? StartDate;

    /// <summary>
    /// Only event log entries which are older than EndDate are requested. (If not null.)
    /// </summary>
    public readonly global::System.DateTime? EndDate;

    /// <summary>
    /// Parameterless constructor leaves every field at its default: empty project guid, dismissed
    /// entries excluded, no date bounds.
    /// </summary>
    public EventLogEntryFilter()
    {
    }

    /// <summary>
    /// Creates a filter.
    /// </summary>
    public EventLogEntryFilter(global::System.Guid projectGuid, bool listDismissedEntries = false, global::System.DateTime? startDate = null, global::System.DateTime? endDate = null)
    { this.ProjectGuid = projectGuid;
      // Both date bounds are optional; when both are null the whole log of the project is
      // requested.
      this.ListDismissedEntries = listDismissedEntries;
      this.StartDate = startDate;
      this.EndDate = endDate;
    }
  }

  /// <summary>
  /// Collection of event log entries, serializable in compact form.
  /// </summary>
  [Serializable()]
  [global::System.ObsoleteAttribute]
  public class EventLogEntryCollection : List<EventLogEntry>, global::System.Collections.IEnumerable, global::Bridarix.Utils.Serialization.ICompactSerializable, global::System.Runtime.Serialization.ISerializable
  {
    
    #region Creation

    public EventLogEntryCollection()
    {
    }

    /// <summary>
    /// A null sequence gives an empty collection instead of an exception.
    /// </summary>
    public EventLogEntryCollection(global::System.Collections.Generic.IEnumerable<EventLogEntry> entries)
    {
      if (entries == null)
        return;

      foreach (EventLogEntry e in entries)
        Add(e);
    }

    #endregion
    
    #region ICompactSerialize Members

    /// <summary>
    /// Serializes this instance.
    /// </summary>
    public void CompactSave(global::Bridarix.Utils.Serialization.ByteBuffer buf)
    {
      // Flags are written even though none are set, because the reading constructor always reads a
      // flag header first.
      var helper = new global::Bridarix.Utils.Serialization.CompactSerializationHelper(buf, true, false);
      helper.SaveFlags();

      // The count must precede the entries; the reader loops exactly this many times, so it has to
      // match what follows.
      buf.WriteCompactNumber(this.Count);

      foreach (EventLogEntry entry in this)
        entry.CompactSave(buf);
    }
    #endregion

    #region De-serialization Constructor

    /// <summary>
    /// Creates an instance by de-serializing an instance of itself.
    /// </summary>
    public EventLogEntryCollection(global::Bridarix.Utils.Serialization.ByteBuffer buf)
    {
      // Constructing the helper consumes the flag header written by CompactSave, which keeps the
      // buffer positioned at the count.
      global::Bridarix.Utils.Serialization.CompactSerializationHelper helper = new global::Bridarix.Utils.Serialization.CompactSerializationHelper(buf);
      
      // An empty collection writes a count of zero and reads back as an empty list.
      int count = buf.ReadCompactNumber();
      
      for (int i = 0; i < count; i++)
        this.Add(new EventLogEntry(buf));
    }

    #endregion    
    
    #region ISerializable Members

    /// <summary>
    /// Serializes the collection into the given info.
    /// </summary>
    /// <param name="info">The info.</param>
    /// <param name="context">The context.</param>
    public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
    {
      // Binary serialization carries the compact byte form under this key; the deserializing
      // constructor reads the same key, so both must change together.
      info.AddValue("compactbytes", global::Bridarix.Utils.Serialization.ByteBuffer.CompactSaveAndGetBytes(this));
    }


    /// <summary>
    /// Deserializes the specified info.
    /// </summary>
    /// <param name="info">The info.</param>
    /// <param name="context">The context.</param>
    public EventLogEntryCollection(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
      : this(new global::Bridarix.Utils.Serialization.ByteBuffer((byte[])info.GetValue("compactbytes", typeof(byte[]))))
    {
    }

    #endregion

  }
}

namespace RentaZo.Networking.Common.ServerProject.EventLog
{
  using global::System;
  using global::System.Collections.Generic;
  using global::System.Linq;

  using global::Bridarix.Utils.Serialization;
  using global::RentaZo.Networking.Common.ServerProject;
  
  /// <summary>
  /// Container for an event log - used for transport.
  /// </summary>
  [global::System.ObsoleteAttribute]
  public class EventLogTransportContainer : global::Bridarix.Utils.Serialization.ICompactSerializable
  {
    /// <summary>Log entries.</summary>
    public readonly EventLogEntryCollection Events;

    /// <summary>Creates an instance.</summary>
    public EventLogTransportContainer(EventLogEntryCollection events)
    {
      // Events is never null after construction, which lets CompactSave call it without a check.
      if (events == null)
        throw new ArgumentNullException();
      
      this.Events = events;
    }

    /// <summary>
    /// Serializes in compact form.
    /// </summary>
    public void CompactSave(ByteBuffer buf)
    {
      // Skip regions are not written, so GetSkipBytes is false for data produced here; the reader
      // still honours them for data written with skip regions.
      var helper = new global::Bridarix.Utils.Serialization.CompactSerializationHelper(buf, isExtensible:false);
      helper.SaveFlags();
      
      // Writes the collection's own flag header and count inside this container's payload.
      this.Events.CompactSave(buf);
    }

    /// <summary>
    /// De-serializing constructor.
    /// </summary>
    public EventLogTransportContainer(ByteBuffer buf)
    {
      var helper = new global::Bridarix.Utils.Serialization.CompactSerializationHelper(buf);

      this.Events = new EventLogEntryCollection(buf);

      // Jumps past any trailing bytes in a skip region so the next reader starts at the right
      // offset.
      if (helper.GetSkipBytes())
        helper.SkipToEndOfSkipRegion();
    }

  }
}

namespace RentaZo.Networking.Common.ServerProject.EventLog
{
  using global::System;
  using global::System.Collections.Generic;
  using global::System.Linq;

  using global::Bridarix.Utils.Serialization;
  using global::RentaZo.Networking.Common.ServerProject;

  /// <summary>
  /// Result of the GetProjectEventLog WS method.
  /// </summary>
  [global::System.ObsoleteAttribute]
  public class GetProjectEventLogResult : global::Bridarix.Utils.Serialization.ICompactSerializable
  {
    
    #region Members

    /// <summary>
    /// If true, it means an earlier call to GetProjectEventLog returned with "Too much data" exception.
    /// In that case, the caller should have used the temp server file API to download only a part of
    /// the results. The ServerFileId property can be used to download the file. It will be deleted after one download!
    /// </summary>
    public bool HasToDownloadFromServer
    {
      // The empty guid is the marker for "no server file", which is why the file-id constructor
      // rejects it.
      get { return ServerFileId != Guid.Empty; }
    }

    /// <summary>
    /// ID of the temp server file that contains the result.
    /// </summary>
    public readonly Guid ServerFileId = Guid.Empty;

    /// <summary>
    /// Log entries.
    /// </summary>
    public readonly EventLogTransportContainer EventLog;

    #endregion

    #region Creation

    /// <summary>Creates an instance. Call when result was too large to return.</summary>
    public GetProjectEventLogResult(Guid serverFileId)
    {
      // An empty id would be indistinguishable from the in-memory case and make
      // HasToDownloadFromServer false.
      if (serverFileId == Guid.Empty)
        throw new ArgumentOutOfRangeException();

      this.ServerFileId = serverFileId;
      this.EventLog = null;
    }

    /// <summary>Creates an instance.</summary>
    public GetProjectEventLogResult(EventLogTransportContainer eventlog)
    {
      if (eventlog == null)
        throw new ArgumentNullException();
      this.EventLog = eventlog;
      this.ServerFileId = Guid.Empty;
    }

    #endregion

    #region ICompactSerializable Members

    /// <summary>
    /// Serializes in compact form.
    /// </summary>
    public void CompactSave(ByteBuffer buf)
    {
      // Flag 1 marks a server file id and flag 2 marks an inline log; the reader decides which
      // fields follow from these bits, so write order must stay id first, then log.
      var helper = new global::Bridarix.Utils.Serialization.CompactSerializationHelper(buf, isExtensible:false);

      if (ServerFileId != Guid.Empty)
        helper.SetFlag(1);
      
      if (EventLog != null)
        helper.SetFlag(2);
      
      // Flags must be saved before any payload because the reader inspects them before reading
      // fields.
      helper.SaveFlags();
      
      if (ServerFileId != Guid.Empty)
        buf.WriteGUID(this.ServerFileId);
      
      if (EventLog != null)
        this.EventLog.CompactSave(buf);
    }

    /// <summary>
    /// De-serializing constructor.
    /// </summary>
    public GetProjectEventLogResult(ByteBuffer buf)
    {
      // A missing flag restores the same defaults the constructors use: empty guid and null log.
      var helper = new global::Bridarix.Utils.Serialization.CompactSerializationHelper(buf);
      
      if (helper.IsFlagSet(1)) this.ServerFileId = buf.ReadGUID();
      else this.ServerFileId = Guid.Empty;

      if (helper.IsFlagSet(2)) this.EventLog = new EventLogTransportContainer(buf);
      else this.EventLog = null;

      // Skip bytes let newer writers append fields that this reader ignores.
      if (helper.GetSkipBytes())
        helper.SkipToEndOfSkipRegion();
    }
    #endregion
  }

  /// <summary>
  /// Request object for GetProjectEventLog.
  /// </summary>
  [Serializable()]
  [global::System.ObsoleteAttribute]
  public class GetProjectEventLogRequest
  {
    #region Members

    /// <summary>
    /// The query filter.
    /// </summary>
    public readonly EventLogEntryFilter Filter;

    /// <summary>
    /// When false, the caller cannot take the log inline in the result.
    /// </summary>
    public readonly bool SupportInMemoryResult;

    #endregion

    #region Creation

    /// <summary>Creates an instance.</summary>
    public GetProjectEventLogRequest(EventLogEntryFilter filter, bool supportInMemoryResult)
    {
      // Filter is never null after construction.
      if (filter == null)
        throw new ArgumentNullException("filter");

      this.Filter = filter;
      this.SupportInMemoryResult = supportInMemoryResult;
    }

    #endregion
  }

}
#pragma warning restore 1591

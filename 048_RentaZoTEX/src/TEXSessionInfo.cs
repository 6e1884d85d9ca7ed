namespace RentaZo.TEX
{
using System;

/// <summary>One term extraction session of a project: its identity, its name and whether its
/// accepted candidates serve as an implicit termbase.</summary>
public class TEXSessionInfo
{
    /// <summary>The session's identity; its data lives in the project's TEX\&lt;Guid&gt; folder.</summary>
    public Guid Guid { get; set; }

    /// <summary>The session's name, unique in the project (case-insensitive).</summary>
    public string Name { get; set; }

    /// <summary>Whether the session's termbase (TEX\&lt;Guid&gt;\Termbase) is opened with the project.</summary>
    public bool UseImplicitTB { get; set; }

    /// <summary>Whether the candidate list shows only candidates with termbase hits (the filter panel's
    /// check box; written from its callers, TEXCandidateGridDataBinder and TEXControl).</summary>
    public bool OnlyWithTBResults { get; set; }

    /// <summary>The ID of the candidate row active when the session was last left (-1: none; written from
    /// its caller, TEXControl).</summary>
    public int ActiveRowID { get; set; } = -1;

    /// <summary>The text of the candidate list's filter panel (written from its caller, TEXControl).</summary>
    public string Filter { get; set; }

    /// <summary>Whether the user asked not to be told again that a prefix merge needs prefix markers
    /// (written from its caller, TEXControl).</summary>
    public bool NoMoreNoPrefixMarkerForm { get; set; }

    /// <summary>The column the candidate list is sorted on (within each status group).</summary>
    public TEXCandidateRow.HeaderColumn SortColumn { get; set; }

    /// <summary>Whether the candidate list is sorted ascending on SortColumn (false: descending).</summary>
    public bool SortAscending { get; set; }

    /// <summary>Called after the session is read from the info file; a name missing from an older
    /// file is taken as empty.</summary>
    public void CheckAfterDeserialization()
    {
        if (Name == null)
            Name = string.Empty;
    }

    /// <summary>Called before the session is written to the info file.</summary>
    public void CheckBeforeSerialization()
    {
    }
}
}

namespace RentaZo.TEX
{
using System;
using System.IO;
using RentaZo.ApplicationFramework;

/// <summary>The document of an open term extraction session. Only its session bookkeeping is
/// written: the candidate list and its editing (TEXControl, TEXData) wait for classes no part
/// holds, so no session can be opened yet and the class stays abstract.</summary>
public abstract class TEXDocument : Document
{
    /// <summary>The session this document shows.</summary>
    public TEXSessionInfo TEXSessionInfo { get; protected set; }

    /// <summary>The session's candidates and occurrence stores (read by the candidate grid's binder; written
    /// from its callers, TEXCandidateGridDataBinder and TEXControl).</summary>
    public RentaZo.TEX.Data.TEXData Data { get; protected set; }

    /// <summary>Refuses (InvalidOperationException) when the session is open in a document.</summary>
    internal static void AssertNotOpen(Guid sessionId)
    {
        if (MainWindowManager.Instance.GetAllMatchingOpenedDocuments(
                d => d is TEXDocument tex && tex.TEXSessionInfo != null && tex.TEXSessionInfo.Guid == sessionId).Count > 0)
            throw new InvalidOperationException();
    }

    /// <summary>Removes the saved data of a deleted session (its TEX\&lt;Guid&gt; folder).</summary>
    internal static void OnCleanup(string projectDirectory, TEXSessionInfo sessionInfo)
    {
        string dir = TermExtractionSessionsManager.GetTEXSessionDir(projectDirectory, sessionInfo);
        if (Directory.Exists(dir))
            Directory.Delete(dir, true);
    }
}
}

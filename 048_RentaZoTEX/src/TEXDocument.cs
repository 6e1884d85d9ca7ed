namespace RentaZo.TEX
{
using System;
using System.IO;
using RentaZo.ApplicationFramework;

/// <summary>The document of an open term extraction session (TEXControl shows it): its session, its
/// candidates (TEXData) and the environment it opened in (written from its callers, TEXControl and
/// TermExtractionController).</summary>
public class TEXDocument : Document
{
    private RentaZo.Termbase.LocalTB implicitTB;

    /// <summary>The environment the document opened in: the project folder, the session and the host's services.</summary>
    public TEXDocumentEnvironment TEXEnvironment => DocumentEnvironment as TEXDocumentEnvironment;

    /// <summary>The options the session's candidates were extracted with (kept in its data).</summary>
    public RentaZo.TEX.Extraction.TermExtractionOptions ExtractionOptions
    {
        get { return Data.ExtractionOptions; }
        set { Data.ExtractionOptions = value; }
    }

    /// <summary>The session's own termbase (its TEX\&lt;Guid&gt;\Termbase folder), opened on first use.</summary>
    public RentaZo.Termbase.LocalTB ImplicitTB
    {
        get
        {
            if (implicitTB == null)
                implicitTB = RentaZo.Termbase.LocalTB.Open(TEXSessionInfo.Guid,
                    TermExtractionSessionsManager.GetTEXTBDir(TEXEnvironment.ProjectDirectory, TEXSessionInfo), TEXSessionInfo.Name, false);
            return implicitTB;
        }
    }

    /// <summary>Starts a new session of the given name in the environment's project (the environment's
    /// session when it names one): its folder and an empty candidate store.</summary>
    public override bool OnNewDocument(string name)
    {
        TEXSessionInfo = TEXEnvironment.SessionInfo ?? new TEXSessionInfo { Guid = Guid.NewGuid(), Name = name };
        Directory.CreateDirectory(TermExtractionSessionsManager.GetTEXSessionDir(TEXEnvironment.ProjectDirectory, TEXSessionInfo));
        Data = RentaZo.TEX.Data.TEXData.CreateNew(TEXEnvironment.ProjectDirectory, TEXSessionInfo);
        return true;
    }

    /// <summary>Opens the saved session of the environment handed in (a TEXDocumentEnvironment).</summary>
    public override void OnOpenDocument(object param)
    {
        DocumentEnvironment = (TEXDocumentEnvironment)param;
        TEXSessionInfo = TEXEnvironment.SessionInfo;
        Data = RentaZo.TEX.Data.TEXData.CreateAndLoad(TEXEnvironment.ProjectDirectory, TEXSessionInfo, null);
    }

    /// <summary>Writes the candidates changed since the last save.</summary>
    public override bool OnSaveDocument(string filePath)
    {
        Data.SaveChangedCandidates();
        return true;
    }

    /// <summary>Removes the session's saved data.</summary>
    public override void OnCleanup(string workingDirectory)
    {
        CloseImplicitTB();
        OnCleanup(TEXEnvironment.ProjectDirectory, TEXSessionInfo);
    }

    public override void OnCloseDocument()
    {
        CloseImplicitTB();
        base.OnCloseDocument();
    }

    /// <summary>Drops the candidates before the extraction runs again on the same session.</summary>
    public void ClearContent()
    {
        Data.Candidates.Clear();
        Data.WordCounts = new RentaZo.TEX.Data.WordFrequencyTable();
    }

    /// <summary>Readies the session to be extracted again: its termbase is closed first (true: the restart goes on).</summary>
    public bool OnRestartSession()
    {
        CloseImplicitTB();
        return true;
    }

    /// <summary>Shows the screen's status bar items (once: TEXStatusBarInfo.AttachToDocument).</summary>
    internal void ShowStatusStripItems(System.Windows.Forms.ToolStripItem[] items)
    {
        if (!System.Linq.Enumerable.Any(StatusStripItems))
            SetStatusStripItems(items);
    }

    private void CloseImplicitTB()
    {
        if (implicitTB != null)
        {
            implicitTB.Dispose();
            implicitTB = null;
        }
    }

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

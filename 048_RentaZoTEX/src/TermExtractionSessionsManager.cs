namespace RentaZo.TEX
{
using System;
using System.Collections.Generic;
using System.IO;
using RentaZo.Termbase.Common;
using Bridarix.Utils;

/// <summary>Encapsulates access to the TEX session information
/// in rentaZo projects.</summary>
public class TermExtractionSessionsManager
{
    /// <summary>
    /// The info file lives directly in the project directory, while session data goes under a TEX
    /// subfolder named by the session GUID.
    /// </summary>
    private const string InfoFileName = "TermExtract.xml";
    private const string DataDirName = "TEX";
    private const string TBDirName = "Termbase";

    private TEXProjectInfo info = new TEXProjectInfo();

    private string projectDirectory;
	
	/// <summary>List of the currently saved session</summary>
    public IEnumerable<TEXSessionInfo> Sessions { get { return info.Sessions; } }
    /// <summary>Count of currently existing sessions</summary>
    public int SessionCount { get { return info.Sessions.Count; } }
	
	/// <summary>Retrieves the session info with a particular GUID.</summary>
	/// <returns>The retrieved project info object, or null if no project info exist with the specified GUID.</returns>
    public TEXSessionInfo this[Guid sessionId]
    {
        get
        {
            // Linear search over the saved sessions; returns null rather than throwing when the
            // GUID is unknown.
            foreach (TEXSessionInfo texi in this.Sessions)
            {
                if (texi.Guid == sessionId)
                    return texi;
            }
            return null;
        }
    }

    /// <summary>Returns the TEX info file path of the indicated project.</summary>
    /// <returns>The info file path.</returns>
    public static string GetProjectInfoFilePath(string projectDirectory)
    {
        if (string.IsNullOrEmpty(projectDirectory))
            throw new ArgumentNullException("projectDirectory");
        return Path.Combine(projectDirectory, InfoFileName);
    }
    
    /// <summary>Returns the directory where TEX session data is to be saved.</summary>
    /// <returns>Full path of directory where TEX documents are saved.</returns>
    public static string GetTEXSessionDir(string projectDirectory, TEXSessionInfo sessionInfo)
    {
        if (string.IsNullOrEmpty(projectDirectory))
            throw new ArgumentNullException("projectDirectory");
        if (sessionInfo == null)
            throw new ArgumentNullException("sessionInfo");
        // Example: project "C:\P" and a session GUID g give "C:\P\TEX\g".
        return Path.Combine(Path.Combine(projectDirectory, DataDirName), sessionInfo.Guid.ToString());
    }

    /// <summary>Returns the directory where TEX temporary termbase data is to be saved.</summary>
    /// <returns>Full path of directory where TEX termbase is saved.</returns>
    public static string GetTEXTBDir(string projectDirectory, TEXSessionInfo sessionInfo)
    {
        if (string.IsNullOrEmpty(projectDirectory))
            throw new ArgumentNullException("projectDirectory");
        if (sessionInfo == null)
            throw new ArgumentNullException("sessionInfo");
        // Same folder as GetTEXSessionDir plus the Termbase subfolder, so deleting the session
        // folder also removes the termbase files.
        return Path.Combine(Path.Combine(Path.Combine(projectDirectory, DataDirName), sessionInfo.Guid.ToString()), TBDirName);
    }

    /// <summary>Sets the project directory to indicated path string.</summary>
    public void SetProject(string projectDirectory)
    {
        if (string.IsNullOrEmpty(projectDirectory))
            throw new ArgumentNullException("projectDirectory");
        this.projectDirectory = projectDirectory;
    }

    /// <summary>Loads the project TEX info from the indicated project info file.</summary>
    public void LoadProjectTEXInfo(string projectDirectory)
    {
        if (string.IsNullOrEmpty(projectDirectory))
            throw new ArgumentNullException("projectDirectory");
        // The directory is stored before loading, so a later save writes back to this project even
        // when no info file existed yet.
        this.projectDirectory = projectDirectory;
        string file = GetProjectInfoFilePath(projectDirectory);
        // A missing file is not an error: the project simply starts with an empty session list.
        if (File.Exists(file))
            info = SerializationHelper.DeserializeXML<TEXProjectInfo>(file);
        else
            info = new TEXProjectInfo();

        // Each session gets a chance to fix up its state after XML deserialization before anything
        // else reads it.
        foreach (TEXSessionInfo si in info.Sessions)
            si.CheckAfterDeserialization();
    }

    /// <summary>Saves the project TEX info to the info file stored with
    /// the currently set project.</summary>
    public void SaveProjectTEXInfo()
    {
        // Sessions are prepared for serialization even when no project is set, but the file is
        // only written once a project directory is known.
        foreach (TEXSessionInfo si in info.Sessions)
            si.CheckBeforeSerialization();

        if (projectDirectory != null)
            SerializationHelper.SerializeXML(info, GetProjectInfoFilePath(projectDirectory));
    }

    /// <summary>Deletes the session with the indicated GUID.</summary>
    internal void DeleteSession(Guid guid)
    {
        for (int i = 0; i < info.Sessions.Count; i++)
        {
            if (info.Sessions[i].Guid == guid)
            {
                // Deleting a session that is still open in a document is refused here, before
                // anything is closed or removed.
                TEXDocument.AssertNotOpen(guid);

                // The temporary termbase is closed before cleanup so its files are no longer in
                // use when the session data is removed.
                if (info.Sessions[i].UseImplicitTB)
                    ProjectTermbaseServiceManager.TermbaseManager.CloseTEXTTB(guid);

                TEXDocument.OnCleanup(this.projectDirectory, info.Sessions[i]);
                info.Sessions.RemoveAt(i);
                // GUIDs are unique (RegisterNew enforces it), so the loop stops at the first
                // match.
                break;
            }
        }
        // The info file is saved even if no session matched the GUID.
        SaveProjectTEXInfo();
    }

    /// <summary>Registers a new TEX session.</summary>
    public void RegisterNew(TEXSessionInfo texSessionInfo)
    {
        if (texSessionInfo == null)
            throw new ArgumentNullException("texSessionInfo");

        // check if session with this Guid already exists
        if (info.Sessions.Find(x => x.Guid == texSessionInfo.Guid) != null)
            throw new InvalidOperationException();

        // check if a session with this name already exists
        if (info.Sessions.Find(x => String.Equals(x.Name, texSessionInfo.Name, StringComparison.InvariantCultureIgnoreCase))
            != null)
            throw new InvalidOperationException();

        // The session is added and saved only after both uniqueness checks pass; names are
        // compared case-insensitively, so "Terms" and "terms" clash.
        info.Sessions.Add(texSessionInfo);

        // Maybe we need a termbase for this session
        if (texSessionInfo.UseImplicitTB)
        {
            // The termbase is opened in the session's Termbase folder, which depends on the
            // project directory already being set.
            ProjectTermbaseServiceManager.TermbaseManager.OpenTEXTB
                (texSessionInfo.Guid, GetTEXTBDir(this.projectDirectory, texSessionInfo));
        }

        SaveProjectTEXInfo();
    }
}
}

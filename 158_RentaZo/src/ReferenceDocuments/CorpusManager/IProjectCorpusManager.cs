using RentaZo.Common.Project;
using RentaZo.CoreStructures;
using RentaZo.ReferenceDocuments.Common;
using static RentaZo.Security.CorpusPCR;
using RentaZo.TranslationEnvironment;
using System;
using System.Collections.Generic;

namespace RentaZo.ReferenceDocuments.CorpusManager
{
    /// <summary>
    /// Manages the corpora attached to a project and runs lookups, concordance and batch lookups
    /// against them.
    /// </summary>
    public interface IProjectCorpusManager : IDisposable
    {
        #region Properties
        CorpusSettingsManager CorpusSettingsManager { get; }
        CorpusCollection ProjectCorpusList { get; }
        bool IsAsyncLookupInProgress { get; }
        bool HasActiveCorpus { get; }
        #endregion

        #region Events
        event EventHandler ProjectInfoListChanged;

        event CorpusHitDelegate HitReady;

        event EventHandler LookupStarted;

        event CorpusLookupEndedDelegate LookupEnded;

        event AsyncLookupHandlerBase.ProcessingErrorDelegate LookupError;
        #endregion

        #region Setup
        /// <summary>
        /// Must be called before project lookups; ProjectDisconnected clears this state.
        /// </summary>
        void SetProjectParams(Guid projectID, CorpusCollection projectInfos, CorpusSettingsManager corpusSettingsManager,
            IUserNameProvider projectUserNameProvider, bool strictSubLangMatchingLiveDocs);
        void ProjectDisconnected();
        #endregion

        #region Project corpus list changed
        bool AddCorpusToProject(Guid projectID, CorpusInfo ci);
        bool AddCorpusesToProject(Guid projectID, List<CorpusInfo> corpuses);

        bool RemoveCorpusFromProject(Guid projectID, CorpusInfo ci);
        void RemoveCorpusesFromProject(Guid projectID, List<CorpusInfo> corpusInfos);

        bool IsPartOfCurrentProject(CorpusInfo ci);
        #endregion

        #region Rights and permissions
        void UpdateProjectRemotePermissions(bool dontThrow);

        List<CorpusInfo> CheckPermissionsProject(Permissions requiredPermission);

        /// <summary>
        ///     Check if the remote user has the required rights to access all the given remote corpuses.
        ///     A subset of the entered corpuses is returned if the user has the rights over them.
        /// </summary>
        /// <param name="serverUrl"></param>
        /// <param name="corpusGuids"></param>
        /// <param name="requiredPermission">The rights the user must have for every corpus</param>
        /// <returns>A subset of the given corpuses on which the user has the required rights,
        /// CorpusInfo.Bad status means no rights</returns>
        List<CorpusInfo> CheckPermissions(string serverUrl, IList<Guid> corpusGuids, Permissions requiredPermission);
        #endregion

        #region Access other objects
        IUserNameProvider GetUserNameProvider();

        /// <summary>
        /// Updates the CorpusInfo object to the latest version (name, TS etc), deleted corpus returns null
        /// </summary>
        /// <param name="ci">Corpus info</param>
        /// <param name="noLoginError">If true, engine doesn't throws LoginException</param>
        CorpusInfo GetUptoDateCorpusInfo(CorpusInfo ci, bool noLoginError);

        /// <summary>
        /// Updates the CorpusInfo object to the latest version (name, TS etc), deleted corpus returns null
        /// </summary>
        /// <param name="corpuses">Corpus infos</param>
        /// <param name="noLoginError">If true, engine doesn't throws LoginException</param>
        List<CorpusInfo> GetUptoDateCorpusInfos(List<CorpusInfo> corpuses, bool noLoginError);
        #endregion

        #region Lookup Methods
        /// <summary>
        /// Blocking lookup. A null filter means no corpus filter is passed.
        /// </summary>
        CorpusSegmentLookupResult Lookup(Segment segment, Segment precedingSegment,
                                         Segment followingSegment, string contextID,
                                         CorpusLookupSettings settings,
                                         CorpusFilter[] corpusFilter = null);
        /// <summary>
        /// Results come through HitReady, between LookupStarted and LookupEnded, while errors come
        /// through LookupError.
        /// </summary>
        bool AsyncLookup(Segment segment, Segment precedingSegment, Segment followingSegment,
                        string contextID, int lookupSessionId, CorpusLookupSettings settings);
        #endregion

        #region Concordance Methods
        List<ConcordanceResult> Concordance(string[] texts,
                                            string sourceLang,
                                            string targetLang, ConcordanceSettings settings);
        List<ConcordanceResult> Concordance(string[] texts, ConcordanceSettings settings,
                                            string sourceLang,
                                            string targetLang, out Exception[] exceptions);
        #endregion

        #region Batch Lookup
        /// <summary>
        /// BatchLookupBest calls belong between BeginBatchLookupBest and EndBatchLookupBest.
        /// </summary>
        void BeginBatchLookupBest(CorpusLookupSettings options, CorpusFilter[] corpusFilter = null);

        void EndBatchLookupBest();

        /// <summary>
        /// Input arrays are parallel and are indexed by segment.
        /// </summary>
        CorpusHit[,][] BatchLookupBest(Segment[] segments, Segment[] precedingSegments,
                                       Segment[] followingSegments, string[] contextIDs,
                                       CorpusLookupSettings options);
        #endregion

        #region Wait and cancel
        /// <summary>
        /// If processWindowsMessages is true, window messages are still handled while waiting.
        /// </summary>
        void WaitForAsyncProcessingToEnd(bool processWindowsMessages);

        void CancelOperation(bool longOperation);
        #endregion
    }
}

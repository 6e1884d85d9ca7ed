// The members of the term base wrapper that the part lacks (written from its callers) on the C# engine of TBEngine.
using System;
using System.Collections.Generic;
using Bridarix.Utils;
using Bridarix.Utils.Threading;
using RentaZo.Common;
using RentaZo.Common.ResFx.Heavy;
using RentaZo.NGTB.LegacyApi;
using RentaZo.Termbase.Common;

namespace RentaZo.TBEngineWrapper
{
    public partial class TermBase : IDisposable
    {
        /// <summary>
        /// Wraps a termbase engine object for callers. The engine is stored as a TBEngine handle,
        /// and the live properties (Info, MetaDefinitions, CustomMetas, Intact, LastModified) fetch
        /// it back through Engine on every access, while base path, name and Guid are cached once
        /// here. Opening an existing path and creating from global info both lead into this
        /// constructor. Every session getter wraps the engine's session with this instance's single
        /// ThreadGuard, so sessions and disposal share one guard; all sessions except maintenance
        /// also share the satellite manager. Static members act on a path through TermBaseAdapter
        /// without needing an instance.
        /// </summary>
        private unsafe TermBase(ITermBase engine)
        {
            m_TermBaseImpl = TBEngine.New<TBEngine.cTermBase>(engine);
            m_ThreadGuard = new ThreadGuard();
            m_BasePath = engine.BasePath;
            m_Name = engine.Info.Name;
            // The termbase's own Guid: the key TBFunctions.GetTB registers it under, so TryDispose reaches that registration.
            m_Guid = engine.Info.Guid;
            m_SatelliteManager = new TBSatelliteManager(m_BasePath);
        }

        private TermBase(string path) : this(TermBaseAdapter.OpenAuto(path)) { }

        private TermBase(TBGlobalInfo info, TBMetaDefinitionData metaDefs, TBMetaData customMetas) : this(CreateEngine(info, metaDefs)) { }

        private static ITermBase CreateEngine(TBGlobalInfo info, TBMetaDefinitionData metaDefs)
        {
            ITermBase tb = TermBaseAdapter.Create(info);
            // Meta definitions are optional: with null, the new termbase keeps only what Create
            // gives it. Registration goes through the concrete TermBaseAdapter, so this cast
            // throws if Create returns some other ITermBase.
            if (metaDefs != null) ((TermBaseAdapter)tb).RegisterCustomMetaDefinitions(metaDefs);
            return tb;
        }

        /// <summary>
        /// Resolves the handle stored in m_TermBaseImpl back to the engine on each call.
        /// </summary>
        private unsafe ITermBase Engine => (ITermBase)TBEngine.Get(m_TermBaseImpl);

        bool ITryDisposable.TryDisposeDirect()
        {
            // Returns false without disposing when the guard refuses. DisposeFinished is reported
            // only after Dispose has returned.
            if (!m_ThreadGuard.TryEnterDispose()) return false;
            Dispose();
            m_ThreadGuard.DisposeFinished();
            return true;
        }

        public string GetBasePath() => m_BasePath;

        string ITermBase.BasePath => m_BasePath;

        public TBGlobalInfo Info => Engine.Info;

        public TBMetaDefinitionData MetaDefinitions => Engine.MetaDefinitions;

        public TBMetaData CustomMetas => Engine.CustomMetas;

        public bool Intact => Engine.Intact;

        public DateTime LastModified => Engine.LastModified;

        public QuerySession GetQuerySession(bool batchQuery) => new QuerySession(Engine.GetQuerySession(batchQuery), m_ThreadGuard, m_SatelliteManager);

        public ModifSession GetModifSession() => new ModifSession(Engine.GetModifSession(), m_ThreadGuard, m_SatelliteManager);

        // 044's TBXExporter gives no tag (as 044's LocalTB: Unspecified).
        public BuildSession GetBuildSession() => GetBuildSession(LifecycleManagedResourceTag.Unspecified);

        public BuildSession GetBuildSession(LifecycleManagedResourceTag tag) => new BuildSession(Engine.GetBuildSession(tag), m_ThreadGuard, m_SatelliteManager);

        /// <summary>
        /// The engine takes the tag before ignoreReadOnly, so the arguments are reordered when they
        /// are passed on; keep that order in mind when adding parameters.
        /// </summary>
        public ViewSession GetViewSession(string user, bool userIsModerator, bool ignoreReadOnly, LifecycleManagedResourceTag tag) =>
            new ViewSession(Engine.GetViewSession(user, userIsModerator, tag, ignoreReadOnly), m_ThreadGuard, m_SatelliteManager);

        /// <summary>
        /// The maintenance session gets its own TBEngine handle and the shared guard, but no
        /// satellite manager.
        /// </summary>
        public unsafe MaintenanceSession GetMaintenanceSession() =>
            new MaintenanceSession(TBEngine.New<TBEngine.cMaintenanceSession>(Engine.GetMaintenanceSession()), m_ThreadGuard);

        public static void InitModule(CustomConfig options) => TBEngine.cTermBase.InitMod();

        /// <summary>
        /// These path helpers delegate straight to TermBaseAdapter and need no open instance.
        /// </summary>
        public static void Delete(string path) => TermBaseAdapter.Delete(path);

        public static void Rename(string path, string newName) => TermBaseAdapter.Rename(path, newName);

        public static TBGlobalInfo GetInfo(string path) => TermBaseAdapter.GetInfo(path);

        public static void AssertCompatibleVersion(string path) => TermBaseAdapter.AssertCompatibleVersion(path);

        public static void SetReadOnly(string path, bool readOnly) => TermBaseAdapter.SetReadOnly(path, readOnly);

        public static int GetOfflineRights(string path) => TermBaseAdapter.GetOfflineRights(path);

        public static List<TBMetaDefinition> DefaultMetaDefinitions => TermBaseAdapter.GetBuiltInMetaDefinitions();
    }
}

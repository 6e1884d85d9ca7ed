/*
 * Controls the lifetime of, and guarded access to, two managed wrappers around native term-base
 * engine objects. A view session runs each read of its state and each native call inside an
 * activity scope from its thread guard, and direct disposal is refused while such a scope is open.
 * Both classes dispose through TryDispose. It first asks the global heavy-resource lifecycle
 * service to unregister and dispose the object by its Guid, and falls back to a direct dispose
 * only when that call returns false. The term base also follows the standard Dispose pattern with
 * a finalizer, and maps its ITermBase members onto its session factories.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Xml.Serialization;
using Bridarix.Utils;
using Bridarix.Utils.Threading;
using RentaZo.Termbase.Common;
using RentaZo.CoreStructures;
using RentaZo.Languages;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Common.ResFx.Heavy;
using RentaZo.EngineWrapper;
using RentaZo.Common.ResFx.Heavy.Lifecycle;

namespace RentaZo.TBEngineWrapper
{
    public partial class ViewSession : IViewSession
    {
        /// <summary>
        /// Native engine view session that every native call in this class receives; each such call
        /// here runs inside an activity scope.
        /// </summary>
        private unsafe TBEngine.cViewSession* m_ViewSessionImpl;
        private TBSortDimension m_SortDimension;
        private TBSortOrder m_SortOrder;
        private string m_SourceLang;
        private string m_TargetLang;
        private IntPtr m_NativeMetaDefs;
        private TBMetaDefinitionData m_ManagedMetaDefs;
        private TBSatelliteManager m_SatelliteManager;
        private Bridarix.Utils.Threading.ThreadGuard m_ThreadGuard;
        /// <summary>
        /// Released at the end of a successful direct dispose; it may be null, hence the
        /// null-conditional call.
        /// </summary>
        private Bridarix.Utils.Threading.ThreadGuard.ActivityScope m_ParentActivityScope;
        private Guid m_Guid;

        public virtual bool TryDispose()
        {
            bool result = false;
            // When the lifecycle service handles the resource, its own outcome is returned and the
            // direct path is skipped.
            if (GlobalHrLifecycleManagerService.TryDisposeUnregisterResourceSafe(m_Guid, HeavyResourceTypes.TB, out result))
            {
                // Keeps this wrapper reachable until the call returns, so the finalizer cannot run
                // while native state may still be in use; the other members repeat this for the
                // same reason.
                GC.KeepAlive(this);
                return result;
            }
            return ((ITryDisposable)this).TryDisposeDirect();
        }

        bool ITryDisposable.TryDisposeDirect()
        {
            // False means an activity scope is still open; the session is left untouched, so the
            // caller can try again later.
            if (!m_ThreadGuard.TryEnterDispose())
            {
                Log.WriteWarning("Trying to dispose TBEngineWrapper ViewSession that is currently active");
                GC.KeepAlive(this);
                return false;
            }
            // Exceptions from the native teardown are logged and swallowed so that DisposeFinished
            // and the release of the parent scope still run.
            try
            {
                dispose();
            }
            catch (Exception e)
            {
                Log.WriteError("TBEngineWrapper.~ViewSession threw a native exception while disposing. More problems will probably follow.", e);
            }
            m_ThreadGuard.DisposeFinished();
            m_ParentActivityScope?.Dispose();

            GC.KeepAlive(this);
            return true;
        }

        public virtual void Touch()
        {
            m_ThreadGuard.Touch();
            GC.KeepAlive(this);
        }

        public virtual DateTime LastAccessed
        {
            get
            {
                // The using_ptr disposes the activity scope when the getter returns, so the
                // session counts as active only for the duration of the read.
                using var rlock = new using_ptr<ThreadGuard.ActivityScope>(m_ThreadGuard.GetActivityScope());
                DateTime result = m_ThreadGuard.LastAccessed;
                GC.KeepAlive(this);
                return result;
            }
        }
        public virtual void TidyUpView()
        {
            unsafe
            {
                using var rlock = new using_ptr<ThreadGuard.ActivityScope>(m_ThreadGuard.GetActivityScope());
                // Runs inside the scope so the native view cannot be disposed while it is being
                // tidied.
                TBEngine.cViewSession.TidyUpView(m_ViewSessionImpl);
            }
            GC.KeepAlive(this);
        }

        public virtual TBSortDimension SortDimension
        {
            get
            {
                using var rlock = new using_ptr<ThreadGuard.ActivityScope>(m_ThreadGuard.GetActivityScope());
                GC.KeepAlive(this);
                TBSortDimension result = m_SortDimension;
                return result;
            }
        }

        public virtual TBSortOrder SortOrder
        {
            get
            {
                using var rlock = new using_ptr<ThreadGuard.ActivityScope>(m_ThreadGuard.GetActivityScope());
                GC.KeepAlive(this);
                TBSortOrder result = m_SortOrder;
                return result;
            }
        }

        public virtual int ItemCount
        {
            get
            {
                unsafe
                {
                    using var rlock = new using_ptr<ThreadGuard.ActivityScope>(m_ThreadGuard.GetActivityScope());
                    // The native count is narrowed to an unsigned 32-bit value and then
                    // reinterpreted as int, so 3,000,000,000 would read as -1,294,967,296.
                    int result = (int)(uint)TBEngine.cViewSession.get_ItemCount(m_ViewSessionImpl);
                    GC.KeepAlive(this);
                    return result;
                }
            }
        }

        public virtual string SourceLanguage
        {
            get
            {
                using var rlock = new using_ptr<ThreadGuard.ActivityScope>(m_ThreadGuard.GetActivityScope());
                GC.KeepAlive(this);
                string result = m_SourceLang;
                return result;
            }
            set
            {
                // The setters take the same scope as the getters, so a language change cannot
                // overlap a disposal.
                using var rlock = new using_ptr<ThreadGuard.ActivityScope>(m_ThreadGuard.GetActivityScope());
                m_SourceLang = value;
            }
        }

        public virtual string TargetLanguage
        {
            get
            {
                using var rlock = new using_ptr<ThreadGuard.ActivityScope>(m_ThreadGuard.GetActivityScope());
                GC.KeepAlive(this);
                string result = m_TargetLang;
                return result;
            }
            set
            {
                using var rlock = new using_ptr<ThreadGuard.ActivityScope>(m_ThreadGuard.GetActivityScope());
                m_TargetLang = value;
            }
        }

        public virtual ITBSatelliteResource GetSatelliteResource(Guid guid)
        {
            using var rlock = new using_ptr<ThreadGuard.ActivityScope>(m_ThreadGuard.GetActivityScope());
            // The satellite manager loads the resource for the given Guid while the session is
            // held active.
            ITBSatelliteResource result = m_SatelliteManager.LoadResource(guid);
            GC.KeepAlive(this);
            return result;
        }
    }

    public partial class TermBase : ITermBase, ISupportResourceLifecycleLog
    {
        /// <summary>
        /// Native engine term base; it is set to null by both dispose and release, which makes
        /// dispose a no-op on later calls.
        /// </summary>
        private unsafe TBEngine.cTermBase* m_TermBaseImpl;
        private TBSatelliteManager m_SatelliteManager;
        private Bridarix.Utils.Threading.ThreadGuard m_ThreadGuard;
        private string m_BasePath;
        private string m_Name;
        private Guid m_Guid;

        private static int s_LastUsageRefreshMins;

        Guid ISupportResourceLifecycleLog.Guid
        {
            get
            {
                return m_Guid;
            }
        }

        string ISupportResourceLifecycleLog.Name
        {
            get
            {
                return m_Name;
            }
        }

        ResourceLifecycleLogResType ISupportResourceLifecycleLog.ResourceType
        {
            get
            {
                return ResourceLifecycleLogResType.TB;
            }
        }

        /// <summary>
        /// The runtime runs this once, before the first use of TermBase, so the native module is
        /// initialized before any Open or Create.
        /// </summary>
        static TermBase()
        {
            s_LastUsageRefreshMins = 240;
            TBEngine.cTermBase.InitMod();
            return;
        }

        /// <summary>
        /// Close runs before delete so the engine can finish the open termbase before its memory
        /// goes. Nulling the pointer makes repeated calls do nothing.
        /// </summary>
        private unsafe void dispose()
        {
            TBEngine.cTermBase* termBaseImpl = m_TermBaseImpl;
            if (termBaseImpl != null)
            {
                TBEngine.cTermBase.Close(termBaseImpl);
                TBEngine.cTermBase.delete(termBaseImpl);
            }
            m_TermBaseImpl = null;
            return;
        }

        /// <summary>
        /// Used on an explicit destroy, where the finalizer is no longer needed and is suppressed.
        /// </summary>
        private void DestroyInstance()
        {
            dispose();
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Used on the finalization path, so it only frees the native object and leaves finalizer
        /// registration alone.
        /// </summary>
        private void FinalizeInstance()
        {
            dispose();
        }

        /// <summary>
        /// Runs only when Dispose was never called, and still frees the engine object so that its
        /// memory is not lost.
        /// </summary>
        ~TermBase()
        {
            Dispose(false);
        }

        [SpecialName]
        public string get_BasePath()
        {
            return GetBasePath();
        }

        /// <summary>
        /// Same flow as the view session: lifecycle service first, then the direct dispose.
        /// </summary>
        public virtual bool TryDispose()
        {
            bool result = false;
            if (GlobalHrLifecycleManagerService.TryDisposeUnregisterResourceSafe(m_Guid, HeavyResourceTypes.TB, out result))
            {
                GC.KeepAlive(this);
                return result;
            }

            return ((ITryDisposable)this).TryDisposeDirect();
        }

        public virtual void Touch()
        {
            m_ThreadGuard.Touch();
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Unlike the view session, this getter reads the time without an activity scope.
        /// </summary>
        public virtual DateTime LastAccessed
        {
            get
            {
                DateTime result = m_ThreadGuard.LastAccessed;
                GC.KeepAlive(this);
                return result;
            }
        }

        /// <summary>
        /// Delegates to the overload that takes a config, passing a new default CustomConfig.
        /// </summary>
        public static void InitModule()
        {
            InitModule(new CustomConfig());
        }

        /// <summary>
        /// Convenience overload that always passes ignoreReadOnly as false.
        /// </summary>
        public ViewSession GetViewSession(string user, bool userIsModerator, LifecycleManagedResourceTag tag)
        {
            return GetViewSession(user, userIsModerator, false, tag);
        }

        /// <summary>
        /// The public virtual methods hold the real calls, and the explicit interface members only
        /// forward to them, so a subclass changes interface behaviour by overriding the virtual
        /// method.
        /// </summary>
        public virtual IQuerySession GetQuerySessionInterface(bool batchQuery)
        {
            return GetQuerySession(batchQuery);
        }

        IQuerySession ITermBase.GetQuerySession(bool batchQuery)
        {
            return this.GetQuerySessionInterface(batchQuery);
        }

        public virtual IModifSession GetModifSessionInterface()
        {
            return GetModifSession();
        }

        IModifSession ITermBase.GetModifSession()
        {
            return this.GetModifSessionInterface();
        }

        public virtual IBuildSession GetBuildSessionInterface(LifecycleManagedResourceTag tag)
        {
            return GetBuildSession(tag);
        }

        IBuildSession ITermBase.GetBuildSession(LifecycleManagedResourceTag tag)
        {
            return this.GetBuildSessionInterface(tag);
        }

        /// <summary>
        /// Uses the default tag and ignoreReadOnly false.
        /// </summary>
        public IViewSession GetViewSession(string user, bool userIsModerator)
        {
            return GetViewSession(user, userIsModerator, false, default(LifecycleManagedResourceTag));
        }

        public virtual IViewSession GetViewSessionInterfaceTag(string user, bool userIsModerator, LifecycleManagedResourceTag tag)
        {
            return GetViewSession(user, userIsModerator, false, tag);
        }

        IViewSession ITermBase.GetViewSession(string user, bool userIsModerator, LifecycleManagedResourceTag tag)
        {
            return this.GetViewSessionInterfaceTag(user, userIsModerator, tag);
        }

        /// <summary>
        /// Only this entry point lets the caller choose ignoreReadOnly; note that the tag comes
        /// before the flag here but after it in GetViewSession.
        /// </summary>
        public virtual IViewSession GetViewSessionInterfaceReadOnly(string user, bool userIsModerator, LifecycleManagedResourceTag tag, bool ignoreReadOnly)
        {
            return GetViewSession(user, userIsModerator, ignoreReadOnly, tag);
        }

        IViewSession ITermBase.GetViewSession(string user, bool userIsModerator, LifecycleManagedResourceTag tag, bool ignoreReadOnly)
        {
            return this.GetViewSessionInterfaceReadOnly(user, userIsModerator, tag, ignoreReadOnly);
        }

        public virtual IMaintenanceSession GetMaintenanceSessionInterface()
        {
            return GetMaintenanceSession();
        }

        IMaintenanceSession ITermBase.GetMaintenanceSession()
        {
            return this.GetMaintenanceSessionInterface();
        }

        /// <summary>
        /// Open builds the wrapper around an existing term base at the path; Create builds a new
        /// one from global info and metadata definitions.
        /// </summary>
        public static TermBase Open(string path)
        {
            return new TermBase(path);
        }

        public static TermBase Create(TBGlobalInfo info, TBMetaDefinitionData metaDefs, TBMetaData customMetas)
        {
            return new TermBase(info, metaDefs, customMetas);
        }

        /// <summary>
        /// Pairs a term base Guid with its name.
        /// </summary>
        private class TBOpenInitData
        {
            public Guid TBGuid;
            public string TBName;

            public TBOpenInitData(Guid tbGuid, string tbName)
            {
                TBGuid = tbGuid;
                TBName = tbName;
            }
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool A_0)
        {

            // True means the call came from Dispose(), where managed members are still alive and
            // Close is allowed.
            if (A_0)
            {
                dispose();
                GC.SuppressFinalize(this);
            }
            else
            {
                // From the finalizer only the engine object is freed: the term base it holds is managed and may be
                // finalized already (closing it here ends in its connection pool's ObjectDisposedException).
                release();
            }
            return;
        }

        /// <summary>
        /// Deletes the native object without closing it first and clears the pointer.
        /// </summary>
        private unsafe void release()
        {
            TBEngine.cTermBase.delete(m_TermBaseImpl);
            m_TermBaseImpl = null;
        }

        /// <summary>
        /// Dispose(true) closes and deletes the native object, and because the pointer is then null
        /// a second Dispose does nothing.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }
}

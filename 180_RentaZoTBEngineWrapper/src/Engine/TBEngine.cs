// The term base engine that the wrapper calls (its native code is in no part), written in C#: each engine object
// is a handle to a session of the program's own term base engine (RentaZo.NGTB through RentaZo.NGTB.LegacyApi).
using System;
using System.Runtime.InteropServices;
using Bridarix.Utils;
using RentaZo.Termbase.Common;

namespace RentaZo.TBEngineWrapper
{
    internal static unsafe class TBEngine
    {
        public struct cTermBase
        {
            private IntPtr m_Handle;

            public static void InitMod() { }

            public static void Close(cTermBase* p) => ((ITryDisposable)Get(p)).TryDispose();

            public static void delete(cTermBase* p) => TBEngine.delete(p, 8UL);
        }

        public struct cViewSession
        {
            private IntPtr m_Handle;

            public static void TidyUpView(cViewSession* p) => ((IViewSession)Get(p)).TidyUpView();

            public static uint get_ItemCount(cViewSession* p) => (uint)((IViewSession)Get(p)).ItemCount;
        }

        public struct cBuildSession { private IntPtr m_Handle; }

        public struct cModifSession { private IntPtr m_Handle; }

        public struct cQuerySession { private IntPtr m_Handle; }

        public struct cMaintenanceSession { private IntPtr m_Handle; }

        public struct cMigrater
        {
            private IntPtr m_Handle;

            public static void on_release(cMigrater* p) { }
        }

        public struct ClientTermEntryData { }

        public static uint tb_QuerySession_getHitCountLimit(cQuerySession* p) => (uint)((IQuerySession)Get(p)).HitCountLimit;

        public static void tb_QuerySession_setHitCountLimit(cQuerySession* p, uint value) => ((IQuerySession)Get(p)).HitCountLimit = (int)value;

        /// <summary>Makes an engine object holding <paramref name="obj"/>.</summary>
        public static T* New<T>(object obj) where T : unmanaged
        {
            IntPtr* p = (IntPtr*)Marshal.AllocHGlobal(IntPtr.Size);
            *p = GCHandle.ToIntPtr(GCHandle.Alloc(obj));
            return (T*)p;
        }

        public static object Get(void* p) => GCHandle.FromIntPtr(*(IntPtr*)p).Target;

        public static void delete(void* p, ulong size)
        {
            if (p == null) return;
            GCHandle.FromIntPtr(*(IntPtr*)p).Free();
            Marshal.FreeHGlobal((IntPtr)p);
        }

        /// <summary>Closes the engine session held by <paramref name="p"/> and frees the object.</summary>
        public static void Release(void* p)
        {
            if (p == null) return;
            (Get(p) as ITryDisposable)?.TryDispose();
            delete(p, 8UL);
        }
    }
}

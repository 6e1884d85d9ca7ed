// The old translation memory engine that the wrapper (RentaZo.TMEngineWrapper) drove through pointers to its classes; its
// native code is in no part, so it is written in C#: each engine object is a handle to the managed memory it works on
// (RentaZo.TMEngineWrapper.TranslationMemory, which keeps the entries in the TM folder).
using System;
using System.Runtime.InteropServices;

namespace TMEngine
{
    public struct cQuerySession { private IntPtr m_Handle; }

    public struct cQueryWindow { private IntPtr m_Handle; }

    public struct cBuildSession { private IntPtr m_Handle; }

    public struct cModifSession { private IntPtr m_Handle; }

    public struct cMaintenanceSession { private IntPtr m_Handle; }

    internal static unsafe class Engine
    {
        public static T* New<T>(object obj) where T : unmanaged
        {
            IntPtr* p = (IntPtr*)Marshal.AllocHGlobal(IntPtr.Size);
            *p = GCHandle.ToIntPtr(GCHandle.Alloc(obj));
            return (T*)p;
        }

        public static object Get(void* p) => GCHandle.FromIntPtr(*(IntPtr*)p).Target;

        public static void Delete(void* p)
        {
            if (p == null) return;
            GCHandle.FromIntPtr(*(IntPtr*)p).Free();
            Marshal.FreeHGlobal((IntPtr)p);
        }
    }
}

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

    public struct cNGTMConvertSession { private IntPtr m_Handle; }

    /// <summary>The engine objects as handles; the reference index engine (RentaZo.Indexer) uses them too.</summary>
    public static unsafe class Engine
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

        /// <summary>Word edit distance (Levenshtein over words, unit costs) with the given word comparison.</summary>
        public static int WordEditDistance(string[] a, string[] b, StringComparer comparer)
        {
            var d = new int[b.Length + 1];
            for (int j = 0; j <= b.Length; j++) d[j] = j;
            for (int i = 1; i <= a.Length; i++)
            {
                int diag = d[0];
                d[0] = i;
                for (int j = 1; j <= b.Length; j++)
                {
                    int up = d[j];
                    d[j] = Math.Min(Math.Min(d[j] + 1, d[j - 1] + 1), diag + (comparer.Equals(a[i - 1], b[j - 1]) ? 0 : 1));
                    diag = up;
                }
            }
            return d[b.Length];
        }
    }
}

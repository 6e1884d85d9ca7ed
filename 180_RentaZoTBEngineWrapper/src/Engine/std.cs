// The native pointer holders the wrapper's fields name (no part holds them): plain pointer-sized structs.
using System;

namespace RentaZo.TBEngineWrapper
{
    internal static class std
    {
        public struct native_ptr2<T, TDeleter> where T : unmanaged where TDeleter : unmanaged
        {
            public IntPtr Ptr;
        }

        public struct null_deleter<T> where T : unmanaged
        {
        }
    }
}

/*
 * Deletes cookie entries for a URL from the WinINet URL cache. ClearCache walks the cache with
 * FindFirstUrlCacheEntry and FindNextUrlCacheEntry, which fill a caller-supplied buffer with an
 * entry record; the first call passes no buffer only to learn the size needed. Each record is
 * marshaled into the managed struct, its source URL is tested, and matching entries are removed
 * with DeleteUrlCacheEntry. When a record does not fit, the buffer is enlarged and the call
 * retried. The outer catch discards every exception, native or managed.
 */
using System;
using System.Linq;

namespace RentaZo.Controls.PreviewFramework.InternalPreview
{
    /// <summary>
    /// Adds ability to clear the cookies for a specific URL
    /// </summary>
    internal class WebBrowserCacheHelper
    {
        // PInvoke declarations
        /// <summary>
        /// http://msdn.microsoft.com/en-us/library/windows/desktop/aa385471(v=vs.85).aspx
        /// </summary>
        public struct INTERNET_CACHE_ENTRY_INFOA
        {
            /// <summary>
            /// Field order and types follow the native record so that PtrToStructure reads it
            /// correctly; adding, removing or reordering a field would misread every entry.
            /// </summary>
            public uint dwStructSize;
            /// <summary>
            /// Pointer to the ANSI source URL; ClearCache reads it with PtrToStringAnsi and passes
            /// the same pointer to DeleteUrlCacheEntry.
            /// </summary>
            public IntPtr lpszSourceUrlName;
            public IntPtr lpszLocalFileName;
            public uint CacheEntryType;
            public uint dwUseCount;
            public uint dwHitRate;
            public uint dwSizeLow;
            public uint dwSizeHigh;
            public System.Runtime.InteropServices.ComTypes.FILETIME LastModifiedTime;
            public System.Runtime.InteropServices.ComTypes.FILETIME ExpireTime;
            public System.Runtime.InteropServices.ComTypes.FILETIME LastAccessTime;
            public System.Runtime.InteropServices.ComTypes.FILETIME LastSyncTime;
            public IntPtr lpHeaderInfo;
            public uint dwHeaderInfoSize;
            public IntPtr lpszFileExtension;
            public uint dwReserved;
            public uint dwExemptDelta;
        }

        /// <summary>
        /// Binds to the ANSI entry point and is called with a null pattern to enumerate all
        /// entries; the size argument is in and out, giving the buffer size and receiving the size
        /// needed.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("wininet", EntryPoint = "FindFirstUrlCacheEntryA", CharSet = System.Runtime.InteropServices.CharSet.Auto, SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        public static extern IntPtr FindFirstUrlCacheEntry([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.LPTStr)] string lpszUrlSearchPattern
            , IntPtr lpFirstCacheEntryInfo
            , ref int lpdwFirstCacheEntryInfoBufferSize);

        /// <summary>
        /// Returns false at the end of the enumeration or when the buffer is too small, writing the
        /// required size back into the size argument.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("wininet", EntryPoint = "FindNextUrlCacheEntryA", CharSet = System.Runtime.InteropServices.CharSet.Auto, SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        public static extern bool FindNextUrlCacheEntry(IntPtr hFind
            , IntPtr lpNextCacheEntryInfo
            , ref int lpdwNextCacheEntryInfoBufferSize);

        /// <summary>
        /// Takes the URL pointer straight from the marshaled record, so no string is converted back
        /// to native form.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("wininet", EntryPoint = "DeleteUrlCacheEntryA", CharSet = System.Runtime.InteropServices.CharSet.Auto, SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        public static extern bool DeleteUrlCacheEntry(IntPtr lpszUrlName);

        [System.Runtime.InteropServices.DllImport("wininet", EntryPoint = "FindCloseUrlCache", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        private static extern bool FindCloseUrlCache(IntPtr hEnumHandle);

        /// <summary>
        /// Delete the cookie cache storage for the supplied URL
        /// </summary>
        /// <param name="url">The URL to delete the cookie cache for</param>
        public static void ClearCache(string url)
        {
            try
            {

                // cacheEntryInfoBufferSizeInitial is the in/out size handed to the native calls,
                // while cacheEntryInfoBufferSize tracks how large the allocated buffer really is.
                int cacheEntryInfoBufferSizeInitial = 0;
                int cacheEntryInfoBufferSize = 0;
                IntPtr cacheEntryInfoBuffer = IntPtr.Zero;
                INTERNET_CACHE_ENTRY_INFOA internetCacheEntry;
                IntPtr enumHandle = IntPtr.Zero;
                bool returnValue = false;

                // Delete the cache entry auto cookie if present
                enumHandle = FindFirstUrlCacheEntry(null, IntPtr.Zero, ref cacheEntryInfoBufferSizeInitial);

                // If no items in the cache, you are done
                if (enumHandle == IntPtr.Zero && 259 == System.Runtime.InteropServices.Marshal.GetLastWin32Error())
                {
                    return;
                }

                cacheEntryInfoBufferSize = cacheEntryInfoBufferSizeInitial;
                // The buffer is sized from what the probing call reported.
                cacheEntryInfoBuffer = System.Runtime.InteropServices.Marshal.AllocHGlobal(cacheEntryInfoBufferSize);
                try
                {

                // The enumeration restarts with a real buffer, and the handle from the probing
                // call is replaced here.
                enumHandle = FindFirstUrlCacheEntry(null, cacheEntryInfoBuffer, ref cacheEntryInfoBufferSizeInitial);

                while (true)
                {

                    // Marshall the data from the unmanged memory block to a CacheEntry managed struct
                    internetCacheEntry = (INTERNET_CACHE_ENTRY_INFOA)System.Runtime.InteropServices.Marshal.PtrToStructure(cacheEntryInfoBuffer, typeof(INTERNET_CACHE_ENTRY_INFOA));
                    String st = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(internetCacheEntry.lpszSourceUrlName);
                    // The in/out size is reset to the buffer's capacity before each
                    // FindNextUrlCacheEntry, since the previous call may have overwritten it with
                    // a required size.
                    cacheEntryInfoBufferSizeInitial = cacheEntryInfoBufferSize;

                    // The URL match is case-sensitive while the cookie test lowercases the entry
                    // first; with url "host", an entry "Cookie:user@host/" is deleted but
                    // "Cookie:user@HOST/" is not.
                    if (st.Contains(url) && st.ToLower().Contains("cookie"))
                    {
                        DeleteUrlCacheEntry(internetCacheEntry.lpszSourceUrlName);
                    }

                    returnValue = FindNextUrlCacheEntry(enumHandle, cacheEntryInfoBuffer, ref cacheEntryInfoBufferSizeInitial);

                    // The loop ends on the no-more-items code; any other failure goes to the
                    // resize branch, which also ends the loop when no larger size is reported.
                    if (!returnValue && 259 == System.Runtime.InteropServices.Marshal.GetLastWin32Error())
                    {
                        break;
                    }
                    if (!returnValue)
                    {
                        // A larger reported size means the next entry did not fit; after the
                        // buffer grows, the record from the retried call is processed at the top
                        // of the loop.
                        if (cacheEntryInfoBufferSizeInitial > cacheEntryInfoBufferSize)
                        {
                            cacheEntryInfoBufferSize = (int)cacheEntryInfoBufferSizeInitial;
                            // ReAllocHGlobal may move the block, so the returned pointer replaces
                            // the old one.
                            cacheEntryInfoBuffer = System.Runtime.InteropServices.Marshal.ReAllocHGlobal(cacheEntryInfoBuffer, (IntPtr)cacheEntryInfoBufferSize);
                            returnValue = FindNextUrlCacheEntry(enumHandle, cacheEntryInfoBuffer, ref cacheEntryInfoBufferSizeInitial);
                        }
                        else
                        {
                            break;
                        }
                    }
                }
                }
                finally
                {
                // The buffer is freed and the enumeration handle closed on every exit path,
                // including an exception inside the loop.
                if (enumHandle != IntPtr.Zero)
                {
                    FindCloseUrlCache(enumHandle);
                }
                System.Runtime.InteropServices.Marshal.FreeHGlobal(cacheEntryInfoBuffer);
                }
            }
            catch
            {
            }
        }
    }
}

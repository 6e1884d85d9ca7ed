/*
 * Converts a native array of count pointers into a managed list of strings, reading each pointer
 * in turn and passing it to MarshalPtr. The instance part only tracks whether it was disposed and
 * holds no other state.
 */
namespace RentaZo.Translation
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using System.Text;

    /// <summary>
    /// Marshaller for UTF-8 lists.
    /// Can marshal either from managed to unmanaged or unmanaged to managed.
    /// </summary>
    internal class Utf8Marshaller : IDisposable
    {
        public static string Encoding;

        private bool _isDisposed;

        /// <summary>
        /// Reads count pointer-sized entries from listAddress, entry i at offset i * IntPtr.Size,
        /// and converts each one in order; a count of 0 returns an empty list.
        /// </summary>
        public static List<string> MarshalFromUtf8Array(IntPtr listAddress, int count, string encoding)
        {
            var segments = new List<string>();

            var marshalPointer = new MarshalPtr();
            for (var i = 0; i < count; i++)
            {
                var current = Marshal.ReadIntPtr(listAddress, i * IntPtr.Size);

                var converted = (string)marshalPointer.MarshalNativeToManaged(current);
                segments.Add(converted);
            }

            return segments;
        }

        #region Dispose operations
        ~Utf8Marshaller()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only sets the flag, so a repeated call or a later finalizer run does nothing more.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (_isDisposed)
                return;

            _isDisposed = true;
        }
        #endregion
    }
}

/*
 * Copies an unmanaged array of count native string pointers into a managed list, converting each
 * one through a MarshalPtr. The dispose members only set a flag, since the class holds no
 * resources.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using RentaZo.TranslationEnvironment.SpellCheck.Hunspell;

namespace RentaZo.Translation {
    internal class Utf8Marshaller : IDisposable {
        private bool _isDisposed;
        public static string Encoding;

        public static List<string> MarshalFromUtf8Array(IntPtr listAddress, int count, string encoding) {
            var list = new List<string>();
            var marshaller = new MarshalPtr();
            for (int i = 0; i < count; i++) {
                // Pointer i sits i*IntPtr.Size bytes in; on 64-bit, element 2 is at byte 16.
                var pStr = Marshal.ReadIntPtr(listAddress, i * IntPtr.Size);
                var line = (string)marshaller.MarshalNativeToManaged(pStr);
                list.Add(line);
            }
            return list;
        }


        ~Utf8Marshaller() {
            Dispose(false);
        }

        public void Dispose() {
            Dispose(true); 
            GC.SuppressFinalize(this);           
        }

        void Dispose(bool disposing) {
            // Guards against repeated calls from Dispose and the finalizer.
            if (_isDisposed) return;
            _isDisposed = true;      
        }
    }
}

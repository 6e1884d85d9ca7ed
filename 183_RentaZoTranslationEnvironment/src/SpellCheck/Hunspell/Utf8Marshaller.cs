using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;
using System.Security;

namespace RentaZo.TranslationEnvironment.SpellCheck.Hunspell
{
    internal class Utf8Marshaller : IDisposable
    {
        /// <summary>
        /// The dictionary encoding name. MarshalPtr reads it on every conversion in both
        /// directions, so it is shared by every session in the process.
        /// </summary>
        public static string Encoding;

        bool _isDisposed;

        // hunspell_analyze, hunspell_stem return a list, passed through an array of string (char *),
        // each char * element represents a morph value in utf-8
        public static List<string> MarshalFromUtf8Array(IntPtr listAddress, int count, string encoding)
        {
            List<string> values = new List<string>();

            MarshalPtr m = new MarshalPtr();

            for (int i = 0; i < count; ++i)
            {
                IntPtr strPtr;

                // Each slot holds one native char* of IntPtr.Size bytes, so the same offset works
                // in 32- and 64-bit processes. For example, index 2 is read at byte 8 on x86 and
                // at byte 16 on x64.
                strPtr = Marshal.ReadIntPtr(listAddress, i * IntPtr.Size);

                // A null element becomes a null entry in the list.
                string decodedValue = m.NativeToManaged(strPtr, encoding ?? Encoding);

                values.Add(decodedValue);
            }

            return values;
        }

        #region IDisposable Members
        ~Utf8Marshaller()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (_isDisposed)
                return;

            _isDisposed = true;
        }

        #endregion // IDisposable Members
    }

    /// <summary>
    /// Marshaler fpr transfer data between PC and C++
    /// </summary>
    public class MarshalPtr : ICustomMarshaler
    {
        #region ICustomMarshaler Members

        public void CleanUpManagedData(object ManagedObj)
        {
        }

        /// <summary>
        /// Release memory from after conversing
        /// </summary>
        /// <param name="pNativeData">native data pointer after memory allocation</param>
        public void CleanUpNativeData(IntPtr pNativeData)
        {
            Marshal.FreeHGlobal(pNativeData);
        }

        /// <summary>
        /// return the native one byte size of ManagedObj
        /// </summary>
        /// <returns>native one byte size</returns>
        public int GetNativeDataSize()
        {
            return Marshal.SizeOf(typeof(byte));
        }

        /// <summary>
        /// Scan the native data and return the memory size
        /// </summary>
        /// <param name="ptr">position of native data started</param>
        /// <returns>memory size</returns>
        public int GetNativeDataSize(IntPtr ptr)
        {
            int size = 0;

            // Counts bytes up to the first zero byte, leaving the terminator out. For example,
            // "ab" followed by 0 gives 2.
            while (Marshal.ReadByte(ptr, size) > 0)
            {
                ++size;
            }

            return size;
        }

        /// <summary>
        /// Convert data from PC to C++ 
        /// </summary>
        /// <param name="ManagedObj">Data object from PC</param>
        /// <returns>Native object in C++</returns>
        public IntPtr MarshalManagedToNative(object ManagedObj)
        {
            // An empty word reaches native code as a null pointer, not as an empty C string.
            if ((string)ManagedObj == "")
                return IntPtr.Zero;

            if (ManagedObj == null)
                return System.IntPtr.Zero;

            if (ManagedObj.GetType() != typeof(string))
            {
                throw new ArgumentException(
                    "ManagedObj",
                    "Can only marshal type of System.String");
            }

            Encoding e = Encoding.Default;

            try
            {
                // lets try to find from the encoding inside
                // if proper ISO8859 string detected, make sure it has the required '-' between ISO and the encoding id
                string s = Utf8Marshaller.Encoding;
                // Inserts the dash that Encoding.GetEncoding expects. For example, "ISO8859-1"
                // becomes "ISO-8859-1", while "UTF-8" is left unchanged.
                if (s.ToLower(CultureInfo.InvariantCulture).StartsWith("iso") == true && s[3] != '-')
                {
                    s = s.Insert(3, "-");
                }

                // Any failure here leaves e as Encoding.Default, the system ANSI code page on .NET
                // Framework.
                e = Encoding.GetEncoding(s);
            }
            catch (Exception)
            {
            }

            byte[] encodedWord = e.GetBytes((string)ManagedObj);

            // One extra byte is reserved for the terminator. For example, 5 encoded bytes allocate
            // 6.
            int byteArrayLength = Marshal.SizeOf<byte>(encodedWord[0]) * encodedWord.Length + Marshal.SizeOf<byte>(encodedWord[0]);

            // alloc memory for native object
            IntPtr sBuffer = Marshal.AllocHGlobal(byteArrayLength);

            // copy int array to native memory
            Marshal.Copy(encodedWord, 0, sBuffer, encodedWord.Length);

            // The terminator goes in the last byte, right after the copied word.
            Marshal.WriteByte(sBuffer, byteArrayLength - 1, 0);

            // The runtime frees this buffer through CleanUpNativeData once the native call
            // returns.
            return sBuffer;
        }

        /// <summary>
        /// Convert data from C++ to PC
        /// </summary>
        /// <param name="pNativeData">Data from C++</param>
        /// <returns>Data object in PC</returns>
        public object MarshalNativeToManaged(IntPtr pNativeData)
        {
            return NativeToManaged(pNativeData, Utf8Marshaller.Encoding);
        }

        /// <summary>
        /// Decodes one native zero-terminated string with the given dictionary encoding name.
        /// </summary>
        internal string NativeToManaged(IntPtr pNativeData, string encoding)
        {
            if (pNativeData == IntPtr.Zero)
            {
                return null;
            }

            int dataSize = GetNativeDataSize(pNativeData);

            byte[] data = new byte[dataSize];

            Marshal.Copy(pNativeData, data, 0, dataSize);

            Encoding e = Encoding.Default;

            try
            {
                // lets try to find from the encoding inside
                // if proper ISO8859 string detected, make sure it has the required '-' between ISO and the encoding id
                string s = encoding;
                if (s.ToLower(CultureInfo.InvariantCulture).StartsWith("iso") == true && s[3] != '-')
                {
                    s = s.Insert(3, "-");
                }

                e = Encoding.GetEncoding(s);
            }
            catch (Exception)
            {
            }

            // Decodes with the same name-to-encoding rule used for outgoing words, so a word
            // round-trips only while Utf8Marshaller.Encoding stays the same.
            return e.GetString(data);
        }

        #endregion

        private static MarshalPtr marshaler = new MarshalPtr();

        /// <summary>
        /// A static method called by the runtime to create our marshaler
        /// note the name has to be GetInstance and the signature has to
        /// match (take a string and return ICustomMarshaler) or the runtime
        /// will not recognize the method :-(
        /// </summary>
        /// <param name="cookie">used to pass data to the marshaler from the MarshalAs Attribute</param>
        /// <returns>MarshalPtr</returns>
        public static ICustomMarshaler GetInstance(string cookie)
        {
            // One instance serves every parameter. MarshalPtr has no instance fields, so sharing
            // it carries no per-call state.
            return marshaler;
        }
    }
}

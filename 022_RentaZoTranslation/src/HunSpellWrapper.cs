using System;
using System.IO;
using System.Security;
using RentaZo.Common;
using RentaZo.Common.Mef;
using RentaZo.MTInterfaces;
using RentaZo.TMInterfaces;
using Bridarix.Utils;
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace RentaZo.Translation
{
    /// <summary>
    /// Load the Hunspell library and wrap it
    /// </summary>
    public abstract class HunSpellWrapper : IDisposable
    {
        #region Protected stuff
        [DllImport("kernel32.dll")]
        [SecuritySafeCritical]
        static extern IntPtr LoadLibrary(string lpFileName);
        /// <summary>
        /// This handle is static: it is loaded once per process, shared by all wrappers and never
        /// released here.
        /// </summary>
        protected static IntPtr _library;

        private static string dllPath = AppDefines.InstallationDirectory;
        private static string dictionaryPath = Environment.GetFolderPath (Environment.SpecialFolder.CommonApplicationData) + "\\RentaZo\\Spelling\\Hunspell";
        protected IntPtr _hunspellSession;

        private bool _isDisposed = false;

        protected abstract void relay_hunspell_uninitialize(IntPtr hunspellSession);
        protected abstract int relay_hunspell_spell(IntPtr hunspellSession, string word);
        protected abstract int relay_hunspell_suggest(IntPtr hunspellSession, string word, IntPtr slst);
        protected abstract int relay_hunspell_analyze(IntPtr hunspellSession, string word, IntPtr slst);
        protected abstract void relay_hunspell_suggest_free(IntPtr hunspellSession, IntPtr slst, int len);
        protected abstract int relay_hunspell_stem(IntPtr hunspellSession, string word, IntPtr slst);
        protected abstract int relay_hunspell_add(IntPtr hunspellSession, string word);
        protected abstract IntPtr relay_hunspell_get_dic_encoding(IntPtr hunspellSession);
        #endregion

        /// <summary>
        /// Library loaded successfully
        /// </summary>
        public static bool IsLibraryLoaded()
        {
            return _library != IntPtr.Zero;
        }

        /// <summary>
        /// Load the Hunspell library (and keep it loaded)
        /// </summary>
        public static void LoadLibrary()
        {
            // A second call throws, so callers should test IsLibraryLoaded first.
            if (_library != IntPtr.Zero)
            {
                throw new Exception("Hunspell DLL is already loaded."); // LOC
            }

            if (_library == IntPtr.Zero)
            {
                // The DLL must match the process bitness, because a 64-bit process cannot load a
                // 32-bit DLL and the reverse also fails.
                if (Is64BitOS.IsProcess64Bit)
                {
                    // The Win32 LoadLibrary returns IntPtr.Zero on failure instead of throwing, so
                    // a failed load leaves IsLibraryLoaded false.
                    _library = LoadLibrary(Path.Combine(dllPath, "x64-libhunspell.dll"));
                }
                else
                {
                    _library = LoadLibrary(Path.Combine(dllPath, "x86-libhunspell.dll"));
                }
            }
        }

        /// <summary>
        /// Load the dictionary and get a wrapper for Hunspell
        /// </summary>
        public static HunSpellWrapper CreateWrapper(string dictionaryFileName)
        {
            // For example, "en_US" gives "en_US.dic" and "en_US.aff" in the Hunspell folder under
            // the common application data folder.
            string dictionaryName = dictionaryPath + "\\" + dictionaryFileName + ".dic";
            string affixName = dictionaryPath + "\\" + dictionaryFileName + ".aff";
            try
            {
                if (Is64BitOS.IsProcess64Bit)
                    return new HunspellWrapper64(affixName, dictionaryName);
                else
                    return new HunspellWrapper32(affixName, dictionaryName);
            }
            catch
            {
                // Any failure while creating the session yields null, so callers must check for
                // null.
                return null;
            }
        }

        #region Constructor and Destructor
        /// <summary>
        /// Constructor.
        /// </summary>
        protected HunSpellWrapper()
        {
        }
        /// <summary>
        /// Destructor.
        /// </summary>
        ~HunSpellWrapper()
        {
            // The native session is unmanaged, so the finalizer also releases it when Dispose was
            // not called.
            Dispose(false);
        }
        #endregion

        #region IDisposable Members
        /// <summary>
        /// See <see cref="IDisposable.Dispose"/>
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // The session is already released, so the finalizer is skipped to avoid a second
            // uninitialize.
            GC.SuppressFinalize(this);
        }
        private void Dispose(bool disposing)
        {
            if (_isDisposed)
                return;

            // The flag is set before the native call, so a throwing uninitialize is never retried.
            _isDisposed = true;
            relay_hunspell_uninitialize(_hunspellSession);
        }
        #endregion


        #region Public HunSpell functions
        /// <summary>
        /// Is the word correct
        /// </summary>
        public bool IsWordSpelledCorrect(string word)
        {
            try
            {
                // Utf8Marshaller.Encoding is static and shared, so it is set to this session's
                // encoding before every native call.
                Utf8Marshaller.Encoding = Encoding;
                // Only a native result of 1 counts as correct. Any other value, or an exception,
                // reports the word as misspelled.
                bool isCorrect = (relay_hunspell_spell(_hunspellSession, word) == 1);
                return isCorrect;
            } 
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Get suggestions
        /// </summary>
        public List<string> GetSuggestions(string word)
        {
            // The holder block is read before it is freed, and the managed copy is made before the
            // native list is released, so freed memory is never read.
            try
            {
                Utf8Marshaller.Encoding = Encoding;
                // Allocate an unmanaged string list
                IntPtr slstPtr = Marshal.AllocHGlobal(IntPtr.Size);

                // Get the suggestions. slstPtr is a pointer to the address that contains the address of the word list 
                int count = relay_hunspell_suggest(_hunspellSession, word, slstPtr);

                // Get the address of the unmanaged word list
                IntPtr lstPtr = Marshal.ReadIntPtr(slstPtr);

                // Free the string list pointer
                Marshal.FreeHGlobal(slstPtr);

                // Create a string list in managed memory from the unmanaged string list
                List<string> suggestions = Utf8Marshaller.MarshalFromUtf8Array(lstPtr, count, Encoding);

                // Free the unmanaged string list 
                relay_hunspell_suggest_free(_hunspellSession, lstPtr, count);

                return suggestions;
            }
            catch (Exception)
            {
            }
            // Null means the call failed, which is different from an empty list of suggestions.
            return null;
        }

        /// <summary>
        /// Get stems of the word (mostly used in Hungarian)
        /// </summary>
        public List<string> Stem(string word)
        {
            Utf8Marshaller.Encoding = Encoding;
            // Allocate an unmanaged string list
            IntPtr slstPtr = Marshal.AllocHGlobal(IntPtr.Size);

            // Get the stems. slstPtr is a pointer to the address that contains the address of the word list 
            int count = relay_hunspell_stem(_hunspellSession, word, slstPtr);

            // Get the address of the unmanaged word list
            IntPtr lstPtr = Marshal.ReadIntPtr(slstPtr);

            // Free the string list pointer
            Marshal.FreeHGlobal(slstPtr);

            // Create a string list in managed memory from the unmanaged string list
            List<string> stem = Utf8Marshaller.MarshalFromUtf8Array(lstPtr, count, Encoding);

            // Free the unmanaged string list 
            relay_hunspell_suggest_free(_hunspellSession, lstPtr, count);

            return stem;
        }

        public List<string> Analyze(string word)
        {
            Utf8Marshaller.Encoding = Encoding;
            // Allocate an unmanaged string list
            IntPtr slstPtr = Marshal.AllocHGlobal(IntPtr.Size);

            // Get the analyses. slstPtr is a pointer to the address that contains the address of the word list 
            int count = relay_hunspell_analyze(_hunspellSession, word, slstPtr);

            // Get the address of the unmanaged word list
            IntPtr lstPtr = Marshal.ReadIntPtr(slstPtr);

            // Free the string list pointer
            Marshal.FreeHGlobal(slstPtr);

            // Create a string list in managed memory from the unmanaged string list
            List<string> stem = Utf8Marshaller.MarshalFromUtf8Array(lstPtr, count, Encoding);

            // Free the unmanaged string list 
            relay_hunspell_suggest_free(_hunspellSession, lstPtr, count);

            return stem;
        }

        public void PutWord(string word)
        {
            Utf8Marshaller.Encoding = Encoding;
            relay_hunspell_add(_hunspellSession, word);
        }
        #endregion

        public string Encoding
        {
            get
            {
                // This is asked of the native session on every access. GetSuggestions reads it
                // twice per call.
                IntPtr encodingPtr = relay_hunspell_get_dic_encoding(_hunspellSession);
                int length = 0;
                // Counts bytes up to the native string's NUL terminator. The bytes are then
                // decoded as UTF-8, so the dictionary's encoding name must be a NUL-terminated
                // byte string.
                for (length = 0; Marshal.ReadByte(encodingPtr, length) > 0; ++length)
                    ;
                byte[] by = new byte[length];
                Marshal.Copy(encodingPtr, by, 0, length);
                string encoding = System.Text.Encoding.UTF8.GetString(by);
                return encoding;
            }
        }
    }
}

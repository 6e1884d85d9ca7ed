using System;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using RentaZo.Common;
using System.Windows.Forms;

namespace RentaZo.Translation
{
    /// <summary>
    /// Wraps one native Hunspell session. The session handle is released once, by Dispose or by the
    /// finalizer.
    /// </summary>
    public class HunSpellWrapper : IDisposable
    {
        /// <summary>
        /// This bare file name serves both DllImport and, joined to the installation directory,
        /// LoadLibrary. Once a module of this name is loaded, the DllImport calls bind to that
        /// copy.
        /// </summary>
        private const string libHunSpellPath = "libhunspell.dll";

        /// <summary>
        /// Shared by all instances. IntPtr.Zero means the library is not loaded, since LoadLibrary
        /// also returns zero when it fails.
        /// </summary>
        internal static IntPtr _library;

        //to be able to load the Hunspell DLLto a different location, we use the LoadLibrary function from the windows API
        [DllImport("kernel32.dll")]
        public static extern IntPtr LoadLibrary(string lpFileName);

        //this call initializes the Hunspell session
        [DllImport(libHunSpellPath)]
        private static extern IntPtr hunspell_initialize([MarshalAs(UnmanagedType.LPStr)] string aff_file, [MarshalAs(UnmanagedType.LPStr)] string dict_file);

        //this call frees the resources of the session and closes it
        [DllImport(libHunSpellPath)]
        private static extern void hunspell_uninitialize(IntPtr hunspellSession);

        //spell call: checks supplied word
        [DllImport(libHunSpellPath)]
        private static extern int hunspell_spell(IntPtr hunspellSession, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "RentaZo.Translation.MarshalPtr")] string word);

        //suggest call: returns suggestions to the 2nd parameter
        [DllImport(libHunSpellPath)]
        private static extern int hunspell_suggest(IntPtr hunspellSession, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "RentaZo.Translation.MarshalPtr")] string word, IntPtr slst);

        //this call frees the list allocated by the suggest call
        [DllImport(libHunSpellPath)]
        private static extern void hunspell_suggest_free(IntPtr hunspellSession, IntPtr slst, int len);

        //stem call: returns the stems of a word in the dictionary
        [DllImport(libHunSpellPath)]
        private static extern int hunspell_stem(IntPtr hunspellSession, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "RentaZo.Translation.MarshalPtr")] string word, IntPtr slst);

        //analyze call: returns the analysis of a word in the dictionary
        [DllImport(libHunSpellPath)]
        private static extern int hunspell_analyze(IntPtr hunspellSession, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "RentaZo.Translation.MarshalPtr")] string word, IntPtr slst);

        //this call frees the list allocated by the stem or analyze calls
        [DllImport(libHunSpellPath)]
        private static extern void hunspell_free_list(IntPtr hunspellSession, IntPtr slst, int len);

        //add call: adds a word temporarily into the current dictionary (until the application exists)
        [DllImport(libHunSpellPath)]
        private static extern int hunspell_add(IntPtr hunspellSession, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "RentaZo.Translation.MarshalPtr")] string word);

        //get_dic_encoding call: returns the encoding of the dictionary
        [DllImport(libHunSpellPath)]
        private static extern IntPtr hunspell_get_dic_encoding(IntPtr hunspellSession);

        static string dllPath = AppDefines.InstallationDirectory;
        /// <summary>
        /// Dictionaries are looked up under the common application data folder, in
        /// RentaZo\Spelling\Hunspell.
        /// </summary>
        static string dictionaryPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\RentaZo\\Spelling\\Hunspell";

        private IntPtr _hunspellSession;
        private bool _isDisposed = false;

        //private constructor: we create own session-s by this class, shall not be constructed externally
        private HunSpellWrapper(string affixFilePath, string dictionaryFilePath)
        {
            try
            {
                _hunspellSession = hunspell_initialize(affixFilePath, dictionaryFilePath);
                // A zero handle means the affix/dictionary pair could not be opened.
                if (_hunspellSession == IntPtr.Zero)
                    throw new ApplicationException("Couldn't create hunspell session.");
            }
            catch (Exception)
            {
                throw;
            }
        }

        //returns true if the library is loaded
        public static bool IsLibraryLoaded()
        {
            return _library != IntPtr.Zero;
        }

        //load the library - no longer automatic, as we had some problems with it at startup (crashes)
        //call this function once during application startup
        public static void LoadLibrary()
        {
            //throw exception if exist
            if (_library != IntPtr.Zero)
                throw new Exception("Hunspell DLL is already loaded.");
            if (_library == IntPtr.Zero)
            {
                // Loading from the installation directory makes the P/Invoke declarations above
                // bind to this copy.
                _library = LoadLibrary(Path.Combine(dllPath, libHunSpellPath));

            }
        }

        //returns a new wrapper instance, or null
        public static HunSpellWrapper CreateWrapper(string dictionaryFileName)
        {

            // The name is given without extension. For example, "en_US" gives
            // ...\Hunspell\en_US.dic and ...\Hunspell\en_US.aff.
            string dictionaryFilePath = dictionaryPath + "\\" + dictionaryFileName + ".dic";
            string affixFilePath = dictionaryPath + "\\" + dictionaryFileName + ".aff";

            try
            {
                HunSpellWrapper hunspell = new HunSpellWrapper(affixFilePath, dictionaryFilePath);
                return hunspell;
            }
            catch
            {
                return null; // CreateWrapper is expected to return null if it fails.
            }
        }

        //destructor
        ~HunSpellWrapper()
        {
            // Only the native session is released here. No managed objects are touched from the
            // finalizer.
            Dispose(false);
        }

        //public Dispose - closes the session
        public void Dispose()
        {
            Dispose(true);
            // The session is already released, so the finalizer need not run.
            GC.SuppressFinalize(this);
        }

        //private Dispose - called by Dispose and destructor
        private void Dispose(bool disposing)
        {
            // Keeps the native session from being released twice, whether by a second Dispose or
            // by the finalizer.
            if (_isDisposed) return;

            // Set before the native call, so the call is not repeated even if it throws.
            _isDisposed = true;
            hunspell_uninitialize(_hunspellSession);
        }

        //ceck result: returns true, when word is spelled correctly
        public bool IsWordSpelledCorrect(string word)
        {
            try
            {
                // The static encoding is set before every native call because it is shared by all
                // wrappers, and another dictionary may have changed it.
                Utf8Marshaller.Encoding = Encoding;
                // Only a result of exactly 1 counts as correct. Any exception also reads as
                // misspelled.
                return hunspell_spell(_hunspellSession, word) == 1;
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Returns the suggestions, or null if anything fails.
        /// </summary>
        public List<string> GetSuggestions(string word)
        {
            try
            {
                Utf8Marshaller.Encoding = Encoding;

                //allocate memory for pointer pointer -> pointer as slst
                IntPtr slst = Marshal.AllocHGlobal(IntPtr.Size);

                //call suggester
                int len = hunspell_suggest(_hunspellSession, word, slst);

                //read returned pointer, e.g. the address of the list
                IntPtr plst = Marshal.ReadIntPtr(slst);
                //free allocated memory
                Marshal.FreeHGlobal(slst);

                // The strings are copied into managed memory before the native list is freed, so
                // these two lines must stay in this order.
                List<string> ret = Utf8Marshaller.MarshalFromUtf8Array(plst, len, Encoding);
                hunspell_suggest_free(_hunspellSession, plst, len);
                return ret;
            }
            catch (Exception)
            {
            }
            // Null, not an empty list, signals a failure.
            return null;
        }

        /// <summary>
        /// Unlike GetSuggestions, exceptions reach the caller here.
        /// </summary>
        public List<string> Stem(string word)
        {
            Utf8Marshaller.Encoding = Encoding;

            //as in GetSuggestions, this is the harsh way of marshalling
            IntPtr slst = Marshal.AllocHGlobal(IntPtr.Size);

            //call stemmer
            int len = hunspell_stem(_hunspellSession, word, slst);

            //read returned pointer, e.g. the address of the list
            IntPtr plst = Marshal.ReadIntPtr(slst);
            //free allocated memory
            Marshal.FreeHGlobal(slst);

            List<string> ret = Utf8Marshaller.MarshalFromUtf8Array(plst, len, Encoding);
            hunspell_free_list(_hunspellSession, plst, len);
            return ret;
        }

        public List<string> Analyze(string word)
        {
            Utf8Marshaller.Encoding = Encoding;

            //as in GetSuggestions, this is the harsh way of marshalling
            IntPtr slst = Marshal.AllocHGlobal(IntPtr.Size);

            //call analyzer
            int len = hunspell_analyze(_hunspellSession, word, slst);

            //read returned pointer, e.g. the address of the list
            IntPtr plst = Marshal.ReadIntPtr(slst);
            //free allocated memory
            Marshal.FreeHGlobal(slst);

            List<string> ret = Utf8Marshaller.MarshalFromUtf8Array(plst, len, Encoding);
            hunspell_free_list(_hunspellSession, plst, len);
            return ret;
        }

        /// <summary>
        /// put word
        /// </summary>
        /// <param name="word"></param>
        public void PutWord(string word)
        {
            // The word is marshalled through the dictionary encoding. The native return value is
            // not used.
            Utf8Marshaller.Encoding = Encoding;
            hunspell_add(_hunspellSession, word);
        }

        //the current dictionary encoding (like utf-8, iso8859 etc.)
        public string Encoding
        {
            // A native call is made on every access. The scan stops at the first zero byte, and
            // the bytes are decoded as UTF-8, which matches plain ASCII names such as "UTF-8".
            get
            {
                //get the pointer to the encoding string
                IntPtr ep = hunspell_get_dic_encoding(_hunspellSession);

                //length calculator
                int i = 0;

                //calculate string length
                for (i = 0; Marshal.ReadByte(ep, i) > 0; i++) ;

                // the data in the string are nul terminated so it can be marshalled that way
                byte[] buf = new byte[i];
                Marshal.Copy(ep, buf, 0, i);
                return System.Text.Encoding.UTF8.GetString(buf);
            }
        }
    }

}

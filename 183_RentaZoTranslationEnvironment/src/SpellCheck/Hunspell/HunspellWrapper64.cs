using System;
using System.Runtime.InteropServices;
using System.Security;
using RentaZo.Common.Framework;

namespace RentaZo.TranslationEnvironment.SpellCheck.Hunspell
{
    /// <summary>
    /// Managed interface class for libhunspell to be used with 64 bit Microsoft .NET.
    /// </summary>
    internal class HunspellWrapper64 : HunspellWrapper
    {
        /// <summary>
        /// Initialises a hunspell session and returns a pointer to the session
        /// </summary>
        /// <param name="aff_file">C string pointing to the .aff file to be used</param>
        /// <param name="dict_file">C string pointing to the .dic file to be used</param>
        /// <returns>An integer, pointing to the hunspell session if successful or 0 if failure.</returns>
        [DllImport("x64-libhunspell.dll", CallingConvention = CallingConvention.Cdecl)]
        [SecuritySafeCritical]
        private static extern IntPtr hunspell_initialize([MarshalAs(UnmanagedType.LPStr)] string aff_file, [MarshalAs(UnmanagedType.LPStr)] string dict_file);

        /// <summary>
        /// Frees up the resources reserved by a hunspell session.
        /// </summary>
        /// <param name="hunspellSession">The pointer to the session to be freed.</param>
        [DllImport("x64-libhunspell.dll", CallingConvention = CallingConvention.Cdecl)]
        [SecuritySafeCritical]
        private static extern void hunspell_uninitialize(IntPtr hunspellSession);

        /// <summary>
        /// Checks the spelling of one word.
        /// </summary>
        /// <param name="hunspellSession">Pointer to the hunspell session.</param>
        /// <param name="word">String containing the word to be checked.</param>
        /// <returns>Non-zero if correctly spelled.</returns>
        /// <example><code>hunspell_spell(hunspell, "word");</code></example>
        [DllImport("x64-libhunspell.dll", CallingConvention = CallingConvention.Cdecl)]
        [SecuritySafeCritical]
        private static extern int hunspell_spell(IntPtr hunspellSession, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "RentaZo.TranslationEnvironment.SpellCheck.Hunspell.MarshalPtr")] string word);

        /// <summary>
        /// Creates a list of suggested correct spellings for a word.
        /// </summary>
        /// <param name="hunspellSession">Pointer to the hunspell session.</param>
        /// <param name="word">A string containing the badly spelled word.</param>
        /// <param name="slst">(!) A pointer to a null, list pointer. The suggestion list.</param>
        /// <returns>The number of words in the list.</returns>
        [DllImport("x64-libhunspell.dll", CallingConvention = CallingConvention.Cdecl)]
        [SecuritySafeCritical]
        private static extern int hunspell_suggest(IntPtr hunspellSession, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "RentaZo.TranslationEnvironment.SpellCheck.Hunspell.MarshalPtr")] string word, IntPtr slst);

        /// <summary>
        /// Frees up a list created by hunspell_suggest.
        /// </summary>
        /// <param name="hunspellSession">Pointer to the hunspell session, the list to be freed belongs to.</param>
        /// <param name="slst">The list to be freed.</param>
        /// <param name="len">The length of the list, got from hunspell_suggest.</param>
        [DllImport("x64-libhunspell.dll", CallingConvention = CallingConvention.Cdecl)]
        [SecuritySafeCritical]
        private static extern void hunspell_suggest_free(IntPtr hunspellSession, IntPtr slst, int len);

        /// <summary>
        /// Returns all possible stems of a word
        /// </summary>
        /// <param name="hunspellSession">The pointer to the hunspell session.</param>
        /// <param name="slst">(!) A pointer to a null, list pointer. The stem list.</param>
        /// <param name="word">The word to find the stems for.</param>
        /// <returns>The number of words in the list.</returns>
        [DllImport("x64-libhunspell.dll", CallingConvention = CallingConvention.Cdecl)]
        [SecuritySafeCritical]
        private static extern int Hunspell_stem(IntPtr hunspellSession, IntPtr slst, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "RentaZo.TranslationEnvironment.SpellCheck.Hunspell.MarshalPtr")] string word);

        /// <summary>
        /// Returns a list of all possible morphologic analysis for a word.
        /// </summary>
        /// <param name="hunspellSession">The pointer to the hunspell session.</param>
        /// <param name="slst">(!) A pointer to a null, list pointer. The list of analyses</param>
        /// <param name="word">The word to analyse</param>
        /// <returns>The numbers of words in the list.</returns>
        [DllImport("x64-libhunspell.dll", CallingConvention = CallingConvention.Cdecl)]
        [SecuritySafeCritical]
        private static extern int Hunspell_analyze(IntPtr hunspellSession, IntPtr slst, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "RentaZo.TranslationEnvironment.SpellCheck.Hunspell.MarshalPtr")] string word);

        /// <summary>
        /// Releases the resources reserved for the list created by either
        /// hunspell_stem or hunspell_analyze
        /// </summary>
        /// <param name="hunspellSession">The pointer to the hunspell session.</param>
        /// <param name="slst">The list to be released.</param>
        /// <param name="len">The length of the list.</param>
        [DllImport("x64-libhunspell.dll", CallingConvention = CallingConvention.Cdecl)]
        [SecuritySafeCritical]
        private static extern void hunspell_free_list(IntPtr hunspellSession, IntPtr slst, int len);

        /// <summary>
        /// Adds a word to the custom dictionary.
        /// </summary>
        /// <param name="hunspellSession">The pointer of the hunspell object.</param>
        /// <param name="word">The word</param>
        /// <returns>1</returns>
        [DllImport("x64-libhunspell.dll", CallingConvention = CallingConvention.Cdecl)]
        [SecuritySafeCritical]
        private static extern int hunspell_add(IntPtr hunspellSession, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "RentaZo.TranslationEnvironment.SpellCheck.Hunspell.MarshalPtr")] string word);

        /// <summary>
        /// Gets the encoding of the loaded dictionary.
        /// </summary>
        /// <param name="hunspellSession">The pointer of the hunspell object.</param>
        [DllImport("x64-libhunspell.dll", CallingConvention = CallingConvention.Cdecl)]
        [SecuritySafeCritical]
        private static extern IntPtr hunspell_get_dic_encoding(IntPtr hunspellSession);

        /// <summary>
        /// Uninitialize the spell-checking session
        /// </summary>
        /// <param name="hunspellSession">the handle for the hunspell session (from <see cref="hunspell_initialize">hunspell_initialize()</see></param>
        protected override void relay_hunspell_uninitialize(IntPtr hunspellSession)
        {
            // Ends the native session. The handle comes from hunspell_initialize and must not be
            // passed to any other call afterwards.
            hunspell_uninitialize(hunspellSession);
        }

        /// <summary>
        /// Check if a word is spelled correctly or not.
        /// </summary>
        /// <param name="hunspellSession">the handle for the hunspell session (from <see cref="hunspell_initialize">hunspell_initialize()</see></param>
        /// <param name="word">the word to spell-check</param>
        protected override int relay_hunspell_spell(IntPtr hunspellSession, string word)
        {
            // The word goes through MarshalPtr, so it reaches native code as a zero-terminated
            // byte string in the encoding named by Utf8Marshaller.Encoding. An empty word arrives
            // as a null pointer. A non-zero result means the word is correct.
            return hunspell_spell(hunspellSession, word);
        }

        /// <summary>
        /// Get suggest for a word.
        /// </summary>
        /// <param name="hunspellSession">the handle for the hunspell session (from <see cref="hunspell_initialize">hunspell_initialize()</see></param>
        /// <param name="word">the word to get suggestions for</param>
        /// <param name="slst">a pointer to a string pointer, such as <see cref="IntPtr.p_slst">p_slst</see></param>
        /// <returns>the number of suggestions in slst, -1 on error</returns>
        protected override int relay_hunspell_suggest(IntPtr hunspellSession, string word, IntPtr slst)
        {
            // slst must point to a writable, pointer-sized slot (8 bytes here). The native side
            // stores the address of its list there. Read the list with
            // Utf8Marshaller.MarshalFromUtf8Array, then release it with
            // relay_hunspell_suggest_free.
            return hunspell_suggest(hunspellSession, word, slst);
        }

        /// <summary>
        /// Release memory allocated to hold a list of suggestions.
        /// </summary>
        /// <param name="hunspellSession">the handle for the hunspell session (from <see cref="hunspell_initialize">hunspell_initialize()</see></param>
        /// <param name="slst">a pointer to a string pointer, such as <see cref="IntPtr.p_slst">p_slst</see></param>
        /// <param name="len">the number of elements in slst, as returned by <see cref="hunspell_suggest">hunspell_suggest()</see></param>
        protected override void relay_hunspell_suggest_free(IntPtr hunspellSession, IntPtr slst, int len)
        {
            // len must be the count returned by the suggest call that filled this same slst, so
            // the native side frees exactly the entries it allocated.
            hunspell_suggest_free(hunspellSession, slst, len);
        }

        /// <summary>
        /// Get the stems for a word.
        /// </summary>
        /// <param name="hunspellSession">the handle for the hunspell session (from <see cref="hunspell_initialize">hunspell_initialize()</see></param>
        /// <param name="slst">a pointer to a string pointer, such as <see cref="IntPtr.p_slst">p_slst</see></param>
        /// <param name="word">the word to get the stems for</param>
        /// <returns>the number of suggestions in slst</returns>
        protected override int relay_hunspell_stem(IntPtr hunspellSession, string word, IntPtr slst)
        {
            // The native Hunspell_stem takes slst before word, like Hunspell_analyze but unlike the
            // relay signature, so the arguments are swapped here on purpose. Keep this order if
            // either signature changes.
            return Hunspell_stem(hunspellSession, slst, word);
        }

        /// <summary>
        /// Get the analyses for a word.
        /// </summary>
        /// <param name="hunspellSession">the handle for the hunspell session (from <see cref="hunspell_initialize">hunspell_initialize()</see></param>
        /// <param name="slst">a pointer to a string pointer, such as <see cref="IntPtr.p_slst">p_slst</see></param>
        /// <param name="word">the word to get analyses for</param>
        /// <returns>the number of suggestions in slst</returns>
        protected override int relay_hunspell_analyze(IntPtr hunspellSession, string word, IntPtr slst)
        {
            // Hunspell_analyze takes slst before word, so the arguments are swapped here. The
            // resulting list is read the same way as a suggestion list.
            return Hunspell_analyze(hunspellSession, slst, word);
        }

        /// <summary>
        /// Add a word to the spell-checking dictionary
        /// </summary>
        /// <param name="hunspellSession">the handle for the hunspell session (from <see cref="hunspell_initialize">hunspell_initialize()</see></param>
        /// <param name="word">the word to add</param>
        protected override int relay_hunspell_add(IntPtr hunspellSession, string word)
        {
            // Like the other word parameters, this one is marshalled through MarshalPtr in the
            // dictionary encoding.
            return hunspell_add(hunspellSession, word);
        }

        /// <summary>
        /// Get encoding of dictionary.
        /// </summary>
        /// <param name="hunspellSession">the handle for the hunspell session (from <see cref="hunspell_initialize">hunspell_initialize()</see></param>
        /// <returns>a pointer to the encoding string, such as <see cref="IntPtr.hunspell_get_dic_encoding">hunspell_get_dic_encoding()</see></returns>
        protected override IntPtr relay_hunspell_get_dic_encoding(IntPtr hunspellSession)
        {
            // The returned pointer is only passed back to the caller; nothing here copies or frees
            // the string it points to.
            return hunspell_get_dic_encoding(hunspellSession);
        }

        /// <summary>
		/// Loads the .aff and .dic files from the supplied paths and initialises a session of hunspell.
		/// </summary>
		/// <param name="affixFilePath">The location of the .aff file</param>
		/// <param name="dictionaryFilePath">The location of the .dic file</param>
		internal HunspellWrapper64(string affixFilePath, string dictionaryFilePath)
            : base()
        {
            try
            {
                // The first call to any extern loads x64-libhunspell.dll, which only works in a
                // 64-bit process; HunspellWrapper32 binds the x86 build instead. Both paths are
                // marshalled as LPStr in the ANSI code page.
                _hunspellSession = hunspell_initialize(affixFilePath, dictionaryFilePath);

                // A zero handle is the only failure signal the native side gives; no other call
                // may use it.
                if (_hunspellSession == IntPtr.Zero)
                {
                    throw new ApplicationException("Couldn't create Hunspell session.");
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}

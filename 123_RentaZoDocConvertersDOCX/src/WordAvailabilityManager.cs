using RentaZo.DocConverters.MSWord;
using System;
using Bridarix.Utils;
using Word = Microsoft.Office.Interop.Word;


namespace RentaZo.DocConverters.DOCX
{
    /// <summary>
    /// This class helps us manage the availability of MS Word in a concurrent environment.
    /// We don't want to investigate which MS Word versions are available over and over
    /// again in multithreaded environments.
    /// </summary>
    public static class WordAvailabilityManager
    {
        static readonly object availabilityLockObject = new object();
        static bool wordIsAvailableFlag = false;
        static bool wordIsAvailableDetermined = false;

        /// <summary>
        /// Returns true if MS Word is available.
        /// </summary>
        /// <returns>True if MS Word is available, false otherwise.</returns>
        public static Boolean WordIsAvailable()
        {
            // The lock makes concurrent callers wait, so Word is started at most once to check
            // availability, and the two flags are always read and written together.
            lock (availabilityLockObject)
            {
                return WordIsAvailableCore();
            }
        }

        /// <summary>
        /// Callers must hold the lock.
        /// </summary>
        private static bool WordIsAvailableCore()
        {
            // This test runs on every call, before the cached result is used, so a non-interactive
            // environment always reports false, even after Word was found earlier.
            if (RentaZo.Common.AppDefines.RunningInNonInteractiveEnvironment) 
            {
                // When running in a silent environment, 
                // we don't want to fire up Word for checking whether it's available.

                wordIsAvailableDetermined = true;
                wordIsAvailableFlag = false;
            }

            if (!wordIsAvailableDetermined)
            {
                try
                {
                    // Availability is proven by actually obtaining a Word instance; any exception,
                    // whatever its cause, counts as unavailable.
                    Word.ApplicationClass wordClassInstance = (Word.ApplicationClass)WordApplicationPool.Instance.GetOfficeApplicationClass();
                    object saveChanges = Type.Missing;
                    object originalFormat = Type.Missing;
                    object routeDocument = Type.Missing;
                    // The probe instance is closed and its COM reference released at once, so the
                    // check leaves no Word process behind.
                    wordClassInstance.Quit(ref saveChanges, ref originalFormat, ref routeDocument);
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(wordClassInstance);
                    wordClassInstance = null;
                    wordIsAvailableFlag = true;
                }
                catch { wordIsAvailableFlag = false; }
                // The result is cached after the first attempt, whether it succeeded or failed, so
                // later calls do not start Word again.
                wordIsAvailableDetermined = true;
            }
            return wordIsAvailableFlag;
        }
    }
}

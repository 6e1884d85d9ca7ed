/*
 * Keeps one engine per TM engine type in a static dictionary. Init fills it with a classic engine
 * and an NGTM engine rooted at the given NGTM directory. Callers fetch engines by type and can
 * point the NGTM engine at a new directory, and UnInit shuts the NGTM engine down and clears all
 * state.
 */
using RentaZo.TranslationMemory.Common;
using System.Collections.Generic;
using System;
using System.Diagnostics;

namespace RentaZo.TranslationMemory
{
    public static class TMEngineCollection
    {
        static Dictionary<TMEngineType, ITMEngine> tmEngines;

        public static string NGTMsLocation { get; private set; }

        /// <summary>
        /// Must run before GetTMEngine or UpdateNGTMsLocation, because both index the dictionary
        /// directly and throw while it is null.
        /// </summary>
        public static void Init(string parentDirectoryForNGTM, string logDirectory, TraceLevel logLevel)
        {
            NGTMsLocation = parentDirectoryForNGTM;
            tmEngines = new Dictionary<TMEngineType, ITMEngine>();

            tmEngines.Add(TMEngineType.ClassicTM, new OldTMEngine());
            tmEngines.Add(TMEngineType.NGTM, new NGTMEngine(NGTMsLocation, logDirectory, logLevel));
        }

        public static void UnInit()
        {
            ITMEngine engine;
            // Only the NGTM engine gets an explicit UnInit; the null check lets this run before
            // Init or a second time.
            if (tmEngines != null && tmEngines.TryGetValue(TMEngineType.NGTM, out engine))
            {
                NGTMEngine ngtmEngine = (NGTMEngine)engine;
                ngtmEngine.UnInit();
            }
            NGTMsLocation = null;
            tmEngines = null;
        }

        /// <summary>
        /// Throws KeyNotFoundException for a type that was never registered.
        /// </summary>
        public static ITMEngine GetTMEngine(TMEngineType type)
        {
            return tmEngines[type];
        }

        public static void UpdateNGTMsLocation(string parentDirectoryForNGTM)
        {
            // The comparison ignores case, so a path that differs only in letter case leaves the
            // engine as it is. The new path is stored even when the NGTM entry is not an
            // NGTMEngine.
            if (string.Compare(NGTMsLocation, parentDirectoryForNGTM, StringComparison.OrdinalIgnoreCase) != 0)
            {
                (tmEngines[TMEngineType.NGTM] as NGTMEngine)?.SetConfig(parentDirectoryForNGTM);
                NGTMsLocation = parentDirectoryForNGTM;
            }
        }

        // Added for controlled testing of ITMEngine
        internal static void ReplaceEngine(TMEngineType type, ITMEngine engine)
        {
            // Creates the dictionary when Init has not run, so a test can install engines on its
            // own; an existing entry for the type is overwritten.
            if (tmEngines == null)
            {
                tmEngines = new Dictionary<TMEngineType, ITMEngine>();
            }
            if (tmEngines.ContainsKey(type))
            {
                tmEngines[type] = engine;
            }
            else
            {
                tmEngines.Add(type, engine);
            }
        }

    }
}

/*
 * Shared state for the legacy environment, held in public fields with no logic of its own. The two
 * manager fields start null and are mirrored by read-only properties that return them as they are,
 * so callers must assign the fields before reading the properties.
 */
using System;

using RentaZo.TranslationMemory;
using RentaZo.Termbase;

namespace RentaZo.TranslationEnvironment.Legacy
{
    public class CommonEnviromentData
    {
        public CommonEnviromentData()
        {
        }

        public delegate void ChangeProjectInfoSettingsFunc(Boolean ConfirmMultipleSegmentLock);

        public String UserName = String.Empty;

        public ChangeProjectInfoSettingsFunc ChangeInfoProjectSettings;

        public bool IsUserAdmin = false;

        public bool IsLocalCopyProject = false;

        public TranslationMemoryManager translationMemoryManager = null;
        public TermbaseManager termbaseManager = null;

        public TermbaseManager TermbaseManager
        {
            get { return termbaseManager; }
        }

        public TranslationMemoryManager TranslationMemoryManager
        {
            get { return translationMemoryManager; }
        }

        public bool IsMultilingual;

        public byte GoodMatchThreshold;
    }
}

/*
 * Client-side language and default-resource providers. Languages come from LanguageData's source
 * and target lists. Loading default resources is handed to ProjectResourceRegistry in client mode.
 */
using System;
using System.Collections.Generic;
using RentaZo.Common.Resources;
using System.Resources;
using System.Linq;
using RentaZo.Languages;

namespace RentaZo.Common.ResFx
{
    public class ClientResourceLanguagesProvider : ISupportedResourceLanguagesProvider
    {
        public List<string> GetSupportedSrcLangs()
        {
            // ToList builds a fresh list on each call, so callers may modify the result without
            // affecting LanguageData.
            return LanguageData.SourceLanguages.ToList();
        }

        public List<string> GetSupportedTargLangs()
        {
            return LanguageData.TargetLanguages.ToList();
        }

        public List<string> GetSupportedLangs()
        {
            // Union drops duplicates, so a language in both lists appears once, at its position
            // among the source languages.
            return LanguageData.SourceLanguages.Union(LanguageData.TargetLanguages).ToList();
        }

        /// <summary>
        /// Location has no meaning for this provider, so any read or write throws.
        /// </summary>
        public string Location
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }
    }

    public class ClientDefaultResourcesManager : ClientResourceLanguagesProvider, IDefaultResourcesManager
    {
        public ProjectResourceRegistry LoadDefaultResourcesForAllLang(string resourceTypeName)
        {
            return ProjectResourceRegistry.LoadDefaultResourcesConfigForAllLang(resourceTypeName, DefaultResourcesMode.ClientDefaultResources);
        }

        public ProjectResourceRegistry LoadDefaultResources(string resourceTypeName, List<String> objectsNeedSetting)
        {
            return ProjectResourceRegistry.LoadDefaultResourcesConfig(resourceTypeName, DefaultResourcesMode.ClientDefaultResources, objectsNeedSetting);
        }

        public void SaveDefaultResources(ProjectResourceRegistry resRegistry)
        {
            // Saving goes through the registry object passed in, rather than through a static call
            // like the two loads.
            resRegistry.SaveApplicationSettings();
        }
    }
}

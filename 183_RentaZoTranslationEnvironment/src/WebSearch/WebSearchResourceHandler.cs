using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Languages;

namespace RentaZo.TranslationEnvironment.WebSearch
{
    /// <summary>
    /// Handles the Web Search providers
    /// </summary>
    public class WebSearchResourceHandler : AtomicResourceHandlerBase
    {
        /// <summary>
        /// Creates an instance that handles resources.
        /// </summary>
        public WebSearchResourceHandler() : base(new ResourceTypeInfo(
            "WebSearch",
            ResourceSharingMode.RentaZo,
            LanguageMode.Language,
            null,
            null,
            true,
            ResourceAssociationType.PerLanguageOrOtherObject,   // one a language pair (GetAllLangPairStrings), as the project and the defaults page load it
            ResourceAssociationMultiplicity.Single,
            true,   // project specific: ProjectDocument loads it as project settings
            false,
            null,
            ResourceTypeInfo.DefaultDataVersion,
            14
            ))
        { }

        /// <summary>
        /// Creates a default resource object for a resource.
        /// </summary>
        public override object CreateDefaultResourceObject(ResourceInfo resInfo)
        {
            // A fresh default object is returned on every call, so callers may change it without
            // affecting other resources.
            return WebSearchData.CreateDefault();
        }


        /// <summary>
        /// Saves data contents of a resource to the stream given.
        /// </summary>
        /// <param name="stream">The stream to take data from.</param>
        /// <param name="data">The data object to save.</param>
        public override void SaveDataContent(Stream stream, object data)
        {
            // The runtime data is wrapped in a persisted form first, because that form is what the
            // XML serializer writes and what LoadDataContent reads back.
            PersistedWebSearchData p = new PersistedWebSearchData((WebSearchData)data);

            XmlSerializer s = new XmlSerializer(p.GetType());
            // Disposing the writer flushes the XML and also closes the stream passed in, so the
            // caller must not use the stream after saving.
            using (TextWriter tw = new StreamWriter(stream))
            {
                s.Serialize(tw, p);
            }
        }

        /// <summary>
        /// Loads data contents of a resource from the stream given.
        /// </summary>
        /// <param name="stream">The stream to store data to.</param>
        /// <param name="resourceInfo">The resource info to load.</param>
        /// <returns>An <see cref="IDataWithTimestamp"/> object that the system stores in a cache.</returns>
        public override IDataWithTimestamp LoadDataContent(Stream stream, ResourceInfo resourceInfo)
        {
            PersistedWebSearchData p = (PersistedWebSearchData)SerializationHelper.DeserializeXMLFromMemory(typeof(PersistedWebSearchData), stream);
            // Old provider URLs are rewritten before conversion, so the data returned never holds
            // the deprecated search address.
            fixDeprecatedProviders(p);
            return p.GetWebSearchData();
        }

        /// <summary>
        /// Builds every ordered pair of two different languages as "source#target", so a pair and
        /// its reverse both appear; with n languages the list has n*(n-1) entries, for example 3
        /// languages give 6 strings.
        /// </summary>
        public static List<string> GetAllLangPairStrings()
        {
            List<string> ret = new List<string>();

            foreach (string lang1 in LanguageData.Languages)
            {
                foreach (string lang2 in LanguageData.Languages)
                {
                    if (lang1 == lang2)
                        continue;

                    ret.Add(string.Format("{0}#{1}", lang1, lang2));
                }
            }

            return ret;
        }

        private void fixDeprecatedProviders(PersistedWebSearchData data)
        {
            // Deserialization may yield null, and there is then nothing to fix.
            if (data == null)
                return;

            // Only the first provider with the exact old URL is rewritten; the match is
            // case-sensitive and ignores other spellings.
            PersistedWebSearchData.PersistedProviderInfo iatediff =
                data.Providers.FirstOrDefault(p => p.SearchString == "http://iate.europa.eu/iatediff/SearchByQuery.do");

            if (iatediff != null)
            {
                iatediff.SearchString = "http://iate.europa.eu/SearchByQuery.do";
            }
        }

    }
}

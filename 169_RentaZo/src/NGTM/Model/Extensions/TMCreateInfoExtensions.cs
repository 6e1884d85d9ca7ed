/*
 * Builds the immutable and the mutable property objects for a new translation memory from one set
 * of creation settings. The immutable set takes the context type, language pair, lookup and
 * multiple-translation flags, author info and the supplied GUID; the mutable set takes descriptive
 * and storage settings with no extra meta keys.
 */
using RentaZo.TranslationMemory.Common;
using System;

namespace NGTM.Model.Extensions
{
    public static class TMCreateInfoExtensions
    {
        public static ImmutableTMProperties ToImmutableTMProperties(this TMCreateInfo createInfo, Guid newGuid)
        {
            // IceSpice takes precedence: when it is set the context type is Quad whatever
            // UseContext says. Otherwise UseContext false gives None and true keeps Double.
            ContextType contextType = ContextType.Double;
            if (createInfo.IceSpice)
            {
                contextType = ContextType.Quad;
            }
            else if (!createInfo.UseContext)
            {
                contextType = ContextType.None;
            }

            // The GUID is stored with Guid.ToString(), which uses the default hyphenated
            // 36-character form.
            ImmutableTMProperties immutable = new ImmutableTMProperties(
                                                contextType,
                                                createInfo.LangCodePair.SourceLangCode,
                                                createInfo.LangCodePair.TargetLangCode,
                                                createInfo.AllowReverseLookup,
                                                newGuid.ToString(),
                                                0,
                                                createInfo.AuthorInfo,
                                                createInfo.AllowMultipleTranslations);
            return immutable;
        }

        public static MutableTMProperties ToMutableTMProperties(this TMCreateInfo createInfo)
        {
            // The additional meta-key map is always empty here, so a new memory starts with no
            // extra scheme keys.
            var additionalKeys = new System.Collections.Generic.Dictionary<string, MetaSchemeItem>();

            var mutable = new MutableTMProperties(
                        additionalKeys,
                        createInfo.IsReadOnly,
                        createInfo.Description,
                        createInfo.ClientID,
                        createInfo.ProjectID,
                        createInfo.DefaultDomain,
                        createInfo.DefaultSubject,
                        createInfo.StoreDocumentName,
                        createInfo.StoreFullPath);
            return mutable;
        }
    }
}

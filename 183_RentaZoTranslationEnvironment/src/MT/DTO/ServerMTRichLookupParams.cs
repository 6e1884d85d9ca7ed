/*
 * Carries a rich MT lookup for a server project: base lookup settings, the project GUID, wrapped
 * translation bundles and a string-to-string parameter map. CompactSave always sets the parameters
 * flag and writes the GUIDs, language codes, plugin id, bundle array and dictionary, and the
 * ByteBuffer constructor reads them in that order.
 */
using Bridarix.Utils.Serialization;
using RentaZo.Common;
using RentaZo.MTInterfaces;
using RentaZo.TranslationEnvironment.MT.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.TranslationEnvironment.MT.DTO
{
    public class ServerMTRichLookupParams : MTLookupOptionsCommon, ICompactSerializable
    {
        /// <summary>
        /// Bit index in the compact flags header that marks the parameter dictionary as present.
        /// </summary>
        private const int ParametersFlag = 21;

        public Guid ServerProjectGuid { get; set; }

        public ServerMTRichLookupTranslationBundle[] TranslationBundles { get; set; }

        public IReadOnlyDictionary<string, string> Parameters { get; set; }

        public ServerMTRichLookupParams(MTLookupOptionsCommon lookupOptions, Guid serverProjectGuid, IReadOnlyList<TranslationBundle> translationBundles, IReadOnlyDictionary<string, string> parameters) : base(lookupOptions)
        {
            ServerProjectGuid = serverProjectGuid;
            // Each TranslationBundle is wrapped in a ServerMTRichLookupTranslationBundle so it can
            // be compact-saved; a null list makes Select throw ArgumentNullException.
            TranslationBundles = translationBundles.Select(t => new ServerMTRichLookupTranslationBundle(t)).ToArray();
            Parameters = parameters;
        }

        public void CompactSave(ByteBuffer buf)
        {
            CompactSerializationHelper helper = new CompactSerializationHelper(buf, false, false);
            helper.SetFlag(ParametersFlag);
            helper.SaveFlags();

            buf.WriteGUID(ServerProjectGuid);
            buf.WriteGUID(MTSettingsResourceGuid);
            buf.WriteString(LanguagePair.Source.LangCode);
            buf.WriteString(LanguagePair.Target.LangCode);
            // SelectedPluginId is written without a flag, so the reader always takes the next
            // string as the plugin id.
            buf.WriteString(SelectedPluginId);
            buf.CompactSaveArray(TranslationBundles, true, (ServerMTRichLookupTranslationBundle item, ByteBuffer b) => { item.CompactSave(b); }, false, null);
            // The cast requires Parameters to be a Dictionary<string, string> instance; any other
            // IReadOnlyDictionary implementation causes an InvalidCastException here.
            buf.CompactSaveDictionary(
                (Dictionary<string, string>)Parameters,
                (string key, ByteBuffer b) => { b.WriteString(key); },
                (string item, ByteBuffer b) => { b.WriteString(item); }
            );
        }

        public ServerMTRichLookupParams(ByteBuffer buf)
        {
            CompactSerializationHelper helper = new CompactSerializationHelper(buf);

            ServerProjectGuid = buf.ReadGUID();
            MTSettingsResourceGuid = buf.ReadGUID();
            string langCodeSource = buf.ReadString();
            string langCodeTarget = buf.ReadString();
            LanguagePair = new LanguagePair(langCodeSource, langCodeTarget);
            SelectedPluginId = buf.ReadString();
            TranslationBundles = buf.CreateAndCompactLoadArray(true, b => new ServerMTRichLookupTranslationBundle(b));
            // A buffer whose header lacks this flag ends after the bundles, and Parameters is left
            // unset.
            if (helper.IsFlagSet(ParametersFlag))
            {
                Parameters = buf.CreateAndCompactLoadDictionary(
                    (ByteBuffer b) => {
                        return b.ReadString();
                    },
                    (ByteBuffer b) =>
                    {
                        return  b.ReadString();
                    });
            }

            if (helper.GetSkipBytes())
            {
                helper.SkipToEndOfSkipRegion();
                return;
            }
        }
    }
}

/*
 * Packs the basic identifiers for a server-side MT request: the project and MT settings resource
 * GUIDs, a language pair and an optional plugin id. The write order in CompactSave is the read
 * order in the ByteBuffer constructor, and flag 1 tells the reader whether the trailing plugin id
 * is present.
 */
using Bridarix.Utils.Serialization;
using RentaZo.Common;
using System;

namespace RentaZo.TranslationEnvironment.MT.DTO
{
    public class ServerMTBasicParams : ICompactSerializable
    {
        public Guid ServerProjectGuid;
        public Guid MTSettingsResourceGuid;
        public LanguagePair LanguagePair;
        public string SelectedPluginId;

        public ServerMTBasicParams()
        {
        }

        public ServerMTBasicParams(Guid serverProjectGuid, Guid mtSettingsResourceGuid, LanguagePair languagePair, string selectedPluginId = null)
        {
            ServerProjectGuid = serverProjectGuid;
            MTSettingsResourceGuid = mtSettingsResourceGuid;
            LanguagePair = languagePair;
            SelectedPluginId = selectedPluginId;
        }

        public void CompactSave(ByteBuffer buf)
        {
            CompactSerializationHelper helper = new CompactSerializationHelper(buf, false, false);
            if (SelectedPluginId != null)
            {
                helper.SetFlag(1);
            }

            helper.SaveFlags();

            buf.WriteGUID(ServerProjectGuid);
            buf.WriteGUID(MTSettingsResourceGuid);
            // Only the two language codes are stored; the reader rebuilds the LanguagePair from
            // them, so anything else the pair holds is not carried.
            buf.WriteString(LanguagePair.Source.LangCode);
            buf.WriteString(LanguagePair.Target.LangCode);
            if (SelectedPluginId != null)
            {
                buf.WriteString(SelectedPluginId);
            }
        }

        /// <summary>
        /// Reads the flags header first because flag 1 decides whether a plugin id follows the two
        /// language codes; with it unset, SelectedPluginId stays null.
        /// </summary>
        public ServerMTBasicParams(ByteBuffer buf)
        {
            CompactSerializationHelper helper = new CompactSerializationHelper(buf);

            ServerProjectGuid = buf.ReadGUID();
            MTSettingsResourceGuid = buf.ReadGUID();
            string langCodeSource = buf.ReadString();
            string langCodeTarget = buf.ReadString();
            LanguagePair = new LanguagePair(langCodeSource, langCodeTarget);
            if (helper.IsFlagSet(1))
            {
                SelectedPluginId = buf.ReadString();
            }

            if (helper.GetSkipBytes())
            {
                helper.SkipToEndOfSkipRegion();
                return;
            }
        }
    }
}

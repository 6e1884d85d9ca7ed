/*
 * Carries the project and MT settings GUIDs plus a list of source/target language-code pairs for a
 * server MT call. CompactSave writes an empty flags header, the two GUIDs and the array, each
 * element as two strings, and the ByteBuffer constructor consumes them in that exact order.
 */
using Bridarix.Utils;
using Bridarix.Utils.Serialization;
using System;

namespace RentaZo.TranslationEnvironment.MT.DTO
{
    public class ServerMTLangCodePairParams : ICompactSerializable
    {
        public Guid ServerProjectGuid;
        public Guid MTSettingsResourceGuid;
        public LangCodePair[] LangCodePairs;

        public ServerMTLangCodePairParams()
        {
        }

        public ServerMTLangCodePairParams(Guid serverProjectGuid, Guid mtSettingsResourceGuid, LangCodePair[] langCodePairs)
        {
            ServerProjectGuid = serverProjectGuid;
            MTSettingsResourceGuid = mtSettingsResourceGuid;
            LangCodePairs = langCodePairs;
        }

        public void CompactSave(ByteBuffer buf)
        {
            CompactSerializationHelper helper = new CompactSerializationHelper(buf, false, false);

            // No flag is set, yet the header is still written because the loading constructor
            // always reads one before the GUIDs.
            helper.SaveFlags();

            buf.WriteGUID(ServerProjectGuid);
            buf.WriteGUID(MTSettingsResourceGuid);
            // Each element is written source code first, then target code, matching the order in
            // which the loader reads them into a new LangCodePair.
            buf.CompactSaveArray(this.LangCodePairs, false, (LangCodePair item, ByteBuffer b) =>
            {
                b.WriteString(item.SourceLangCode);
                b.WriteString(item.TargetLangCode);
            }, false, null);
        }

        public ServerMTLangCodePairParams(ByteBuffer buf)
        {
            CompactSerializationHelper helper = new CompactSerializationHelper(buf);

            ServerProjectGuid = buf.ReadGUID();
            MTSettingsResourceGuid = buf.ReadGUID();

            // The loading side passes the same value as the saving side; the two calls must
            // agree on array format for the data to round-trip.
            LangCodePairs = buf.CreateAndCompactLoadArray(false, (ByteBuffer b) =>
            {
                string langCodeSource = buf.ReadString();
                string langCodeTarget = buf.ReadString();
                return new LangCodePair(langCodeSource, langCodeTarget);
            });

            // If the header reports a skip region, the rest of it is passed over after the array.
            if (helper.GetSkipBytes())
            {
                helper.SkipToEndOfSkipRegion();
                return;
            }
        }
    }
}

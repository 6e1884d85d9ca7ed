/*
 * Carries the data needed to store MT results for a document in a compact binary form: the basic
 * project, settings and language pair parameters plus source and target segment arrays.
 */
using Bridarix.Utils.Serialization;
using RentaZo.CoreStructures;
using System;

namespace RentaZo.TranslationEnvironment.MT.DTO
{
    public class ServerMTStoreResultParams : ServerMTBasicParams, ICompactSerializable
    {
        public Guid DocumentGuid;
        public Segment[] Source;
        public Segment[] Target;

        public ServerMTStoreResultParams()
        {

        }

        /// <summary>
        /// Copies four basic values from basicParams through the base constructor.
        /// </summary>
        public ServerMTStoreResultParams(ServerMTBasicParams basicParams, Guid documentGuid, Segment[] source,
            Segment[] target)
            : base(basicParams.ServerProjectGuid, basicParams.MTSettingsResourceGuid, basicParams.LanguagePair,
                basicParams.SelectedPluginId)
        {
            DocumentGuid = documentGuid;
            Source = source;
            Target = target;
        }

        public void CompactSave(ByteBuffer buf)
        {
            CompactSerializationHelper helper = new CompactSerializationHelper(buf, false, false);
            // No optional members exist, so no flag is set, but the flags are still saved because
            // the reading helper expects them.
            helper.SaveFlags();

            buf.WriteGUID(ServerProjectGuid);
            buf.WriteGUID(MTSettingsResourceGuid);
            buf.WriteGUID(DocumentGuid);
            // Only the language codes are written, and the reader rebuilds the LanguagePair from
            // them; SelectedPluginId is not part of this form.
            buf.WriteString(LanguagePair.Source.LangCode);
            buf.WriteString(LanguagePair.Target.LangCode);
            buf.CompactSaveArray(Source, true, (item, b) => item.CompactSave(b));
            buf.CompactSaveArray(Target, true, (item, b) => item.CompactSave(b));
        }

        public ServerMTStoreResultParams(ByteBuffer buf)
        {
            var helper = new CompactSerializationHelper(buf);

            ServerProjectGuid = buf.ReadGUID();
            MTSettingsResourceGuid = buf.ReadGUID();
            DocumentGuid = buf.ReadGUID();
            var sourceLang = buf.ReadString();
            var targetLang = buf.ReadString();
            LanguagePair = new RentaZo.Common.LanguagePair(sourceLang, targetLang);
            // Target is read after Source, matching the save order.
            Source = buf.CreateAndCompactLoadArray(true, b => new Segment(b));
            Target = buf.CreateAndCompactLoadArray(true, b => new Segment(b));

            if (helper.GetSkipBytes()) helper.SkipToEndOfSkipRegion();
        }
    }
}

/*
 * Carries the outcome of storing a translation through a plugin: a success bit and, on success,
 * the plugin id. CompactSave writes a flags header followed by the optional id, and the ByteBuffer
 * constructor reads them back in the same order.
 */
using Bridarix.Utils.Serialization;

namespace RentaZo.TranslationEnvironment.MT.DTO
{
    public class MTStoreTranslationResult : ICompactSerializable
    {
        public readonly bool Succeeded;
        public readonly string PluginId;

        public MTStoreTranslationResult(bool succeeded)
        {
            this.Succeeded = succeeded;
        }

        public MTStoreTranslationResult(string pluginId) : this(true)
        {
            this.PluginId = pluginId;
        }

        /// <summary>
        /// Each of these factories yields Succeeded false with a null PluginId.
        /// </summary>
        public static MTStoreTranslationResult NoMTPlugin() => new MTStoreTranslationResult(false);
        public static MTStoreTranslationResult Failed() => new MTStoreTranslationResult(false);
        public static MTStoreTranslationResult NotAllowed() => new MTStoreTranslationResult(false);
        public static MTStoreTranslationResult PluginDoesNotSupport() => new MTStoreTranslationResult(false);

        /// <summary>
        /// Flag 1 marks success and flag 2 marks a non-null PluginId; for example, new
        /// MTStoreTranslationResult("p") sets both flags and appends "p", while Failed() writes
        /// only the header.
        /// </summary>
        public void CompactSave(ByteBuffer buf)
        {
            CompactSerializationHelper helper = new CompactSerializationHelper(buf, false, false);

            if (this.Succeeded)
            {
                helper.SetFlag(1);
            }

            if (this.PluginId != null)
            {
                helper.SetFlag(2);
            }

            helper.SaveFlags();
            if (this.PluginId != null)
            {
                buf.WriteString(this.PluginId);
            }
        }

        public MTStoreTranslationResult(ByteBuffer buf)
        {
            CompactSerializationHelper helper = new CompactSerializationHelper(buf);

            this.Succeeded = helper.IsFlagSet(1);

            if (helper.IsFlagSet(2))
            {
                this.PluginId = buf.ReadString();
            }

            // Bytes of a skip region beyond the fields read here are passed over rather than read.
            if (helper.GetSkipBytes())
            {
                helper.SkipToEndOfSkipRegion();
                return;
            }
        }
    }
}

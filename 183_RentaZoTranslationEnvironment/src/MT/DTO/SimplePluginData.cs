/*
 * Describes an MT plugin by name, id and a few capability switches. It saves this in a compact
 * binary form where the booleans are stored only as flags and the two strings follow.
 */
using Bridarix.Utils.Serialization;
using System;
using System.Runtime.Serialization;

namespace RentaZo.TranslationEnvironment.MT.DTO
{
    [Serializable()]
    public class SimplePluginData : ICompactSerializable
    {
        public string FriendlyName { get; set; }

        public string PluginId { get; set; }
        public bool SupportsStoringTranslation { get; set; }
        public bool BatchLookupSupported { get; set; }

        /// <summary>
        /// This has to be a public field, because that's how Activator.XmlSerializationHelper knows
        /// to save it.
        /// </summary>
        [OptionalField]
        public bool SupportFuzzyForwarding;

        /// <summary>
        /// Indicates whether this engine supports agt lookups.
        /// </summary>
        [OptionalField]
        public bool AgtLookupSupported;

        public SimplePluginData()
        {
        }

        public void CompactSave(ByteBuffer buf)
        {
            CompactSerializationHelper helper = new CompactSerializationHelper(buf, false, false);
            // Only true values set a flag; SupportFuzzyForwarding has no flag and is not part of
            // this form.
            if (this.SupportsStoringTranslation) helper.SetFlag((int) Flags.SupportsStoringTranslation);
            if (this.BatchLookupSupported) helper.SetFlag((int) Flags.BatchLookupSupported);
            if (this.AgtLookupSupported) helper.SetFlag((int)Flags.AgtLookupSupported);
            helper.SaveFlags();

            // Null strings are replaced by empty strings before writing.
            buf.WriteString(FriendlyName ?? string.Empty);
            buf.WriteString(PluginId ?? string.Empty);
        }

        private enum Flags
        {
            SupportsStoringTranslation = 1,
            BatchLookupSupported = 2,
            AgtLookupSupported = 3
        }

        /// <summary>
        /// Reads the two strings in save order, then derives the booleans from the flags the helper
        /// has already read.
        /// </summary>
        public SimplePluginData(ByteBuffer buf)
        {
            CompactSerializationHelper helper = new CompactSerializationHelper(buf);

            FriendlyName = buf.ReadString();
            PluginId = buf.ReadString();
            // The booleans are taken from the flags alone, since no bytes were written for them; a
            // clear flag gives false.
            this.SupportsStoringTranslation = helper.IsFlagSet((int)Flags.SupportsStoringTranslation);
            this.BatchLookupSupported = helper.IsFlagSet((int)Flags.BatchLookupSupported);
            this.AgtLookupSupported = helper.IsFlagSet((int)Flags.AgtLookupSupported);

            if (helper.GetSkipBytes()) helper.SkipToEndOfSkipRegion();
        }
    }
}

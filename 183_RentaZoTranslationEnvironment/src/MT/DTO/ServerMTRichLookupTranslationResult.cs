/*
 * Carries a rich lookup translation result and converts it to and from TranslationResult and a
 * compact binary form: the translated segment, a confidence score, a provider name, info text and
 * any exception. Confidence is always written. Each other member is written only when non-null and
 * is marked by a flag. The buffer constructor reads them back in the same order.
 */
using System;
using Bridarix.Utils.Serialization;
using RentaZo.CoreStructures;
using RentaZo.MTInterfaces;
using RentaZo.TranslationEnvironment.Common.AddinAdapters;

namespace RentaZo.TranslationEnvironment.MT.DTO
{
    public class ServerMTRichLookupTranslationResult : ICompactSerializable
    {
        public Segment Translation { get; set; }
        public double Confidence { get; set; }
        public string ConfidenceProviderName { get; set; }
        public string Info { get; set; }
        public Exception Exception { get; set; }
        
        public ServerMTRichLookupTranslationResult(TranslationResult translationResult)
        {
            // The exception is passed on as the same reference in both conversions, while the
            // translation goes through SegmentConverter.
            Translation = SegmentConverter.Convert(translationResult.Translation);
            Confidence = translationResult.Confidence;
            ConfidenceProviderName = translationResult.ConfidenceProviderName;
            Info = translationResult.Info;
            Exception = translationResult.Exception;
        }

        public TranslationResult Convert()
        {
            var translationResult = new TranslationResult();

            translationResult.Translation = SegmentConverter.Convert(Translation);
            translationResult.Confidence = Confidence;
            translationResult.ConfidenceProviderName = ConfidenceProviderName;
            translationResult.Info = Info;
            translationResult.Exception = Exception;

            return translationResult;
        }

        public void CompactSave(ByteBuffer buf)
        {
            CompactSerializationHelper helper = new CompactSerializationHelper(buf, false, false);
            if (this.Translation != null) helper.SetFlag((int)Flags.Translation);
            if (this.ConfidenceProviderName != null) helper.SetFlag((int)Flags.ConfidenceProviderName);
            if (this.Info != null) helper.SetFlag((int)Flags.Info);
            if (this.Exception != null) helper.SetFlag((int)Flags.Exception);
            helper.SaveFlags();

            // Confidence, a double, comes right after the flags and has no flag, so it is present
            // in every saved result.
            buf.WriteDouble(this.Confidence);

            if (Translation != null) this.Translation.CompactSave(buf);
            if (ConfidenceProviderName != null) buf.WriteString(this.ConfidenceProviderName);
            if (Info != null) buf.WriteString(this.Info);
            // The exception is stored with WriteBinary as the last field, and the reader restores
            // it with ReadBinary of Exception.
            if (Exception != null) buf.WriteBinary(this.Exception);
        }

        /// <summary>
        /// These numbers are handed to the helper as they are and the reader tests the same
        /// numbers, so they must not be renumbered on one side only.
        /// </summary>
        private enum Flags
        {
            Translation = 1,
            ConfidenceProviderName = 2,
            Info = 3,
            Exception = 4
        }

        public ServerMTRichLookupTranslationResult(ByteBuffer buf)
        {
            CompactSerializationHelper helper = new CompactSerializationHelper(buf);

            this.Confidence = buf.ReadDouble();

            if (helper.IsFlagSet((int)Flags.Translation))
                this.Translation = new Segment(buf);
            if (helper.IsFlagSet((int)Flags.ConfidenceProviderName))
                this.ConfidenceProviderName = buf.ReadString();
            if (helper.IsFlagSet((int)Flags.Info))
                this.Info = buf.ReadString();
            if (helper.IsFlagSet((int)Flags.Exception))
                this.Exception = buf.ReadBinary<Exception>();

            if (helper.GetSkipBytes()) helper.SkipToEndOfSkipRegion();
        }
    }
}

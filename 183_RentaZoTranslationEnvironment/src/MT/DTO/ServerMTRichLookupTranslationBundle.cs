/*
 * Carries a rich lookup translation bundle between the MT interface types and a compact binary
 * form: a source segment plus optional segment and plain text context. One constructor converts
 * from a TranslationBundle and Convert turns it back. CompactSave writes presence flags, then the
 * source, then each context array that is present. The ByteBuffer constructor reads that same
 * layout in the same order, so the two must always be changed together.
 */
using Bridarix.Utils.Serialization;
using RentaZo.CoreStructures;
using RentaZo.MTInterfaces;
using RentaZo.TranslationEnvironment.Common.AddinAdapters;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.TranslationEnvironment.MT.DTO
{
    public class ServerMTRichLookupTranslationBundle : ICompactSerializable
    {
        public Segment Source { get; set; }
        public ServerMTRichLookupTranslationBundleSegmentContextItem[] SegmentContext { get; set; }
        public ServerMTRichLookupTranslationBundlePlainTextContextItem[] PlainTextContext { get; set; }
        
        public ServerMTRichLookupTranslationBundle(TranslationBundle translationBundle)
        {
            Source = SegmentConverter.Convert(translationBundle.Source);

            // The null-conditional keeps an absent context list as a null array rather than an
            // empty one, so CompactSave can mark it absent by leaving its flag clear.
            SegmentContext = translationBundle.SegmentContext?.Select(t => new ServerMTRichLookupTranslationBundleSegmentContextItem(t)).ToArray();
            PlainTextContext = translationBundle.PlainTextContext?.Select(t => new ServerMTRichLookupTranslationBundlePlainTextContextItem(t)).ToArray();
        }

        public TranslationBundle Convert()
        {
            var translationBundle = new TranslationBundle();

            translationBundle.Source = SegmentConverter.Convert(Source);
            // Both lists are always created, so a bundle whose context arrays are null converts to
            // empty lists, not null ones.
            translationBundle.PlainTextContext = new List<PlainTextContextItem>();
            translationBundle.SegmentContext = new List<SegmentContextItem>();

            if (SegmentContext != null)
            {
                foreach (var serverSegmentContextItem in SegmentContext)
                {
                    translationBundle.SegmentContext.Add(new SegmentContextItem()
                    {
                        Kind = serverSegmentContextItem.Kind,
                        SourceSegment = SegmentConverter.Convert(serverSegmentContextItem.SourceSegment),
                        TargetSegment = SegmentConverter.Convert(serverSegmentContextItem.TargetSegment),
                        NumericValue = serverSegmentContextItem.NumericValue,
                    });
                }
            }

            if (PlainTextContext != null)
            {
                foreach (var serverSegmentContextItem in PlainTextContext)
                {
                    translationBundle.PlainTextContext.Add(new PlainTextContextItem()
                    {
                        Kind = serverSegmentContextItem.Kind,
                        Text1 = serverSegmentContextItem.Text1,
                        Text2 = serverSegmentContextItem.Text2,
                        NumericValue = serverSegmentContextItem.NumericValue,
                    });
                }
            }

            return translationBundle;
        }

        public void CompactSave(ByteBuffer buf)
        {
            CompactSerializationHelper helper = new CompactSerializationHelper(buf, false, false);
            // Flags are saved before any data so the reader knows which arrays follow; Source has
            // no flag and is always written, so it must not be null here.
            if (SegmentContext != null) helper.SetFlag((int)Flags.SegmentContext);
            if (PlainTextContext != null) helper.SetFlag((int)Flags.PlainTextContext);
            helper.SaveFlags();

            Source.CompactSave(buf);

            // Arrays are written in the order SegmentContext then PlainTextContext, matching the
            // reads in the buffer constructor.
            if (SegmentContext != null)
            {
                buf.CompactSaveArray(SegmentContext, true, (item, b) => item.CompactSave(b));
            }
            if (PlainTextContext != null)
            {
                buf.CompactSaveArray(PlainTextContext, true, (item, b) => item.CompactSave(b));
            }
        }

        /// <summary>
        /// Each value is passed to the helper by number and must stay the same on the writing and
        /// reading sides.
        /// </summary>
        private enum Flags
        {
            SegmentContext = 1,
            PlainTextContext = 2
        }

        public ServerMTRichLookupTranslationBundle(ByteBuffer buf)
        {
            CompactSerializationHelper helper = new CompactSerializationHelper(buf);

            // Reads mirror CompactSave: the helper reads the flags first, then Source, then each
            // flagged array, and an unflagged array stays null.
            Source = new Segment(buf);

            if (helper.IsFlagSet((int)Flags.SegmentContext))
                this.SegmentContext = buf.CreateAndCompactLoadArray(true, b => new ServerMTRichLookupTranslationBundleSegmentContextItem(b));
            if (helper.IsFlagSet((int)Flags.PlainTextContext))
                this.PlainTextContext =  buf.CreateAndCompactLoadArray(true, b => new ServerMTRichLookupTranslationBundlePlainTextContextItem(b));

            if (helper.GetSkipBytes()) helper.SkipToEndOfSkipRegion();
        }
    }
}

/*
 * Turns one search hit of any supported kind into a uniform record for the "Currently searching"
 * window, holding the source and target texts as segments and as plain strings, a highlight range
 * in the source segment, a hit-type tag, a description and the hit itself. The two typed
 * constructors take the texts directly. The object constructor tests the hit against a chain of
 * type checks and copies what that kind provides. Most branches pass the hit's own range through a
 * conversion method on the source segment so the position lines up with it; some store the hit's
 * range unchanged, and some record no range at all.
 */
using System;
using System.Linq;
using RentaZo.CoreStructures;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.TranslationEnvironment.Common.AddinAdapters;
using RentaZo.Termbase.Common;

using IntRange = Bridarix.Utils.IntRange;

namespace RentaZo.Translation
    {
    /// <summary>
    /// Data extracted from the hits for presentation in the "Currently searching" window.
    /// </summary>
    public class TranslationHitData : ITextPairProvider
        {
        /// <summary>
        /// Original type of the hit.
        /// </summary>
        public readonly TranslationHitTypes OriginalHitType;

        /// <summary>
        /// Source and target texts. Note that if you are interested in the actual text, not in the formatting, use the segments instead.
        /// </summary>
        public readonly string S1, S2;

        /// <summary>
        /// Source and target texts with formatting.
        /// </summary>
        public Segment GetText1 { get; private set; }

        /// <summary>
        /// Source and target texts with formatting.
        /// </summary>
        public Segment GetText2 { get; private set; }

        /// <summary>
        /// Start position of the hit in segment (formatted).
        /// </summary>
        public readonly CharIndex StartPosInSourceSegment;

        /// <summary>
        /// Length of the hit in segment (formatted).
        /// </summary>
        public readonly int LengthInSourceSegment;

        /// <summary>
        /// The hit this data was extracted from.
        /// </summary>
        public object OriginalHit;

        /// <summary>
        /// Description.
        /// </summary>
        public string Description { get; private set; }

        /// <summary>
        /// Constructor to be used for tests only.
        /// </summary>
        public TranslationHitData(string s1, string s2, CharIndex formttedStart, int formattedLen, TranslationHitTypes type, object originalHit, string description = "")
            {
            // The plain strings are the master copy here, and the segments are built from them, so
            // no formatting from elsewhere can reach GetText1 or GetText2.
            this.S1 = s1;
            this.S2 = s2;
            // S1 and S2 must be assigned before these calls, since the segments are created from
            // them.
            this.GetText1 = SegmentBuilder.CreateFromString(this.S1);
            this.GetText2 = SegmentBuilder.CreateFromString(this.S2);
            this.StartPosInSourceSegment = formttedStart;
            this.LengthInSourceSegment = formattedLen;
            this.OriginalHitType = type;
            // The default is an empty string, and an explicit null stays null.
            this.Description = description == null ? null : description;
            this.OriginalHit = originalHit;
            }

        public TranslationHitData(Segment getText1, Segment getText2, CharIndex formttedStart, int formattedLen, TranslationHitTypes type, object originalHit, string description = "")
            {
            // Here the segments come first and the plain strings are derived from them. S1 and S2
            // therefore show only the final view's plain text, not the formatting.
            this.GetText1 = getText1;
            this.GetText2 = getText2;
            // getText1 and getText2 are dereferenced at once, so a null segment throws
            // NullReferenceException before any field is set.
            this.S1 = getText1.FinalView.PlainText;
            this.S2 = getText2.FinalView.PlainText;
            this.StartPosInSourceSegment = formttedStart;
            this.LengthInSourceSegment = formattedLen;
            this.OriginalHitType = type;
            this.Description = description == null ? null : description;
            this.OriginalHit = originalHit;
            }

        public TranslationHitData(object hit, Segment source)
            {
            // Branches are tried in order and the first match wins. A type that derives from or
            // implements a later-tested type must stay above it, or it would be taken by the
            // broader branch. A null hit matches no branch and falls through to the final
            // exception.
            if (hit is TMHit)
                {
                // Every branch repeats one shape: copy the two segments, take S1 and S2 from their
                // final views, set the range, tag the type, copy the description, and keep the hit
                // in OriginalHit.
                TMHit tm = (TMHit)hit;
                GetText1 = tm.GetText1;
                GetText2 = tm.GetText2;
                S1 = GetText1.FinalView.PlainText;
                S2 = GetText2.FinalView.PlainText;

                // The TM hit gives its fragment as a start and length. For start 4 and length 6,
                // the range built from those values goes through
                // source.FinalPlainTextRange2ChangeTrackedRange, and the Start and Length that
                // come back are stored. This is one of the few branches that reads source, so a
                // null source throws only for hit kinds whose branch reads it.
                CharRange range = source.FinalPlainTextRange2ChangeTrackedRange(IntRange.CreateFromStartLength(tm.FragmentStart, tm.FragmentLength));
                StartPosInSourceSegment = range.Start;
                LengthInSourceSegment = range.Length;

                OriginalHitType = TranslationHitTypes.TMHit;
                Description = tm.Description;
                OriginalHit = tm;
                }
            else if (hit is TBHitWithTopics)
                {
                TBHitWithTopics h = (TBHitWithTopics)hit;
                GetText1 = h.GetText1;
                GetText2 = h.GetText2;
                S1 = GetText1.FinalView.PlainText;
                S2 = GetText2.FinalView.PlainText;

                // The position comes from the wrapped TBHit inside the topic-carrying hit, but the
                // texts and description come from the wrapper itself.
                StartPosInSourceSegment = h.TBHit.StartPosInSegment;
                LengthInSourceSegment = h.TBHit.LengthInSegment;

                // The tag is TBHitWithTopics, not TBHit, even though the range comes from the
                // inner TBHit. Consumers can therefore tell the two apart through OriginalHitType.
                OriginalHitType = TranslationHitTypes.TBHitWithTopics;
                Description = h.Description;
                OriginalHit = h;
                }
            else if (hit is TBHit)
                {
                TBHit tb = (TBHit)hit;
                GetText1 = tb.GetText1;
                GetText2 = tb.GetText2;
                S1 = GetText1.FinalView.PlainText;
                S2 = GetText2.FinalView.PlainText;

                // The term base hit's position and length are copied as they stand, with no
                // conversion through source.
                StartPosInSourceSegment = tb.StartPosInSegment;
                LengthInSourceSegment = tb.LengthInSegment;

                OriginalHitType = TranslationHitTypes.TBHit;
                Description = tb.Description;
                OriginalHit = tb;
                }
            else if (hit is TerminologyHit)
                {
                TerminologyHit th = (TerminologyHit)hit;
                GetText1 = th.GetText1;
                GetText2 = th.GetText2;
                S1 = GetText1.FinalView.PlainText;
                S2 = GetText2.FinalView.PlainText;

                // A zero length means there is nothing to map, so the range is reset to position
                // zero. This also skips the two conversion calls for it.
                if (th.LengthInSegment == 0)
                    {
                    StartPosInSourceSegment = CharIndex.Zero;
                    LengthInSourceSegment = 0;
                    }
                else
                    {
                    // this is a final view relative range
                    IntRange range = source.FormattedRange2FinalPlainTextRange(IntRange.CreateFromStartLength(th.StartPosInSegment.Value, th.LengthInSegment)); // we're sure th was found in the final source view

                    // The final-view plain-text range from the previous step goes through a second
                    // conversion. For StartPosInSegment 5 and length 3, the formatted range
                    // starting at 5 with length 3 is first turned into a final plain-text range,
                    // and that result is turned into the Start and Length stored here.
                    CharRange range2 = source.FinalPlainTextRange2ChangeTrackedRange(range);

                    StartPosInSourceSegment = range2.Start;
                    LengthInSourceSegment = range2.Length;
                    }

                OriginalHitType = TranslationHitTypes.TerminologyHit;
                Description = th.Description;
                OriginalHit = th;
                }
            else if (hit is VeldeViklatableHit)
                {
                VeldeViklatableHit ath = (VeldeViklatableHit)hit;
                GetText1 = ath.GetText1;
                GetText2 = ath.GetText2;
                S1 = GetText1.FinalView.PlainText;
                S2 = GetText2.FinalView.PlainText;

                // The position is taken straight from the hit, with no conversion through source.
                StartPosInSourceSegment = ath.StartPosInSegment;
                LengthInSourceSegment = ath.LengthInSegment;

                OriginalHitType = TranslationHitTypes.VeldeViklatableHit;
                Description = ath.Description;
                OriginalHit = ath;
                }
            else if (hit is FragmentAssemblerHit)
                {
                FragmentAssemblerHit fah = (FragmentAssemblerHit)hit;
                GetText1 = fah.GetText1;
                GetText2 = fah.GetText2;
                S1 = GetText1.FinalView.PlainText;
                S2 = GetText2.FinalView.PlainText;

                // This hit kind carries no location in the source, so the range is left empty at
                // position zero. The display then has nothing to highlight for it. The same
                // applies to the machine-translatable, embedded MT and embedded segment match
                // branches.
                StartPosInSourceSegment = CharIndex.Zero;
                LengthInSourceSegment = 0;

                OriginalHitType = TranslationHitTypes.FragmentAssemblerHit;
                Description = fah.Description;
                OriginalHit = fah;
                }
            else if (hit is MachineTranslatableHit)
                {
                MachineTranslatableHit mth = (MachineTranslatableHit)hit;
                GetText1 = mth.GetText1;
                GetText2 = mth.GetText2;
                S1 = GetText1.FinalView.PlainText;
                S2 = GetText2.FinalView.PlainText;

                StartPosInSourceSegment = CharIndex.Zero;
                LengthInSourceSegment = 0;

                OriginalHitType = TranslationHitTypes.MachineTranslatableHit;
                Description = mth.Description;
                OriginalHit = mth;
                }
            else if (hit is NonTranslatableHit)
                {
                NonTranslatableHit nth = (NonTranslatableHit)hit;
                GetText1 = nth.GetText1;
                GetText2 = nth.GetText2;
                S1 = GetText1.FinalView.PlainText;
                S2 = GetText2.FinalView.PlainText;

                StartPosInSourceSegment = nth.StartPosInSegment;
                LengthInSourceSegment = nth.LengthInSegment;

                OriginalHitType = TranslationHitTypes.NonTranslatableHit;
                Description = nth.Description;
                OriginalHit = nth;
                }
            else if (hit is UnitedHit)
                {
                UnitedHit uh = (UnitedHit)hit;
                GetText1 = uh.GetText1;
                GetText2 = uh.GetText2;
                S1 = GetText1.FinalView.PlainText;
                S2 = GetText2.FinalView.PlainText;

                // Unlike the TM and corpus branches, this one goes through
                // source.FinalRange2ChangeTrackedRange rather than the plain-text variant. The
                // input is the united hit's own StartPosInSourceSegment and LengthInSourceSegment.
                CharRange range = source.FinalRange2ChangeTrackedRange(IntRange.CreateFromStartLength(uh.StartPosInSourceSegment, uh.LengthInSourceSegment));
                StartPosInSourceSegment = range.Start;
                LengthInSourceSegment = range.Length;

                OriginalHitType = TranslationHitTypes.UnitedHit;
                Description = uh.Description;
                OriginalHit = uh;
                }
            else if (hit is EmbeddedMTHit)
                {
                EmbeddedMTHit emth = (EmbeddedMTHit)hit;
                GetText1 = emth.GetText1;
                GetText2 = emth.GetText2;
                S1 = GetText1.FinalView.PlainText;
                S2 = GetText2.FinalView.PlainText;

                StartPosInSourceSegment = CharIndex.Zero;
                LengthInSourceSegment = 0;

                OriginalHitType = TranslationHitTypes.EmbeddedMTHit;
                Description = emth.Description;
                OriginalHit = emth;
                }
            else if (hit is EmbeddedSegmentMatch)
                {
                EmbeddedSegmentMatch esh = (EmbeddedSegmentMatch)hit;
                // An embedded segment match exposes its texts as Source and Target instead of
                // GetText1 and GetText2. Its description is fixed to an empty string below.
                GetText1 = esh.Source;
                GetText2 = esh.Target;
                S1 = GetText1.FinalView.PlainText;
                S2 = GetText2.FinalView.PlainText;

                StartPosInSourceSegment = CharIndex.Zero;
                LengthInSourceSegment = 0;

                OriginalHitType = TranslationHitTypes.EmbeddedSegmentMatch;
                Description = "";
                OriginalHit = esh;
                }
            else if (hit is CorpusHit)
                {
                CorpusHit ch = (CorpusHit)hit;
                GetText1 = ch.GetText1;
                GetText2 = ch.GetText2;
                S1 = GetText1.FinalView.PlainText;
                S2 = GetText2.FinalView.PlainText;

                // Corpus hits are handled like TM hits. The fragment start and length are
                // converted through the plain-text-to-change-tracked method on source.
                CharRange range = source.FinalPlainTextRange2ChangeTrackedRange(IntRange.CreateFromStartLength(ch.FragmentStart, ch.FragmentLength));
                StartPosInSourceSegment = range.Start;
                LengthInSourceSegment = range.Length;

                OriginalHitType = TranslationHitTypes.CorpusHit;
                Description = ch.Description;
                OriginalHit = ch;
                }
            else if (hit is LSCHit)
                {
                LSCHit ch = (LSCHit)hit;
                GetText1 = ch.GetText1;
                GetText2 = ch.GetText2;
                S1 = GetText1.FinalView.PlainText;
                S2 = GetText2.FinalView.PlainText;
                // The LSC hit already holds a range object in RangeInSource, so its Start and
                // Length are copied without going through source.
                StartPosInSourceSegment = ch.RangeInSource.Start;
                LengthInSourceSegment = ch.RangeInSource.Length;

                OriginalHitType = TranslationHitTypes.LSCHit;
                Description = ch.Description;
                OriginalHit = ch;
                }
            else if (hit is NumberHit)
                {
                NumberHit nh = (NumberHit)hit;
                GetText1 = nh.GetText1;
                GetText2 = nh.GetText2;
                S1 = GetText1.FinalView.PlainText;
                S2 = GetText2.FinalView.PlainText;
                StartPosInSourceSegment = nh.StartPosInSegment;
                LengthInSourceSegment = nh.LengthInSegment;

                OriginalHitType = TranslationHitTypes.NumberHit;
                // Number, acronym and URL hits supply no description, so an empty string is stored
                // for each. Their positions are copied unconverted from StartPosInSegment and
                // LengthInSegment.
                Description = "";
                OriginalHit = nh;
                }
            else if (hit is AcronymHit)
                {
                AcronymHit nh = (AcronymHit)hit;
                GetText1 = nh.GetText1;
                GetText2 = nh.GetText2;
                S1 = GetText1.FinalView.PlainText;
                S2 = GetText2.FinalView.PlainText;
                StartPosInSourceSegment = nh.StartPosInSegment;
                LengthInSourceSegment = nh.LengthInSegment;

                OriginalHitType = TranslationHitTypes.AcronymHit;
                Description = "";
                OriginalHit = nh;
                }
            else if (hit is URLHit)
                {
                URLHit nh = (URLHit)hit;
                GetText1 = nh.GetText1;
                GetText2 = nh.GetText2;
                S1 = GetText1.FinalView.PlainText;
                S2 = GetText2.FinalView.PlainText;
                StartPosInSourceSegment = nh.StartPosInSegment;
                LengthInSourceSegment = nh.LengthInSegment;

                OriginalHitType = TranslationHitTypes.URLHit;
                Description = "";
                OriginalHit = nh;
                }
            else if (hit is TagHit)
                {
                TagHit th = (TagHit)hit;
                GetText1 = th.GetText1;
                GetText2 = th.GetText2;
                S1 = GetText1.FinalView.PlainText;
                S2 = GetText2.FinalView.PlainText;
                // Only the start position is converted, through source.FinalPos2ChangeTrackedPos.
                // The length on the next line is copied as the tag hit reports it.
                StartPosInSourceSegment = source.FinalPos2ChangeTrackedPos(th.StartPosInSegment);
                LengthInSourceSegment = th.LengthInSegment;

                OriginalHitType = TranslationHitTypes.TagHit;
                Description = "";
                OriginalHit = th;
                }
            else if (hit is Muse.Common.MuseHit)
                {
                Muse.Common.MuseHit mh = (Muse.Common.MuseHit)hit;
                // This hit kind has no segments, so the plain strings are read from GeneratingText
                // and TranslationHint first. The segments are then built from those strings, in
                // the same order as the test constructor.
                S1 = mh.GeneratingText;
                S2 = mh.TranslationHint;
                GetText1 = SegmentBuilder.CreateFromString(S1);
                GetText2 = SegmentBuilder.CreateFromString(S2);
                StartPosInSourceSegment = mh.StartPosInSegment;
                LengthInSourceSegment = mh.LengthInSegment;

                OriginalHitType = TranslationHitTypes.MuseHit;
                Description = "";
                OriginalHit = mh;
                }
            else if (hit is TMPluginHit)
                {
                TMPluginHit tph = (TMPluginHit)hit;

                GetText1 = tph.GetText1;
                GetText2 = tph.GetText2;
                S1 = GetText1.FinalView.PlainText;
                S2 = GetText2.FinalView.PlainText;
                // Plugin TM hits use the same fragment-based conversion as built-in TM hits.
                CharRange range = source.FinalPlainTextRange2ChangeTrackedRange(IntRange.CreateFromStartLength(tph.FragmentStart, tph.FragmentLength));
                StartPosInSourceSegment = range.Start;
                LengthInSourceSegment = range.Length;

                OriginalHitType = TranslationHitTypes.TMPluginHit;
                Description = tph.Description;
                OriginalHit = tph;
                }
            else if (hit is EmbeddedFuzzyHit)
                {
                EmbeddedFuzzyHit efh = (EmbeddedFuzzyHit)hit;
                GetText1 = efh.GetText1;
                GetText2 = efh.GetText2;
                S1 = GetText1.FinalView.PlainText;
                S2 = GetText2.FinalView.PlainText;

                // The embedded fuzzy hit is tested before the general IFuzzyHit branch, so it
                // keeps its own type tag even if it also satisfies that interface.
                CharRange range = source.FinalPlainTextRange2ChangeTrackedRange(IntRange.CreateFromStartLength(efh.FragmentStart, efh.FragmentLength));
                StartPosInSourceSegment = range.Start;
                LengthInSourceSegment = range.Length;

                OriginalHitType = TranslationHitTypes.EmbeddedFuzzyHit;
                Description = efh.Description;
                OriginalHit = efh;
                }
            else if (hit is IFuzzyHit)
                {
                IFuzzyHit ifh = (IFuzzyHit)hit;
                // The texts and description are read through ITextPairProvider rather than
                // IFuzzyHit. A hit that implements IFuzzyHit without ITextPairProvider would throw
                // InvalidCastException at this cast.
                GetText1 = ((ITextPairProvider)ifh).GetText1;
                GetText2 = ((ITextPairProvider)ifh).GetText2;
                S1 = GetText1.FinalView.PlainText;
                S2 = GetText2.FinalView.PlainText;

                // FragmentStart and FragmentLength come from the IFuzzyHit interface. They are
                // converted just as in the TM branch.
                CharRange range = source.FinalPlainTextRange2ChangeTrackedRange(IntRange.CreateFromStartLength(ifh.FragmentStart, ifh.FragmentLength));
                StartPosInSourceSegment = range.Start;
                LengthInSourceSegment = range.Length;

                OriginalHitType = TranslationHitTypes.IFuzzyHit;
                Description = ((ITextPairProvider)ifh).Description;
                OriginalHit = ifh;
                }

            else if (hit is EmbeddedTerminologyHit)
                {
                EmbeddedTerminologyHit th = (EmbeddedTerminologyHit)hit;
                GetText1 = th.GetText1;
                GetText2 = th.GetText2;
                S1 = GetText1.FinalView.PlainText;
                S2 = GetText2.FinalView.PlainText;

                // The embedded terminology hit's range is copied as given, unlike TerminologyHit
                // above, whose range is converted twice.
                StartPosInSourceSegment = th.StartPosInSegment;
                LengthInSourceSegment = th.LengthInSegment;

                OriginalHitType = TranslationHitTypes.EmbeddedTerminologyHit;
                Description = th.Description;
                OriginalHit = th;
                }
            else if (hit is TranslationHitData)
                {
                // Passing an existing TranslationHitData rebuilds an equal record. The source
                // parameter is not used in this branch.
                TranslationHitData thd = (TranslationHitData)hit;

                GetText1 = thd.GetText1;
                GetText2 = thd.GetText2;
                // The strings are copied instead of being recomputed from the segments. This keeps
                // S1 and S2 identical to the wrapped record even where they were built from raw
                // strings.
                this.S1 = thd.S1;
                this.S2 = thd.S2;
                StartPosInSourceSegment = thd.StartPosInSourceSegment;
                LengthInSourceSegment = thd.LengthInSourceSegment;
                OriginalHitType = thd.OriginalHitType;
                Description = thd.Description;
                // OriginalHit is set to the wrapped record's original hit, not to the wrapper.
                // OriginalHit and OriginalHitType therefore keep describing the same underlying
                // hit, however many times a record is wrapped.
                OriginalHit = thd.OriginalHit;
                }
            else
                {
                // Any hit type without a branch above ends here, including null. Supporting a new
                // kind means adding a branch in a position that respects the first-match order,
                // and a matching TranslationHitTypes value.
                throw new InvalidOperationException("This type of hit is not supported. Add it to TranslationData and TranslationTypes.");
                }
            }

        }



    }

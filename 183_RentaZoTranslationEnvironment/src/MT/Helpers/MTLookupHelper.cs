/*
 * Bridges core segments to MT plugin sessions. Lookup chooses one call per session: a
 * change-tracking session gets the core segments directly; otherwise the segments are converted to
 * add-in segments and, when the session accepts metadata and metadata is supplied, the request
 * metadata is copied into the MTInterfaces form. MTStoreTranslationHelper pairs converted source
 * and target segments into translation units and hands them to the session for storage.
 */
using RentaZo.MTInterfaces;
using System.Collections.Generic;
using AddinSegmentWithAlt = RentaZo.Addins.Common.DataStructures.Segment;
using AddinSegmentWithAltConverter = RentaZo.TranslationEnvironment.Common.AddinAdapters.SegmentConverter;
using MTRequestMetadata = RentaZo.TranslationEnvironment.MT.Common.MTRequestMetadata;

namespace RentaZo.TranslationEnvironment.MT.Helpers
{
    public static class MTLookupHelper
    {
        /// <summary>
        /// The checks run in a fixed order, so a session implementing both the change-tracking and
        /// metadata interfaces always takes the change-tracking path and never receives metadata.
        /// </summary>
        public static MTInterfaces.TranslationResult Lookup(this MTInterfaces.ISession session, RentaZo.CoreStructures.Segment segm, RentaZo.CoreStructures.Segment tmSource, RentaZo.CoreStructures.Segment tmTarget, MTRequestMetadata metadata)
        {
            if (session is ISessionWithChangeTracking s)
            {
                return s.TranslateCorrectSegment(segm, tmSource, tmTarget);
            }

            ISessionWithMetadata sM = session as ISessionWithMetadata;
            // Conversion happens before the metadata check, so it runs for both remaining paths.
            AddinSegmentWithAlt addinSegm = AddinSegmentWithAltConverter.Convert(segm);
            AddinSegmentWithAlt addinTMSource = AddinSegmentWithAltConverter.Convert(tmSource);
            AddinSegmentWithAlt addinTMTarget = AddinSegmentWithAltConverter.Convert(tmTarget);
            if (sM != null && metadata != null)
            {
                List<RentaZo.MTInterfaces.SegmentMetadata> segmentData = null;
                // A null segment-level list stays null in the copied metadata rather than becoming
                // an empty list.
                if (metadata.SegmentLevelMetadata != null)
                {
                    segmentData = new List<RentaZo.MTInterfaces.SegmentMetadata>();
                    metadata.SegmentLevelMetadata.ForEach(md =>
                    {
                        segmentData.Add(new RentaZo.MTInterfaces.SegmentMetadata
                        {
                            SegmentID = md.SegmentID,
                            SegmentIndex = md.SegmentIndex,
                            SegmentStatus = md.SegmentStatus
                        });
                    });
                }

                // Fields are copied one to one from the TranslationEnvironment metadata, with
                // ClientID going to Client and ProjectID to PorjectID.
                RentaZo.MTInterfaces.MTRequestMetadata sessionMetadata = new RentaZo.MTInterfaces.MTRequestMetadata
                {
                    PorjectID = metadata.ProjectID,
                    Client = metadata.ClientID,
                    Domain = metadata.Domain,
                    Subject = metadata.Subject,
                    DocumentID = metadata.DocumentID,
                    ProjectGuid = metadata.ProjectGuid,
                    SegmentLevelMetadata = segmentData
                };
                return sM.TranslateCorrectSegment(addinSegm, addinTMSource, addinTMTarget, sessionMetadata);
            }

            // Reached when the session lacks metadata support or metadata is null; the request
            // then goes out without any metadata.
            return session.TranslateCorrectSegment(addinSegm, addinTMSource, addinTMTarget);
        }

        /// <summary>
        /// Array form of the single-segment lookup with the same path choice; the three arrays are
        /// passed through as given, and the results come straight from the chosen session call.
        /// </summary>
        public static MTInterfaces.TranslationResult[] Lookup(this MTInterfaces.ISession session, RentaZo.CoreStructures.Segment[] segm, RentaZo.CoreStructures.Segment[] tmSource, RentaZo.CoreStructures.Segment[] tmTarget, MTRequestMetadata metadata)
        {
            if (session is ISessionWithChangeTracking s)
            {
                return s.TranslateCorrectSegment(segm, tmSource, tmTarget);
            }

            AddinSegmentWithAlt[] addinSegm = AddinSegmentWithAltConverter.Convert(segm);
            AddinSegmentWithAlt[] addinTMSource = AddinSegmentWithAltConverter.Convert(tmSource);
            AddinSegmentWithAlt[] addinTMTarget = AddinSegmentWithAltConverter.Convert(tmTarget);
            // Here the metadata-interface test is combined with the null check, so a null metadata
            // falls through to the plain call even for metadata-capable sessions.
            if (session is ISessionWithMetadata sM && metadata != null)
            {
                List<RentaZo.MTInterfaces.SegmentMetadata> segmentData = null;
                if (metadata.SegmentLevelMetadata != null)
                {
                    segmentData = new List<RentaZo.MTInterfaces.SegmentMetadata>();
                    metadata.SegmentLevelMetadata.ForEach(md =>
                    {
                        segmentData.Add(new RentaZo.MTInterfaces.SegmentMetadata
                        {
                            SegmentID = md.SegmentID,
                            SegmentIndex = md.SegmentIndex,
                            SegmentStatus = md.SegmentStatus
                        });
                    });
                }

                RentaZo.MTInterfaces.MTRequestMetadata sessionMetadata = new RentaZo.MTInterfaces.MTRequestMetadata
                {
                    PorjectID = metadata.ProjectID,
                    Client = metadata.ClientID,
                    Domain = metadata.Domain,
                    Subject = metadata.Subject,
                    DocumentID = metadata.DocumentID,
                    ProjectGuid = metadata.ProjectGuid,
                    SegmentLevelMetadata = segmentData
                };
                return sM.TranslateCorrectSegment(addinSegm, addinTMSource, addinTMTarget, sessionMetadata);
            }

            return session.TranslateCorrectSegment(addinSegm, addinTMSource, addinTMTarget);
        }
    }

    public static class MTStoreTranslationHelper
    {
        /// <summary>
        /// Converts both segments to add-in form and stores them as one TranslationUnit.
        /// </summary>
        public static void Add(this ISessionForStoringTranslations session, RentaZo.CoreStructures.Segment source, RentaZo.CoreStructures.Segment target)
        {
            session.StoreTranslation(new TranslationUnit(AddinSegmentWithAltConverter.Convert(source), AddinSegmentWithAltConverter.Convert(target)));
        }

        public static void Add(this ISessionForStoringTranslations session, RentaZo.CoreStructures.Segment[] source, RentaZo.CoreStructures.Segment[] target)
        {
            // The units array is sized by source; for example, with 3 sources and 2 targets the
            // third slot stays null and is still passed to StoreTranslation, while with 2 sources
            // and 3 targets the extra target is ignored.
            TranslationUnit[] units = new TranslationUnit[source.Length];
            for (int i = 0; i < source.Length && i < target.Length; i++)
            {
                units[i] = new TranslationUnit(AddinSegmentWithAltConverter.Convert(source[i]), AddinSegmentWithAltConverter.Convert(target[i]));
            }

            session.StoreTranslation(units);
        }
    }
}

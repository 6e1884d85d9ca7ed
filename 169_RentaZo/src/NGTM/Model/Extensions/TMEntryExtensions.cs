/*
 * Converts whole entries in both directions. Segments are handled by SegmentExtensions, meta
 * fields by MetaItemExtensions and context by ContextHelpers. ToRentaZoEntry routes each
 * double-underscore key by its third and sometimes fourth character and then by a suffix check,
 * and passes every other key to ToRentaZoCustomProperty. Segment picks the source or target
 * segment according to the lookup direction.
 */
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;
using NGTM.Model.Helpers;
using System;
using System.Collections.Generic;
using RentaZo.CoreStructures;

namespace NGTM.Model.Extensions
{
    public static class TMEntryExtensions
    {
        /// <summary>
        /// Returns null for null input. With isNew the key is left null, and the creation-date
        /// fix-up in ToNGTMMetaItems is skipped.
        /// </summary>
        public static Entry ToNGTMEntry(this TMEntry tmEntry, bool isNew = false)
        {
            if (tmEntry == null)
            {
                return null;
            }

            (string previousSegmentContext, string followingSegmentContext) = ContextHelpers.ToNGTMPNContext(tmEntry.PrecedingSegment, tmEntry.FollowingSegment);
            ulong? key = (ulong)tmEntry.Key;
            if (isNew)
            {
                key = null;
            }
            var ngtmEntry = new Entry(
                tmEntry.SourceSegment.ToNGTMSegment(),
                tmEntry.TargetSegment.ToNGTMSegment(),
                previousSegmentContext,
                followingSegmentContext,
                tmEntry.ContextID,
                tmEntry.ToNGTMMetaItems(isNew),
                key);

            return ngtmEntry;
        }

        public static TMEntry ToRentaZoEntry(this Entry ngtmEntry)
        {
            if (ngtmEntry == null)
            {
                return null;
            }

            // A field whose key is missing keeps these defaults. User and text fields become ""
            // except creatingUser and document, which stay null; dates stay MinValue and the role
            // stays Unknown.
            string modifUser = "";
            DateTime modifTime = DateTime.MinValue;
            string subject = "";
            string domain = "";
            string clientID = "";
            string projectID = "";
            bool fromAlignment = false;
            bool corrected = false;
            string creatingUser = null;
            DateTime creationDate = DateTime.MinValue;
            string document = null;
            RentaZo.CoreStructures.Roles role = RentaZo.CoreStructures.Roles.Unknown;
            Roles roleValue;

            var metadata = new TMEntryMetadata();
            // A null MetaMap is read as an empty one, so the entry gets only the defaults above.
            foreach (var mEntry in ngtmEntry.MetaMap ?? new Dictionary<string, MetaItem>())
            {
                var mKey = mEntry.Key;
                if (mKey.StartsWith("__"))
                {
                    // The 'c' branch reads mKey[3], so keys shorter than 4 characters are rejected
                    // first; for example "__c" throws here.
                    if (mKey.Length < 4)
                    {
                        throw new ArgumentOutOfRangeException($"Predefined metadata field '{mKey}' is invalid.");
                    }
                    // Example: "__modifTime" has 'm' at index 2 and ends in "odifTime", so its
                    // ticks become modifTime. Any built-in key that matches no branch throws.
                    switch (mKey[2])
                    {
                        case 'm':  // _[_mod...], _[_mod...]
                            if (mKey.EndsWith("odifUser"))
                            {
                                modifUser = Convert.ToString(mEntry.Value.Value);
                            }
                            else if (mKey.EndsWith("odifTime"))
                            {
                                // Built-in dates are rebuilt from ticks with Utc kind.
                                modifTime = new DateTime(Convert.ToInt64(mEntry.Value.Value), DateTimeKind.Utc);
                            }
                            else throw new ArgumentOutOfRangeException($"Predefined metadata field '{mKey}' is unknown.");
                            break;

                        case 's':  // _[_su...]
                            if (mKey.EndsWith("ubject"))
                            {
                                subject = Convert.ToString(mEntry.Value.Value);
                            }
                            else throw new ArgumentOutOfRangeException($"Predefined metadata field '{mKey}' is unknown.");
                            break;

                        case 'd':  // _[_do...]
                            if (mKey.EndsWith("omain"))
                            {
                                domain = Convert.ToString(mEntry.Value.Value);
                            }
                            else if (mKey.EndsWith("ocument"))
                            {
                                document = Convert.ToString(mEntry.Value.Value);
                            }
                            else if (mKey.EndsWith("escription")) { }
                            else throw new ArgumentOutOfRangeException($"Predefined metadata field '{mKey}' is unknown.");
                            break;

                        case 'c':  // _[_cr...], _[_cl...], and _[_co...]
                            switch (mKey[3])
                            {
                                case 'r':  // _[_cr...]
                                    if (mKey.EndsWith("eatingUser"))
                                    {
                                        creatingUser = Convert.ToString(mEntry.Value.Value);
                                    }
                                    else if (mKey.EndsWith("eationDate"))
                                    {
                                        creationDate = new DateTime(Convert.ToInt64(mEntry.Value.Value), DateTimeKind.Utc);
                                    }
                                    else throw new ArgumentOutOfRangeException($"Predefined metadata field '{mKey}' is unknown.");
                                    break;
                                case 'l':
                                    if (mKey.EndsWith("ientID"))
                                    {
                                        clientID = Convert.ToString(mEntry.Value.Value);
                                    }
                                    else throw new ArgumentOutOfRangeException($"Predefined metadata field '{mKey}' is unknown.");
                                    break;
                                case 'o':
                                    if (mKey.EndsWith("rrected"))
                                    {
                                        // Only a stored value of exactly 1 counts as true; any
                                        // other number reads as false.
                                        corrected = Convert.ToInt32(mEntry.Value.Value) == 1;
                                    }
                                    else throw new ArgumentOutOfRangeException($"Predefined metadata field '{mKey}' is unknown.");
                                    break;
                                default:
                                    throw new ArgumentOutOfRangeException($"Predefined metadata field '{mKey}' is unknown.");
                            }
                            break;

                        case 'p':  // _[_pr...]
                            if (mKey.EndsWith("rojectID"))
                            {
                                projectID = Convert.ToString(mEntry.Value.Value);
                            }
                            else throw new ArgumentOutOfRangeException($"Predefined metadata field '{mKey}' is unknown.");
                            break;

                        case 'f':  // _[_fr...]
                            if (mKey.EndsWith("romAlignment"))
                            {
                                fromAlignment = Convert.ToInt32(mEntry.Value.Value) == 1;
                            }
                            else throw new ArgumentOutOfRangeException($"Predefined metadata field '{mKey}' is unknown.");
                            break;

                        case 'r':  // _[_ro...]
                            if (mKey.EndsWith("ole"))
                            {
                                // Casting through byte keeps only the low 8 bits of the stored
                                // UInt32 before it becomes a role; for example 0x101 is read as 1.
                                roleValue = (Roles)(byte)Convert.ToUInt32(mEntry.Value.Value);
                                role = roleValue.ToRentaZoRoles();
                            }
                            else throw new ArgumentOutOfRangeException($"Predefined metadata field '{mKey}' is unknown.");
                            break;
                        default:
                            throw new ArgumentOutOfRangeException($"Predefined metadata field '{mKey}' is unknown.");
                    }
                    continue;
                }

                // Not a predefined key.
                TMCustomProperty customProperty = mEntry.Value.ToRentaZoCustomProperty(mKey);
                if (customProperty != null)
                {
                    metadata.Add(customProperty, checkBuiltInFields: true);
                }
            }


            (RentaZo.CoreStructures.Segment previousSegment, RentaZo.CoreStructures.Segment followingSegment) = ContextHelpers.ToSegments(ngtmEntry.PreviousSegmentContext, ngtmEntry.FollowingSegmentContext);
            TMEntry rentaZoEntry = new TMEntry(
                ngtmEntry.Source.ToRentaZoSegment(),
                ngtmEntry.Target.ToRentaZoSegment(),
                fromAlignment,
                corrected,
                role,
                modifTime,
                modifUser,
                subject,
                domain,
                clientID,
                projectID);

            // These fields are not constructor arguments, so they are set on the new entry
            // afterwards.
            rentaZoEntry.CreatingUser = creatingUser;
            rentaZoEntry.CreationDate = creationDate;
            rentaZoEntry.Document = document;
            rentaZoEntry.ContextID = ngtmEntry.DoubleContext;
            rentaZoEntry.PrecedingSegment = previousSegment;
            rentaZoEntry.FollowingSegment = followingSegment;
            rentaZoEntry.Key = (int)ngtmEntry.RootID.Value;
            // Custom metadata is copied only when at least one property was collected.
            if (metadata.PropertyCount > 0)
            {
                rentaZoEntry.Metadata.SetFrom(metadata);
            }
            return rentaZoEntry;
        }

        public static Segment Segment(this Entry ngtmEntry, bool reverse)
        {
            // With reverse true the target segment is used as the lookup side.
            return reverse ? ngtmEntry.Target : ngtmEntry.Source;
        }
    }
}

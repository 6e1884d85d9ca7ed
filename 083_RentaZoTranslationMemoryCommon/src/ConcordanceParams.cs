/*
 * Carries a concordance search request, and its results, in the compact binary format.
 * ConcordanceParams writes a flags header, then the TM GUIDs, the texts and the settings. If there
 * are filters, it then writes a count followed by GUID and filter pairs. Its ByteBuffer
 * constructor reads these in exactly that order. ConcordanceResults does the same for an optional
 * result array.
 */
using System;
using System.Collections.Generic;
using Bridarix.Utils.Serialization;
using RentaZo.CoreStructures;

namespace RentaZo.TranslationMemory.Common
{
    public class ConcordanceParams : ICompactSerializable
    {
        private const int FLAG_SEARCHINTARGET = 1;
        private const int FLAG_HAS_TMFILTERS = 2;
        private const int FLAG_KEEPERRORS = 3;

        /// <summary>
        /// Starts as an empty dictionary, so the has-filters flag is set unless a caller assigns
        /// null. On load without that flag, the initializer leaves the field empty rather than
        /// null.
        /// </summary>
        public Dictionary<Guid, TMSettingsFilter> TMFilters = new Dictionary<Guid, TMSettingsFilter>();
        public Guid[] TMGuids;
        public String[] Texts;
        public ConcordanceSettings ConcordanceSettings;
        public bool SearchInTarget = false;
        public bool KeepErrors = false;

        public ConcordanceParams()
        {
        }
        public void CompactSave(ByteBuffer buf)
        {
            CompactSerializationHelper sh = new CompactSerializationHelper(buf, false, false);
            if (SearchInTarget)
                sh.SetFlag(FLAG_SEARCHINTARGET);
            if (TMFilters != null)
                sh.SetFlag(FLAG_HAS_TMFILTERS);
            sh.SetFlag_Bool(KeepErrors, FLAG_KEEPERRORS);
            sh.SaveFlags();

            buf.CompactSaveArray(TMGuids);
            buf.CompactSaveArray(Texts, false);
            // ConcordanceSettings has no presence flag, so it must be set before saving; the
            // reader always constructs one.
            ConcordanceSettings.CompactSave(buf);
            if (TMFilters != null)
            {
                // The count tells the reader how many pairs to read. For example, two filters give
                // count 2, then GUID, filter, GUID, filter.
                buf.WriteCompactNumber(TMFilters.Count);
                foreach (KeyValuePair<Guid, TMSettingsFilter> kv in TMFilters)
                {
                    buf.WriteGUID(kv.Key);
                    kv.Value.CompactSave(buf);
                }
            }
        }
        public ConcordanceParams(ByteBuffer buf)
        {
            CompactSerializationHelper sh = new CompactSerializationHelper(buf);
            SearchInTarget = sh.IsFlagSet(FLAG_SEARCHINTARGET);
            TMGuids = buf.CreateAndCompactLoadArrayGuid();
            Texts = buf.CreateAndCompactLoadArrayString(false);
            ConcordanceSettings = new ConcordanceSettings(buf);
            if (sh.IsFlagSet(FLAG_HAS_TMFILTERS))
            {
                TMFilters = new Dictionary<Guid, TMSettingsFilter>();
                int numTMFilters = buf.ReadCompactNumber();
                for (int i = 0; i < numTMFilters; i++)
                {
                    Guid k = buf.ReadGUID();
                    TMSettingsFilter v = new TMSettingsFilter(buf);
                    // Add would throw on a repeated GUID, but the saved dictionary cannot hold
                    // duplicate keys.
                    TMFilters.Add(k, v);
                }
            }
            KeepErrors = sh.IsFlagSet(FLAG_KEEPERRORS);
            if (sh.GetSkipBytes())
            {
                sh.SkipToEndOfSkipRegion();
            }
        }
    }

    public class ConcordanceResults : ICompactSerializable
    {
        private const int FLAG_HAS_RESULTS = 1;

        public ConcordanceResult[] Results;
        public ConcordanceResults()
        {
        }
        public void CompactSave(ByteBuffer buf)
        {
            CompactSerializationHelper sh = new CompactSerializationHelper(buf, false, false);
            if (Results != null)
                sh.SetFlag(FLAG_HAS_RESULTS);
            sh.SaveFlags();
            if (Results != null)
                buf.CompactSaveArray(Results, false);
        }
        public ConcordanceResults(ByteBuffer buf)
        {
            CompactSerializationHelper sh = new CompactSerializationHelper(buf);
            // Without the flag, Results stays null, so a null array round-trips as null while an
            // empty array round-trips as empty.
            if (sh.IsFlagSet(FLAG_HAS_RESULTS))
                this.Results = buf.CreateAndCompactLoadArray(false, (b) => new ConcordanceResult(b));
            if (sh.GetSkipBytes())
            {
                sh.SkipToEndOfSkipRegion();
            }
        }
    }
}

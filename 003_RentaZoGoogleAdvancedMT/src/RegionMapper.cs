/*
 * Two fixed lookup tables between Region values and location id strings, written as mirror images.
 * Adding a region means adding it to both.
 */
using System.Collections.Generic;
using static RentaZo.GoogleAdvancedMT.GoogleAdvancedMTOptionsGeneral;

namespace RentaZo.GoogleAdvancedMT
{
    /// <summary>
    /// Maps geographic region <see cref="Region"/> to the cloud location id and back.
    /// </summary>
    class RegionMapper
    {
        /// <summary>
        /// The indexer throws KeyNotFoundException for an unlisted region.
        /// </summary>
        public static Dictionary<Region, string> LocationIdByRegion = new Dictionary<Region, string>
        {
            { Region.US, "us-central1" },
            { Region.EU, "europe-west1" },
            { Region.Global, "global" }
        };

        /// <summary>
        /// Keys are case-sensitive, so "US-CENTRAL1" or an unlisted id such as "asia-east1" throws
        /// with the indexer.
        /// </summary>
        public static Dictionary<string, Region> RegionByLocationId = new Dictionary<string, Region>
        {
            { "us-central1", Region.US },
            { "europe-west1", Region.EU },
            { "global", Region.Global }
        };

    }
}

/*
 * Serializable result holding character and word counts from a report.
 */
using System;

namespace RentaZo.Networking.Common.ServerProject
{
    [Serializable()]
    public class MTReportResult
    {
        public int NumberOfCharacters { get; set; }

        public int NumberOfWords { get; set; }

        /// <summary>
        /// Starts as true unless a caller clears it.
        /// </summary>
        public bool IsDataExact { get; set; } = true;
    }
}

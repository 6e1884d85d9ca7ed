using System;
using System.Collections.Generic;

namespace RentaZo.DocConverters.TMXFilter
{
    /// <summary>
    /// Filtering options to be used during filtering.
    /// </summary>
    public class FilteringOptions
    {
        /// <summary>
        /// Authors white list.
        /// </summary>
        public List<string> ChangedByWhiteList { get; set; }

        /// <summary>
        /// Client white list.
        /// </summary>
        public List<string> ClientWhiteList { get; set; }

        /// <summary>
        /// Domain white list.
        /// </summary>
        public List<string> DomainWhiteList { get; set; }

        /// <summary>
        /// Project white list.
        /// </summary>
        public List<string> ProjectWhiteList { get; set; }

        /// <summary>
        /// Subject white list.
        /// </summary>
        public List<string> SubjectWhiteList { get; set; }

        /// <summary>
        /// The date to be applied as a filter.
        /// </summary>
        public DateTime Date { get; set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        public FilteringOptions()
        {
            // Each list starts empty rather than null, so callers can add entries right away
            // without a null check. The public setters still allow a list to be replaced,
            // including with null. Date is not set here, so it keeps DateTime.MinValue until a
            // caller assigns it.
            ChangedByWhiteList = new List<string>();
            ClientWhiteList = new List<string>();
            DomainWhiteList = new List<string>();
            ProjectWhiteList = new List<string>();
            SubjectWhiteList = new List<string>();
        }
    }
}

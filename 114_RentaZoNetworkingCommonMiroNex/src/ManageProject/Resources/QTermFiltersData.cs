/*
 * Maps each Guid key to its list of QTerm filters.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Resources
{
    [DataContract]
    public class QTermFiltersData
    {
        [DataMember]
        public Dictionary<Guid,List<QTermFilter>> AllFilter { get; private set; }

        /// <summary>
        /// Starts with an empty map, so callers can add entries without a null check.
        /// </summary>
        public QTermFiltersData()
        {
            AllFilter = new Dictionary<Guid, List<QTermFilter>>();
        }

        /// <summary>
        /// Stores the given map as is, so a null argument leaves AllFilter null and the caller's
        /// dictionary stays shared.
        /// </summary>
        public QTermFiltersData(Dictionary<Guid, List<QTermFilter>> qtf)
        {
            AllFilter = qtf;
        }
    }
}

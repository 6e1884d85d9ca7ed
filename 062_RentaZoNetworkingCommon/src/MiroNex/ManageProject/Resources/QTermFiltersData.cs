/*
 * Maps each Guid key to the list of QTermFilter entries stored for that key.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Resources
{
    [DataContract]
    public class QTermFiltersData
    {
        [DataMember] public readonly Dictionary<Guid, List<QTermFilter>> AllFilter;

        /// <summary>
        /// Starts with an empty map, so callers can add entries at once; DataContractSerializer
        /// does not run this constructor when deserializing.
        /// </summary>
        public QTermFiltersData()
        {
            AllFilter = new Dictionary<Guid, List<QTermFilter>>();
        }

        /// <summary>
        /// Wraps the given dictionary by reference, so a null argument leaves AllFilter null.
        /// </summary>
        public QTermFiltersData(Dictionary<Guid, List<QTermFilter>> qtf)
        {
            AllFilter = qtf;
        }
    }
}

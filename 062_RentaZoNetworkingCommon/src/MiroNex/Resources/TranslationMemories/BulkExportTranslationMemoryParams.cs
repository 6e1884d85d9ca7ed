using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Resources.TranslationMemories
{
    /// <summary>
    /// Datacontract that is used in calls of <see cref="ResourceWeb.Execute"/> or <see cref="ResourceWeb.BeginExecute"/>
    /// where the GUIDs of the target TMs are provided:
    /// BulkExportTranslationMemory
    /// </summary>
    [DataContract]
    public class BulkExportTranslationMemoryParams
    {

        /// <summary>
        /// One entry per TM to export. An empty or null array is passed through as is.
        /// </summary>
        [DataMember]
        public readonly Guid[] Guids;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="guids">GUIDs of the target TMs.</param>
        public BulkExportTranslationMemoryParams(Guid[] guids)
        {
            // The caller's array is kept by reference, so later changes to it show up here.
            Guids = guids;
        }
    }
}

using System;
using System.Runtime.Serialization;


namespace RentaZo.Networking.Common.MiroNex.Resources.TranslationMemories
{
    /// <summary>
    /// Datacontract that is used in calls of <see cref="ResourceWeb.Execute"/> or <see cref="ResourceWeb.BeginExecute"/>
    /// where the GUID of TMs is required:
    /// DeleteTms
    /// </summary>
    [DataContract]
    public class DeleteTmsParams
    {
        /// <summary>
        /// GUID of the target LTMs.
        /// </summary>
        [DataMember]
        public readonly Guid[] TMGuids;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="tMGuids">GUIDs of the target LTMs.</param>
        public DeleteTmsParams(Guid[] tMGuids)
        {
            // Every GUID in the array is targeted. Duplicates and empty arrays are not filtered
            // here.
            TMGuids = tMGuids;
        }
    }
}

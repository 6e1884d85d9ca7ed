using System;
using System.Runtime.Serialization;


namespace RentaZo.Networking.Common.MiroNex.Resources.TranslationMemories
{
    /// <summary>
    /// Datacontract that is used in calls of <see cref="ResourceWeb.Execute"/> or <see cref="ResourceWeb.BeginExecute"/>
    /// where only LTM properties need to be defined:
    /// UpdateTmProperties
    /// </summary>
    [DataContract]
    public class TMUpdatePropertiesParams
    {
        /// <summary>
        /// The new name of the LTM.
        /// </summary>
        [DataMember]
        public readonly String Name;
        /// <summary>
        /// If true then the server will store document names in LTM entries.
        /// </summary>
        [DataMember]
        public readonly bool StoreDocumentName;
        /// <summary>
        /// If true then the server will store full paths in LTM entries.
        /// </summary>
        [DataMember]
        public readonly bool StoreFullPath;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="name">Name to be sent to the server.</param>
        /// <param name="storeDocumentName">Should the server store document names in LTM entries?</param>
        /// <param name="storeFullPath">Should the server store document full names in LTM entries?</param>
        public TMUpdatePropertiesParams(String name, bool storeDocumentName, bool storeFullPath)
        {
            // Only these three properties are sent. Other TM properties are updated through the
            // meta and settings parameters.
            Name = name;
            StoreDocumentName = storeDocumentName;
            StoreFullPath = storeFullPath;
        }
    }
}

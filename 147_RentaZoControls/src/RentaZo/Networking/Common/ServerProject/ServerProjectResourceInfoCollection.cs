using System.Collections.Generic;

namespace RentaZo.Networking.Common.ServerProject
{
    /// <summary>
    /// Type-safe collection of ServerProjectResourceInfo.
    /// </summary>
    public class ServerProjectResourceInfoCollection : List<ServerProjectResourceInfo>
    {
        /// <summary>
        /// Constructs an instance of the collection.
        /// </summary>
        public ServerProjectResourceInfoCollection() { }
        
        /// <summary>
        /// Constructs an instance of the collection.
        /// </summary>
        /// <param name="src">Initial items Eg: other ServerProjectResourceInfoCollections or arrays of ServerProjectResourceInfo objects.</param>
        public ServerProjectResourceInfoCollection(IEnumerable<ServerProjectResourceInfo> src) : base(src) { }
    }
}

using System;
using System.Collections.Generic;
using RentaZo.Common.Data;

namespace RentaZo.Networking.Common.ServerProject
{
    [Serializable]
    public class ServerProjectUserInfoCollection : SortableBindingList<ServerProjectUserInfo>
    {
        public ServerProjectUserInfoCollection() { }

        public ServerProjectUserInfoCollection(IEnumerable<ServerProjectUserInfo> users)
        {
            foreach (var user in users)
                Add(user);
        }
    }
}

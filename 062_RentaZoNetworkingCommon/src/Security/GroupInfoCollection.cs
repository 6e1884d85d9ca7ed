using System;
using RentaZo.Common.Data;

namespace RentaZo.Networking.Common.Security
{
    [Serializable]
    public class GroupInfoCollection : SortableBindingList<GroupInfo>
    {
        /// <summary>Removes the first group with the given identifier.</summary>
        public void RemoveBySID(Sid sid)
        {
            foreach (GroupInfo gi in this)
                if (gi.Sid == sid) { Remove(gi); return; }
        }
    }
}

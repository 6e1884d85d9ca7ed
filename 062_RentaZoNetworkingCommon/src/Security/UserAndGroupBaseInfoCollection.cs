using System;
using RentaZo.Common.Data;

namespace RentaZo.Networking.Common.Security
{
    [Serializable]
    public class UserAndGroupBaseInfoCollection : SortableBindingList<UserAndGroupBaseInfo>
    {
    }
}

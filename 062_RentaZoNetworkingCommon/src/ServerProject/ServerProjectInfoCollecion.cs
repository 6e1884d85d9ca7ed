using System;
using RentaZo.Common.Data;

namespace RentaZo.Networking.Common.ServerProject
{
    /// <summary>List of server projects as the listing calls return it (the name's spelling is the one the callers use).</summary>
    [Serializable]
    public class ServerProjectInfoCollecion : SortableBindingList<ServerProjectInfo>
    {
    }
}

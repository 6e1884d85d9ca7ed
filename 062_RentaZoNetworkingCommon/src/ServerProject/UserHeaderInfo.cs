using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.ServerProject
{
    /// <summary>
    /// Per-user header returned with user statistics; the two optional timestamps stay null when
    /// absent from older payloads.
    /// </summary>
    [Serializable]
    public class UserHeaderInfo
    {
        Guid userGuid = Guid.Empty;
        string userName = null;

        // Note: This is kept optional in the serialization format to maintain
        //       compatiblity with old clients that call GetUserStatistics on
        //       a newer Server Project Manager.
        [OptionalField]
        public DateTime? Delivered;

        // Note: This is kept optional in the serialization format to maintain
        //       compatiblity with old clients that call GetUserStatistics on
        //       a newer Server Project Manager.
        [OptionalField]
        public DateTime? WorkStarted;

        public Guid UserGuid
        {
            get { return userGuid; }
            set { userGuid = value; }
        }

        public string UserName
        {
            get { return userName; }
            set { userName = value; }
        }
    }
}

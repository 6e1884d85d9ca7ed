/*
 * WCF contract to create a forum by name, list all forums and test whether a name is taken.
 * AddForum returns the new forum's ForumInfo.
 */
using RentaZo.Common;
using System.Collections.Generic;
using System.ServiceModel;

namespace RentaZo.Networking.Common.Forum
{
    [ServiceContract(Namespace = RentaZoServerCommon.BridarixNamespace)]
    public interface IForumServer
    {
        [OperationContract]
        ForumInfo AddForum(string forumName);

        [OperationContract]
        List<ForumInfo> ListForums();

        [OperationContract]
        bool ForumExists(string name);
    }
}

/*
 * Remote forum contract covering posting messages, counting them and fetching ranges of them by
 * forum ID. It also adds, lists, checks and deletes forums, and reports whether a forum is used by
 * active or archived server projects.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Remoting;


using RentaZo.Common.Remoting;
using RentaZo.Common.Application;
using System.Windows.Forms;
using RentaZo.Networking.Common.ChatForum;
using RentaZo.Networking.Common.Forum;

namespace RentaZo.Networking.Common.ChatForum
{
    /// <summary>
    /// Remote service providing forum functionality to RentaZo clients.
    /// </summary>
    public interface IForumServer
    {
        void PostMessage(ForumMessage msg, Guid ForumID);
        int GetNumberOfMessages(Guid ForumID);
        string GetUserName();
        List<ForumMessage> GetForumMessages(Guid ForumID, int from, int pcs);
        ForumInfo AddForum(string forumName);
        List<ForumInfo> ListForums();
        List<ForumInfo> ListForumsForCaller();
        bool ForumExists(string name);
        bool IsForumUsedInActiveServerProjects(Guid forumID);
        bool IsForumUsedInArchivedServerProjects(Guid forumID);
        void DeleteForum(Guid forumID);
    }
}

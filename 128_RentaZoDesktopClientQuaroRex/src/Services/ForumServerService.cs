/*
 * Exposes the forum contract (IForumServer) as a client object that maps each of its three members
 * to a route under "forum-server". The forum name is sent as the payload where one is taken, and
 * listing forums sends no payload at all.
 */
using System;
using System.Collections.Generic;
using Bridarix.Utils.WCF.Server;
using RentaZo.Common.WCFCommunication.Compatibility;
using RentaZo.HttpApiClient.Abstractions;
using RentaZo.Networking.Common.Forum;
using Microsoft.Extensions.Logging;

namespace RentaZo.Desktop.Client.QuaroRex.Services
{
    public class ForumServerService : CompatibilityServiceBase, IForumServer, ICompatibilityService<IForumServer>
    {
        private const string apiUrl = "forum-server";

        public ForumServerService(
            ILogger<ForumServerService> logger,
            IApiClient client,
            ICompatibilityServiceAwaiter awaiter) : base(logger, client, awaiter)
        {
        }

        public override ContractWithAddress ContractWithAddress => null;
        public IForumServer Service => this;
        public override Type GetServiceContractType() => typeof(IForumServer);

        /// <summary>
        /// The name string is the whole payload and is not trimmed or checked here. The ForumInfo
        /// that comes back is returned as is.
        /// </summary>
        public ForumInfo AddForum(string forumName) => this.PostSyncWith<string, ForumInfo>($"{apiUrl}/add-forum",  forumName, nameof(IForumServer.AddForum));
        public List<ForumInfo> ListForums() => this.PostSync<List<ForumInfo>>($"{apiUrl}/list-forums", nameof(IForumServer.ListForums));
        public bool ForumExists(string name) => this.PostSyncWith<string, bool>($"{apiUrl}/forum-exists",  name, nameof(IForumServer.ForumExists));
    }
}

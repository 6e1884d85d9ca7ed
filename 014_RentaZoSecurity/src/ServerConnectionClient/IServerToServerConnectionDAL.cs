/*
 * Contract that looks up a project's master server by its project guid.
 */
using System;

namespace RentaZo.Security.ServerConnectionClient
{
    public interface IServerToServerConnectionDAL
    {
        string GetMasterServerForProject(Guid projectGuid);
    }
}

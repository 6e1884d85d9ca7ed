using System;

namespace RentaZo.Security.ServerConnectionClient
{
    public interface IServerToServerConnectionDAL
    {
        /// <exception cref="RentaZo.Common.Exceptions.FieldNonexistenceError">if the guid passed in was not found</exception>
        string GetMasterServerForProject(Guid projectGuid);
    }
}

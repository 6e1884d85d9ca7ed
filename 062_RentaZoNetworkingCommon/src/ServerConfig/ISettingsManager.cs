/*
 * Reads and saves string settings by key, scoped by user, server project and document GUIDs, any
 * of which may be null. A global read by key alone carries AnonymMethod for any client type,
 * unlike the scoped read and the save.
 */
using System;
using System.Linq;
using System.ServiceModel;
using Bridarix.Utils.WCF;
using RentaZo.Common;
using RentaZo.Common.WCFCommunication;

namespace RentaZo.Networking.Common.ServerConfig
{
    /// <summary>
    /// Server config supervisor service interface
    /// </summary>
    [ServiceContract(Namespace = "http://bridarix.com/rentazo/v1")]
    public interface ISettingsManager
    {
        [OperationContract]
        string GetSetting(string key, Guid? userSid, Guid? serverProjectGuid, Guid? documentGuid);

        [OperationContract]
        [AnonymMethod(AuthorizationClientType.Any)]
        string GetGlobalSetting(string key);

        [OperationContract]
        void SaveSetting(string key, Guid? userSid, Guid? serverProjectGuid, Guid? documentGuid, string value);
    }
}

/*
 * Recognises calls aimed at a fixed set of helper service names and, for those, requires a local
 * caller and a known session id, throwing otherwise. Other calls return false and are not checked
 * here. A shared principal and the expected session Guid are exposed as static read-only values.
 */
using System.Security.Principal;
using System;
using Bridarix.Utils.Net;
using System.ServiceModel;
using RentaZo.Common.WCFCommunication;
namespace RentaZo.Security
{
    static class AppLevelComm
    {
        internal static bool IsAppLevelCallAndValidate(string addressOfCaller, string objectOrContractName, Guid sessionId)
        {
            // The name test runs first, so ordinary calls never reach the address or session
            // checks.
            if (!IsAppLevelCall(objectOrContractName))
                return false;
            if (!NetHelper.IsLocal(addressOfCaller))
                throw new Exception("AppLevel calls can be initiated only from localhost.");
            if (sessionId != AppLevelCallSessionId)
                throw new Exception("AppLevel calls are allowed to be initiated by the rentaZo Client only.");
            return true;
        }

        internal static bool IsAppLevelCall( string objectOrContractName )
        {
            return objectOrContractName == "ServerResourceHelper"
                || objectOrContractName == "LocalServerCorpusHelper"
                || objectOrContractName == "IServerResourceHelper"
                || objectOrContractName == "ILocalServerCorpusHelper"
                ;
        }

        public static readonly IPrincipal AppLevelCommPrincipal = new GenericPrincipal(new GenericIdentity("AppLevel shared user", "MQ"), new string[] { });
        public static readonly Guid AppLevelCallSessionId = new Guid("470A4AEF-497A-471e-92FB-0F4F4E255399");
    }
}

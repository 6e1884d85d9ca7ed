using System;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Controls;

namespace RentaZo.Project
{
    /// <summary>Written from its callers (no part holds it): the custom code tools an online server has registered; the local computer has none.</summary>
    internal static class CustomCodesOnServer
    {
        /// <summary>True when the server lists at least one registered tool; then only those tools may be chosen.</summary>
        public static bool TryGetRegisteredTools(string serverUrl, out CustomCodeToolInfo[] tools)
        {
            tools = null;
            if (string.IsNullOrEmpty(serverUrl) || Defines.IsMyComputerUrl(serverUrl))
                return false;

            tools = RemotingObjectFactory.GetServerServerResourceManager(serverUrl).GetRegisteredCustomCodeScripts();
            return tools != null && tools.Length > 0;
        }
    }
}

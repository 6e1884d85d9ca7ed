/*
 * Reports multi-user deployment only when the global deployment mode is client-server mode.
 */
using Bridarix.Utils.WCF;

using RentaZo.Activator.Common;
using RentaZo.Common;


namespace RentaZo.Security.Common
{
    public class MethodAuthHelperDAL : IMethodAuthHelperDAL
    {
        public bool IsMultiUserDeploymentMode => DeploymentMode.MultiUserDeploymentMode == MultiUserDeploymentModes.ClientServerMode;
    }
}

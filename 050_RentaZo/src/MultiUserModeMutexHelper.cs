// No first-commit file holds this class: written from its callers (ActivatorStartupController).
using Bridarix.Utils.Threading;
using RentaZo.Activator.Common;

namespace RentaZo
{
    /// <summary>
    /// In a multi-user (terminal server) deployment each user's session gets its own mutex (Local\), so one
    /// user's instance does not block another's; otherwise the mutex is machine-wide (Global\).
    /// </summary>
    internal static class MultiUserModeMutexHelper
    {
        public static NamedMutex CreateGlobalLocalMutexBasedOnMultiUserMode(string name)
        {
            string prefix = DeploymentMode.MultiUserDeploymentMode == MultiUserDeploymentModes.MultiUser ? @"Local\" : @"Global\";
            return new NamedMutex(false, prefix + name);
        }
    }
}

using System;

namespace RentaZo.Networking.Common.CMSGateway
{
    /// <summary>The workflows that import a connection's content automatically.</summary>
    [Serializable]
    public class AutoImportSettings
    {
        public AutoImportWorkflow[] AutoImportWorkflows;

        public AutoImportSettings(AutoImportWorkflow[] autoImportWorkflows)
        {
            AutoImportWorkflows = autoImportWorkflows;
        }
    }
}

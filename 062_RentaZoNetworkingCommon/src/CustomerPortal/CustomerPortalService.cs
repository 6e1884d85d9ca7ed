using System;

namespace RentaZo.Networking.Common.CustomerPortal
{
    /// <summary>A service offered on the customer portal (listed when a project template it uses changes).</summary>
    [Serializable]
    public class CustomerPortalService
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
    }
}

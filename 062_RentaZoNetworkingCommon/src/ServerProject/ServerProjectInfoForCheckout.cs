using System;

namespace RentaZo.Networking.Common.ServerProject
{
    /// <summary>The few data of a server project that the checkout list shows.</summary>
    [Serializable]
    public class ServerProjectInfoForCheckout
    {
        private Guid guid;
        private string name;
        private string description;
        private DateTime creationTime;
        private DateTime deadline;
        private bool packageCreationIsEnabled;
        private bool checkoutIsDisabled;

        public ServerProjectInfoForCheckout() { }

        /// <summary>Takes the checkout data from the full project data that older servers send.</summary>
        public ServerProjectInfoForCheckout(ServerProjectInfo info)
        {
            guid = info.Guid; name = info.Name; description = info.Description; creationTime = info.CreationTime;
            deadline = info.Deadline; packageCreationIsEnabled = info.AllowPackageCreation; checkoutIsDisabled = info.CheckoutIsDisabled;
        }

        public Guid Guid => guid;
        public string Name => name;
        public string Description => description;
        public DateTime CreationTime => creationTime;
        public DateTime Deadline => deadline;
        public bool PackageCreationIsEnabled => packageCreationIsEnabled;
        public bool CheckoutIsDisabled => checkoutIsDisabled;
    }
}

/*
 * Exposes the greeting contract (IHelloGatewayWcf) through a single Hello member. Unlike the other
 * services here, it returns a real ContractWithAddress, named "Greetings" and always published,
 * and it can change the greeting text based on a constructor flag.
 */
using System;
using Bridarix.Utils.WCF.Server;
using RentaZo.Common.WCFCommunication.Compatibility;
using RentaZo.HttpApiClient.Abstractions;
using RentaZo.Networking.Common.Greetings;
using Microsoft.Extensions.Logging;

namespace RentaZo.Desktop.Client.QuaroRex.Services
{
    public class HelloGatewayService : CompatibilityServiceBase, IHelloGatewayWcf, ICompatibilityService<IHelloGatewayWcf>
    {
        /// <summary>
        /// Set only by the constructor. It defaults to false, so the greeting is changed unless a
        /// caller passes true.
        /// </summary>
        bool _runOnDesktop;

        public HelloGatewayService(
            ILogger<HelloGatewayService> logger, 
            IApiClient client, 
            ICompatibilityServiceAwaiter awaiter, 
            bool runOnDesktop = false) : base(logger, client, awaiter)
        {
            _runOnDesktop = runOnDesktop;
        }

        public override ContractWithAddress ContractWithAddress => new ContractWithAddress(typeof(IHelloGatewayWcf), "Greetings", EndpointPublishCondition.Always);
        public IHelloGatewayWcf Service => this;
        public override Type GetServiceContractType() => typeof(IHelloGatewayWcf);

        public string Hello()
        {
            // The route "hello/greeting" is fixed and does not follow the prefix-plus-member-name
            // pattern used by the other services.
            var ret = this.PostSync<string>("hello/greeting", nameof(IHelloGatewayWcf.Hello));
            // When not running on the desktop, every "'!" in the reply is replaced. For example,
            // "x'!" becomes "x' via GW!". A reply without "'!" comes back unchanged.
            if (!_runOnDesktop)
                return ret.Replace("'!", "' via GW!");
            return ret;
        }
    }
}

/*
 * Service contract for the discussion configuration: the read returns a whole
 * DiscussionConfiguration, and the update takes a full replacement object rather than single
 * switches.
 */
namespace RentaZo.Networking.Common.MiroNex.Admin.Discussion
{
    using System.ServiceModel;
    using System.Threading.Tasks;
    using Bridarix.Utils.WCF;
    using Security;

    

    [ServiceContract(Namespace = "http://bridarix.example/rentazo/v1")]
    public interface IDiscussionConfigurationService
    {
        [OperationContract]
        [AnonymMethod(AuthorizationClientType.MiroNex)]
        Task<DiscussionConfiguration> GetDiscussionConfiguration();

        /// <summary>
        /// Carries no AnonymMethod attribute, unlike the read above.
        /// </summary>
        [OperationContract]
        Task UpdateDiscussionConfiguration(DiscussionConfiguration config);
    }
}

/*
 * Service contract to read and replace the discussion switches as one DiscussionConfiguration; the
 * update takes the whole object, so all four switches travel together.
 */
using Bridarix.Utils.WCF;
using System.ServiceModel;
using System.Threading.Tasks;

namespace RentaZo.Networking.Common.MiroNex.Admin.Discussion
{
    [ServiceContract(Namespace = "http://bridarix.com/rentazo/v1")]
    public interface IDiscussionConfigurationService
	{
		[OperationContract]
        [AnonymMethod(Bridarix.Utils.WCF.AuthorizationClientType.Login)]
        Task<DiscussionConfiguration> GetDiscussionConfiguration();

		[OperationContract]
		Task UpdateDiscussionConfiguration(DiscussionConfiguration config);
	}
}

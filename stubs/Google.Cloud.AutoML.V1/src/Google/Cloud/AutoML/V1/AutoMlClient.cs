// Stand-in for Google.Cloud.AutoML.V1's AutoMlClient. The AutoML service cannot be reached from
// this build, so listing models fails as an unreachable service does.
using Google.Api.Gax;
using Grpc.Core;

namespace Google.Cloud.AutoML.V1
{
    public class AutoMlClient
    {
        internal AutoMlClient() { }

        public virtual PagedEnumerable<ListModelsResponse, Model> ListModels(ListModelsRequest request) =>
            throw new RpcException(new Status(StatusCode.Unavailable, "The AutoML service is not available in this build."));
    }
}

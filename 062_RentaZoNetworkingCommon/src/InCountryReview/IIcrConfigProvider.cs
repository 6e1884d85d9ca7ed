/*
 * Exposes the in-country review configurations over WCF as a list of IcrConfigMeta entries,
 * through one call that takes no filter.
 */
using ProtoBuf;
using System.Collections.Generic;
using System.Security.Principal;
using System.ServiceModel;

namespace RentaZo.Networking.Common.InCountryReview
{
    [ServiceContract(Namespace = RentaZoServerCommon.BridarixNamespace)]
    public interface IIcrConfigProvider
    {
        /// <summary>
        /// List all configurations.
        /// </summary>
        /// <returns>All configurations</returns>
        [OperationContract]
        List<IcrConfigMeta> List();
    }
}

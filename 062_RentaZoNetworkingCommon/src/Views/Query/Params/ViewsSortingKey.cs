/*
 * Keys for sorting views, numbered 0 to 2 in declaration order.
 */
using System.ServiceModel;
using System.CodeDom.Compiler;
using System.Security.Cryptography.X509Certificates;

namespace RentaZo.Networking.Common.Views.Query.Params
{
    public enum ViewsSortingKey
    {
        ViewName,
        ViewCreatedAt,
        ProjectName,
    }
}

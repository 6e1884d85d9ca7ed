/*
 * View grouping choices; None is 0, the default for an unset field.
 */
using System.ServiceModel;
using System.CodeDom.Compiler;
using System.Security.Cryptography.X509Certificates;

namespace RentaZo.Networking.Common.Views.Query.Params
{
    public enum ViewsGroupingOptions
    {
        None,
        ProjectName,
    }
}

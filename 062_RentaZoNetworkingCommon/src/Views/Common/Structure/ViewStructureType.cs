/*
 * Two view structure kinds, DocOrDivBased 0 and RowMapBased 1 by implicit numbering.
 */
using System.ServiceModel;
using System.CodeDom.Compiler;
using System.Security.Cryptography.X509Certificates;

namespace RentaZo.Networking.Common.Views.Common.Structure
{
    public enum ViewStructureType
    {
        DocOrDivBased,
        RowMapBased,
    }
}

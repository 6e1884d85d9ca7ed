/*
 * Two filesystem states with implicit values, Active 0 and Inactive 1.
 */
using System.ServiceModel;
using System.CodeDom.Compiler;
using System.Security.Cryptography.X509Certificates;

namespace RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem
{
    public enum ProjectFilesystemStatus
    {
        Active,
        Inactive,
    }
}

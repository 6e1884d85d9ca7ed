/*
 * Server-side counterpart of the local registry: it lists the projects known to a server and the
 * package details of one project by Guid.
 */
using System;
using System.Collections.Generic;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerProject.Package;

namespace RentaZo.Project.PackageImport
{
    internal interface IServerProjectRegistry
    {
        IEnumerable<ServerProjectInfo> GetProjects();

        IEnumerable<ServerProjectPackageDetails> GetProjectPackageDetails(Guid projectGuid);
    }
}

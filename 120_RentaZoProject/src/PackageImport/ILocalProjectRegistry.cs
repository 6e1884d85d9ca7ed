/*
 * Lists local projects and, for a single project given by Guid, its recorded package details.
 */
using System;
using System.Collections.Generic;
using RentaZo.Project.LogicAndData.Package;
using RentaZo.Project.ProjectList;

namespace RentaZo.Project.PackageImport
{
    internal interface ILocalProjectRegistry
    {
        IEnumerable<ProjectAdminInfoBlock> GetProjects();

        IEnumerable<ProjectPackageDetails> GetProjectPackageDetails(Guid projectGuid);
    }
}

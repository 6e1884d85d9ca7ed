using System.Collections.Generic;
using RentaZo.Project.LogicAndData.Package;

namespace RentaZo.Project.LogicAndData.HandoffDelivery
{
    /// <summary>
    /// The local project a handoff package is imported into: its project info and the details of
    /// the packages imported before (ProjectDocument implements it).
    /// </summary>
    public interface IHandoffImportProjectContext
    {
        ProjectInfo ProjectInfo { get; }

        IReadOnlyList<ProjectPackageDetails> PackageDetails { get; }
    }
}

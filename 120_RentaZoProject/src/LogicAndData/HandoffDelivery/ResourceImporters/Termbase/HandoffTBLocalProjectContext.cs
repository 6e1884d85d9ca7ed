/*
 * Gives the handoff termbase importer access to the current project. It holds the project info,
 * adds a termbase through ProjectTBManager, and lists the termbases already assigned.
 * AddTBToProject wraps the assignment into a parameter object with exactly one ProjectTB built
 * from the target language, primary flag, filter and QA exclusion, and passes the filter Guid a
 * second time as a separate argument.
 */
using RentaZo.Project.HandoffDelivery.ResourceImporters;
using RentaZo.Project.HandoffDelivery.ResourceImporters.Termbase;
using RentaZo.Termbase;
using RentaZo.Termbase.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Project.LogicAndData.HandoffDelivery.ResourceImporters.Termbase
{
    internal class HandoffTBLocalProjectContext : IHandoffTBProjectContext
    {
        public HandoffTBLocalProjectContext(ProjectBasicInfo projectInfo)
        {
            this.ProjectInfo = projectInfo ?? throw new ArgumentNullException(nameof(projectInfo));
        }

        public ProjectBasicInfo ProjectInfo { get; }

        public void AddTBToProject(TBGlobalInfo tbInfo, TBProjectAssignment assignment)
        {
            AddTBToProjectParams addTbToProjectParams = new AddTBToProjectParams(
                tbInfo,
                new List<ProjectTB>(1)
                {
                    new ProjectTB(
                        assignment.TargetLang,
                        assignment.IsPrimary,
                        assignment.FilterGuid,
                        assignment.ExcludeFromQA)
                },
                assignment.FilterGuid);

            ProjectTBManager.Instance.AddToProject(addTbToProjectParams);
        }

        public IReadOnlyCollection<TBGlobalInfo> GetProjectTBs()
        {
            // Every project info is cast to TBProjectInfo, so any other type throws
            // InvalidCastException; the array is a snapshot taken at call time.
            return ProjectTBManager.Instance.GetProjectInfos().Cast<TBProjectInfo>().Select(tb => tb.GlobalInfo).ToArray();
        }
    }
}

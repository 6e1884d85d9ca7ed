/*
 * Exposes the target project's info and its current termbases, and adds a termbase to the project
 * with a given assignment.
 */
using System.Collections.Generic;
using RentaZo.Common.ResFx;
using RentaZo.TranslationEnvironment.Common;

namespace RentaZo.Project.HandoffDelivery.ResourceImporters.Termbase
{
	public interface IHandoffTBProjectContext
	{
		ProjectBasicInfo ProjectInfo { get; }
		void AddTBToProject(RentaZo.Termbase.Common.TBGlobalInfo tbInfo, TBProjectAssignment assignment);
		IReadOnlyCollection<RentaZo.Termbase.Common.TBGlobalInfo> GetProjectTBs();
	}
}

/*
 * Pairs LQA count infos with document headers. Both properties are init-only.
 */
using RentaZo.Project.ProjectOperations;

namespace RentaZo.Project.Reports.Lqa
{
	public class LqaStatisticsResult
	{
		public LQACountInfos LqaCountInfo { get; init; }
		public DocumentHeaders[] DocumentHeaders { get; init; }
	}	
}

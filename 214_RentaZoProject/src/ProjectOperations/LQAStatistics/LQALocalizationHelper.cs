/*
 * Looks up the localized score label for a criteria definition type: penalty points get the
 * relative-score label, and every other value, including any added later, falls back to the
 * normalized-score label.
 */
using RentaZo.Common;
using RentaZo.CoreStructures;

namespace RentaZo.Project.ProjectOperations.LQAStatistics
{
	internal static class LQALocalizationHelper
	{
		public static string GetScoreLabel( CriteriaDefinitionType criteriaDefinitionType )
		{
			switch ( criteriaDefinitionType )
			{
				case CriteriaDefinitionType.PenaltyPoints:
					return RentaZoResourceManager.Instance.GetString( "Project.LQAStatistics.LabelRelativeScore" );
				case CriteriaDefinitionType.NormalizedPenaltyScore:
					return RentaZoResourceManager.Instance.GetString( "Project.LQAStatistics.LabelNormalizedScore" );
				default:
					return RentaZoResourceManager.Instance.GetString( "Project.LQAStatistics.LabelNormalizedScore" );
			}
		}
	}
}

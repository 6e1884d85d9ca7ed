// Written for the build (no part held it; 214's namespace): the pass/fail criteria text of an LQA model for the
// LQA statistics sheet, worded as the rejected-segments export words it (GlobalLQADocInfo), one rule a line.
using System.Collections.Generic;
using RentaZo.Common;
using RentaZo.CoreStructures;

namespace RentaZo.Project.ProjectOperations
{
	public class LqaCountInfoPerDocumentHelper : ILqaCountInfoPerDocumentHelper
	{
		private readonly RentaZoResourceManager resources;

		public LqaCountInfoPerDocumentHelper(RentaZoResourceManager resources)
		{
			this.resources = resources;
		}

		public string GetPassFailCriteriaFromModel(LQAModel model)
		{
			PassFailCriteria criteria = model.PassFailCriterion;
			switch (criteria.CritDefType)
			{
				case CriteriaDefinitionType.NormalizedPenaltyScore:
					return resources.GetString("Project.LQAExportRejectedSegments.PartOfPassFailCriteriaLabel") + criteria.NormalizedPenaltyScoreLimit.ToString();
				case CriteriaDefinitionType.PenaltyPoints:
					return string.Format(resources.GetString("Project.LQAExportRejectedSegments.PartOfPassFailCriteriaLabelPP"),
						criteria.PenaltyPointsNominator.ToString(), criteria.PenaltyPointPerWordsDenominator.ToString());
				case CriteriaDefinitionType.RuleList:
					var lines = new List<string>();
					foreach (CritDefinitionRule rule in criteria.CritDefinitionRules)
					{
						string errorType = (rule.CategoryIdx != -1 ? model.CategoryNames[rule.CategoryIdx] : "")
							+ (rule.CategoryIdx != -1 && rule.SeverityIdx != -1 ? " - " : "")
							+ (rule.SeverityIdx != -1 ? model.SeverityLevelNames[rule.SeverityIdx] : "");
						string textUnits = rule.TextUnitType == TextUnitType.Word ? "Words" : rule.TextUnitType == TextUnitType.Segment ? "Segments"
							: rule.TextUnitType == TextUnitType.Document ? "Documents" : null;
						lines.Add(string.Format(resources.GetString("Project.LQAExportRejectedSegments.PartOfPassFailCriteriaLabelRuleList"),
							rule.NumOfErrors.ToString(), errorType, rule.NumOfTextUnits.ToString(),
							textUnits == null ? "" : resources.GetString("Project.LQAExportRejectedSegments.PartOfPassFailCriteriaLabelRuleList.TextUnits." + textUnits)));
					}
					return string.Join("\n", lines);
				default:
					return "";
			}
		}
	}
}

// Written for the build (no part held it; 214's namespace): the pass/fail criteria text of an LQA model for the
// LQA statistics sheet, one rule a line; the rejected-segments export (GlobalLQADocInfo) writes the same names, one element each.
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

		public string GetPassFailCriteriaFromModel(LQAModel model) => string.Join("\n", GetPassFailCriterionNames(model));

		/// <summary>Each pass/fail criterion of the model as the rejected-segments export names it (a rule list: one a rule).</summary>
		public IEnumerable<string> GetPassFailCriterionNames(LQAModel model)
		{
			PassFailCriteria criteria = model.PassFailCriterion;
			switch (criteria.CritDefType)
			{
				case CriteriaDefinitionType.NormalizedPenaltyScore:
					yield return resources.GetString("Project.LQAExportRejectedSegments.PartOfPassFailCriteriaLabel") + criteria.NormalizedPenaltyScoreLimit.ToString();
					break;
				case CriteriaDefinitionType.PenaltyPoints:
					yield return string.Format(resources.GetString("Project.LQAExportRejectedSegments.PartOfPassFailCriteriaLabelPP"),
						criteria.PenaltyPointsNominator.ToString(), criteria.PenaltyPointPerWordsDenominator.ToString());
					break;
				case CriteriaDefinitionType.RuleList:
					foreach (CritDefinitionRule rule in criteria.CritDefinitionRules)
					{
						string errorType = (rule.CategoryIdx != -1 ? model.CategoryNames[rule.CategoryIdx] : "")
							+ (rule.CategoryIdx != -1 && rule.SeverityIdx != -1 ? " - " : "")
							+ (rule.SeverityIdx != -1 ? model.SeverityLevelNames[rule.SeverityIdx] : "");
						string textUnits = rule.TextUnitType == TextUnitType.Word ? "Words" : rule.TextUnitType == TextUnitType.Segment ? "Segments"
							: rule.TextUnitType == TextUnitType.Document ? "Documents" : null;
						yield return string.Format(resources.GetString("Project.LQAExportRejectedSegments.PartOfPassFailCriteriaLabelRuleList"),
							rule.NumOfErrors.ToString(), errorType, rule.NumOfTextUnits.ToString(),
							textUnits == null ? "" : resources.GetString("Project.LQAExportRejectedSegments.PartOfPassFailCriteriaLabelRuleList.TextUnits." + textUnits));
					}
					break;
			}
		}
	}
}

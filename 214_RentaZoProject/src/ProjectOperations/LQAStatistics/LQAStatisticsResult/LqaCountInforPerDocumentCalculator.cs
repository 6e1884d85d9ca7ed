/*
 * Turns the raw LQA error counts in LqaStatisticsData.StatisticsCountContainer into derived
 * statistics and a pass/fail verdict. StatisticsCountContainer maps keys of the form
 * "category_subcategory" to lists of error counts indexed by severity. Calculate runs a fixed
 * chain of steps that build on one another: subtotals and penalty points first, then totals per
 * severity and per category, then normalized values. Each step writes its result back into the
 * same LqaStatisticsData. The two CalculatePassFailCriteria overloads judge the counts by the
 * model's criterion, either a penalty-point limit or a list of error-rate rules; one of them also
 * collects localized messages explaining the outcome.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common;
using RentaZo.CoreStructures;

namespace RentaZo.Project.ProjectOperations.LQAStatistics.LQAStatisticsResult
{
	/// <summary>
	/// Stateless helpers; all intermediate results live in the LqaStatisticsData passed in, and
	/// some steps also change the LQAModel.
	/// </summary>
	internal static class LqaCountInforPerDocumentCalculator
	{
		/// <summary>
		/// Calculates the LQA statistics from the actual error counting results.
		/// </summary>
		public static void Calculate(LQAModel model, LqaStatisticsData lqaStatisticsData)
		{ 
			// Must come first: it fills PenPoints and SubTotals, which the penalty total and the
			// per-severity and per-category totals below read.
			CalculateSubtotals(model, lqaStatisticsData);

			// Only the per-category entries of PenPoints are summed, so each error's penalty is
			// counted once.
			lqaStatisticsData.PenaltyPoints = CalculateTotalPenaltyPoints(lqaStatisticsData);

			// TotalsBySeverities, PenPointsPerSeverities, TotalsByCategories and NormalizedValues
			// are appended to, not cleared, by these steps.
			CalculateTotalsBySeverities(model, lqaStatisticsData);
			CalculatePenPointsBySeverities(model, lqaStatisticsData);
			CalculateTotalsByCategories(lqaStatisticsData);

			// Runs before the normalized-value steps so that a model using penalty points with a
			// RuleList criterion is already switched to NormalizedPenaltyScore when they read
			// CritDefType.
			CheckCriteriaDefinitionTypeOfModel(model);

			CalculateNormalizedValues(model, lqaStatisticsData);

			// Reads TotalsBySeverities, so it has to follow CalculateTotalsBySeverities.
			CalculateTotalNumberOfErrors(lqaStatisticsData);

			// Only the branch matching the current CritDefType writes anything, so only one of
			// these two calls has an effect.
			CalculateByPenaltyPointsCriteria(model.PassFailCriterion.CritDefType, model.PassFailCriterion.PenaltyPointPerWordsDenominator, lqaStatisticsData);
			CalculateByNormalizedPenaltyScoreCriteria(model.PassFailCriterion.CritDefType, lqaStatisticsData);

			// Produces a non-empty string only when the criterion is still RuleList, which after
			// the check above means penalty points are not in use.
			CalculateNormalizedValuesForRuleList(model, lqaStatisticsData);
			lqaStatisticsData.IsAlreadyCalculated = true;
		}


		/// <summary>
		/// Sets Failed from the current PenaltyPoints and word count without recomputing them, so
		/// Calculate or CalculateSubtotals with the penalty total has to run first. Penalty-point
		/// models are judged by the score per word; other models are judged by the rule list; any
		/// other combination counts as failed.
		/// </summary>
		public static void CalculatePassFailCriteria(LQAModel model, LqaStatisticsData lqaStatisticsData)
		{
			if (model.UsePenaltyPoints)
			{
				if (model.PassFailCriterion.CritDefType == CriteriaDefinitionType.PenaltyPoints)
				{
					double allPenaltyPoints = lqaStatisticsData.PenaltyPoints;
					double wordCount = lqaStatisticsData.NrOfWords;
					// Example: 12 penalty points over 1000 words gives 0.012. With a criterion of
					// 10 points per 1000 words the limit is 0.01, so 0.012 >= 0.01 fails. A score
					// exactly at the limit also fails here.
					double penaltyScore = allPenaltyPoints / wordCount;

					double maxPenaltyScore = (double)model.PassFailCriterion.PenaltyPointsNominator / (double)model.PassFailCriterion.PenaltyPointPerWordsDenominator;
					lqaStatisticsData.Failed = penaltyScore >= maxPenaltyScore;
				}
				else
				if (model.PassFailCriterion.CritDefType == CriteriaDefinitionType.NormalizedPenaltyScore)
				{
					double allPenaltyPoints = lqaStatisticsData.PenaltyPoints;
					double wordCount = lqaStatisticsData.NrOfWords;
					// Example: 12 points over 1000 words gives 1 - 0.012 = 0.988. With a limit of
					// 0.99 this fails. Unlike CalculateByNormalizedPenaltyScoreCriteria, the value
					// is not clamped at zero here.
					double nPS = 1.0 - allPenaltyPoints / wordCount;
					lqaStatisticsData.Failed = nPS < model.PassFailCriterion.NormalizedPenaltyScoreLimit;
				}
				else
				{
					// No criteria
					lqaStatisticsData.Failed = true;
				}
			}
			else
			if (model.PassFailCriterion.CritDefType == CriteriaDefinitionType.RuleList)
			{
				// Becomes true on the first rule that is reached or exceeded. The loop condition
				// then stops checking the remaining rules.
				bool returnValue = false;
				int allError = 0;
				List<int> errorsPerCats = new List<int>();
				List<int> errorsPerSeverities = new List<int>();
				Dictionary<string, int> nrOfErrorsByCatSev = new Dictionary<string, int>();

				// Calculate errors per categories.
				CalculateErrorsPerCategories(errorsPerCats, model, lqaStatisticsData);
				// Calculate errors per severities.
				CalculateErrorsPerSeverities(errorsPerSeverities, model, lqaStatisticsData);
				// Calculate errors by category & severity pairs.
				CalculateErrorsByCategorySeverityPair(nrOfErrorsByCatSev, lqaStatisticsData);

				//all error calc
				for (int k = 0; k < errorsPerCats.Count; k++)
				{
					// The overall error count is the sum over the categories, so only entries
					// whose category index is known to the model contribute.
					allError += errorsPerCats[k];
				}

				for (int i = 0; i < model.PassFailCriterion.CritDefinitionRules.Count && !returnValue; i++)
				{
					int catId = model.PassFailCriterion.CritDefinitionRules[i].CategoryIdx;
					int sevId = model.PassFailCriterion.CritDefinitionRules[i].SeverityIdx;
					int definedNumOfError = model.PassFailCriterion.CritDefinitionRules[i].NumOfErrors;
					int definedNumOfTextUnit = model.PassFailCriterion.CritDefinitionRules[i].NumOfTextUnits;
					var txtType = model.PassFailCriterion.CritDefinitionRules[i].TextUnitType;

					// An index of -1 in a rule means any category or any severity. The four
					// branches pick which count is compared: all errors, one category, one
					// severity, or one category and severity pair.
					if (catId == -1 && sevId == -1)
					{
						int denominator = SetDenominator(txtType, lqaStatisticsData);
						// A rule fails the document when the actual error rate reaches the rule's
						// allowed rate. Example: a rule of 5 errors per 1000 words and 6 errors
						// over 1000 words gives 0.005 <= 0.006, so it fails. Six errors with 5 per
						// 1 document gives 5 <= 6 and also fails.
						if ((double)definedNumOfError / definedNumOfTextUnit <= (double)allError / (double)denominator)
						{
							returnValue = true;
						}
					}
					else
					if (catId != -1 && sevId == -1)
					{
						int denominator = SetDenominator(txtType, lqaStatisticsData);
						if ((double)definedNumOfError / (double)definedNumOfTextUnit <= (double)errorsPerCats[catId] / (double)denominator)
						{
							returnValue = true;
						}
					}
					else
					if (catId == -1 && sevId != -1)
					{
						int denominator = SetDenominator(txtType, lqaStatisticsData);
						// errorsPerSeverities stays empty unless UseSeverityLevels is set, so a
						// rule with a severity index needs a model with severity levels.
						if ((double)definedNumOfError / (double)definedNumOfTextUnit <= (double)errorsPerSeverities[sevId] / (double)denominator)
						{
							returnValue = true;
						}
					}
					else
					{
						int denominator = SetDenominator(txtType, lqaStatisticsData);
						// The "category_severity" key must be present in nrOfErrorsByCatSev, that
						// is, the category must appear in the counts; the Dictionary indexer
						// throws otherwise.
						if ((double)definedNumOfError / definedNumOfTextUnit <= (double)nrOfErrorsByCatSev[catId + "_" + sevId] / (double)denominator)
						{
							returnValue = true;
						}
					}
				}
				lqaStatisticsData.Failed = returnValue;
			}
			else
			{
				// No correct criteria definition.				
				lqaStatisticsData.Failed = true;
			}
		}

		/// <summary>
		/// Same verdict logic as the other overload, but it recomputes subtotals and the penalty
		/// total first when penalty points are used. It also appends one localized explanation line
		/// per evaluated check to pfCriteria.
		/// </summary>
		public static void CalculatePassFailCriteria(List<string> pfCriteria, LQAModel model, LqaStatisticsData lqaStatisticsData)
		{
			if (model.UsePenaltyPoints)
			{
				// Recomputing here makes this overload independent of whether Calculate has
				// already run; CalculateSubtotals clears its own results first.
				CalculateSubtotals(model, lqaStatisticsData);
				lqaStatisticsData.PenaltyPoints = CalculateTotalPenaltyPoints(lqaStatisticsData);

				if (model.PassFailCriterion.CritDefType == CriteriaDefinitionType.PenaltyPoints)
				{
					double allPenaltyPoints = lqaStatisticsData.PenaltyPoints;
					double wordCount = lqaStatisticsData.NrOfWords;
					double penaltyScore = allPenaltyPoints / wordCount;

					double maxPenaltyScore = (double)model.PassFailCriterion.PenaltyPointsNominator / (double)model.PassFailCriterion.PenaltyPointPerWordsDenominator;
					// Here a score equal to the limit counts as a pass, while the overload without
					// messages fails on equality.
					if (penaltyScore <= maxPenaltyScore)
					{
						// Both the measured score and the limit are shown with four decimals in
						// the resource text's placeholders.
						pfCriteria.Add(
							string.Format(
							RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.TxtPenaltyPointsBelowTheLimit"),
							penaltyScore.ToString("F4"),
							maxPenaltyScore.ToString("F4")
							));
						lqaStatisticsData.Failed = false;
					}
					else
					{
						pfCriteria.Add(
							string.Format(
							RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.TxtPenaltyPointsAboveTheLimit"),
							penaltyScore.ToString("F4"),
							maxPenaltyScore.ToString("F4")
							));
						lqaStatisticsData.Failed = true;
					}
				}
				else
				if (model.PassFailCriterion.CritDefType == CriteriaDefinitionType.NormalizedPenaltyScore)
				{
					double allPenaltyPoints = lqaStatisticsData.PenaltyPoints;
					double wordCount = lqaStatisticsData.NrOfWords;
					double nPS = 1.0 - allPenaltyPoints / wordCount;
					// Reaching the limit exactly counts as a pass here as well.
					if (nPS >= model.PassFailCriterion.NormalizedPenaltyScoreLimit)
					{
						pfCriteria.Add(
							string.Format(
							RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.TxtNormPenaltyPointsBelowTheLimit"),
							nPS.ToString("F4"),
							model.PassFailCriterion.NormalizedPenaltyScoreLimit.ToString("F4")
							));
						lqaStatisticsData.Failed = false;
					}
					else
					{
						pfCriteria.Add(
							string.Format(
							RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.TxtNormPenaltyPointsAboveTheLimit"),
							nPS.ToString("F4"),
							model.PassFailCriterion.NormalizedPenaltyScoreLimit.ToString("F4")
							));
						lqaStatisticsData.Failed = true;
					}
				}
				else
				{
					// No criteria
					lqaStatisticsData.Failed = true;
				}
			}
			else
			if (model.PassFailCriterion.CritDefType == CriteriaDefinitionType.RuleList)
			{
				// As in the other overload, evaluation stops after the first failing rule.
				// pfCriteria therefore holds one line for each rule up to and including that rule.
				bool returnValue = false;
				int allError = 0;
				List<int> errorsPerCats = new List<int>();
				List<int> errorsPerSeverities = new List<int>();
				Dictionary<string, int> nrOfErrorsByCatSev = new Dictionary<string, int>();

				// Calculate errors per categories.
				CalculateErrorsPerCategories(errorsPerCats, model, lqaStatisticsData);
				// Calculate errors per severities.
				CalculateErrorsPerSeverities(errorsPerSeverities, model, lqaStatisticsData);
				// Calculate errors by category & severity pairs.
				CalculateErrorsByCategorySeverityPair(nrOfErrorsByCatSev, lqaStatisticsData);

				//all error calc
				for (int k = 0; k < errorsPerCats.Count; k++)
				{
					allError += errorsPerCats[k];
				}

				for (int i = 0; i < model.PassFailCriterion.CritDefinitionRules.Count && !returnValue; i++)
				{
					int catId = model.PassFailCriterion.CritDefinitionRules[i].CategoryIdx;
					int sevId = model.PassFailCriterion.CritDefinitionRules[i].SeverityIdx;
					int definedNumOfError = model.PassFailCriterion.CritDefinitionRules[i].NumOfErrors;
					int definedNumOfTextUnit = model.PassFailCriterion.CritDefinitionRules[i].NumOfTextUnits;
					var txtType = model.PassFailCriterion.CritDefinitionRules[i].TextUnitType;
					// Stays empty for any TextUnitType other than the three handled, and the
					// message then shows no unit name.
					string txtTyp = string.Empty;
					switch (txtType)
					{
						case TextUnitType.Document:
							txtTyp = RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.PartOfPassFailCriteriaLabelRuleList.TextUnits.Documents");
							break;
						case TextUnitType.Segment:
							txtTyp = RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.PartOfPassFailCriteriaLabelRuleList.TextUnits.Segments");
							break;
						case TextUnitType.Word:
							txtTyp = RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.PartOfPassFailCriteriaLabelRuleList.TextUnits.Words");
							break;
					}

					if (catId == -1 && sevId == -1)
					{
						int denominator = SetDenominator(txtType, lqaStatisticsData);

						if ((double)definedNumOfError / definedNumOfTextUnit <= (double)allError / (double)denominator)
						{
							// The first inner text shows the actual errors per unit count and the
							// second the allowed errors per unit count. Both use the same resource
							// pattern.
							pfCriteria.Add(string.Format(
								RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.TxtRuleListAboveTheLimit"),
								string.Format(RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.RuleListTextError"), allError, denominator, txtTyp),
								string.Format(RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.RuleListTextError"), definedNumOfError, definedNumOfTextUnit, txtTyp)));
							returnValue = true;
						}
						else
							pfCriteria.Add(string.Format(
								RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.TxtRuleListBelowTheLimit"),
								string.Format(RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.RuleListTextError"), allError, denominator, txtTyp),
								string.Format(RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.RuleListTextError"), definedNumOfError, definedNumOfTextUnit, txtTyp)));
					}
					else
					if (catId != -1 && sevId == -1)
					{
						int denominator = SetDenominator(txtType, lqaStatisticsData);

						if ((double)definedNumOfError / definedNumOfTextUnit <= (double)errorsPerCats[catId] / (double)denominator)
						{
							pfCriteria.Add(string.Format(
								RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.TxtRuleListAboveTheLimit"),
								string.Format(RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.RuleListTextOtherErrors"), errorsPerCats[catId], model.CategoryNames[catId], denominator, txtTyp),
								string.Format(RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.RuleListTextOtherErrors"), definedNumOfError, model.CategoryNames[catId], definedNumOfTextUnit, txtTyp)));
							returnValue = true;
						}
						else
							pfCriteria.Add(string.Format(
								RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.TxtRuleListBelowTheLimit"),
								string.Format(RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.RuleListTextOtherErrors"), errorsPerCats[catId], model.CategoryNames[catId], denominator, txtTyp),
								string.Format(RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.RuleListTextOtherErrors"), definedNumOfError, model.CategoryNames[catId], definedNumOfTextUnit, txtTyp)));
					}
					else
					if (catId == -1 && sevId != -1)
					{
						int denominator = SetDenominator(txtType, lqaStatisticsData);

						if ((double)definedNumOfError / definedNumOfTextUnit <= (double)errorsPerSeverities[sevId] / (double)denominator)
						{
							pfCriteria.Add(string.Format(
								RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.TxtRuleListAboveTheLimit"),
								string.Format(RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.RuleListTextOtherErrors"), errorsPerSeverities[sevId], model.SeverityLevelNames[sevId], denominator, txtTyp),
								string.Format(RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.RuleListTextOtherErrors"), definedNumOfError, model.SeverityLevelNames[sevId], definedNumOfTextUnit, txtTyp)));
							returnValue = true;
						}
						else
							pfCriteria.Add(string.Format(
								RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.TxtRuleListBelowTheLimit"),
								string.Format(RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.RuleListTextOtherErrors"), errorsPerSeverities[sevId], model.SeverityLevelNames[sevId], denominator, txtTyp),
								string.Format(RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.RuleListTextOtherErrors"), definedNumOfError, model.SeverityLevelNames[sevId], definedNumOfTextUnit, txtTyp)));
					}
					else
					{
						int denominator = SetDenominator(txtType, lqaStatisticsData);

						if ((double)definedNumOfError / definedNumOfTextUnit <= (double)nrOfErrorsByCatSev[catId + "_" + sevId] / (double)denominator)
						{
							pfCriteria.Add(string.Format(
								RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.TxtRuleListAboveTheLimit"),
								string.Format(RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.RuleListTextOtherErrors"), nrOfErrorsByCatSev[catId + "_" + sevId], model.CategoryNames[catId] + "-" + model.SeverityLevelNames[sevId], denominator, txtTyp),
								string.Format(RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.RuleListTextOtherErrors"), definedNumOfError, model.CategoryNames[catId] + "-" + model.SeverityLevelNames[sevId], definedNumOfTextUnit, txtTyp)));
							returnValue = true;
						}
						else
							pfCriteria.Add(string.Format(
								RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.TxtRuleListBelowTheLimit"),
								string.Format(RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.RuleListTextOtherErrors"), nrOfErrorsByCatSev[catId + "_" + sevId], model.CategoryNames[catId] + "-" + model.SeverityLevelNames[sevId], denominator, txtTyp),
								string.Format(RentaZoResourceManager.Instance.GetString("Project.LQAExportRejectedSegments.RuleListTextOtherErrors"), definedNumOfError, model.CategoryNames[catId] + "-" + model.SeverityLevelNames[sevId], definedNumOfTextUnit, txtTyp)));
					}
				}

				// Set only after all rules up to the first failure have added their lines.
				lqaStatisticsData.Failed = returnValue;
			}
			else
			{
				// No correct criteria definition.
				lqaStatisticsData.Failed = true;
			}
		}

		/// <summary>
		/// Adds a penalty total per "category_subcategory" key into penaltyPts, creating a zero
		/// entry on first sight. It then replaces lqaStatisticsData.PenaltyPoints with the sum of
		/// every value in penaltyPts, including any that were already in it. Keys must be two
		/// integers joined by '_'; int.Parse throws otherwise.
		/// </summary>
		public static void CalculatePenaltyPoints(Dictionary<string, int> penaltyPts, LQAModel model, LqaStatisticsData lqaStatisticsData)
		{
			foreach (KeyValuePair<string, List<int>> nrOfErrDef in lqaStatisticsData.StatisticsCountContainer)
			{
				if (!penaltyPts.ContainsKey(nrOfErrDef.Key))
				{
					penaltyPts.Add(nrOfErrDef.Key, 0);
				}

				string[] catSubCatId = nrOfErrDef.Key.Split('_');
				int catId = int.Parse(catSubCatId[0]);
				int subCatId = int.Parse(catSubCatId[1]);
				// Returns the severity and penalty pairs configured for this subcategory; a
				// PenaltyPoint of -1 marks a severity as not counted.
				List<SeverityWithPenalty> severitiesWithPenalty = model.GetPenaltyPointsForCatgeorySubcategory(catId, subCatId);

				for (int i = 0; i < nrOfErrDef.Value.Count; i++)
				{
					if (model.UseSeverityLevels)
					{
						// The list of the severities contains the penalty point of the subcategory for each severity
						var severityWithPenalty = severitiesWithPenalty.Find(u => u.SeverityIdx == i);
						if (severityWithPenalty != null &&
							severityWithPenalty.PenaltyPoint > -1)
						{
							// The user doesn't want the count the segments with "ignored" penalty point
							penaltyPts[nrOfErrDef.Key] += nrOfErrDef.Value[i] * severityWithPenalty.PenaltyPoint;
						}
					}
					else
					{
						// This means that the category has only one severity level.
						// The list severitiesWithPenalty contains this severity level/Penalty point pair only.
						if (severitiesWithPenalty.Count == 1)
						{
							if (severitiesWithPenalty[0].PenaltyPoint > -1)
							{
								penaltyPts[nrOfErrDef.Key] +=
								nrOfErrDef.Value[i] * severitiesWithPenalty[0].PenaltyPoint;
							}
						}
						else
						{
							// This shouldn't happen
							throw new Exception("Model inconsistency");
						}
					}
				}
			}

			// Sum everything to get the total penalty points
			lqaStatisticsData.PenaltyPoints = penaltyPts.Sum(p => p.Value);
		}

		/// <summary>
		/// Adds the per-severity totals to TotalNrOfErrors without resetting it first, so the
		/// result includes whatever value was already there.
		/// </summary>
		private static void CalculateTotalNumberOfErrors(LqaStatisticsData lqaStatisticsData)
		{
			foreach (int totalBySeverity in lqaStatisticsData.TotalsBySeverities)
			{
				lqaStatisticsData.TotalNrOfErrors += totalBySeverity;
			}
		}

		private static void CalculateByPenaltyPointsCriteria(
			CriteriaDefinitionType criteriaType,
			int penaltyPointPerWordsDenominator,
			LqaStatisticsData lqaStatisticsData)
		{
			// TotalNrOfErrorsNormalized is only set when there are words. NormedPenaltyPoint below
			// is assigned whatever NrOfWords is.
			if (lqaStatisticsData.NrOfWords != 0)
			{
				if (criteriaType == CriteriaDefinitionType.PenaltyPoints)
				{
					// Penalty points per word scaled to the criterion's word unit. Example: 12
					// points over 1000 words with a denominator of 1000 gives 12.
					lqaStatisticsData.TotalNrOfErrorsNormalized = 
						(double)lqaStatisticsData.PenaltyPoints / 
						(double)lqaStatisticsData.NrOfWords * 
						penaltyPointPerWordsDenominator;
				}
			}

			if (criteriaType == CriteriaDefinitionType.PenaltyPoints)
			{
				lqaStatisticsData.NormedPenaltyPoint = 
					(double)lqaStatisticsData.PenaltyPoints / 
					(double)lqaStatisticsData.NrOfWords * 
					penaltyPointPerWordsDenominator;
			}
		}

		private static void CalculateByNormalizedPenaltyScoreCriteria(
			CriteriaDefinitionType criteriaType,
			LqaStatisticsData lqaStatisticsData)
		{
			if (lqaStatisticsData.NrOfWords != 0)
			{
				if (criteriaType == CriteriaDefinitionType.NormalizedPenaltyScore)
				{
					// Math.Min keeps the score at or above 0. Example: 1500 points over 1000 words
					// gives 1 - 1 = 0 instead of -0.5.
					lqaStatisticsData.TotalNrOfErrorsNormalized =
						1.0 - Math.Min(
							1.0,
							(double)lqaStatisticsData.PenaltyPoints / 
							(double)lqaStatisticsData.NrOfWords);
				}
			}

			if (criteriaType == CriteriaDefinitionType.NormalizedPenaltyScore)
			{
				lqaStatisticsData.NormedPenaltyPoint =
					1.0 - Math.Min(
						1.0,
						(double)lqaStatisticsData.PenaltyPoints /
						(double)lqaStatisticsData.NrOfWords);
			}
		}

		/// <summary>
		/// Changes the model itself. A penalty-point model cannot be judged by a rule list here, so
		/// it is switched to the normalized penalty score criterion. Later steps and callers see
		/// the changed type.
		/// </summary>
		private static void CheckCriteriaDefinitionTypeOfModel(LQAModel model)
		{
			if (model.UsePenaltyPoints && 
				model.PassFailCriterion.CritDefType == CriteriaDefinitionType.RuleList)
			{
				model.PassFailCriterion.CritDefType = CriteriaDefinitionType.NormalizedPenaltyScore;
			}
		}

		/// <summary>
		/// Builds counts keyed by "category_severity" by merging all subcategories of a category.
		/// Example: "2_0" with [1,0,3] and "2_1" with [0,2,0] give "2_0"=1, "2_1"=2, "2_2"=3.
		/// </summary>
		private static void CalculateErrorsByCategorySeverityPair(Dictionary<string, int> nrOfErrorsByCatSev, LqaStatisticsData lqaStatisticsData)
		{
			foreach (var item in lqaStatisticsData.StatisticsCountContainer)
			{
				string[] catSeverityPair = item.Key.Split('_');
				if (catSeverityPair.Length == 2)
				{
					int catId = -1; int.TryParse(catSeverityPair[0], out catId);
					int severId = -2; int.TryParse(catSeverityPair[1], out severId);

					if (catId > -1 && severId > -2)
					{
						for (int z = 0; z < item.Value.Count; z++)
						{
							// The second part of the new key is the position in the count list,
							// which is the severity index, not the parsed value from the source
							// key.
							string catSevPairKey = catId + "_" + z;
							if (nrOfErrorsByCatSev.ContainsKey(catSevPairKey))
							{
								nrOfErrorsByCatSev[catSevPairKey] += item.Value[z];
							}
							else
							{
								nrOfErrorsByCatSev.Add(catSevPairKey, item.Value[z]);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Fills one slot per model category and adds every count of each key to its category slot.
		/// A category index from the keys must be below CategoryNames.Count, or the List indexer
		/// throws.
		/// </summary>
		private static void CalculateErrorsPerCategories(List<int> nrOfErrorsByCategories, LQAModel model, LqaStatisticsData lqaStatisticsData)
		{
			for (int j = 0; j < model.CategoryNames.Count; j++)
			{
				nrOfErrorsByCategories.Add(0);
			}
			foreach (var item in lqaStatisticsData.StatisticsCountContainer)
			{
				string[] catSeverityPair = item.Key.Split('_');
				if (catSeverityPair.Length == 2)
				{
					int catId = -1; int.TryParse(catSeverityPair[0], out catId);
					int severId = -2; int.TryParse(catSeverityPair[1], out severId);

					if (catId > -1 && severId > -2)
					{
						//collect nr of errors per LQA categories
						for (int k = 0; k < item.Value.Count; k++)
						{
							nrOfErrorsByCategories[catId] += item.Value[k];
						}
					}
				}
			}
		}

		/// <summary>
		/// Leaves the list empty when severity levels are not used. Otherwise, position k of every
		/// count list is added to slot k, so count lists must not be longer than
		/// SeverityLevelNames.
		/// </summary>
		private static void CalculateErrorsPerSeverities(List<int> nrOfErrorsPerSeverities, LQAModel model, LqaStatisticsData lqaStatisticsData)
		{
			if (model.UseSeverityLevels)
			{
				//add zero values to all LQA severity level
				for (int j = 0; j < model.SeverityLevelNames.Count; j++)
				{
					nrOfErrorsPerSeverities.Add(0);
				}
				foreach (var item in lqaStatisticsData.StatisticsCountContainer)
				{
					//collect nr of errors per LQA severity levels
					for (int k = 0; k < item.Value.Count; k++)
					{
						nrOfErrorsPerSeverities[k] += item.Value[k];
					}
				}
			}
		}

		/// <summary>
		/// Adds one total per category in SubTotals enumeration order. The list is therefore
		/// positional by that order, not indexed by category id.
		/// </summary>
		private static void CalculateTotalsByCategories(LqaStatisticsData lqaStatisticsData)
		{
			foreach (KeyValuePair<int, List<int>> val in lqaStatisticsData.SubTotals)
			{
				int totalByCat = 0;
				for (int k = 0; k < val.Value.Count(); k++)
				{
					totalByCat += val.Value[k];
				}
				lqaStatisticsData.TotalsByCategories.Add(totalByCat);
			}
		}

		/// <summary>
		/// PenPoints holds both "category_subcategory" keys and plain "category" keys carrying the
		/// same amounts. Summing only the keys without an underscore avoids counting twice.
		/// Example: "0_1"=3, "0_2"=5, "0"=8 gives 8.
		/// </summary>
		private static int CalculateTotalPenaltyPoints(LqaStatisticsData lqaStatisticsData)
		{
			int totalPenPoint = 0;
			foreach (KeyValuePair<string, int> val in lqaStatisticsData.PenPoints)
			{
				//Count penalty points, but only the primary ones.
				if (val.Key.Split('_').Length != 2)
				{
					totalPenPoint += val.Value;
				}
			}
			return totalPenPoint;
		}

		/// <summary>
		/// Maps a rule's text unit to the divisor of the actual error rate: a document counts as
		/// one unit, and segments and words use the document's counts. Any other type falls back to
		/// 1.
		/// </summary>
		private static int SetDenominator(TextUnitType nrOfTxtUnits, LqaStatisticsData lqaStatisticsData)
		{
			int denominator = 1;
			if (nrOfTxtUnits == TextUnitType.Document)
			{
				denominator = 1;
			}
			if (nrOfTxtUnits == TextUnitType.Segment)
			{
				denominator = lqaStatisticsData.NrOfSegments;
			}
			if (nrOfTxtUnits == TextUnitType.Word)
			{
				denominator = lqaStatisticsData.NrOfWords;
			}
			return denominator;
		}

		/// <summary>
		/// Gets one zero slot per severity level, plus a single slot when severity levels are off.
		/// It then adds each category subtotal position by position. Subtotal lists longer than the
		/// slot count make the indexer throw.
		/// </summary>
		internal static void CalculateTotalsBySeverities(LQAModel model, LqaStatisticsData lqaStatisticsData)
		{
			// Define zeros.
			for (int j = 0; j < model.SeverityLevelNames.Count; j++)
			{
				lqaStatisticsData.TotalsBySeverities.Add(0);
			}

			if (!model.UseSeverityLevels)
			{
				lqaStatisticsData.TotalsBySeverities.Add(0);
			}

			// Calculate values.
			foreach (KeyValuePair<int, List<int>> val in lqaStatisticsData.SubTotals)
			{
				for (int k = 0; k < val.Value.Count; k++)
				{
					lqaStatisticsData.TotalsBySeverities[k] += val.Value[k];
				}
			}
		}

		/// <summary>
		/// Only with severity levels does it weight each key's count at a severity by that
		/// subcategory's penalty for the severity. Otherwise it leaves the single zero slot.
		/// Example: 2 errors at severity 1 with penalty 5 add 10 to slot 1.
		/// </summary>
		internal static void CalculatePenPointsBySeverities(LQAModel model, LqaStatisticsData lqaStatisticsData)
		{
			// Define zeros.
			for (int j = 0; j < model.SeverityLevelNames.Count; j++)
			{
				lqaStatisticsData.PenPointsPerSeverities.Add(0);
			}

			if (!model.UseSeverityLevels)
			{
				lqaStatisticsData.PenPointsPerSeverities.Add(0);
			}

			// Calculate values.
			if (model.UseSeverityLevels)
			{
				foreach (var item in lqaStatisticsData.StatisticsCountContainer)
				{
					string[] catSeverityPair = item.Key.Split('_');
					if (catSeverityPair.Length == 2)
					{
						int catId = -2;
						int subCatId = -2;

						// Keys whose parts do not parse as integers are skipped.
						if (int.TryParse(catSeverityPair[0], out catId) && int.TryParse(catSeverityPair[1], out subCatId))
						{
							var sevApenalties = model.GetPenaltyPointsForCatgeorySubcategory(catId, subCatId);

							foreach (var sevNpenalty in sevApenalties)
							{
								lqaStatisticsData.PenPointsPerSeverities[sevNpenalty.SeverityIdx] += (sevNpenalty.PenaltyPoint * item.Value[sevNpenalty.SeverityIdx]);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Adds one value per severity slot, so NormalizedValues follows the order of
		/// PenPointsPerSeverities. Example with 1000 words: 30 points give 0.97 under
		/// NormalizedPenaltyScore. Under PenaltyPoints with a denominator of 1000 they give 30.
		/// </summary>
		internal static void CalculateNormalizedValues(LQAModel model, LqaStatisticsData lqaStatisticsData)
		{
			if (model.PassFailCriterion.CritDefType == CriteriaDefinitionType.NormalizedPenaltyScore)
			{
				foreach (int perCharPenalty in lqaStatisticsData.PenPointsPerSeverities)
				{
					lqaStatisticsData.NormalizedValues.Add(1.0 - Math.Min(1.0, (double)perCharPenalty / (double)lqaStatisticsData.NrOfWords));
				}
			}

			if (model.PassFailCriterion.CritDefType == CriteriaDefinitionType.PenaltyPoints)
			{
				foreach (int perCharPenalty in lqaStatisticsData.PenPointsPerSeverities)
				{
					lqaStatisticsData.NormalizedValues.Add(
						(double)perCharPenalty / 
						(double)lqaStatisticsData.NrOfWords * 
						model.PassFailCriterion.PenaltyPointPerWordsDenominator);
				}
			}
		}

		/// <summary>
		///This method calculates the nomalized values for the RuleList
		/// </summary>
		internal static void CalculateNormalizedValuesForRuleList(LQAModel model, LqaStatisticsData lqaStatisticsData)
		{
			// Remains empty unless the criterion is RuleList, so the stored string is empty for
			// the other types.
			System.Text.StringBuilder normalizedValuesForRuleList = new System.Text.StringBuilder();

			if (model.PassFailCriterion.CritDefType == CriteriaDefinitionType.RuleList)
			{
				int allError = 0;
				List<int> errorsPerCats = new List<int>();
				List<int> errorsPerSeverities = new List<int>();
				Dictionary<string, int> nrOfErrorsByCatSev = new Dictionary<string, int>();

				// Calculate errors per categories.
				CalculateErrorsPerCategories(errorsPerCats, model, lqaStatisticsData);
				// Calculate errors per severities.
				CalculateErrorsPerSeverities(errorsPerSeverities, model, lqaStatisticsData);
				// Calculate errors by category & severity pairs.
				CalculateErrorsByCategorySeverityPair(nrOfErrorsByCatSev, lqaStatisticsData);

				//all error calc
				for (int k = 0; k < errorsPerCats.Count; k++)
				{
					allError += errorsPerCats[k];
				}
				// Unlike the pass/fail check, every rule is visited here, with no stop at the
				// first failure.
				for (int i = 0; i < model.PassFailCriterion.CritDefinitionRules.Count; i++)
				{
					int catId = model.PassFailCriterion.CritDefinitionRules[i].CategoryIdx;
					int sevId = model.PassFailCriterion.CritDefinitionRules[i].SeverityIdx;
					int definedNumOfError = model.PassFailCriterion.CritDefinitionRules[i].NumOfErrors;
					int definedNumOfTextUnit = model.PassFailCriterion.CritDefinitionRules[i].NumOfTextUnits;
					var txtType = model.PassFailCriterion.CritDefinitionRules[i].TextUnitType;

					if (catId == -1 && sevId == -1)
					{
						int denominator = SetDenominator(txtType, lqaStatisticsData);
						// Actual errors per unit multiplied by the rule's allowed error count.
						// Example: 6 errors over 1000 words with a rule of 5 errors gives 0.006 *
						// 5 = 0.0300. Each value is followed by "/", so the string ends with a
						// slash, and ToString("F4") uses the current culture's decimal separator.
						normalizedValuesForRuleList.Append(((double)allError / (double)denominator * definedNumOfError).ToString("F4"));
						normalizedValuesForRuleList.Append("/");

					}
					else
					if (catId != -1 && sevId == -1)
					{
						int denominator = SetDenominator(txtType, lqaStatisticsData);
						normalizedValuesForRuleList.Append(((double)errorsPerCats[catId] / (double)denominator * definedNumOfError).ToString("F4"));
						normalizedValuesForRuleList.Append("/");
					}
					else
					if (catId == -1 && sevId != -1)
					{
						int denominator = SetDenominator(txtType, lqaStatisticsData);
						normalizedValuesForRuleList.Append(((double)errorsPerSeverities[sevId] / (double)denominator * definedNumOfError).ToString("F4"));
						normalizedValuesForRuleList.Append("/");
					}
					else
					{
						int denominator = SetDenominator(txtType, lqaStatisticsData);
						normalizedValuesForRuleList.Append(((double)nrOfErrorsByCatSev[catId + "_" + sevId] / (double)denominator * definedNumOfError).ToString("F4"));
						normalizedValuesForRuleList.Append("/");
					}
				}
			}

			lqaStatisticsData.NormalizedValuesForRuleList = normalizedValuesForRuleList.ToString();
		}

		/// <summary>
		/// Groups the counts by category in SubTotals and, when penalty points are used, stores the
		/// weighted penalty points per key and per category in PenPoints. Keys that do not have
		/// exactly two parts are skipped.
		/// </summary>
		internal static void CalculateSubtotals(LQAModel model, LqaStatisticsData lqaStatisticsData)
		{
			var statisticsCountContainer = lqaStatisticsData.StatisticsCountContainer;
			// Cleared first because keys are added with Add below and subtotals are summed; a
			// second run would otherwise throw on duplicate keys or count the errors twice.
			lqaStatisticsData.PenPoints.Clear();
			lqaStatisticsData.SubTotals.Clear();
			// Calculate Subtotals.
			foreach (var item in statisticsCountContainer)
			{
				string[] catSeverityPair = item.Key.Split('_');
				if (catSeverityPair != null &&
					catSeverityPair.Length == 2)
				{
					int catId = -2; int.TryParse(catSeverityPair[0], out catId);
					// int.Parse throws if the subcategory part is not an integer, even though the
					// category part is parsed leniently.
					int subCatId = int.Parse(catSeverityPair[1]);

					if (catId >= 0)
					{
						if (lqaStatisticsData.SubTotals.ContainsKey(catId))
						{
							for (int i = 0; i < lqaStatisticsData.SubTotals[catId].Count; i++)
							{
								lqaStatisticsData.SubTotals[catId][i] += statisticsCountContainer[item.Key][i];
							}
						}
						else
						{
							// The first key of a category is copied, so later additions do not
							// change the list in StatisticsCountContainer.
							List<int> tmp = new List<int>(statisticsCountContainer[item.Key]);
							lqaStatisticsData.SubTotals.Add(catId, tmp);
						}

						if (model.UsePenaltyPoints)
						{
							// Calculating penalty points by 
							// category & subcategory pairs. 
							List<SeverityWithPenalty> tmpWithPen = model.GetPenaltyPointsForCatgeorySubcategory(catId, subCatId);
							// The array has one slot per severity, or a single slot without
							// severity levels. Penalties marked -1 are stored as 0, so ignored
							// severities add nothing.
							int[] penulties = new int[model.UseSeverityLevels ? model.SeverityLevelNames.Count : 1];
							for (int i = 0; i < tmpWithPen.Count; i++)
							{
								var severityIdxStep = model.UseSeverityLevels ? tmpWithPen[i].SeverityIdx : 0;
								penulties[severityIdxStep] = tmpWithPen[i].PenaltyPoint > -1 ? tmpWithPen[i].PenaltyPoint : 0;
							}

							int penPoints = 0;
							for (int i = 0; i < model.SeverityLevelNames.Count; i++)
							{
								// Example with three severities, penalties [1,5,10] and counts
								// [2,0,1]: 2*1 + 0*5 + 1*10 = 12.
								penPoints += statisticsCountContainer[item.Key][i] * penulties[i];
							}

							// With no severity levels defined the loop above adds nothing, so the
							// single count is weighted here directly by the first configured
							// penalty.
							if (model.SeverityLevelNames.Count == 0
								&& tmpWithPen[0].PenaltyPoint != -1)
							{
								penPoints += statisticsCountContainer[item.Key][0] * tmpWithPen[0].PenaltyPoint;
							}

							// Add throws on a repeated key, which is why PenPoints is cleared at
							// the start.
							lqaStatisticsData.PenPoints.Add(item.Key, penPoints);

							// Calculating penalty points by categories.
							if (lqaStatisticsData.PenPoints.ContainsKey(catId.ToString()))
							{
								// Each category's plain key collects the sum of its subcategory
								// penalties. CalculateTotalPenaltyPoints later adds these sums up.
								lqaStatisticsData.PenPoints[catId.ToString()] += penPoints;
							}
							else
							{
								lqaStatisticsData.PenPoints.Add(catId.ToString(), penPoints);
							}
						}
					}
				}
			}
		}
	}
}

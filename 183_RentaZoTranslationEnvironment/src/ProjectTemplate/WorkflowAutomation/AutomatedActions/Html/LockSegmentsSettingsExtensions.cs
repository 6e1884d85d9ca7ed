/*
 * Renders lock-segment settings as the lock-or-unlock action entry, followed by entries describing
 * which segments are affected. Those entries are chosen by a three-way priority: different
 * language, then conditional status, then all rows. GetStatuses supplies status keys only for the
 * conditional case, and the list is joined with ConcatOptions.
 */
using System.Collections.Generic;

namespace RentaZo.TranslationEnvironment.ProjectTemplate.WorkflowAutomation.AutomatedActions.Html
{
	internal static class LockSegmentsSettingsExtensions
	{
		public static string GetSettingsAsHtml(this LockSegmentsSettings settings, AutomatedActionHtmlRenderingParameters renderingParameters)
		{
			// LockSegments true selects the Lock key and false the Unlock key, so the same
			// settings describe both directions.
			List<string> list = new List<string>(1) { AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.LockSegments.ActionOption", settings.LockSegments ? "AutomatedActionSettings.LockSegments.ActionValue.Lock" : "AutomatedActionSettings.LockSegments.ActionValue.Unlock", renderingParameters) };
			// Different-language mode takes precedence: when it and ConditionalLock are both true,
			// the status list is not rendered. The minimum length is shown through its ToString
			// form.
			if (settings.LockUnlockDifferentLanguage)
			{
				list.Add(AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.LockSegments.SegmentsToLockOption", "AutomatedActionSettings.LockSegments.SegmentsToLockValue.DifferentLanguage", renderingParameters));
				list.Add(AutomatedActionHtmlRenderingHelper.GetOptionAsHtml("AutomatedActionSettings.LockSegments.MinimumSegmentLengthOption", settings.DifferentLanguageMinSegmentLength.ToString(), renderingParameters));
			}
			else if (settings.ConditionalLock)
			{
				// The status key list is passed as an extra argument beside the RowsWithStatus
				// key. It may be empty if no status flag is set.
				list.Add(AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.LockSegments.SegmentsToLockOption", "AutomatedActionSettings.LockSegments.SegmentsToLockValue.RowsWithStatus", GetStatuses(settings), renderingParameters));
			}
			else
			{
				// Reached only when neither LockUnlockDifferentLanguage nor ConditionalLock is
				// set.
				list.Add(AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.LockSegments.SegmentsToLockOption", "AutomatedActionSettings.LockSegments.SegmentsToLockValue.AllRows", renderingParameters));
			}
			return AutomatedActionHtmlRenderingHelper.ConcatOptions(list, renderingParameters);
		}

		/// <summary>
		/// Each flag adds zero or one key, in the fixed order confirmed, proofread, reviewer 1
		/// confirmed, pre-translated, repetitions, non-repetitions. Example: with only
		/// LockUnlockProofread and LockUnlockRepetitions set, the result holds those two keys in
		/// that order.
		/// </summary>
		private static List<string> GetStatuses(LockSegmentsSettings settings)
		{
			List<string> list = new List<string>();
			list.AddRange(settings.LockUnlockConfirmed ? new string[1] { "AutomatedActionSettings.LockSegments.SegmentsToLockValue.ConfirmedSegments" } : new string[0]);
			list.AddRange(settings.LockUnlockProofread ? new string[1] { "AutomatedActionSettings.LockSegments.SegmentsToLockValue.ProofreadSegments" } : new string[0]);
			list.AddRange(settings.LockUnlockRev1Confirmed ? new string[1] { "AutomatedActionSettings.LockSegments.SegmentsToLockValue.Reviewer1ConfirmedSegments" } : new string[0]);
			list.AddRange(settings.LockUnlockPreTranslated ? new string[1] { "AutomatedActionSettings.LockSegments.SegmentsToLockValue.PreTranslatedSegments" } : new string[0]);
			list.AddRange(settings.LockUnlockRepetitions ? new string[1] { "AutomatedActionSettings.LockSegments.SegmentsToLockValue.Repetitions" } : new string[0]);
			list.AddRange(settings.LockUnlockNonRepetitions ? new string[1] { "AutomatedActionSettings.LockSegments.SegmentsToLockValue.NonRepetitions" } : new string[0]);
			return list;
		}
	}
}

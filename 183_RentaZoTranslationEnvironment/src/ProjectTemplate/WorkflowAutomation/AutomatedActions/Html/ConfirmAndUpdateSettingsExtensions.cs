/*
 * Builds the HTML summary of confirm-and-update settings by turning each setting into a key string
 * and handing it, with its option key, to the rendering helper. The results are joined with
 * ConcatOptions. GetSettingsAsHtml is the entry point, and its three private helpers map enum or
 * numeric values to value keys without sharing any state. Three entries always appear. The role
 * and default user name entries are added only for the role-and-given-user behavior.
 */
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common;

namespace RentaZo.TranslationEnvironment.ProjectTemplate.WorkflowAutomation.AutomatedActions.Html
{
	internal static class ConfirmAndUpdateSettingsExtensions
	{
		public static string GetSettingsAsHtml(this ConfirmAndUpdateSettings settings, AutomatedActionHtmlRenderingParameters renderingParameters)
		{
			// Capacity 3 matches the entries that are always present, and the list grows to five
			// when the branch below runs. For the user name entry, UseProjectUser maps to the
			// project-user key; every other behavior, including UseRoleAndGivenUser, maps to the
			// stored-user-name key.
			List<string> list = new List<string>(3)
			{
				AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.ConfirmAndUpdate.SegmentStatusOption", GetStatuses(settings.Status), renderingParameters),
				AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.ConfirmAndUpdate.UpdateTMOption", GetUpdateTmBehavior(settings.UpdateTMBehavior), renderingParameters),
				AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.ConfirmAndUpdate.UserNameOption", (settings.UserNameBehavior == ConfirmAndUpdateEnums.UserNameBehaviors.UseProjectUser) ? "AutomatedActionSettings.ConfirmAndUpdate.UserNameValue.ProjectUserOrServerLogin" : "AutomatedActionSettings.ConfirmAndUpdate.UserNameValue.StoredUserName", renderingParameters)
			};
			if (settings.UserNameBehavior == ConfirmAndUpdateEnums.UserNameBehaviors.UseRoleAndGivenUser)
			{
				list.Add(AutomatedActionHtmlRenderingHelper.GetLocalizedOptionAsHtml("AutomatedActionSettings.ConfirmAndUpdate.RoleOption", GetDocumentRole(settings), renderingParameters));
				// Unlike the other entries, which pass key strings, the stored DefaultUserName
				// text goes to the non-localized GetOptionAsHtml as it is.
				list.Add(AutomatedActionHtmlRenderingHelper.GetOptionAsHtml("AutomatedActionSettings.ConfirmAndUpdate.DefaultUserNameOption", settings.DefaultUserName, renderingParameters));
			}
			return AutomatedActionHtmlRenderingHelper.ConcatOptions(list, renderingParameters);
		}

		/// <summary>
		/// DocumentRoleToUse 1000 maps to Translator and 2000 to Reviewer1. Any other value, for
		/// example 0 or 3000, falls to the default case and maps to Reviewer2.
		/// </summary>
		private static string GetDocumentRole(ConfirmAndUpdateSettings settings)
		{
			switch (settings.DocumentRoleToUse)
			{
			default:
				return "AutomatedActionSettings.ConfirmAndUpdate.RoleValue.Reviewer2";
			case 1000:
				return "AutomatedActionSettings.ConfirmAndUpdate.RoleValue.Translator";
			case 2000:
				return "AutomatedActionSettings.ConfirmAndUpdate.RoleValue.Reviewer1";
			}
		}

		/// <summary>
		/// Only MasterTM and WorkingTM get their own keys; every other value, including a cast
		/// number outside the enum, falls to DoNotUpdate.
		/// </summary>
		private static string GetUpdateTmBehavior(ConfirmAndUpdateEnums.UpdateTMBehaviors updateTmBehavior)
		{
			switch (updateTmBehavior)
			{
			default:
				return "AutomatedActionSettings.ConfirmAndUpdate.UpdateTMValue.DoNotUpdate";
			case ConfirmAndUpdateEnums.UpdateTMBehaviors.MasterTM:
				return "AutomatedActionSettings.ConfirmAndUpdate.UpdateTMValue.Master";
			case ConfirmAndUpdateEnums.UpdateTMBehaviors.WorkingTM:
				return "AutomatedActionSettings.ConfirmAndUpdate.UpdateTMValue.Working";
			}
		}

		/// <summary>
		/// Returns the status value keys for a flags value. Example: Edited|Locked yields the
		/// Edited and Locked keys, in that order. A status of zero yields an empty list.
		/// </summary>
		private static List<string> GetStatuses(ConfirmAndUpdateEnums.Statuses status)
		{
			List<string> list = new List<string>();
			// This is checked first, so a status that contains every bit of All collapses to the
			// single All key instead of one key per flag. Otherwise each set flag adds its key in
			// the fixed order Edited, Confirmed, Reviewer1Confirmed, Proofread, PreTranslated,
			// Locked.
			if ((status & ConfirmAndUpdateEnums.Statuses.All) == ConfirmAndUpdateEnums.Statuses.All)
			{
				list.Add("AutomatedActionSettings.ConfirmAndUpdate.SegmentStatusValue.All");
			}
			else
			{
				if ((status & ConfirmAndUpdateEnums.Statuses.Edited) != 0)
				{
					list.Add("AutomatedActionSettings.ConfirmAndUpdate.SegmentStatusValue.Edited");
				}
				if ((status & ConfirmAndUpdateEnums.Statuses.Confirmed) != 0)
				{
					list.Add("AutomatedActionSettings.ConfirmAndUpdate.SegmentStatusValue.Confirmed");
				}
				if ((status & ConfirmAndUpdateEnums.Statuses.Reviewer1Confirmed) != 0)
				{
					list.Add("AutomatedActionSettings.ConfirmAndUpdate.SegmentStatusValue.Reviewer1Confirmed");
				}
				if ((status & ConfirmAndUpdateEnums.Statuses.Proofread) != 0)
				{
					list.Add("AutomatedActionSettings.ConfirmAndUpdate.SegmentStatusValue.Proofread");
				}
				if ((status & ConfirmAndUpdateEnums.Statuses.PreTranslated) != 0)
				{
					list.Add("AutomatedActionSettings.ConfirmAndUpdate.SegmentStatusValue.PreTranslated");
				}
				if ((status & ConfirmAndUpdateEnums.Statuses.Locked) != 0)
				{
					list.Add("AutomatedActionSettings.ConfirmAndUpdate.SegmentStatusValue.Locked");
				}
			}
			return list;
		}
	}
}

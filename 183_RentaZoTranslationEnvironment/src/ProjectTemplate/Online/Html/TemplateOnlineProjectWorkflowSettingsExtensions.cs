/*
 * Assembles the workflow template's option groups in the order Workflow, ICR when requested, then
 * Plugin. The Workflow group starts with whatever the change-tracking extension produces and then
 * gets three workflow flags appended. The ICR group comes from
 * TemplateOnlineProjectIcrSettingsExtensions, and the Plugin group holds four plugin-disable
 * flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.TranslationEnvironment.ProjectTemplate.Html;

namespace RentaZo.TranslationEnvironment.ProjectTemplate.Online.Html
{
	internal static class TemplateOnlineProjectWorkflowSettingsExtensions
	{
		public static List<TemplateOptionGroup> GetOptionsAsHtml(
			this TemplateOnlineProjectWorkflowSettings settings, bool showIcrSettings)
		{
			var optionGroups = new List<TemplateOptionGroup>();

			var optionAsHtmls = TemplateChangeTrackingProjectSettingsExtensions.GetOptionsAsHtml(
				settings.ChangeTrackingSettings);
			// The capacity covers the change-tracking options plus the three flags appended below.
			var templateOptionAsHtmls = new List<TemplateOptionAsHtml>(3 + optionAsHtmls.Count);
			templateOptionAsHtmls.AddRange(optionAsHtmls);
			templateOptionAsHtmls.Add(
				TemplateOptionAsHtml.WithTrickyLocalization("OnlineProjectSettings.AllowPackageCreation", settings.AllowPackageCreation)
			);
			templateOptionAsHtmls.Add(
				TemplateOptionAsHtml.WithTrickyLocalization("OnlineProjectSettings.WorkflowPhasesOverlap", settings.AllowOverlappingWorkflow)
			);
			templateOptionAsHtmls.Add(
				TemplateOptionAsHtml.WithTrickyLocalization("OnlineProjectSettings.DeliveryForQAErrorFreeDocsOnly", settings.PreventDeliveryOnQAError)
			);
			// The same variable is reused for each group, so it is reassigned here to make the
			// Workflow group take the combined list rather than only the change-tracking options.
			optionAsHtmls = templateOptionAsHtmls;

			optionGroups.Add(new TemplateOptionGroup(
				"OnlineProjectSettings.Workflow",
				optionAsHtmls));
			// When false, the ICR settings are never read, and the caller gets two groups instead
			// of three.
			if (showIcrSettings)
			{
				optionAsHtmls = settings.IcrSettings.GetOptionsAsHtml().ToList();

				optionGroups.Add(new TemplateOptionGroup(
					"OnlineProjectSettings.Icr",
					optionAsHtmls));
			}

			optionAsHtmls = new List<TemplateOptionAsHtml>(4)
			{
				TemplateOptionAsHtml.WithTrickyLocalization("OnlineProjectSettings.DisableMTPlugins", settings.MTPluginsDisabled),
				TemplateOptionAsHtml.WithTrickyLocalization("OnlineProjectSettings.DisableLocalCopyMTChange", settings.LocalCopyMTChangeDisabled),
				TemplateOptionAsHtml.WithTrickyLocalization("OnlineProjectSettings.DisableTerminologyPlugins", settings.TBPluginsDisabled),
				TemplateOptionAsHtml.WithTrickyLocalization("OnlineProjectSettings.DisableRemoteTMPlugins", settings.TMPluginsDisabled),
			};
			optionGroups.Add(new TemplateOptionGroup(
				"OnlineProjectSettings.Plugin",
				optionAsHtmls));

			return optionGroups;
		}
	}
}

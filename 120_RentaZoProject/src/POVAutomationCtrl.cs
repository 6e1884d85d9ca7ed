/*
 * Renders a project's automated actions and custom-code scripts as an HTML view grouped by
 * trigger, and handles the checkbox and link clicks on that view. The main snippet is expanded
 * through named sub-snippets: the triggers branch writes the current trigger and its enabled state
 * into the shared snippetVars dictionary, and the actions, scripts, checkbox and attribute
 * branches read those values back, so each trigger's nested parts see the trigger being rendered
 * at that moment. A list of GUIDs records whose settings are collapsed; the click handlers change
 * that list or the trigger enabled states and then re-render the page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using RentaZo.Common;
using static RentaZo.Common.HtmlSnippetBuilder;
using RentaZo.Common.Utils.PlaceholderResolver;
using RentaZo.Controls;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using RentaZo.TranslationEnvironment.ProjectTemplate.Html;
using System.Windows.Forms;
using Bridarix.Utils.WebTools;

namespace RentaZo.Project
{
	/// <summary>
	/// The control works on one ProjectDocument, and all of its rendering and state changes go
	/// through that document's AutomatedActionManager.
	/// </summary>
	internal class POVAutomationCtrl : RentaZo.Controls.HtmlControl
	{
		//
		// CONSTRUCTOR(S)
		//

		public POVAutomationCtrl(ProjectDocument projectDocument)
			: base("povAutomation")
		{
			this.projectDocument = projectDocument;
			// Every action and script GUID is added here, so all settings blocks start collapsed
			// until their show/hide link is clicked.
			hiddenActionOrScriptGuids = new List<Guid>();
			foreach (AutomatedActionTriggers trigger in projectDocument.AutomatedActionManager.GetTriggers())
			{
				hiddenActionOrScriptGuids.AddRange(projectDocument.AutomatedActionManager.GetActions(trigger).Select(a => a.ActionId));
			}
			foreach (CustomCodeExecutionTriggers trigger in projectDocument.AutomatedActionManager.GetCustomCodeExecutionTriggers())
			{
				hiddenActionOrScriptGuids.AddRange(projectDocument.AutomatedActionManager.GetCustomCodeExecutionSettings(trigger).Select(s => s.Guid));
			}
		}
		
		
		//
		// IMPLEMENTATIONS
		//

		protected override string EmitHtml()
		{
			return GetSnippet("pov_automation");
		}

		protected override string EmitSubSnippet(string subPartName)
		{
			if (subPartName == "triggers")
			{
				StringBuilder triggersBuilder = new StringBuilder();
				// Each pass overwrites the same snippetVars keys before expanding the trigger
				// snippet, so nested sub-snippets and attributes read the values of the trigger
				// currently being rendered.
				foreach (AutomatedActionTriggers trigger in projectDocument.AutomatedActionManager.GetTriggers())
				{
					snippetVars["actionTrigger"] = trigger;
					// The enabled flag is cached here; the style attributes read this cached value
					// instead of querying the manager again.
					snippetVars["actionTriggerIsEnabled"] = projectDocument.AutomatedActionManager.IsActionTriggerEnabled(trigger);
					snippetVars["triggerName"] = HTMLEncodingHelper.EscapeHtml(trigger.LocalizedName());
					triggersBuilder.Append(GetSnippet("pov_automation_trigger"));
				}
				foreach (CustomCodeExecutionTriggers trigger in projectDocument.AutomatedActionManager.GetCustomCodeExecutionTriggers())
				{
					// Custom-code triggers with no settings are left out of the view, while action
					// triggers are always listed even when they have no actions.
					if (projectDocument.AutomatedActionManager.GetCustomCodeExecutionSettings(trigger).Count > 0)
					{
						snippetVars["customCodeExecutionTrigger"] = trigger;
						snippetVars["customCodeExecutionTriggerIsEnabled"] = projectDocument.AutomatedActionManager.IsCustomCodeExecutionTriggerEnabled(trigger);
						snippetVars["customCodeExecutionTriggerName"] = HTMLEncodingHelper.EscapeHtml(trigger.LocalizedName());
						triggersBuilder.Append(GetSnippet("pov_automation_customcodeexecutiontrigger"));
					}
				}
				return triggersBuilder.ToString();
			}
			else if (subPartName == "actions")
			{
				StringBuilder actionsBuilder = new StringBuilder();

				// set up placeholder translations...
				PlaceholderResolver placeholderResolver = new PlaceholderResolver(projectDocument.SourceLangCode, projectDocument.TargetLangCodes, false);
				if (!string.IsNullOrEmpty(projectDocument.ProjectInfo.CoreInfo.Name))
				{
					placeholderResolver.Add(ProjectTemplatePlaceholderType.ProjectNameInBrackets, projectDocument.ProjectInfo.CoreInfo.Name);
				}
				if (!string.IsNullOrEmpty(projectDocument.ProjectInfo.CoreInfo.ClientID))
				{
					placeholderResolver.Add(ProjectTemplatePlaceholderType.ClientID, projectDocument.ProjectInfo.CoreInfo.ClientID);
				}
				if (!string.IsNullOrEmpty(projectDocument.ProjectInfo.CoreInfo.ProjectID))
				{
					placeholderResolver.Add(ProjectTemplatePlaceholderType.ProjectID, projectDocument.ProjectInfo.CoreInfo.ProjectID);
				}
				if (!string.IsNullOrEmpty(projectDocument.ProjectInfo.CoreInfo.Domain))
				{
					placeholderResolver.Add(ProjectTemplatePlaceholderType.Domain, projectDocument.ProjectInfo.CoreInfo.Domain);
				}
				if (!string.IsNullOrEmpty(projectDocument.ProjectInfo.CoreInfo.Subject))
				{
					placeholderResolver.Add(ProjectTemplatePlaceholderType.Subject, projectDocument.ProjectInfo.CoreInfo.Subject);
				}
				if (!string.IsNullOrEmpty(projectDocument.ProjectInfo.CoreInfo.ParentTemplateName))
				{
					placeholderResolver.Add(ProjectTemplatePlaceholderType.NameOfProjectTemplate, projectDocument.ProjectInfo.CoreInfo.ParentTemplateName);
				}

				// Relies on snippetVars already holding an action trigger, which the triggers
				// branch stores just before it expands each trigger snippet; if the key is absent,
				// the indexer throws.
				AutomatedActionTriggers trigger = (AutomatedActionTriggers)snippetVars["actionTrigger"];
				foreach (AutomatedActionInfo action in projectDocument.AutomatedActionManager.GetActions(trigger))
				{
					snippetVars["actionName"] = HTMLEncodingHelper.EscapeHtml(action.Type.LocalizedName());
					snippetVars["actionId"] = action.ActionId;

					// Settings HTML is built only for expanded actions; a collapsed action gets an
					// empty string, so its settings area renders nothing.
					if (!hiddenActionOrScriptGuids.Contains(action.ActionId))
					{
						string actionSettings = action.GetSettingsAsHtml(new AutomatedActionHtmlRenderingParameters(true,
							"automation-option", "automation-option-value"),
							new AutomatedActionHtmlRenderingContext(placeholderResolver, ProjectTemplateViewModes.ForTranslators));
						// An action that produces no settings HTML is shown with the localized "no
						// settings" text inside the same option span class, so the expanded area
						// is never blank.
						if (string.IsNullOrEmpty(actionSettings))
						{
							snippetVars["actionSettings"] = new DirectHtml(string.Format("<span class=\"automation-option\">{0}</span>", RentaZoResourceManager.Instance.GetTrickyString("AutomatedActionSettings.General.NoSettings")));
						}
						else
						{
							snippetVars["actionSettings"] = new DirectHtml(actionSettings);
						}
					}
					else
					{
						snippetVars["actionSettings"] = string.Empty;
					}

					actionsBuilder.Append(GetSnippet("pov_automation_action"));
				}
				return actionsBuilder.ToString();
			}
			else if (subPartName == "scripts")
			{
				StringBuilder scriptsBuilder = new StringBuilder();
				// Like the actions branch, this depends on the trigger stored by the triggers
				// loop, here under the custom-code key.
				CustomCodeExecutionTriggers trigger = (CustomCodeExecutionTriggers)snippetVars["customCodeExecutionTrigger"];
				foreach (CustomCodeExecutionSettings settings in projectDocument.AutomatedActionManager.GetCustomCodeExecutionSettings(trigger))
				{
					snippetVars["scriptName"] = HTMLEncodingHelper.EscapeHtml(settings.ScriptName);
					snippetVars["scriptId"] = settings.Guid;

					if (!hiddenActionOrScriptGuids.Contains(settings.Guid))
					{
						// The settings are looked up again by GUID with Single, which throws
						// unless exactly one entry for this trigger has that GUID.
						snippetVars["scriptSettings"] = new DirectHtml(projectDocument.AutomatedActionManager.GetCustomCodeExecutionSettings(trigger).Single(s => s.Guid == settings.Guid).GetOptionsAsHtml(new AutomatedActionHtmlRenderingParameters(true,
							"automation-option", "automation-option-value")));
					}
					else
					{
						snippetVars["scriptSettings"] = string.Empty;
					}

					scriptsBuilder.Append(GetSnippet("pov_automation_script"));
				}
				return scriptsBuilder.ToString();
			}
			else if (subPartName == "enableDisableActionTriggerCheckbox")
			{
				AutomatedActionTriggers trigger = (AutomatedActionTriggers)snippetVars["actionTrigger"];
				// The checkbox is checked when the trigger is disabled, so an enabled trigger gets
				// the unchecked markup; the click handler inverts the state in the same way.
				if (projectDocument.AutomatedActionManager.IsActionTriggerEnabled(trigger))
				{
					// The {0} placeholder formats the enum by name, and that name is what
					// Enum.Parse reads back when the box is clicked.
					return string.Format("<input type=\"checkbox\" id=\"cbEnableDisable_{0}\" style=\"position: relative; vertical-align: middle; bottom: 1px;\" />", trigger);
				}
				else
				{
					return string.Format("<input type=\"checkbox\" id=\"cbEnableDisable_{0}\" style=\"position: relative; vertical-align: middle; bottom: 1px;\" checked />", trigger);
				}
			}
			else if (subPartName == "enableDisableCustomCodeExecutionTriggerCheckbox")
			{
				CustomCodeExecutionTriggers trigger = (CustomCodeExecutionTriggers)snippetVars["customCodeExecutionTrigger"];
				if (projectDocument.AutomatedActionManager.IsCustomCodeExecutionTriggerEnabled(trigger))
				{
					return string.Format("<input type=\"checkbox\" id=\"cbEnableDisableCustomCodeExecution_{0}\" style=\"position: relative; vertical-align: middle; bottom: 1px;\" />", trigger);
				}
				else
				{
					return string.Format("<input type=\"checkbox\" id=\"cbEnableDisableCustomCodeExecution_{0}\" style=\"position: relative; vertical-align: middle; bottom: 1px;\" checked />", trigger);
				}
			}
			return base.EmitSubSnippet(subPartName);
		}

		protected override string EmitAttSnippet(string subPartName)
		{ 
			if (subPartName == "showHideActionSettingsLinkId")
			{
				// The GUID is formatted in its default hyphenated form, which the Guid constructor
				// in HandleLinkClick parses back; actions and scripts share this prefix and one
				// collapsed list.
				return string.Format("showHideSettings_{0}", snippetVars["actionId"]);
			}
			else if (subPartName == "showHideScriptSettingsLinkId")
			{
				return string.Format("showHideSettings_{0}", snippetVars["scriptId"]);
			}
			else if (subPartName == "actionCommandHangerStyle")
			{
				// The cast requires the triggers loop to have stored a bool for the current
				// trigger; the same holds for the other style branches below.
				if ((bool)snippetVars["actionTriggerIsEnabled"])
				{
					return "h2-command-hanger";
				}
				else
				{
					return "h2-command-hanger-disabled";
				}
			}
			else if (subPartName == "scriptCommandHangerStyle")
			{
				if ((bool)snippetVars["customCodeExecutionTriggerIsEnabled"])
				{
					return "h2-command-hanger";
				}
				else
				{
					return "h2-command-hanger-disabled";
				}
			}
			else if (subPartName == "actionContentDivStyle")
			{
				if ((bool)snippetVars["actionTriggerIsEnabled"])
				{
					return "content-div";
				}
				else
				{
					return "content-div-disabled";
				}
			}
			else if (subPartName == "scriptContentDivStyle")
			{
				if ((bool)snippetVars["customCodeExecutionTriggerIsEnabled"])
				{
					return "content-div";
				}
				else
				{
					return "content-div-disabled";
				}
			}
			else if (subPartName == "contentDivStyleCustomCodeExecution")
			{
				if ((bool)snippetVars["customCodeExecutionTriggerIsEnabled"])
				{
					return "content-div";
				}
				else
				{
					return "content-div-disabled";
				}
			}
			else if (subPartName == "enableDisableCategoryCheckBoxId")
			{
				// Produces the same id as the action-trigger checkbox markup, so the attribute and
				// the checkbox name the same element.
				return string.Format("cbEnableDisable_{0}", snippetVars["actionTrigger"]);
			}
			return base.EmitAttSnippet(subPartName);
		}

		public override bool HandleCheckBoxClick(string radioButtonId, bool radioButtonState, HtmlElementEventArgs e)
		{
			// This test does not catch the custom-code ids: in
			// "cbEnableDisableCustomCodeExecution_X" the character after "cbEnableDisable" is "C",
			// not "_", so those ids fall through to the next branch.
			if (radioButtonId.StartsWith("cbEnableDisable_"))
			{
				// Enum.Parse throws an ArgumentException if the text after the prefix is not a
				// member name of the enum.
				AutomatedActionTriggers trigger = (AutomatedActionTriggers)Enum.Parse(typeof(AutomatedActionTriggers), radioButtonId.Substring("cbEnableDisable_".Length));
				// A checked box means disabled, so the stored enabled state is the inverse of the
				// click state.
				projectDocument.AutomatedActionManager.SetActionTriggerEnabledState(trigger, !radioButtonState);
				// Disabling a trigger also collapses every one of its actions, while enabling one
				// leaves the collapsed state as it is.
				if (radioButtonState)
				{
					foreach (AutomatedActionInfo action in projectDocument.AutomatedActionManager.GetActions(trigger))
					{
						if (!hiddenActionOrScriptGuids.Contains(action.ActionId))
						{
							hiddenActionOrScriptGuids.Add(action.ActionId);
						}
					}
				}
				RefreshInPage();
				return true;
			}
			else if (radioButtonId.StartsWith("cbEnableDisableCustomCodeExecution_"))
			{
				CustomCodeExecutionTriggers trigger = (CustomCodeExecutionTriggers)Enum.Parse(typeof(CustomCodeExecutionTriggers), radioButtonId.Substring("cbEnableDisableCustomCodeExecution_".Length));
				// The same inversion applies as for action triggers: checked stores the trigger as
				// disabled.
				projectDocument.AutomatedActionManager.SetCustomCodeExecutionTriggerEnabledState(trigger, !radioButtonState);
				// Disabling the trigger collapses every script under it; the Contains check keeps
				// each GUID in the list at most once.
				if (radioButtonState)
				{
					foreach (CustomCodeExecutionSettings settings in projectDocument.AutomatedActionManager.GetCustomCodeExecutionSettings(trigger))
					{
						if (!hiddenActionOrScriptGuids.Contains(settings.Guid))
						{
							hiddenActionOrScriptGuids.Add(settings.Guid);
						}
					}
				}
				RefreshInPage();
				return true;
			}
			return base.HandleCheckBoxClick(radioButtonId, radioButtonState, e);
		}

		public override bool HandleLinkClick(string linkId, HtmlElementEventArgs e)
		{
			if (linkId.StartsWith("showHideSettings_"))
			{
				// The Guid constructor throws a FormatException if the suffix is not a valid GUID
				// string.
				Guid actionId = new Guid(linkId.Substring("showHideSettings_".Length));
				// Clicking the link toggles membership: a collapsed item is expanded, and an
				// expanded one is collapsed again.
				if (hiddenActionOrScriptGuids.Contains(actionId))
				{
					hiddenActionOrScriptGuids.Remove(actionId);
				}
				else
				{
					hiddenActionOrScriptGuids.Add(actionId);
				}
				// Re-rendering is needed because settings HTML is only built while a GUID is
				// absent from the list.
				RefreshInPage();
				return true;
			}
			return base.HandleLinkClick(linkId, e);
		}

		//
		// INSTANCE VARIABLES
		//

		private readonly ProjectDocument projectDocument;
		/// <summary>
		/// GUIDs of actions and scripts whose settings are collapsed; the list is seeded in the
		/// constructor, changed only by the click handlers, and read on every render.
		/// </summary>
		private List<Guid> hiddenActionOrScriptGuids;
	}
}

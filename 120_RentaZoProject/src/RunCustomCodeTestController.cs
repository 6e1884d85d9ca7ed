/*
 * Runs a test of a custom command configured for the open project. For a remote server, it first
 * checks that the server allows custom code execution. It then resolves each placeholder used in
 * the command-line arguments from the project template, the user session or the clock. If any
 * language placeholder cannot be resolved, a missing-data dialog is shown with both the resolved
 * and the missing placeholders, and cancelling it stops the test. The same dictionary object is
 * then wrapped in a PlaceholderResolver for a test job that runs behind a progress form, and a
 * result form is shown only when that run succeeds and yields a result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.CommonControls;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Languages;
using RentaZo.Security;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using Bridarix.Utils;
using RentaZo.Networking.Common.ServerConfig;

namespace RentaZo.Project
{
	#region RunCustomCodeTestController class

	/// <summary>
	/// Controller that handles the user interactions with the Run custom code test form.
	/// </summary>
	internal class RunCustomCodeTestController
	{
		#region Public methods

		/// <summary>
		/// Executes the custom code test job.
		/// Also shows missing data form if needed.
		/// And finally it shows the result form
		/// </summary>
		/// <param name="testFilePath">Path of the test file.</param>
		/// <param name="executionSettings">Custom code execution settings.</param>
		/// <param name="shouldHaveOutput">Specifies whether the command execution should have output.</param>
		/// <param name="template">Template of the currently open project.</param>
		/// <param name="serverUrl">The server url.</param>
		/// <param name="ownerForm">Owner form of dialogs.</param>
		public static void RunTest(string testFilePath, CustomCodeExecutionSettings executionSettings, bool shouldHaveOutput, ProjectTemplateData template, string serverUrl, Form ownerForm)
		{
			// Local-computer URLs skip this check entirely; only a remote server is asked, and a
			// disabled setting ends the test after an informational message without running
			// anything.
			if (!Defines.IsMyComputerUrl(serverUrl))
			{
				IServerMainConfigManager manager = RemotingObjectFactory.GetServerMainConfigManager(serverUrl);
				if (!manager.GetCustomCodeExecutionEnabled())
				{
					string caption = RentaZoResourceManager.Instance.GetString("RunCustomCodeTestController.CustomCodeExecutionNotAllowed.Caption");
					string prompt = RentaZoResourceManager.Instance.GetString("RunCustomCodeTestController.CustomCodeExecutionNotAllowed.Text");
					MessageBox.Show(ownerForm, prompt, caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
					return;
				}
			}
			
			// Despite the list's name, an entry moves to the unresolvable list when the template
			// lacks the language data it needs; resolved values are stored by indexer, so a
			// repeated placeholder type simply overwrites its entry with the same value.
			List<ProjectTemplatePlaceholderType> resolvableUsedPlaceholderTypes = ProjectTemplatePlaceholderTypeHelper.GetUsedPlaceholderTypes(executionSettings.CommandLineArguments);
			Dictionary<ProjectTemplatePlaceholderType, string> resolvedUsedPlaceholderTypes = new Dictionary<ProjectTemplatePlaceholderType, string>();
			List<ProjectTemplatePlaceholderType> unresolvableUsedPlaceholderTypes = new List<ProjectTemplatePlaceholderType>();
			if (resolvableUsedPlaceholderTypes.Count > 0)
			{
				foreach (ProjectTemplatePlaceholderType placeholder in resolvableUsedPlaceholderTypes)
				{
					switch (placeholder)
					{
						case ProjectTemplatePlaceholderType.SrcLangIso2:
							// Both source-language placeholders need a non-null, non-empty source
							// language; the stored value is used as the three-letter form, and the
							// two-letter form is derived from it through LanguageData.
							if (!String.IsNullOrEmpty(template.ProjectLanguages.SourceLanguage))
							{
								resolvedUsedPlaceholderTypes[placeholder] = LanguageData.GetIsoCode2LetterFromIsoCode3Letter(template.ProjectLanguages.SourceLanguage);
								break;
							}
							unresolvableUsedPlaceholderTypes.Add(placeholder);
							break;
						case ProjectTemplatePlaceholderType.SrcLangIso3:
							if (!String.IsNullOrEmpty(template.ProjectLanguages.SourceLanguage))
							{
								resolvedUsedPlaceholderTypes[placeholder] = template.ProjectLanguages.SourceLanguage;
								break;
							}
							unresolvableUsedPlaceholderTypes.Add(placeholder);
							break;
						case ProjectTemplatePlaceholderType.TrgLangIso2:
							// Single-target placeholders use only the first target language, so a
							// project with several targets resolves to the first one in list
							// order.
							if (template.ProjectLanguages.TargetLanguages.Count > 0)
							{
								resolvedUsedPlaceholderTypes[placeholder] = LanguageData.GetIsoCode2LetterFromIsoCode3Letter(template.ProjectLanguages.TargetLanguages[0]);
								break;
							}
							unresolvableUsedPlaceholderTypes.Add(placeholder);
							break;
						case ProjectTemplatePlaceholderType.TrgLangIso3:
							if (template.ProjectLanguages.TargetLanguages.Count > 0)
							{
								resolvedUsedPlaceholderTypes[placeholder] = template.ProjectLanguages.TargetLanguages[0];
								break;
							}
							unresolvableUsedPlaceholderTypes.Add(placeholder);
							break;
						case ProjectTemplatePlaceholderType.TrgLangListIso2:
							if (template.ProjectLanguages.TargetLanguages.Count > 0)
							{
								// List placeholders cover every target language joined with
								// semicolons; for example, targets deu and fra give "deu;fra" for
								// the three-letter form, and the two-letter form maps each entry
								// before joining.
								resolvedUsedPlaceholderTypes[placeholder] = String.Join(";", template.ProjectLanguages.TargetLanguages.Select(l => LanguageData.GetIsoCode2LetterFromIsoCode3Letter(l)).ToArray());
								break;
							}
							unresolvableUsedPlaceholderTypes.Add(placeholder);
							break;
						case ProjectTemplatePlaceholderType.TrgLangListIso3:
							if (template.ProjectLanguages.TargetLanguages.Count > 0)
							{
								resolvedUsedPlaceholderTypes[placeholder] = String.Join(";",template.ProjectLanguages.TargetLanguages.ToArray());
								break;
							}
							unresolvableUsedPlaceholderTypes.Add(placeholder);
							break;
						case ProjectTemplatePlaceholderType.CurrentWindowsUsername:
							// The user name is always resolvable: it comes from the Windows
							// session for a local run and from the client session for the given
							// server otherwise.
							if (Defines.IsMyComputerUrl(serverUrl))
							{
								resolvedUsedPlaceholderTypes[placeholder] = SystemInformation.UserName;
							}
							else
							{
								resolvedUsedPlaceholderTypes[placeholder] = ClientSessionManager.Instance.GetUserName(serverUrl);
							}
							break;
						case ProjectTemplatePlaceholderType.CurrentDateAndTime:
							// The local date-time placeholder uses the local time without a trailing Z,
							// for example 2024-03-05T14:07:09; the UTC variant adds a trailing Z.
							resolvedUsedPlaceholderTypes[placeholder] = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss");
							break;
						case ProjectTemplatePlaceholderType.CurrentDateTimeUTC:
							resolvedUsedPlaceholderTypes[placeholder] = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ");
							break;
						// A local run has no workflow, so the value is "n/a"; a remote run formats
						// the fixed status value passed here through CustomCodeExecutionSettings.
						case ProjectTemplatePlaceholderType.WorkflowStatus:
							if (Defines.IsMyComputerUrl(serverUrl))
							{
								resolvedUsedPlaceholderTypes[placeholder] = "n/a";
							}
							else
							{
								resolvedUsedPlaceholderTypes[placeholder] = CustomCodeExecutionSettings.GetWorkflowStatusString((ushort)1000);
							}
							break;
						// Resolved the same way as the current Windows user name placeholder.
						case ProjectTemplatePlaceholderType.User:
							if (Defines.IsMyComputerUrl(serverUrl))
							{
								resolvedUsedPlaceholderTypes[placeholder] = SystemInformation.UserName;
							}
							else
							{
								resolvedUsedPlaceholderTypes[placeholder] = ClientSessionManager.Instance.GetUserName(serverUrl);
							}
							break;
						// These two types are added to neither collection, so they are neither
						// resolved here nor reported as missing.
						case ProjectTemplatePlaceholderType.WorkflowStepName:
						case ProjectTemplatePlaceholderType.WorkflowStepUrl:
							break;
						// Any other placeholder type resolves to "n/a", so it never triggers the
						// missing-data dialog.
						default:
							{
								resolvedUsedPlaceholderTypes[placeholder] = "n/a";
								break;
							}
					}
				}
			}

			// Only missing language data leads here; any dialog result other than OK returns
			// before a job is created.
			if (unresolvableUsedPlaceholderTypes.Count > 0)
			{
				using (RunCustomCodeTestMissingDataForm form = new RunCustomCodeTestMissingDataForm(resolvedUsedPlaceholderTypes, unresolvableUsedPlaceholderTypes))
				{
					DialogResult result = form.ShowDialog(ownerForm);
					if (result != DialogResult.OK) return;
				}
			}

			// The job receives its placeholder values only through this resolver, together with a
			// temporary folder.
			RunCustomCodeTestJob job = new RunCustomCodeTestJob(testFilePath, executionSettings, shouldHaveOutput, new PlaceholderResolver(resolvedUsedPlaceholderTypes), serverUrl, TempPathHelper.GetTempFolder());

			// The "as" cast gives null if the job's result is of another type; the result form is
			// skipped when execution reports false or no result was set.
			if (ClientJobExecuter.ExecuteWithProgressForm_WaitForProgressFormClose(job, ownerForm) && job.Result != null)
			{
				using (RunCustomCodeTestResultForm resultForm = new RunCustomCodeTestResultForm(job.Result as RunCustomCodeTestResult, shouldHaveOutput))
				{
					resultForm.ShowDialog(ownerForm);
				}
			}
		}
		#endregion
	}

	#endregion
}

/*
 * Defines the mid-project execute-custom-code action and its settings. The settings hold a nested
 * CustomCodeExecutionSettings object, created in the constructor, plus two switches that default
 * to false. Clone calls the nested object's own Clone rather than sharing it. IsTheSame treats the
 * nested objects as equal when HasChanges reports none. The action info maps to
 * AutomatedActionTypes.ExecuteCustomCode and forwards HTML rendering, with parameters and context,
 * to the settings.
 */
using RentaZo.Common;
using RentaZo.TranslationEnvironment.ProjectTemplate.WorkflowAutomation.AutomatedActions.Html;
using System;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
    [Serializable]
	public class MidProjectExecuteCustomCodeActionInfo : AutomatedActionInfo
	{
		public MidProjectExecuteCustomCodeActionInfo() : base()
		{
		}

		public MidProjectExecuteCustomCodeActionInfo(Guid actionId, MidProjectExecuteCustomCodeSettings settings) : base(actionId, settings)
		{
		}

		public override String GetSettingsAsHtml(AutomatedActionHtmlRenderingParameters renderingParameters, AutomatedActionHtmlRenderingContext renderingContext)
		{
			return (this.Settings as MidProjectExecuteCustomCodeSettings).GetSettingsAsHtml(renderingParameters, renderingContext);
		}

		public override AutomatedActionTypes Type
		{
			get { return AutomatedActionTypes.ExecuteCustomCode; }
		}

		public override AutomatedActionInfo Clone()
		{
			return new MidProjectExecuteCustomCodeActionInfo(ActionId, Settings.Clone() as MidProjectExecuteCustomCodeSettings);
		}
	}

	[Serializable]
	public class MidProjectExecuteCustomCodeSettings : AutomatedActionSettingsBase
	{
        public CustomCodeExecutionSettings CustomCodeExecutionSettings;
		public Boolean ExportDocsToXLIFF;
		public Boolean ImportCustomCodeOutput;

		public MidProjectExecuteCustomCodeSettings() : this(AutomatedActionScopes.Documents)
		{
		}

		public MidProjectExecuteCustomCodeSettings(AutomatedActionScopes scope) : base(scope)
		{
			// Created here so that Clone and IsTheSame can call into it; if it is set to null
			// later, both throw.
			this.CustomCodeExecutionSettings = new CustomCodeExecutionSettings();
			ExportDocsToXLIFF = false;
			ImportCustomCodeOutput = false;
		}

		public override AutomatedActionSettingsBase Clone()
		{
			return new MidProjectExecuteCustomCodeSettings(Scope)
			{
                CustomCodeExecutionSettings = CustomCodeExecutionSettings.Clone(),
				ExportDocsToXLIFF = ExportDocsToXLIFF,
				ImportCustomCodeOutput = ImportCustomCodeOutput
			};
		}

		public override bool IsTheSame(AutomatedActionSettingsBase originalData)
		{
			MidProjectExecuteCustomCodeSettings originalSettings = originalData as MidProjectExecuteCustomCodeSettings;

			// A null or foreign argument ends the chain before HasChanges is called. HasChanges
			// receives the other object's nested settings, and its result is negated.
			return originalSettings != null && base.IsTheSame(originalData)
                && !CustomCodeExecutionSettings.HasChanges(originalSettings.CustomCodeExecutionSettings)
				&& ExportDocsToXLIFF == originalSettings.ExportDocsToXLIFF
				&& ImportCustomCodeOutput == originalSettings.ImportCustomCodeOutput;
		}

		public override bool IsEmpty
		{
			get
			{
                // never skip custom code execution
				return false;
			}
		}
	}
}

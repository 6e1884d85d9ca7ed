/*
 * Defines the launch-project action and its settings, a single distribution-file switch that
 * defaults to true. The parameterless settings constructor uses the Project scope. The action info
 * passes only the rendering parameters to the settings' HTML method and clones by wrapping a
 * settings clone under the same ActionId. The settings clone and compare their switch after the
 * base behavior.
 */
using System;
using RentaZo.TranslationEnvironment.ProjectTemplate.WorkflowAutomation.AutomatedActions.Html;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
	[Serializable]
	public class LaunchProjectActionInfo : AutomatedActionInfo
	{
		public LaunchProjectActionInfo() : base()
		{
		}

		public LaunchProjectActionInfo(Guid actionId, LaunchProjectSettings settings) : base(actionId, settings)
		{
		}

		public override String GetSettingsAsHtml(AutomatedActionHtmlRenderingParameters renderingParameters, AutomatedActionHtmlRenderingContext renderingContext)
		{
			// Settings must be a LaunchProjectSettings; any other type makes the as cast null and
			// the call throw.
			return (this.Settings as LaunchProjectSettings).GetSettingsAsHtml(renderingParameters);
		}

		public override AutomatedActionTypes Type
		{
			get { return AutomatedActionTypes.LaunchProject; }
		}

		public override AutomatedActionInfo Clone()
		{
			return new LaunchProjectActionInfo(this.ActionId, this.Settings.Clone() as LaunchProjectSettings);
		}
	}

	[Serializable]
	public class LaunchProjectSettings : AutomatedActionSettingsBase
	{
		public Boolean AttachDistributionFile;

		public LaunchProjectSettings() : this(AutomatedActionScopes.Project)
		{
		}

		public LaunchProjectSettings(AutomatedActionScopes scope) : base(scope)
		{
			AttachDistributionFile = true;
		}

		public override AutomatedActionSettingsBase Clone()
		{
			return new LaunchProjectSettings(Scope)
			{
				AttachDistributionFile = this.AttachDistributionFile
			};
		}

		public override bool IsTheSame(AutomatedActionSettingsBase originalData)
		{
			LaunchProjectSettings originalSettings = originalData as LaunchProjectSettings;

			// Null or another type returns false before the base check runs.
			return originalSettings != null && base.IsTheSame(originalData)
				&& this.AttachDistributionFile == originalSettings.AttachDistributionFile;
		}

		public override bool IsEmpty
		{
			get
			{
				return false; // never skip launch project
			}
		}
	}
}

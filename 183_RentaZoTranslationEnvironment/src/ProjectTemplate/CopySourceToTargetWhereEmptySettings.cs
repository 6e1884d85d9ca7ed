/*
 * Defines the copy-source-to-target-where-empty action and its settings, which carry nothing
 * beyond the base scope. The action info renders no settings HTML and clones by cloning its
 * settings, which keep only the scope.
 */
using System;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
	[Serializable]
	public class CopySourceToTargetWhereEmptyActionInfo : AutomatedActionInfo
	{
		public CopySourceToTargetWhereEmptyActionInfo() : base()
		{
		}

		public CopySourceToTargetWhereEmptyActionInfo(Guid actionId, CopySourceToTargetWhereEmptySettings settings) : base(actionId, settings)
		{
		}

		public override String GetSettingsAsHtml(AutomatedActionHtmlRenderingParameters renderingParameters, AutomatedActionHtmlRenderingContext renderingContext)
		{
			return String.Empty;
		}

		public override AutomatedActionTypes Type
		{
			get { return AutomatedActionTypes.CopySourceToTargetWhereEmpty; }
		}

		public override AutomatedActionInfo Clone()
		{
			return new CopySourceToTargetWhereEmptyActionInfo(this.ActionId, this.Settings.Clone() as CopySourceToTargetWhereEmptySettings);
		}
	}

	[Serializable]
	public class CopySourceToTargetWhereEmptySettings : AutomatedActionSettingsBase
	{
		public CopySourceToTargetWhereEmptySettings() : this(AutomatedActionScopes.Documents)
		{
		}

		public CopySourceToTargetWhereEmptySettings(AutomatedActionScopes scope) : base(scope)
		{
		}

		public override AutomatedActionSettingsBase Clone()
		{
			// Scope is the only state to copy, so a fresh instance built from it is a full copy.
			return new CopySourceToTargetWhereEmptySettings(Scope);
		}

		public override bool IsEmpty
		{
			get
			{
				// Returns true unconditionally, unlike the settings types here that hold their own
				// fields and return false.
				return true; 
			}
		}
	}
}

/*
 * Defines the create-snapshot action and its settings, whose only own field is a comment. The
 * action info hands HTML rendering to the settings with the parameters alone and clones by cloning
 * the settings under the same ActionId. The settings copy and compare Comment on top of the base
 * behavior.
 */
using System;
using RentaZo.TranslationEnvironment.ProjectTemplate.WorkflowAutomation.AutomatedActions.Html;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
	[Serializable]
	public class CreateSnapshotActionInfo : AutomatedActionInfo
	{
		public CreateSnapshotActionInfo() : base()
		{
		}

		public CreateSnapshotActionInfo(Guid actionId, CreateSnapshotSettings settings) : base(actionId, settings)
		{
		}

		public override String GetSettingsAsHtml(AutomatedActionHtmlRenderingParameters renderingParameters, AutomatedActionHtmlRenderingContext renderingContext)
		{
			return (this.Settings as CreateSnapshotSettings).GetSettingsAsHtml(renderingParameters);
		}

		public override AutomatedActionTypes Type
		{
			get { return AutomatedActionTypes.CreateSnapshot; }
		}

		public override AutomatedActionInfo Clone()
		{
			return new CreateSnapshotActionInfo(this.ActionId, this.Settings.Clone() as CreateSnapshotSettings);
		}
	}
		
	[Serializable]
	public class CreateSnapshotSettings : AutomatedActionSettingsBase
	{
		public String Comment;

		public CreateSnapshotSettings() :
			this(AutomatedActionScopes.Documents)
		{
		}

		public CreateSnapshotSettings(AutomatedActionScopes scope) : base(scope)
		{
			// Comment starts as String.Empty, not null. IsTheSame uses string ==, so an empty
			// comment and a null one count as different.
			this.Comment = String.Empty;
		}

		public override AutomatedActionSettingsBase Clone()
		{
			return new CreateSnapshotSettings(this.Scope)
			{
				Comment = this.Comment
			};
		}

		public override bool IsTheSame(AutomatedActionSettingsBase originalData)
		{
			CreateSnapshotSettings originalSettings = originalData as CreateSnapshotSettings;

			// A null or foreign argument yields false before base.IsTheSame runs.
			return originalSettings != null && base.IsTheSame(originalData)
				&& this.Comment == originalSettings.Comment;
		}

		public override bool IsEmpty
		{
			get
			{
				return false; // the create snapshot is never "empty" -> skipped
			}
		}
	}
}

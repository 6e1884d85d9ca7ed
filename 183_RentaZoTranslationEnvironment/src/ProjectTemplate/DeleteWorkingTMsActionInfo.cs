/*
 * Defines the delete-working-TMs action and its settings, which hold only the scope. The
 * parameterless constructor picks the Project scope rather than Documents. The action info renders
 * no HTML, and IsEmpty always reports true.
 */
using System;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
	[Serializable]
	public class DeleteWorkingTMsActionInfo : AutomatedActionInfo
	{
		public DeleteWorkingTMsActionInfo() : base()
		{
		}

		public DeleteWorkingTMsActionInfo(Guid actionId, DeleteWorkingTMsSettings settings) : base(actionId, settings)
		{
		}

		public override String GetSettingsAsHtml(AutomatedActionHtmlRenderingParameters renderingParameters, AutomatedActionHtmlRenderingContext renderingContext)
		{
			return String.Empty;
		}

		public override AutomatedActionTypes Type
		{
			get { return AutomatedActionTypes.DeleteWorkingTMs; }
		}

		public override AutomatedActionInfo Clone()
		{
			return new DeleteWorkingTMsActionInfo(this.ActionId, this.Settings.Clone() as DeleteWorkingTMsSettings);
		}
	}

	[Serializable]
	public class DeleteWorkingTMsSettings : AutomatedActionSettingsBase
	{
		public DeleteWorkingTMsSettings() : this(AutomatedActionScopes.Project)
		{
		}

		public DeleteWorkingTMsSettings(AutomatedActionScopes scope) : base(scope)
		{
		}

		public override AutomatedActionSettingsBase Clone()
		{
			// Scope is the only state, so rebuilding from it gives a complete copy.
			return new DeleteWorkingTMsSettings(Scope);
		}

		public override bool IsEmpty
		{
			get
			{
				return true; 
			}
		}
	}
}

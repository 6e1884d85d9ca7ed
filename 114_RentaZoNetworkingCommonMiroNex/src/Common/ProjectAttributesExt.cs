/*
 * Builds a ProjectAttributes flag set from ten booleans. The build starts from None and ORs in one
 * flag for each true argument.
 */
using RentaZo.Networking.Common.MiroNex.Common.Enums;

namespace RentaZo.Networking.Common.MiroNex.Common
{
	public static class ProjectAttributesExt
	{
		/// <summary>
		/// All ten parameters are bool, so two swapped arguments still compile; callers must match
		/// the parameter order exactly.
		/// </summary>
		public static ProjectAttributes GetProjectAttributes(
			bool isAutopilotEnabled, bool isTemplateBased, bool isWrappedUp, bool isLaunched, bool isContentConnected,
			bool isPackageCreationAllowed, bool isPackageBased, bool automationTurnedOn, bool isAnyAutomatedAction,
			bool ltConnected)
		{
			// Example: with only isAutopilotEnabled and ltConnected true, the result is Autopilot
			// | LTConnected; with all false, it is None.
			var atts = ProjectAttributes.None;
			if (isAutopilotEnabled)
			{
				atts |= ProjectAttributes.Autopilot;
			}
			if (isTemplateBased)
			{
				atts |= ProjectAttributes.TemplateBased;
			}
			if (isWrappedUp)
			{
				atts |= ProjectAttributes.WrappedUp;
			}
			if (isLaunched)
			{
				atts |= ProjectAttributes.Launched;
			}
			if (isContentConnected)
			{
				atts |= ProjectAttributes.ContentConnected;
			}
			if (isPackageCreationAllowed)
			{
				atts |= ProjectAttributes.PackageCreationAllowed;
			}
			if (isPackageBased)
			{
				atts |= ProjectAttributes.PackageBased;
			}
			if (automationTurnedOn)
			{
				atts |= ProjectAttributes.AutomationTurnedOn;
			}
			if (isAnyAutomatedAction)
			{
				atts |= ProjectAttributes.AnyAutomatedAction;
			}
			if (ltConnected)
			{
				atts |= ProjectAttributes.LTConnected;
			}
			return atts;
		}
	}
}

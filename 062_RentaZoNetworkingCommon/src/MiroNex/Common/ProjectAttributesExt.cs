/*
 * Folds ten independent booleans into one ProjectAttributes value by OR-ing in one member for each
 * true argument, starting from None.
 */
namespace RentaZo.Networking.Common.MiroNex.Common
{
    public static class ProjectAttributesExt
    {
        /// <summary>
        /// No parameter has a default, so every call must pass all ten in this order; adding an
        /// attribute means a new parameter, a new check below and an update at each call.
        /// </summary>
        public static ProjectAttributes GetProjectAttributes(bool isAutopilotEnabled, bool isTemplateBased, bool isWrappedUp, bool isLaunched,
            bool isContentConnected, bool isPackageCreationAllowed, bool isPackageBased, bool automationTurnedOn, bool isAnyAutomatedAction, 
            bool ltConnected
            )
        {
            // Starting from None means all-false input returns None.
            ProjectAttributes pa = ProjectAttributes.None;
            // Each check is independent and OR does not depend on order, so the checks could be
            // reordered; with only isTemplateBased and isLaunched true the result is TemplateBased
            // | Launched.
            if (isAutopilotEnabled)
            {
                pa = pa | ProjectAttributes.Autopilot;
            }
            if (isTemplateBased)
            {
                pa = pa | ProjectAttributes.TemplateBased;
            }
            if (isWrappedUp)
            {
                pa = pa | ProjectAttributes.WrappedUp;
            }
            if (isLaunched)
            {
                pa = pa | ProjectAttributes.Launched;
            }
            if (isContentConnected)
            {
                pa = pa | ProjectAttributes.ContentConnected;
            }
            if (isPackageCreationAllowed)
            {
                pa = pa | ProjectAttributes.PackageCreationAllowed;
            }
            if (isPackageBased)
            {
                pa = pa | ProjectAttributes.PackageBased;
            }
            if (automationTurnedOn)
            {
                pa = pa | ProjectAttributes.AutomationTurnedOn;
            }
            if (isAnyAutomatedAction)
            {
                pa = pa | ProjectAttributes.AnyAutomatedAction;
            }
            // ltConnected is the last positional argument, mapped to LTConnected.
            if(ltConnected)
            {
                pa = pa | ProjectAttributes.LTConnected;
            }
            return pa;
        }
    }
}

/*
 * Wraps an automated action trigger so that a list or combo box shows its localized name through
 * ToString.
 */
using RentaZo.TranslationEnvironment.ProjectTemplate;

namespace RentaZo.Project;

internal class AutomatedActionTriggerGui
{
	public AutomatedActionTriggers Trigger { get; private set; }

	public AutomatedActionTriggerGui(AutomatedActionTriggers trigger)
	{
		Trigger = trigger;
	}

	public override string ToString()
	{
		return Trigger.LocalizedName();
	}
}

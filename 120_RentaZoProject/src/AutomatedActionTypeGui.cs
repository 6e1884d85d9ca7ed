/*
 * Wraps an automated action type so that list controls show its localized name, which ToString
 * returns.
 */
using RentaZo.TranslationEnvironment.ProjectTemplate;

namespace RentaZo.Project;

internal class AutomatedActionTypeGui
{
	public AutomatedActionTypes Type { get; private set; }

	public AutomatedActionTypeGui(AutomatedActionTypes type)
	{
		Type = type;
	}

	public override string ToString()
	{
		return Type.LocalizedName();
	}
}

using RentaZo.Controls.ResFx;

namespace RentaZo.Project
{
	/// <summary>
	/// Makes the list items of the project template resources for GuiFactory. Written from its caller
	/// (ProjectTemplateResourceControl's registration); no part holds it.
	/// </summary>
	internal class ProjectTemplateResourceInfoGuiFactory : ResourceInfoGuiFactory
	{
	}
}

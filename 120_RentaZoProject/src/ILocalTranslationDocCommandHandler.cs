namespace RentaZo.Project
{
	/// <summary>
	/// Commands the local project's translation document list hands back to the control that hosts it.
	/// </summary>
	internal interface ILocalTranslationDocCommandHandler
	{
		void ViewEditComments();
		void OpenForTranslation();
		void OpenContextMenu();
	}
}

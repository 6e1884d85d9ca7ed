namespace RentaZo.Project
{
	/// <summary>
	/// Commands the online project's translation document list hands back to the control that hosts it.
	/// </summary>
	internal interface IServerTranslationDocCommandHandler
	{
		void HandleAddPeople();
		void HandleAssign(ushort role);
		void OpenForTranslation();
		void OpenContextMenu();
	}
}

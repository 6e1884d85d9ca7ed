namespace RentaZo.Application
{
	/// <summary>
	/// The activator's function numbers that the application object checks before a command runs
	/// (the number is in each name).
	/// </summary>
	internal enum Block
	{
		Block027_BasicAppCommandNewProject = 27,
		Block028_BasicAppCommandOpenProject = 28,
		Block059_ServerAdministration = 59,
		Block090_BasicAppCommandProject = 90,
		Block098_BasicAppCommandCommunication = 98,
	}
}

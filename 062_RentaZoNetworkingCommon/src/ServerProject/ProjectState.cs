namespace RentaZo.Networking.Common.ServerProject
{
	/// <summary>
	/// Live is 0, so a default value is Live.
	/// </summary>
	public enum ProjectState
	{
		/// <summary>
		/// Project is live, you can do anything with it.
		/// </summary>
		Live = 0,

		/// <summary>
		/// Project is wrapped up, you can't do anything to project documents (in/without package),
		/// project assignments, or publish project.
		/// </summary>
		WrappedUp = 1,

		// 120's older project list (ManageProjectsControl): a server project still waiting for its resources, which cannot be wrapped up yet (an own value).
		AssignResources = 2
	}
}

namespace RentaZo.Networking.Common.Security
{
	/// <summary>
	/// Denotes whether the user is not able or able to work on packages.
	/// </summary>
	public enum UserPackageWorkflowType
	{
		/// <summary>
		/// The user must work online because changing the document outside of the project server defeats signature logic.
		/// </summary>
		Online,
		/// <summary>
		/// The user can choose to work online or on packages.
		/// </summary>
		Both,
		/// <summary>
		/// The user cannot work online, only accepts work through user packages.
		/// </summary>
		PackagesOnly,
		// 120's project users.
		OnlineOnly = Online,
		// 120's online project list: package work disabled (online only), online work read-only (packages only).
		Disabled = Online, ReadOnly = PackagesOnly,
		// 120's dashboard user list (UserViewModel): no package work, packages beside online work, packages only.
		None = Online, Supervised = Both, Cont = PackagesOnly
	}
}

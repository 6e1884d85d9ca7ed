namespace RentaZo.Common.Application
{
	/// <summary>
	/// Told that the application is closing because of an exception it cannot go on after.
	/// </summary>
	public delegate void CloseApplicationDelegate();
}

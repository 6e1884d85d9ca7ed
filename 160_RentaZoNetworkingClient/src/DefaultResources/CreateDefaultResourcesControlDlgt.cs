using RentaZo.Common.ResFx;

namespace RentaZo.Networking.Client.DefaultResources
{
	/// <summary>
	/// Makes the default resources control (of the program that hosts the server administration pages) for a mode and a server.
	/// </summary>
	public delegate DefaultResourcesControlBase CreateDefaultResourcesControlDlgt(DefaultResourcesMode mode, string serverUrl);
}

using System.Security.Principal;

namespace RentaZo.Utils.Gui
{
	/// <summary>
	/// Whether the program runs with administrator rights.
	/// </summary>
	public static class SystemAdminRoleHelper
	{
		public static bool IsAdministrator
		{
			get
			{
				using (WindowsIdentity identity = WindowsIdentity.GetCurrent())
					return new WindowsPrincipal(identity).IsInRole(WindowsBuiltInRole.Administrator);
			}
		}
	}
}

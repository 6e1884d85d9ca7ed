/*
 * Loads the user and group icons from resources embedded in the executing assembly on first
 * access, then caches each in a static field for later reads.
 */
using System.Reflection;
using System.Drawing;
using System.IO;

namespace RentaZo.Networking.Common.Security
{
	public static class SecurityResourceHelper
	{
		private static Icon userIcon = null;
		private static Icon groupIcon = null;

		public static Icon UserIcon
		{
			get
			{
				if (userIcon == null)
				{
					Assembly ass = Assembly.GetExecutingAssembly();
					// The name must match the embedded resource's manifest name exactly; otherwise
					// the stream is null and the Icon constructor throws.
					Stream iconStream = ass.GetManifestResourceStream("RentaZo.Networking.Common.SecurityGUI.user.ico");
					userIcon = new Icon(iconStream);
				}
				return userIcon;
			}
		}

		public static Icon GroupIcon
		{
			get
			{
				if (groupIcon == null)
				{
					Assembly ass = Assembly.GetExecutingAssembly();
					Stream iconStream = ass.GetManifestResourceStream("RentaZo.Networking.Common.SecurityGUI.group.ico");
					groupIcon = new Icon(iconStream);
				}
				return groupIcon;
			}
		}
	}
}

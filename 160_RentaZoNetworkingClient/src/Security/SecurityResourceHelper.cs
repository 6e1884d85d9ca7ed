/*
 * Loads two icons embedded in the executing assembly's manifest resources the first time UserIcon
 * or GroupIcon is read, and keeps each in a static field so later reads return the same Icon
 * instance.
 */
using System.Reflection;
using System.IO;
using System.Drawing;

namespace RentaZo.Networking.Client.Security
{
    public static class SecurityResourceHelper
    {
        private static Icon userIcon = null;
        private static Icon groupIcon = null;

        public static Icon UserIcon { 
            get
            {
                if (userIcon == null)
                {
                    Assembly assembly = Assembly.GetExecutingAssembly();
                    // The name must match the embedded resource's full manifest name, namespace
                    // included; GetManifestResourceStream returns null when no resource has that
                    // name.
                    Stream stream = assembly.GetManifestResourceStream("RentaZo.Networking.Client.Security.user.ico");
                    userIcon = new Icon(stream);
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
                    Assembly assembly = Assembly.GetExecutingAssembly();
                    Stream stream = assembly.GetManifestResourceStream("RentaZo.Networking.Client.Security.group.ico");
                    groupIcon = new Icon(stream);
                }
                return groupIcon;
            }
        }
    }
}

/*
 * Lazily loads the user and group icons from resources embedded in this assembly and keeps each
 * one in a static field, so later reads return the instance already loaded.
 */
using System.Drawing;
using System.Reflection;
using System.IO;

namespace RentaZo.Controls.Security
{
    public static class SecurityResourceHelper
    {
        private static Icon userIcon;
        private static Icon groupIcon;

        public static Icon UserIcon
        {
            get
            {
                if (userIcon == null)
                {
                    Assembly assembly = Assembly.GetExecutingAssembly();
                    // GetManifestResourceStream returns null when no resource has this exact name,
                    // and the Icon constructor then throws instead of producing an icon.
                    Stream stream = assembly.GetManifestResourceStream("RentaZo.Controls.Security.user.ico");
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
                    Stream stream = assembly.GetManifestResourceStream("RentaZo.Controls.Security.group.ico");
                    groupIcon = new Icon(stream);
                }
                return groupIcon;
            }
        }
    }
}

/*
 * Keeps the splash-screen setting as a value under the current user's registry subkey. Both key
 * properties open or create the same subkey with CreateSubKey, which opens it for writing, and
 * each access disposes its key right after use.
 */
using Microsoft.Win32;

namespace RentaZo.Project
{
    public abstract class RegistryManager
    {
        protected RegistryManager()
        {
        }

        private static RegistryKey RentaZoLiteRegistryKeyReadOnly
        {
            get { return Registry.CurrentUser.CreateSubKey(@"Software\Bridarix\RentaZo"); }
        }

        private static RegistryKey RentaZoLiteRegistryKeyReadWrite
        {
            get { return Registry.CurrentUser.CreateSubKey(@"Software\Bridarix\RentaZo"); }
        }

        /// <summary>Whether the splash screen shows at start (the appearance page's check box); shown unless set to 0.</summary>
        public static bool ShowSplashScreen
        {
            get
            {
                using (RegistryKey key = RentaZoLiteRegistryKeyReadOnly)
                {
                    object value = key.GetValue("ShowSplashScreen");
                    // A missing value or any non-zero number means the splash screen is shown.
                    return value == null || System.Convert.ToInt32(value) != 0;
                }
            }
            set
            {
                using (RegistryKey key = RentaZoLiteRegistryKeyReadWrite)
                {
                    // Stores 1 or 0 as an integer value, which is what the getter reads back.
                    key.SetValue("ShowSplashScreen", value ? 1 : 0);
                }
            }
        }
    }
}

using Microsoft.Win32;

namespace RentaZo.Project
{
    public abstract class RegistryManager
    {
        protected RegistryManager()
        {
        }

        /// <summary>
        /// Both properties call CreateSubKey, so even the read-only one creates the key under
        /// HKEY_CURRENT_USER when it is absent and opens it writable.
        /// </summary>
        private static RegistryKey RentaZoLiteRegistryKeyReadOnly
        {
            get { return Registry.CurrentUser.CreateSubKey(@"Software\Bridarix\RentaZo"); }
        }

        private static RegistryKey RentaZoLiteRegistryKeyReadWrite
        {
            get { return Registry.CurrentUser.CreateSubKey(@"Software\Bridarix\RentaZo"); }
        }
    }
}

/*
 * Turns two flags into one localized label in a multi-binding. If both flags are set it shows the
 * "All" text, if exactly one is set it shows "Some", and if neither is set it shows "No".
 * Converting back is not supported.
 */
using RentaZo.Common;
using RentaZo.Utils.Gui;
using System;
using System.Text;
using System.Windows;
using System.Windows.Data;

namespace RentaZo.ClientBackup.Wizard.Common
{
    class BackupReferenceResourcesConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Both inputs must be present and resolved. If the count is not two, or either binding
            // still yields UnsetValue, an empty string is shown instead.
            if (values.Length == 2 && values[0] != DependencyProperty.UnsetValue && values[1] != DependencyProperty.UnsetValue)
            {
                // The first value is read as attached and the second as linked. The checks below
                // are symmetric, so swapping the two inputs gives the same label.
                bool attached = (bool)values[0];
                bool linked = (bool)values[1];

                if (attached && linked) return RentaZoResourceManager.Instance.GetString("BackupWizard.LocalProjects.BackupReferenceResources.All");
                if (attached || linked) return RentaZoResourceManager.Instance.GetString("BackupWizard.LocalProjects.BackupReferenceResources.Some");

                return RentaZoResourceManager.Instance.GetString("BackupWizard.LocalProjects.BackupReferenceResources.No");
            }

#pragma warning disable CS8603 // Possible null reference return.
            return "";
#pragma warning restore CS8603 // Possible null reference return.
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

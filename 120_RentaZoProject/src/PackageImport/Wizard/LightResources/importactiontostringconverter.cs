/*
 * Turns an ImportActionTypes value into a localized display string for WPF bindings by looking up
 * one resource key per action. Any other input, including null or an unlisted enum value, returns
 * DependencyProperty.UnsetValue so the binding falls back to its own default. Converting back is
 * not supported.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using RentaZo.Common;

namespace RentaZo.Project.PackageImport.Wizard.LightResources
{
	internal class ImportActionToStringConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value is not ImportActionTypes importAction)
			{
				return DependencyProperty.UnsetValue;
			}

			switch (importAction)
			{
				case ImportActionTypes.Add:
					return RentaZoResourceManager.Instance.GetString("ImportPackageWizard.LightResources.ImportAction.Add");

				case ImportActionTypes.Replace:
					return RentaZoResourceManager.Instance.GetString("ImportPackageWizard.LightResources.ImportAction.Replace");

				default:
					return DependencyProperty.UnsetValue;
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}

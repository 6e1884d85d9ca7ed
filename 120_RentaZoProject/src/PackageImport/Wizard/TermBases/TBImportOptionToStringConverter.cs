/*
 * One-way WPF converter that turns a termbase import option into its localized label, with one
 * resource string for each option.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using RentaZo.Common;

namespace RentaZo.Project.PackageImport.Wizard.TermBases
{
	internal class TBImportOptionToStringConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			TBImportOption option;
			// Anything that is not an option, including null, yields UnsetValue, so the binding
			// falls back instead of showing text.
			if (value is TBImportOption)
				option = (TBImportOption)value;
			else
				return DependencyProperty.UnsetValue;

			switch (option)
			{
				case TBImportOption.DoNotImport:
					return RentaZoResourceManager.Instance.GetString("ImportPackageWizard.Termbases.ImportOptions.DoNotImport");
				case TBImportOption.CreateNew:
					return RentaZoResourceManager.Instance.GetString("ImportPackageWizard.Termbases.ImportOptions.CreateNew");
				case TBImportOption.ImportIntoTB:
					return RentaZoResourceManager.Instance.GetString("ImportPackageWizard.Termbases.ImportOptions.ImportIntoTB");
				case TBImportOption.Link:
					return RentaZoResourceManager.Instance.GetString("ImportPackageWizard.Termbases.ImportOptions.Link");
				default:
					return DependencyProperty.UnsetValue;
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// The labels are for display only, so converting back is not supported.
			throw new NotSupportedException();
		}
	}
}

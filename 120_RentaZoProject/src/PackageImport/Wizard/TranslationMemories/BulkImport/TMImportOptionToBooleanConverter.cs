/*
 * Maps an import option to a radio button's checked state: the button is checked when the option's
 * name equals the string parameter, for example ImportIntoTM with parameter "ImportIntoTM".
 * Unchecking returns DoNothing, so only the button being checked sets the option.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace RentaZo.Project.PackageImport.Wizard.TranslationMemories.BulkImport
{
	internal class TMImportOptionToBooleanConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (!(value is TMImportOption) || !(parameter is string optionName))
				return false;

			return value.ToString() == optionName;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (!(value is bool isChecked) || !isChecked || !(parameter is string optionName))
				return Binding.DoNothing;

			return Enum.Parse(typeof(TMImportOption), optionName);
		}
	}
}

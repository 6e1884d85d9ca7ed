/*
 * One-way converter that labels a project translation memory by its role, using localized master
 * and working strings.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using RentaZo.Common;

namespace RentaZo.Project.PackageImport.Wizard.TranslationMemories.ImportDialog
{
	internal class ProjectTMItemToTypeStringConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var tmItem = value as ProjectTranslationMemoryItem;
			if (tmItem == null)
				return DependencyProperty.UnsetValue;

			var masterString = RentaZoResourceManager.Instance.GetString("ImportPackageWizard.TranslationMemories.TMType.Master");
			var workingString = RentaZoResourceManager.Instance.GetString("ImportPackageWizard.TranslationMemories.TMType.Working");
			// A memory that is both gets both labels joined by " / ", master first. One that is
			// neither gets an empty string, and a value that is not an item yields UnsetValue.
			if (tmItem.IsMaster && tmItem.IsPrimary)
				return masterString + " / " + workingString;
			if (tmItem.IsMaster)
				return masterString;
			if (tmItem.IsPrimary)
				return workingString;

			return string.Empty;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}

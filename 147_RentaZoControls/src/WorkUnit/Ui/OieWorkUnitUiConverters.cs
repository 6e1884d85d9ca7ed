/*
 * Two WPF multi-value converters map a work-unit status to a resource on a FrameworkElement: one
 * picks a background brush, the other an image. Both expect the element in values[0] and the
 * status in values[1], and return UnsetValue when either is missing or has the wrong type.
 * Downloading, Error, Finished and Warning each have their own key, and every other status falls
 * back to the Working resource. Neither converter converts back.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace RentaZo.Controls.WorkUnit.Ui
{
	public class StatusColorConverter : IMultiValueConverter
	{
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			FrameworkElement fe = values[0] as FrameworkElement;
			if (fe == null)
			{
				return DependencyProperty.UnsetValue;
			}

			// The as cast to a nullable gives null for a value of another type as well as for
			// null, so both take the UnsetValue path.
			OieWorkUnitStatus? oieStatus = values[1] as OieWorkUnitStatus?;
			if (oieStatus == null)
			{
				return DependencyProperty.UnsetValue;
			}

			if (oieStatus == OieWorkUnitStatus.Downloading)
			{
				// The Resources indexer searches only this element's dictionary and its merged
				// dictionaries, not ancestors, and returns null for a missing key.
				return fe.Resources["WorkUnitDownloadingBackgroundBrush"];
			}
			else if (oieStatus == OieWorkUnitStatus.Error)
			{
				return fe.Resources["WorkUnitErrorBackgroundBrush"];
			}
			else if (oieStatus == OieWorkUnitStatus.Finished)
			{
				return fe.Resources["WorkUnitFinishedBackgroundBrush"];
			}
			else if (oieStatus == OieWorkUnitStatus.Warning)
			{
				return fe.Resources["WorkUnitWarningBackgroundBrush"];
			}
			else
			{
				// Any status not listed above, including enum values added later, gets the working
				// brush.
				return fe.Resources["WorkUnitWorkingBackgroundBrush"];
			}
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			// Bindings that use this converter must be one-way, because a two-way update throws.
			throw new NotImplementedException();
		}
	}

	public class StatusImageConverter : IMultiValueConverter
	{
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			FrameworkElement fe = values[0] as FrameworkElement;
			if (fe == null)
			{
				return DependencyProperty.UnsetValue;
			}

			OieWorkUnitStatus? oieStatus = values[1] as OieWorkUnitStatus?;
			if (oieStatus == null)
			{
				return DependencyProperty.UnsetValue;
			}

			if (oieStatus == OieWorkUnitStatus.Downloading)
			{
				// The key lookup follows the same rules as in StatusColorConverter.
				return fe.Resources["ImageDownloading"];
			}
			else if (oieStatus == OieWorkUnitStatus.Error)
			{
				return fe.Resources["ImageError"];
			}
			else if (oieStatus == OieWorkUnitStatus.Finished)
			{
				return fe.Resources["ImageFinished"];
			}
			else if (oieStatus == OieWorkUnitStatus.Warning)
			{
				return fe.Resources["ImageWarning"];
			}
			else
			{
				return fe.Resources["ImageWorking"];
			}
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			// As above, only one-way bindings are supported.
			throw new NotImplementedException();
		}
	}
}

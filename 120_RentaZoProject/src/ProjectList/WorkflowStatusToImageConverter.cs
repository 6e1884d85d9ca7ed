/*
 * Picks a workflow-status icon from the resources of the first binding value, for the project item
 * in the second, and returns UnsetValue on wrong types. The first check that matches wins: in
 * quoting, then wrapped up, then reviewer 2, reviewer 1 and translator progress, then empty or
 * unknown.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace RentaZo.Project.ProjectList
{
	/// <summary>
	/// Converts <see cref="ProjectItemViewModel"/> to <see cref="ImageSource"/>.
	/// </summary>
	public class WorkflowStatusToImageConverter : IMultiValueConverter
	{
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			FrameworkElement fe = values[0] as FrameworkElement; // we need the FrameworkElement for accessing local resources
			if (fe == null) return DependencyProperty.UnsetValue;

			ProjectItemViewModel item = values[1] as ProjectItemViewModel;
			if (item == null) return DependencyProperty.UnsetValue;

			if (item.Model.RemoteProjectInfo != null && item.Model.RemoteProjectInfo.IsInQuoting)
			{
				return fe.Resources["ImageStatusInQuoting"];
			}
			if (item.Model.RemoteProjectInfo != null && item.Model.RemoteProjectInfo.IsWrappedUp)
			{
				return fe.Resources["ImageStatusWrappedUp"];
			}
			else if (item.ProgressReviewer2 == 100.0)
			{
				return fe.Resources["ImageStatusReview2Finished"];
			}
			else if (item.ProgressReviewer1 == 100.0)
			{
				return fe.Resources["ImageStatusReview1Finished"];
			}
			else if (item.ProgressTranslator == 100.0)
			{
				return fe.Resources["ImageStatusTranslationFinished"];
			}
			else if (item.ProgressTranslator > 0.0)
			{
				return fe.Resources["ImageStatusTranslationInProgress"];
			}
			else if (item.SizeInSegments == 0)
			{
				return fe.Resources["ImageStatusEmpty"];
			}
			else
			{
				return fe.Resources["ImageStatusUnknown"];
			}
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}

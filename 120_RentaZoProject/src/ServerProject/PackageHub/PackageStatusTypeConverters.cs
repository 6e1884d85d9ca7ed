/*
 * Converts package statuses for the list's status display. One converter combines a status and a
 * timestamp into localized text, and the other picks the matching image from the application
 * resources. Both convert one way only, and converting back throws.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;

using RentaZo.Common;

namespace RentaZo.Project.ServerProject.PackageHub
{
	/// <summary>
	/// Expects the bound values in the order status, then timestamp.
	/// </summary>
	internal class PackageStatusConverter : IMultiValueConverter
	{
		public object? Convert(object[]? values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (DesignerProperties.GetIsInDesignMode(new DependencyObject()))
			{
				// At design time we don't show the status column.

				return null;
			}

			// When none of the bound values is available, it returns no text instead of throwing.
			if (values.All(val => val == DependencyProperty.UnsetValue))
			{
				return null;
			}

			// Anything other than exactly a status followed by a DateTime is rejected with an
			// exception. A pair with only one unset value therefore still throws.
			if (values.Length != 2 || !(values[0] is PackageStatus) || !(values[1] is DateTime))
			{
				throw new NotImplementedException("Invalid parameters");
			}

			PackageStatus packageStatus = (PackageStatus)values[0];

			switch (packageStatus)
			{
				// NotCreatedYet shows no timestamp; every other known status passes the DateTime
				// as the format argument of its resource text.
				case PackageStatus.NotCreatedYet:
					return RentaZoResourceManager.Instance.GetTrickyString("PackageView.Status.NotCreatedYet");
				case PackageStatus.Created:
					return string.Format(RentaZoResourceManager.Instance.GetTrickyString("PackageView.Status.Created"), (DateTime)values[1]);
				case PackageStatus.Downloaded:
					return string.Format(RentaZoResourceManager.Instance.GetTrickyString("PackageView.Status.Downloaded"), (DateTime)values[1]);
				case PackageStatus.PartiallyDelivered:
					return string.Format(RentaZoResourceManager.Instance.GetTrickyString("PackageView.Status.PartiallyDelivered"), (DateTime)values[1]);
				case PackageStatus.Delivered:
					return string.Format(RentaZoResourceManager.Instance.GetTrickyString("PackageView.Status.Delivered"), (DateTime)values[1]);
				case PackageStatus.FailedDelivery:
					return string.Format(RentaZoResourceManager.Instance.GetTrickyString("PackageView.Status.FailedDelivery"), (DateTime)values[1]);
				// Status values without a case produce no text.
				default:
					return null;
			}
		}

		public object?[] ConvertBack(object? value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}

	public class PackageStatusImageConverter : IValueConverter
	{
		public object? Convert(object? value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Only a PackageStatus is accepted, so null or any other type throws.
			if (!(value is PackageStatus))
			{
				throw new NotImplementedException("PackageStatusImageConverter can only convert from PackageStatus");
			}

			PackageStatus packageStatus = (PackageStatus)value;

			switch (packageStatus)
			{
				case PackageStatus.NotCreatedYet:
					return System.Windows.Application.Current.Resources["NotCreatedYetImage"];
				// Created and Downloaded share one image.
				case PackageStatus.Created:
				case PackageStatus.Downloaded:
					return System.Windows.Application.Current.Resources["DownloadedStatusImage"];
				case PackageStatus.PartiallyDelivered:
					return System.Windows.Application.Current.Resources["PartiallyDeliveredStatusImage"];
				case PackageStatus.Delivered:
					return System.Windows.Application.Current.Resources["DeliveredStatusImage"];
				case PackageStatus.FailedDelivery:
					return System.Windows.Application.Current.Resources["FailedDeliveryStatusImage"];
				// Other values return null, so no image is shown.
				default:
					return null;
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}

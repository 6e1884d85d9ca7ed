/*
 * Turns a DeliveryResult into display text for a WPF binding, in the same shape as
 * DeliveryDocumentResultConverter but with its own resource keys. Convert returns null for null
 * and throws for any other type. It maps three failure members to keys read through
 * GetTrickyString and the rest to null. ConvertBack always throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using RentaZo.Common;
using RentaZoOriginalNamespace = RentaZo.Networking.Common.PackageHub;

namespace RentaZo.Project.ServerProject.PackageHub
{
    internal class DeliveryResultConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unlike DeliveryDocumentResultConverter, a missing value returns null here instead of
            // throwing.
            if (value == null)
            {
                return null;
            }
            if (!(value is RentaZoOriginalNamespace.DeliveryResult))
            {
                throw new System.NotImplementedException("DeliveryResultConverter can only convert from DeliveryResult");
            }
            switch ((RentaZoOriginalNamespace.DeliveryResult)value)
            {
                case RentaZoOriginalNamespace.DeliveryResult.InvalidPackage:
                    return RentaZoResourceManager.Instance.GetTrickyString("DeliveryView.DeliveryResult.FailedInvalidPackage");
                case RentaZoOriginalNamespace.DeliveryResult.WrongProject:
                    return RentaZoResourceManager.Instance.GetTrickyString("DeliveryView.DeliveryResult.FailedWrongProject");
                case RentaZoOriginalNamespace.DeliveryResult.RejectedPartialDelivery:
                    return RentaZoResourceManager.Instance.GetTrickyString("DeliveryView.DeliveryResult.FailedPartialDelivery");
                // Every other member, including any number cast to the enum that matches no
                // member, gives null, so no text is shown for it.
                default:
                    return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }
    }
}

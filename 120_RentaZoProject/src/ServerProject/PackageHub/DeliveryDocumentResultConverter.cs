/*
 * Turns a ServerDeliveryDocumentResult into display text for a WPF binding. Convert first checks
 * the value's type. It then maps three enum members to fixed keys passed to
 * RentaZoResourceManager.Instance.GetTrickyString, and every other member to null. ConvertBack
 * always throws, so only one-way conversion works.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using RentaZo.Common;
using RentaZoOriginalNamespace = RentaZo.Networking.Common.PackageHub;


namespace RentaZo.Project.ServerProject.PackageHub
{
    internal class DeliveryDocumentResultConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value also fails this type test, so null input throws here instead of
            // returning null.
            if (!(value is RentaZoOriginalNamespace.ServerDeliveryDocumentResult))
            {
                throw new System.NotImplementedException("DeliveryDocumentResultConverter can only convert from ServerDeliveryDocumentResult");
            }
            switch ((RentaZoOriginalNamespace.ServerDeliveryDocumentResult)value)
            {
                case RentaZoOriginalNamespace.ServerDeliveryDocumentResult.InvalidContent:
                    return RentaZoResourceManager.Instance.GetTrickyString("DeliveryDocumentView.ServerDeliveryDocumentResult.InvalidContent");
                case RentaZoOriginalNamespace.ServerDeliveryDocumentResult.NotLongerAssigned:
                    return RentaZoResourceManager.Instance.GetTrickyString("DeliveryDocumentView.ServerDeliveryDocumentResult.NoLongerAssigned");
                case RentaZoOriginalNamespace.ServerDeliveryDocumentResult.RejectedPartialDelivery:
                    return RentaZoResourceManager.Instance.GetTrickyString("DeliveryDocumentView.ServerDeliveryDocumentResult.RejectedPartialDelivery");
                // Any other member, including a number cast to the enum that matches no member,
                // yields null, so the binding shows no text for it.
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

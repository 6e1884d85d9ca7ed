/*
 * One-way WPF value converter that maps a ServerDeliveryDocumentResult to one of two image
 * resources, looked up by key in the running application's resource dictionary. ConvertBack is not
 * supported and throws.
 */
using System;
using System.Windows.Data;
using System.Globalization;

using RentaZo.Networking.Common.PackageHub;

namespace RentaZo.Project.ServerProject.PackageHub
{
  public class DeliveryDocumentResultImageConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // Any other input, null included, throws instead of falling back to a default image.
      if (!(value is ServerDeliveryDocumentResult))
        throw new NotImplementedException("DeliveryDocumentResultImageConverter can only convert from ServerDeliveryDocumentResult");

      ServerDeliveryDocumentResult parsed = (ServerDeliveryDocumentResult)value;

      switch (parsed)
      {
        // NotAvailable, Partial and Failure share the fail image, so a partly delivered document
        // looks the same as a failed one.
        case ServerDeliveryDocumentResult.NotAvailable:
        case ServerDeliveryDocumentResult.Partial:
        case ServerDeliveryDocumentResult.Failure:
          return System.Windows.Application.Current.Resources["DeliveredDocumentFail"];
        case ServerDeliveryDocumentResult.Success:
          return System.Windows.Application.Current.Resources["DeliveredDocumentSuccess"];
        // Enum values not listed above yield no image.
        default:
          return null;
      }
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotImplementedException();
    }
  }
}

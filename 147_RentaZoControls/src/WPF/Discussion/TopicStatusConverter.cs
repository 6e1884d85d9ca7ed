/*
 * Converts a topic status into the matching status image for WPF bindings, looking each image up
 * by key in the application-wide resources on every call. Conversion works one way only.
 */
using GalaSoft.MvvmLight.Threading;
using RentaZo.Common;
using RentaZo.Controls.Discussion;
using RentaZo.Controls.WPF.Discussion;
using RentaZo.Networking.Common.Discussion;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace RentaZo.Controls.WPF.Discussion
{
    internal class TopicStatusConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any value that is not a TopicStatus, null included, throws instead of returning a
            // fallback image.
            if (!(value is TopicStatus))
                throw new NotImplementedException("TopicStatusConverter can only convert from TopicStatus");

            TopicStatus topicStatus = (TopicStatus)value;
            switch (topicStatus)
            {
                case TopicStatus.Open:
                    return System.Windows.Application.Current.Resources["TopicStatusOpenImage"];
                case TopicStatus.Resolved:
                    return System.Windows.Application.Current.Resources["TopicStatusResolvedImage"];
                case TopicStatus.Closed:
                    return System.Windows.Application.Current.Resources["TopicStatusClosedImage"];
                // A TopicStatus value other than Open, Resolved or Closed also throws rather than
                // returning null.
                default:
                    throw new ApplicationException("Unexpected case");
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}

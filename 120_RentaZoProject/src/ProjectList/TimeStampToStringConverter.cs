/*
 * Formats a TimeStamp as local time for display, and gives "n/a" for a null or minimum stamp.
 */
using Bridarix.Utils;
using System;
using System.Globalization;
using System.Windows.Data;

namespace RentaZo.Project.ProjectList
{
	/// <summary>
	/// Converts a Bridarix.Utils.TimeStamp to a string using short date and time format.
	/// </summary>
	public class TimeStampToStringConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			TimeStamp timeStamp = value as TimeStamp;
			if (timeStamp == null || timeStamp.IsMinTimeStamp)
			{
				return "n/a";
			}

			bool dateAndTime;
			// A parameter that parses as true, such as "True", selects the short date-and-time
			// pattern "g". Anything else, including null or text that does not parse, gives the
			// short date "d".
			if (parameter != null && bool.TryParse(parameter.ToString(), out dateAndTime) && dateAndTime)
			{
				return timeStamp.AsLocalDateTime().ToString("g", CultureInfo.CurrentCulture);
			}

			return timeStamp.AsLocalDateTime().ToString("d", CultureInfo.CurrentCulture);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}

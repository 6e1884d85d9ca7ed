using System;
using RentaZo.Networking.Common.ServerProject;

namespace RentaZo.Project.Dialogs.LanguageTerminal.AvailabilityCalendar.FilterControl
{
    public class FilterControlData
    {
        /// <summary>
        /// The filter data received for the availability calendar.
        /// </summary>
        public readonly GetAvailabilityCalendarFilterDataResponse FilterData;

        #region Private fields

        /// <summary>
        /// Indicates when the object has been created
        /// </summary>
        private DateTime creationTime;

        #endregion

        /// <summary>
        /// Ctor.
        /// </summary>
        public FilterControlData(GetAvailabilityCalendarFilterDataResponse getAvailabilityCalendarFilterDataResponse)
        {
            FilterData = getAvailabilityCalendarFilterDataResponse;
            creationTime = DateTime.Now;
        }

        /// <summary>
        /// Is one hour passed since creation?
        /// </summary>
        public bool IsOlderThanOneHour()
        {
            // Uses local time, so a clock change can shorten or lengthen the one hour cache.
            return creationTime.AddMinutes(60) < DateTime.Now;
        }
    }
}

/*
 * Serializable notice with a time stamp, a header and a message text, all settable without checks;
 * a TimeStamp that is never set stays DateTime.MinValue.
 */
using System;

namespace RentaZo.Networking.Common.ServerConfig
{
	[Serializable]
    public class AdminNotificationMessage
    {
		private DateTime timeStamp;

		public DateTime TimeStamp
        {
			get { return timeStamp; }
			set { timeStamp = value; }
		}

        private string header;

        public string Header
        {
            get { return header; }
            set { header = value; }
        }

        private string message;

        public string Message
        {
            get { return message; }
            set { message = value; }
        }
    }
}

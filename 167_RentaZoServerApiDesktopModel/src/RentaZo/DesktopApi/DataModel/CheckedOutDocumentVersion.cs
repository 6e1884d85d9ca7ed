using System;
using System.ServiceModel;
using System.Timers;

using RentaZo.DesktopApi.DataModel;


namespace RentaZo.DesktopApi.DataModel
{
    /// <summary>
    /// The result of checking out a document version.
    /// </summary>
    public class CheckedOutDocumentVersion
    {
		/// <summary>
		/// The status of the check-out result. This will be null if the check-out was successful.
		/// </summary>
		public string StatusMessage { get; set; }

        /// <summary>
        /// Checked out document version content. If <see cref="StatusMessage"/> is not null, this can be null too.
        /// </summary>
        public byte[] Version { get; set; }
    }
}

/*
 * Wraps the single DeliverWithQAErrorsEnabled switch in its own data contract so it can nest
 * inside ProjectOptions.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Options
{
	[DataContract]
	public class QAOptions
	{
		[DataMember]
		public bool DeliverWithQAErrorsEnabled { get; private set; }

		public QAOptions(bool deliverWithQAErrorsEnabled)
		{
			DeliverWithQAErrorsEnabled = deliverWithQAErrorsEnabled;
		}
	}
}

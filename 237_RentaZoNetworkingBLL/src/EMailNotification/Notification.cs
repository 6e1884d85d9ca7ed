/*
 * Defines an attribute that pairs a placeholder string with the types it may be used on. It also
 * declares an internal interface with a single Start method and a public list of message kinds.
 */
#region Using directives

using System;
using RentaZo.Common;
using System.Net.Mail;
using System.Net.Mime;
using System.Xml.Xsl;
using System.Net.NetworkInformation;
using RentaZo.MTInterfaces;

#endregion

namespace RentaZo.Networking.BLL.EMailNotification
{
	public class PlaceHolder : Attribute
	{
		/// <summary>
		/// Types a placeholder can be used on
		/// </summary>
		private readonly Type[] _types;
		public Type[] Types { get { return _types; } }

		private readonly string _placeHolderValue;
		public string PlaceHolderValue { get { return _placeHolderValue; } }

		/// <summary>
		/// When called with only the value, params makes Types an empty array rather than null.
		/// </summary>
		public PlaceHolder(string placeHolderValue, params Type[] types)
		{
			_placeHolderValue = placeHolderValue;
			_types = types;
		}
	}

	interface INotificationFunction
	{
		void Start();
	}

	public enum MessageTypes
	{
		Distribution,
		WorkForward,
		DocumentStatusChanged,
		ProjectStatusChanged,
		UserAssignedTo,
		UserTakenFrom,
		FeedbackToTranslator,
		WorkflowStatusChanged,
		DeadlineChanged,
		WorkReturn
	}
}

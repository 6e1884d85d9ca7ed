/*
 * Wraps one gateway event record and turns its fields into display text for a list or grid.
 * Numeric severity, event type and item type codes are mapped to localized resource strings, with
 * "n/a" for any code outside the known range. Every property reads the wrapped record at the
 * moment it is accessed and nothing is cached, so each read reflects the record's current state.
 */
using RentaZo.Common;
using RentaZo.Networking.Common.CMSGateway;
using System.Windows.Documents;

namespace RentaZo.Project.ServerProject.CMSGateway
{
	internal class CGEventViewModel
	{
		/// <summary>
		/// The wrapped record is fixed at construction and every property reads from it.
		/// </summary>
		private readonly CGEventInfo eventInfo;
		public int Id
		{
			get
			{
				return this.eventInfo.Id;
			}
		}
		public string Timestamp
		{
			get
			{
				// Converts the stored time to the machine's local time zone, then formats it with
				// the current culture's default date and time pattern.
				return this.eventInfo.Timestamp.ToLocalTime().ToString();
			}
		}
		public string Severity
		{
			get
			{
				// Only codes 0, 1 and 2 have names; for example, 3 or 255 falls through to "n/a".
				// These codes match the severity filter values offered by CGEventsViewModel.
				byte severity = this.eventInfo.Severity;
				if (severity == 0)
				{
					return RentaZoResourceManager.Instance.GetString("CGEventViewModel.EventSeverities.Info");
				}
				if (severity == 1)
				{
					return RentaZoResourceManager.Instance.GetString("CGEventViewModel.EventSeverities.Warning");
				}
				if (severity != 2)
				{
					return "n/a";
				}
				return RentaZoResourceManager.Instance.GetString("CGEventViewModel.EventSeverities.Error");
			}
		}
		public string ProjectName
		{
			get
			{
				// Events without a related project show "n/a" rather than an empty cell.
				if (this.eventInfo.RelatedProject != null)
				{
					return this.eventInfo.RelatedProject.ProjectName;
				}
				return "n/a";
			}
		}
		public string EventType
		{
			get
			{
				// Codes 0 to 9 use the same resource keys and order as the event type filter in
				// CGEventsViewModel, so a code and its filter entry always show the same text.
				switch (this.eventInfo.EventType)
				{
				case 0:
					return RentaZoResourceManager.Instance.GetString("CGEventViewModel.EventTypes.JobsBecameCompleted");
				case 1:
					return RentaZoResourceManager.Instance.GetString("CGEventViewModel.EventTypes.JobsReadyForDelivery");
				case 2:
					return RentaZoResourceManager.Instance.GetString("CGEventViewModel.EventTypes.JobDelivered");
				case 3:
					return RentaZoResourceManager.Instance.GetString("CGEventViewModel.EventTypes.DeliveryFailed");
				case 4:
					return RentaZoResourceManager.Instance.GetString("CGEventViewModel.EventTypes.OrderReceived");
				case 5:
					return RentaZoResourceManager.Instance.GetString("CGEventViewModel.EventTypes.NewJobsWaiting");
				case 6:
					return RentaZoResourceManager.Instance.GetString("CGEventViewModel.EventTypes.ProjectCreated");
				case 7:
					return RentaZoResourceManager.Instance.GetString("CGEventViewModel.EventTypes.ContentImported");
				case 8:
					return RentaZoResourceManager.Instance.GetString("CGEventViewModel.EventTypes.ProjectCreationFailed");
				case 9:
					return RentaZoResourceManager.Instance.GetString("CGEventViewModel.EventTypes.ContentImportFailed");
				default:
					return "n/a";
				}
			}
		}
		public string ItemType
		{
			get
			{
				// Unlike ProjectName, there is no fallback when RelatedItem is null, so this
				// getter expects every event to carry a related item.
				switch (this.eventInfo.RelatedItem.ItemType)
				{
				case 0:
					return RentaZoResourceManager.Instance.GetString("CGEventViewModel.ItemTypes.Connection");
				case 1:
					return RentaZoResourceManager.Instance.GetString("CGEventViewModel.ItemTypes.Workflow");
				case 2:
					return RentaZoResourceManager.Instance.GetString("CGEventViewModel.ItemTypes.Order");
				case 3:
					return RentaZoResourceManager.Instance.GetString("CGEventViewModel.ItemTypes.Job");
				default:
					return "n/a";
				}
			}
		}
		public string ItemName
		{
			get
			{
				return this.eventInfo.RelatedItem.ItemName;
			}
		}
		public string ConnectionName
		{
			get
			{
				// Reads RelatedConnection directly, so this getter also expects every event to
				// carry a related connection.
				return this.eventInfo.RelatedConnection.ConnectionName;
			}
		}
		public InlineCollection Details
		{
			get
			{
				// The helper is called again on every read of this property.
				return CGEventDetailsHelper.GetDetails(this.eventInfo);
			}
		}
		public CGEventViewModel(CGEventInfo eventInfo)
		{
			this.eventInfo = eventInfo;
		}
	}
}

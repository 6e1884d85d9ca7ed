#pragma warning disable 1591

namespace RentaZo.Networking.DAL
{
	using System.Data.Linq.Mapping;

	/// <summary>
	/// The Document table's workflow status column, written from 237's WorkflowStatusChanged notification, which reads it
	/// (a byte, one of that part's WorkFlowStatusType values) to compare it with the status the document is about to get.
	/// </summary>
	public partial class Document
	{
		private byte _WorkFlowStatus;

		[Column(Storage = "_WorkFlowStatus", DbType = "TinyInt NOT NULL")]
		public byte WorkFlowStatus
		{
			get
			{
				return this._WorkFlowStatus;
			}
			set
			{
				if (this._WorkFlowStatus != value)
				{
					this.SendPropertyChanging();
					this._WorkFlowStatus = value;
					this.SendPropertyChanged("WorkFlowStatus");
				}
			}
		}
	}
}

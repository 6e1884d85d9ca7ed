/*
 * Adapts ConnectionInfo objects for display in a bindable, sortable list. Each wrapper holds one
 * ConnectionInfo and turns its fields into strings each time they are read, and the static factory
 * wraps a whole sequence in its original order.
 */
using RentaZo.Common.Data;
using System;
using System.ComponentModel;
using System.Collections.Generic;
using RentaZo.CP.Common.MgtInterface;
using RentaZo.CP.Common;

namespace RentaZo.CP.Client
{
	public class ConnectionInfoGui
	{
		public ConnectionInfo ConnectionInfo { get; private set; }

		public string ConnectorName { 
			get
			{
				// The friendly name is looked up again on every read, so it follows connectors
				// that are added or removed later. An id with no matching connector displays as
				// "Unknown (id)".
				Connectors.Interfaces.ConnectorDirector connector = ConnectorManager.Instance.GetConnector(ConnectionInfo.ConnectorId);
				if (connector == null)
					return String.Format("Unknown ({0})", ConnectionInfo.ConnectorId);

				return connector.GetConnectorInfo().FriendlyName;
			}
		}
		public string Name { get { return ConnectionInfo.Name; } }
		public string Description { get { return ConnectionInfo.Description; } }
		/// <summary>
		/// Any value other than Poll displays as "Push changes".
		/// </summary>
		public string UpdateMethod { get { return ConnectionInfo.UpdateMethod == RentaZo.CP.Common.MgtInterface.UpdateMethod.Poll ? "Poll" : "Push changes"; } }
		
		public ConnectionInfoGui(ConnectionInfo connectionInfo)
		{
			ConnectionInfo = connectionInfo;
		}

		public static SortableBindingList<ConnectionInfoGui> GetSortableBindingList(IEnumerable<ConnectionInfo> connectionInfos)
		{
			SortableBindingList<ConnectionInfoGui> sortableBindingList = new SortableBindingList<ConnectionInfoGui>();
			foreach(ConnectionInfo connectionInfo in connectionInfos)
			{
				// The result has one wrapper per input item, and an empty sequence yields an empty
				// list.
				sortableBindingList.Add(new ConnectionInfoGui(connectionInfo));
			}

			return sortableBindingList;
		}
	}
}

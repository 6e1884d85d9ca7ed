using System;
using System.Collections.Generic;
using RentaZo.CP.Common.MgtInterface;

namespace RentaZo.CP.Client.Controls.ConnectionProperties
{
	/// <summary>
	/// One tab of the connection properties dialog: Validate adds its messages and returns false on
	/// a problem; Finish writes the tab's values into the connection.
	/// Written from its caller (ConnectionPropertiesForm); no part holds it.
	/// </summary>
	public interface IConnectionPropertiesTab
	{
		bool Validate(List<string> errorMessages);
		void Finish();
	}

	/// <summary>
	/// The connector chosen on the general tab, which the other tabs depend on.
	/// </summary>
	public interface IGetConnectorParams
	{
		string ConnectorId { get; }
		ConnectionParam[] GetConnectionParams();
		bool SupportsImportSettings();
		event EventHandler ConnectorChanged;
	}
}

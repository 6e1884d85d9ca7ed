namespace RentaZo.Common.Interfaces
	{
	/// <summary>
	/// A delegete for selecting the server.
	/// </summary>
	/// <param name="serverUrl">Server's URL.</param>
	public delegate void SelectedServerChangedDelegate ( string serverUrl ); // you must not dare to call methods within the scope of this event
	}

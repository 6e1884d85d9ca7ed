namespace RentaZo.Common.Interfaces
	{
	/// <summary>
	/// A delegate for the application shutdown.
	/// </summary>
	public delegate void ApplicationShutdownDelegate ( );

	/// <summary>
	/// An application interface.
	/// </summary>
	public interface IApplication
		{
		/// <summary>
		/// An event after closing the application.
		/// </summary>
		event ApplicationShutdownDelegate ApplicationShutdown;

		/// <summary>
		/// Returns the current project.
		/// </summary>
		IProject CurrentProject { get; }

		/// <summary>
        /// Returns the currently selected server.
        /// </summary>
        string SelectedServerOnMainWindow { get; }

        /// <summary>
        /// Raised when the selected server changes.
        /// </summary>
        event SelectedServerChangedDelegate SelectedServerChanged;


		/// <summary>
		/// <para>Tells whether the server project management is active and contains at least one document.</para>
		/// </summary>
		bool ServerProjectManagementActiveAndContainsAnyDocument { get; }

        /// <summary>
        /// <para>The server forget login.</para>
        /// </summary>
        /// <param name="serverAddress">Address of the server.</param>
        /// <param name="ownerControl">The window.</param>
        /// <returns><c>true</c> when it was successful, otherwise <c>false</c>.</returns>
		bool ForgetLogin ( string serverAddress, object ownerControl );
		}
	}

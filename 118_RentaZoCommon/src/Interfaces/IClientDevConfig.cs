namespace RentaZo.Common.Interfaces
	{
	/// <summary>
	/// Developer configurations.
	/// </summary>
	public interface IClientDevConfig
		{
		/// <summary>
		/// Returns whether to run without certificate revocation check.
		/// </summary>
		bool NoCertRevocationCheck { get; }	// only use it on client side, server side setting is separate and server automatically ignores this
		/// <summary>
		/// Returns whether to run without certificate checks.
		/// </summary>
		bool NoCertChecks { get; }


		/// <summary>
		/// Returns whether to show dashboard test functions.
		/// </summary>
		bool ShowDashboardTestFunctions { get; }


		/// <summary>
		/// Returns whether to run diagnosing measurement.
		/// </summary>
		bool DiagnosticMeasurementIsEnabled { get; }
		/// <summary>
		/// Returns the number of measurement results.
		/// </summary>
		ushort DiagnosticMeasurementResultCount { get; }



		/// <summary>
		/// Returns whether to load plugins even if unsigned.
		/// </summary>
		bool LoadUnsignedPlugins { get; }


        /// <summary>
        /// Returns the path of RIGI viewer.
        /// </summary>
        string RigiViewerPath { get; }


		/// <summary>
		/// To test telemetry with enabled sending notifications etc. over localhost.
		/// </summary>
		bool TelemetryTestMode { get; }

        /// <summary>
        /// To test connectivity with Hey!rentaZo plugin using websocket.
        /// </summary>
        bool TestHeyRentaZoWithWebSocketClient { get; }
		}
	}

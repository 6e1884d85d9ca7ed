using System;
using System.Collections.Generic;
using System.Linq;
namespace RentaZo.Common.WCFCommunication.Compatibility
{
	[Serializable]
	public class ApiClientConnectionSettings : IApiClientConnectionConfiguration
	{
		/// <summary>
		/// Defaults are 443, trusted certificates only, 1500 ms, and ports "443,8086".
		/// </summary>
		public bool UseRentazoApiClient { get; set; } = true;

		public int RentazoApiClientPort { get; set; } = DefaultRentazoApiClientPort;

		public bool AcceptOnlyTrustedCertForApiClient { get; set; } = true;

		/// <summary>
		/// Timeout for discovering the server (in ms)
		/// </summary>
		public int RentaZoApiClientTimeout { get; set; } = 1500;

		public string RentazoApiClientPreferredPorts { get; set; } = DefaultRentazoApiClientPreferredPorts;

		private const int DefaultRentazoApiClientPort = 443;
		private const string DefaultRentazoApiClientPreferredPorts = "443,8086";

		/// <summary>
		/// If either port setting differs from its default, RentazoApiClientPort comes first.
		/// Example: port 9000 with the default list gives 9000, 443, 8086. Entries that are not
		/// numbers are skipped and duplicates are dropped, keeping the first occurrence.
		/// </summary>
		public List<int> GetPreferredPortsList()
		{
			var portBasedOnDefaultValues = RentazoApiClientPort != DefaultRentazoApiClientPort || RentazoApiClientPreferredPorts != DefaultRentazoApiClientPreferredPorts;
			var ports = portBasedOnDefaultValues ? new List<int>(1) { RentazoApiClientPort } : new List<int>();

			if (!string.IsNullOrEmpty(RentazoApiClientPreferredPorts))
			{
				var preferredPorts = RentazoApiClientPreferredPorts.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
				foreach (var p in preferredPorts)
				{
					if (int.TryParse(p.Trim(), out var port))
					{
						ports.Add(port);
					}
				}
			}

			return ports.Distinct().ToList();
		}

		public static ApiClientConnectionSettings CreateDefault()
		{
			return new ApiClientConnectionSettings();
		}

		public ApiClientConnectionSettings Clone()
		{
			// Every property is copied by value, so changes to the clone do not affect the source.
			return new ApiClientConnectionSettings
			{
				UseRentazoApiClient = UseRentazoApiClient,
				RentazoApiClientPort = RentazoApiClientPort,
				AcceptOnlyTrustedCertForApiClient = AcceptOnlyTrustedCertForApiClient,
				RentaZoApiClientTimeout = RentaZoApiClientTimeout,
				RentazoApiClientPreferredPorts = RentazoApiClientPreferredPorts
			};
		}
	}
}

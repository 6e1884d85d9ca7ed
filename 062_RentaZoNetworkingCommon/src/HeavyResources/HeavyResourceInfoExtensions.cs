using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Networking.Common
{
	/// <summary>
	/// Lookups on a project's list of heavy resources (TMs, termbases, corpora) as 120's project code reads them.
	/// </summary>
	public static class HeavyResourceInfoExtensions
	{
		public static Guid[] GetGuids(this IEnumerable<HeavyResourceInfo> infos) => infos.Select(i => i.Guid).ToArray();

		/// <summary>The primary resource of each language: language code -> resource Guid.</summary>
		public static Dictionary<string, Guid> GetPrimaryGuids(this IEnumerable<HeavyResourceInfo> infos) => byLanguage(infos.Where(i => i.IsPrimary));

		/// <summary>The master resource of each language: language code -> resource Guid.</summary>
		public static Dictionary<string, Guid> GetMasterGuids(this IEnumerable<HeavyResourceInfo> infos) => byLanguage(infos.Where(i => i.IsMaster));

		private static Dictionary<string, Guid> byLanguage(IEnumerable<HeavyResourceInfo> infos)
		{
			var result = new Dictionary<string, Guid>();
			foreach (var info in infos)
				result[info.LanguageCode] = info.Guid;
			return result;
		}
	}
}

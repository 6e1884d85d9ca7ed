/*
 * Serializable lists of allowed resource ids, with reference file ids grouped under their corpus
 * id.
 */
using System;

namespace RentaZo.Networking.Common.InCountryReview.Persistable.Common.Settings
{
	[Serializable]
	public class AllowedResourcesConfig
	{
		public CorpusRefFileIds[] RefFileIds { get; set; }

		public Guid[] TBIds { get; set; }

		public Guid[] NonTransIds { get; set; }

		public AllowedResourcesConfig()
		{
			// Starts every list as an empty array, so a fresh instance has empty lists rather than
			// null ones.
			RefFileIds = Array.Empty<CorpusRefFileIds>();
			TBIds = Array.Empty<Guid>();
			NonTransIds = Array.Empty<Guid>();
		}
	}

	[Serializable]
	public class CorpusRefFileIds
	{
		public Guid CorpusId { get; set; }

		public Guid[] RefFileIds { get; set; }

		public CorpusRefFileIds()
		{
			RefFileIds = Array.Empty<Guid>();
		}
	}
}

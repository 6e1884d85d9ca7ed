/*
 * Holds external preview info either for one document or for several documents keyed by document
 * Guid; each constructor fills one store and sets the other to null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.CoreStructures;

namespace RentaZo.Translation
{
	public class ExternalPreviewInfoContainer
	{
		private readonly ExternalPreviewInfo singleDocument;
		private readonly IDictionary<Guid, ExternalPreviewInfo> multipleDocuments;

		public ExternalPreviewInfoContainer(ExternalPreviewInfo externalPreviewIdBySegmentPartId)
		{
			this.singleDocument = externalPreviewIdBySegmentPartId;
			multipleDocuments = null;
		}

		public ExternalPreviewInfoContainer(IDictionary<Guid, ExternalPreviewInfo> externalPreviewIdMappingByDocument)
		{
			this.singleDocument = null;
			multipleDocuments = externalPreviewIdMappingByDocument;
		}

		/// <summary>
		/// In single mode the Guid is ignored; in multiple mode an unknown Guid yields null instead
		/// of throwing.
		/// </summary>
		public ExternalPreviewInfo this[Guid documentGuid]
		{
			get
			{
				if (multipleDocuments == null)
				{
					return this.singleDocument;
				}

				ExternalPreviewInfo externalPreviewInfo = null;
				multipleDocuments.TryGetValue(documentGuid, out externalPreviewInfo);
				return externalPreviewInfo;
			}
		}

		/// <summary>
		/// Returns the single ExternalPreviewInfo object. Should be called only from
		/// documents which are NOT views.
		/// </summary>
		public ExternalPreviewInfo GetSingle()
		{
			if (this.singleDocument != null)
			{
				return this.singleDocument;
			}

			// Zero or several entries give null, since no single entry can be chosen.
			if (multipleDocuments.Count == 1)
			{
				return multipleDocuments.First().Value;
			}

			return null;
		}
	}
}

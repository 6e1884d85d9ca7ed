using System;
using System.Xml.Serialization;


using RentaZo.CoreStructures;
using RentaZo.Security.Model;
using RentaZo.Common.Framework;

using Bridarix.Utils;

namespace RentaZo.ReferenceDocuments.Common
{
	/// <summary>
	/// Lists the indexes present for a corpus.
	/// </summary>
	public class CorpusIndexEnumeration
	{
		/// <summary>
		/// Indexes that are present and healthy for the Corpus.
		/// </summary>
		public string[] HealthyIndexes { get; }
		/// <summary>
		/// Indexes that are present, but are corrupt for the Corpus.
		/// </summary>
		public string[] CorruptIndexes { get; }

		/// <summary>
		/// Both arrays are required; pass an empty array, not null, when there are no indexes in a
		/// category.
		/// </summary>
		public CorpusIndexEnumeration( string[] healthyIndexes, string[] corruptIndexes )
		{
			HealthyIndexes = healthyIndexes ?? throw new ArgumentNullException( "healthyIndexes" );
			CorruptIndexes = corruptIndexes ?? throw new ArgumentNullException( "corruptIndexes" );
		}
	}
}

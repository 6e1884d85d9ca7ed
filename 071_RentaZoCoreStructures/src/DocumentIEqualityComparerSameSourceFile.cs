namespace RentaZo.CoreStructures
{
	using System.Collections.Generic;

	using Bridarix.Utils;

	/// <summary>
	/// Two documents count as the same source when either group id matches. This is not transitive,
	/// so the hash is the same for every document, letting documents equal only through
	/// MultiDocGroupId still be found by hash-based collections.
	/// </summary>
	public class DocumentIEqualityComparerSameSourceFile : IEqualityComparer<DocumentInfo>
	{
		public static DocumentIEqualityComparerSameSourceFile Instance = new DocumentIEqualityComparerSameSourceFile();

		public bool Equals(DocumentInfo a, DocumentInfo b)
		{
			if (a.StaticInfo.LangIndependentGroupId == b.StaticInfo.LangIndependentGroupId)
				return true;

			return a.StaticInfo.MultiDocGroupId == b.StaticInfo.MultiDocGroupId;
		}

		public int GetHashCode(DocumentInfo obj)
		{
			return 0;
		}
	}
}

using System.Collections.Generic;

namespace RentaZo.DocConverters.MSWord
{
	/// <summary>
	/// Written from its callers (Group.cs, MSWordConverter.cs, TradosRTFHelper.cs): the keywords of a group in
	/// document order, a typed list (Add, Insert, Remove, IndexOf, indexer, foreach) that also answers whether a
	/// keyword base is among them. Keywords are renamed in place after they are added (ReplaceKeywordBase, \par
	/// rewrites), so HasKeyword looks at the keywords as they are now.
	/// </summary>
	public class FastKeywordList : List<SmartKeyword>
	{
		/// <summary>
		/// True if a keyword of the list has the given keyword base (e.g. "loch", "stylesheet").
		/// </summary>
		public bool HasKeyword(string keywordBase)
		{
			for (int i = 0; i < Count; i++)
			{
				if (this[i].KeywordBase == keywordBase)
					return true;
			}
			return false;
		}
	}
}

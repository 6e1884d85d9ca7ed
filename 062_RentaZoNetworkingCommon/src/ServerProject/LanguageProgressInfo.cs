/*
 * Pairs a target language code with segment statistics, plus a list of such pairs with a lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.CoreStructures;
using RentaZo.Common;
using Bridarix.Utils.Serialization;

namespace RentaZo.Networking.Common.ServerProject
{
	[Serializable]
	public class LanguageProgressInfo
	{
		public string TargetLangCode;
		public SegmentCounts SegmentStatistics;
	}

	[Serializable]
	public class LanguageProgressInfoCollection : List<LanguageProgressInfo>
	{
		public LanguageProgressInfo this[ushort targetLangCode]
		{
			get
			{
				// The ushort key is turned into its decimal text, so 12 matches only a stored code
				// of exactly "12"; no match gives null.
				return this.SingleOrDefault( item => string.Equals( item.TargetLangCode, targetLangCode.ToString() ) );
			}
		}
	}
}

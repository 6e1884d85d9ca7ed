/*
 * Serializable domain value identified by Id; equality ignores Value and holds for two nulls, for
 * the same object or for matching Ids.
 */
using System;

namespace RentaZo.Networking.Common.LanguageTerminal.Data
{
	[Serializable]
	public class LTDomain : IEquatable<LTDomain>
	{
		public Guid Id;
		public string Value;

		public LTDomain(Guid id, string value)
		{
			Id = id;
			Value = value;
		}

		public bool Equals(LTDomain other)
		{
			return Equals(this, other);
		}

		public static bool Equals(LTDomain domain1, LTDomain domain2)
		{
			return
				ReferenceEquals(domain1, domain2) ||
				domain1 != null && domain2 != null && domain1.Id == domain2.Id;
		}
	}
}

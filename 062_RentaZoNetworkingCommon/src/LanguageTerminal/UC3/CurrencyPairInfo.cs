/*
 * Immutable from/to currency pair with value equality and compact binary serialization. Equality
 * and hashing use both currency strings, so equal pairs can key hash-based collections.
 * CompactSave writes a flags header and then both strings, and the buffer constructor reads them
 * back in the same order.
 */
using System;
using Bridarix.Utils.Serialization;

namespace RentaZo.Networking.Common.LanguageTerminal.UC3
{
	[Serializable]
	public class CurrencyPairInfo : ICompactSerializable
	{
		public readonly string FromCurrency;
		public readonly string ToCurrency;

		public CurrencyPairInfo(string fromCurrency, string toCurrency)
		{
			FromCurrency = fromCurrency;
			ToCurrency = toCurrency;
		}

		public override int GetHashCode()
		{
			// Combines the two string hashes as hash*31 + second, so swapping from and to
			// generally changes the hash.
			int hash = Bridarix.Utils.StringHasher.GetHash(FromCurrency);
			hash = (hash * 31) + Bridarix.Utils.StringHasher.GetHash(ToCurrency);
			return hash;
		}

		public override bool Equals(object obj)
		{
			CurrencyPairInfo other = obj as CurrencyPairInfo;
			if (other == null)
				return false;
			if (object.ReferenceEquals(this, other))
				return true;
			// This is a cheap reject before the string comparisons, since differing hashes prove
			// the pairs differ.
			if (GetHashCode() != other.GetHashCode())
				return false;

			// String.Equals(string) compares ordinally and is case-sensitive.
			return FromCurrency.Equals(other.FromCurrency) && ToCurrency.Equals(other.ToCurrency);
		}

		#region ICompactSerializable Members

		public void CompactSave(Bridarix.Utils.Serialization.ByteBuffer buffer)
		{
			var ser = new CompactSerializationHelper(buffer, false, false);
			// No flags are set, so the header carries only layout information. It must come before
			// the strings, because the reading constructor builds its helper from the buffer
			// before it reads them.
			ser.SaveFlags();

			buffer.WriteString(FromCurrency);
			buffer.WriteString(ToCurrency);
		}

		public CurrencyPairInfo(ByteBuffer buffer)
		{
			var deser = new CompactSerializationHelper(buffer);

			FromCurrency = buffer.ReadString();
			ToCurrency = buffer.ReadString();

			// If the header announced a skip region, this jumps past whatever remains in it, so
			// the buffer ends up positioned after this object.
			if (deser.GetSkipBytes())
				deser.SkipToEndOfSkipRegion();
		}

		#endregion
	}
}

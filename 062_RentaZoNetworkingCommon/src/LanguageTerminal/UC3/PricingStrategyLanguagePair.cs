/*
 * Serializable pair of source and target language codes with compact binary serialization, where
 * either code may be null. CompactSave sets flag 1 or 2 for each non-null code and writes only
 * those strings. The buffer constructor reads a string only when its flag is set, so the flag
 * numbers and the write order must stay matched on both sides.
 */
using System;
using Bridarix.Utils.Serialization;

namespace RentaZo.Networking.Common.LanguageTerminal.UC3
{
	[Serializable]
	public class PricingStrategyLanguagePair : ICompactSerializable
	{
		public string SourceLangCode;
		public string TargetLangCode;

		public PricingStrategyLanguagePair()
		{
		}

		public PricingStrategyLanguagePair(string sourceLangCode, string targetLangCode)
		{
			SourceLangCode = sourceLangCode;
			TargetLangCode = targetLangCode;
		}

		#region ICompactSerializable Members

		public void CompactSave(Bridarix.Utils.Serialization.ByteBuffer buffer)
		{
			var ser = new CompactSerializationHelper(buffer, false, false);

			if (SourceLangCode != null) ser.SetFlag(1);
			if (TargetLangCode != null) ser.SetFlag(2);

			// Flags must be saved before the strings so the reader knows which strings follow.
			ser.SaveFlags();

			if (SourceLangCode != null) buffer.WriteString(SourceLangCode);
			if (TargetLangCode != null) buffer.WriteString(TargetLangCode);
		}

		public PricingStrategyLanguagePair(ByteBuffer buffer)
		{
			var deser = new CompactSerializationHelper(buffer);

			if (deser.IsFlagSet(1)) SourceLangCode = buffer.ReadString();
			if (deser.IsFlagSet(2)) TargetLangCode = buffer.ReadString();

			// This skips any rest of an announced skip region, leaving the buffer after this pair.
			if (deser.GetSkipBytes())
				deser.SkipToEndOfSkipRegion();
		}

		#endregion
	}
}

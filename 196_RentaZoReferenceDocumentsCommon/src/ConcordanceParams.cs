/*
 * Carries the language pair, the search texts and the concordance settings of a concordance
 * request through the compact byte format. No flags are set, so every field is written on each
 * save and read back in the same order: source language, target language, texts, settings.
 */
using RentaZo.CoreStructures;
using Bridarix.Utils.Serialization;

namespace RentaZo.ReferenceDocuments.Common
{
	public class ConcordanceParams:ICompactSerializable
	{
		public string SourceLang;
		public string TargetLang;
		public string[] Texts;
		public RentaZo.CoreStructures.ConcordanceSettings Settings;

		#region ICompactSerializable Members

		public ConcordanceParams()
		{
		}

		public void CompactSave(ByteBuffer buf)
		{
			CompactSerializationHelper h = new CompactSerializationHelper(buf, false, false);
           
			h.SaveFlags();

			buf.WriteString(this.SourceLang);
			buf.WriteString(this.TargetLang);
			buf.CompactSaveArray<string>(this.Texts, false);
			// Settings saves itself through its own method, so it must be set.
			this.Settings.CompactSave(buf);
		
		}

		public ConcordanceParams(ByteBuffer buf)
		{
			CompactSerializationHelper h = new CompactSerializationHelper(buf);
			
			this.SourceLang = buf.ReadString();
			this.TargetLang = buf.ReadString();
			this.Texts = buf.CreateAndCompactLoadArrayString(false);
			this.Settings = new ConcordanceSettings(buf);
			if (h.GetSkipBytes())
				h.SkipToEndOfSkipRegion();
		}

		#endregion

	}
}

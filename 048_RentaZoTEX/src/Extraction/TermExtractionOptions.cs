/*
 * Holds the settings of a term extraction and writes and reads them in a compact binary form.
 * CompactSave writes a flag header, the scalar options, four source-enum bytes, the stopword
 * reference if present, the four source lists and then a skippable region with the created
 * stopword reference. The ByteBuffer constructor reads the same fields in the same order, using
 * the flags to choose which optional parts follow. LengthFactor is not written, so a loaded
 * instance keeps its initializer value of 1.5.
 */
using Bridarix.Utils;
using Bridarix.Utils.Serialization;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using System;
using System.Collections.Generic;



namespace RentaZo.TEX.Extraction
{
	[global::System.Serializable]
	public class TermExtractionOptions : ICompactSerializable
	{
		// OPTION ENUMS
		public enum TranslationDocumentSourceOptions
		{
			None,
			All,
			Selected
		}
		public enum TMSourceOptions
		{
			None,
			All,
			Primary,
			Selected
		}
		public enum LiveDocsSourceOptions
		{
			None,
			AllShown,
			Selected,
		}
		public enum TBLookupSourceOptions
		{
			None,
			All,
			HighestRankTB
		}

		// PREREQUISITE REF STRUCTS
		[global::System.Serializable]
		public struct TranslationDocInfo
		{
			public Guid Guid;
			public string Name;
			public string TargetLang;
		}
		[global::System.Serializable]
		public struct TMInfo
		{
			public Guid Guid;
			public string Name;
			public string TargetLang;
		}
		[global::System.Serializable]
		public struct RefDocInfo
		{
			public Guid CorpusGuid;
			public Guid DocumentGuid;
			public string Name;
			public string TargetLang;
		}
		[global::System.Serializable]
		public struct TBInfo
		{
			public Guid Guid;
			public string Name;
		}

		// OPTIONS
		public string Name;
		public LanguagePair ExtractionSourceLanguagePair;
		public int MaxExpressionLength = 4;
		public int MinFrequency = 3; // in source language
		public double LengthFactor = 1.5;
		public string ExpressionDelimiters = ",:;\"'()[]?!«»‹›“”„‘’,"; // in source language
		public int SingleWordMinLength = 3;
		public int SingleWordMinFrequency = 3;
		public bool IgnoreWordsWithNumbers;
		public int NormalizationMode;
		public SimpleResourceRef StopwordsResource, CreatedStopwordsResource;

		public TranslationDocumentSourceOptions TranslationDocumentSource;
		public TMSourceOptions TMSource;
		public LiveDocsSourceOptions LiveDocsSource;
		public TBLookupSourceOptions TBSource;
		public List<TranslationDocInfo> TranslationDocuments;
		public List<TMInfo> TMs;
		public List<RefDocInfo> LiveDocs;
		public List<TBInfo> TBs;

		/// <summary>
		/// Leaves the lists and the language pair null; ExtractionSourceLanguagePair must be set
		/// before CompactSave, which reads its Source and Target codes.
		/// </summary>
		public TermExtractionOptions()
		{
		}

		public void CompactSave(ByteBuffer buff)
		{
			// The flags are written ahead of all data so the reader knows which optional fields
			// follow.
			CompactSerializationHelper flags = new CompactSerializationHelper(buff, true);
			if (IgnoreWordsWithNumbers) flags.SetFlag(1);
			// Flag 2 marks an absent stopword resource, the opposite sense of flag 3, which marks
			// a present created one.
			if (StopwordsResource == null) flags.SetFlag(2);
			if (CreatedStopwordsResource != null) flags.SetFlag(3);
			flags.SaveFlags();

			buff.WriteString(Name);
			buff.WriteString(ExtractionSourceLanguagePair.Source.LangCode);
			buff.WriteString(ExtractionSourceLanguagePair.Target.LangCode);
			buff.WriteCompactNumber(MaxExpressionLength);
			buff.WriteCompactNumber(MinFrequency);
			buff.WriteCompactNumber(NormalizationMode);
			buff.WriteString(ExpressionDelimiters);
			buff.WriteCompactNumber(SingleWordMinLength);
			buff.WriteCompactNumber(SingleWordMinFrequency);

			// compact-saved enums
			buff.WriteByte((byte)TranslationDocumentSource);
			// Each enum is stored as one byte holding its underlying value, so reordering members
			// or inserting new ones before existing ones changes what stored bytes decode to.
			buff.WriteByte((byte)TMSource);
			buff.WriteByte((byte)LiveDocsSource);
			buff.WriteByte((byte)TBSource);

			if (StopwordsResource != null)
			{
				// A null Url is written as an empty string, so it loads back as "" rather than
				// null.
				buff.WriteString(StopwordsResource.Url ?? ""); // devnote: no Compact Save while Url is a nullable string
				buff.WriteGUID(StopwordsResource.Guid);
			}

			// The field order in each element lambda must match the reading lambda in the
			// ByteBuffer constructor, since nothing in the stream marks where a field begins.
			buff.CompactSaveArray(TranslationDocuments, false, (x, b) =>
			{
				b.WriteGUID(x.Guid);
				b.WriteString(x.Name);
				b.WriteString(x.TargetLang);
			});
			buff.CompactSaveArray(TMs, false,
			(x, b) =>
			{
				b.WriteGUID(x.Guid);
				b.WriteString(x.Name);
				b.WriteString(x.TargetLang);
			});
			buff.CompactSaveArray(LiveDocs, false,
			(x, b) =>
			{
				b.WriteGUID(x.CorpusGuid);
				b.WriteGUID(x.DocumentGuid);
				b.WriteString(x.Name);
				b.WriteString(x.TargetLang);
			});
			buff.CompactSaveArray(TBs, false, (x, b) =>
			{
				b.WriteGUID(x.Guid);
				b.WriteString(x.Name);
			});

			// Fields written in this region are read back only when the reader's GetSkipBytes
			// returns true; the reader then calls SkipToEndOfSkipRegion, which moves past the rest
			// of the region.
			flags.StartSkipBytesRegion();

			if (CreatedStopwordsResource != null)
			{
				buff.WriteString(CreatedStopwordsResource.Url ?? ""); // devnote: no Compact Save while Url is a nullable string
				buff.WriteGUID(CreatedStopwordsResource.Guid);
			}

			flags.EndSkipBytesRegion();
		}

		public TermExtractionOptions(ByteBuffer buff)
		{
			CompactSerializationHelper flags = new CompactSerializationHelper(buff);
			IgnoreWordsWithNumbers = flags.IsFlagSet(1);

			Name = buff.ReadString();
			// Both codes are read in the order they were written: source first, then target.
			ExtractionSourceLanguagePair = new LanguagePair(new RentaZo.Languages.Language(buff.ReadString()), new RentaZo.Languages.Language(buff.ReadString()));
			MaxExpressionLength = buff.ReadCompactNumber();
			MinFrequency = buff.ReadCompactNumber();
			NormalizationMode = buff.ReadCompactNumber();
			ExpressionDelimiters = buff.ReadString();
			SingleWordMinLength = buff.ReadCompactNumber();
			SingleWordMinFrequency = buff.ReadCompactNumber();

			TranslationDocumentSource = (TranslationDocumentSourceOptions)buff.ReadByte();
			TMSource = (TMSourceOptions)buff.ReadByte();
			LiveDocsSource = (LiveDocsSourceOptions)buff.ReadByte();
			TBSource = (TBLookupSourceOptions)buff.ReadByte();

			// A set flag 2 means no stopword reference was written, so nothing is read for it.
			if (flags.IsFlagSet(2))
				StopwordsResource = null;
			else
			{
				string url = buff.ReadString(); // devnote: no Compact Save while url is nullable string
				Guid guid = buff.ReadGUID();

				StopwordsResource = new SimpleResourceRef(url, guid);
			}

			// The lambda ignores its argument and reads straight from buff; object initializer
			// assignments run left to right, which matches the write order Guid, Name, TargetLang.
			TranslationDocuments = new List<TranslationDocInfo>(buff.CreateAndCompactLoadArray(false,
			x =>
			{
				return new TranslationDocInfo { Guid = buff.ReadGUID(), Name = buff.ReadString(), TargetLang = buff.ReadString() };
			})
			);
			TMs = new List<TMInfo>(buff.CreateAndCompactLoadArray(false,
			x =>
			{ return new TMInfo { Guid = buff.ReadGUID(), Name = buff.ReadString(), TargetLang = buff.ReadString() };
			})
			);
			LiveDocs = new List<RefDocInfo>(buff.CreateAndCompactLoadArray(false,
			x =>
			{ return new RefDocInfo { CorpusGuid = buff.ReadGUID(), DocumentGuid = buff.ReadGUID(), Name = buff.ReadString(), TargetLang = buff.ReadString() };
			})
			);
			TBs = new List<TBInfo>(buff.CreateAndCompactLoadArray(false,
			x =>
			{ return new TBInfo { Guid = buff.ReadGUID(), Name = buff.ReadString() }; })
			);

			// When GetSkipBytes is false, CreatedStopwordsResource keeps its default of null.
			if (flags.GetSkipBytes())
			{
				// Flag 3 set means the created stopword URL and GUID were written inside the
				// region.
				if (!flags.IsFlagSet(3))
					CreatedStopwordsResource = null;
				else
				{
					string url = buff.ReadString(); // devnote: no Compact Save while url is nullable string
					Guid guid = buff.ReadGUID();

					CreatedStopwordsResource = new SimpleResourceRef(url, guid);
				}

				flags.SkipToEndOfSkipRegion();
			}
		}
	}
}

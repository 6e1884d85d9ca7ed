using System;
using System.Collections.Generic;
using System.Linq;
using Bridarix.Utils;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.RowDecorations;
using RentaZo.CoreStructures.Versioning;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.Migration.Document
{
	/// <summary>
	/// Converts the legacy document model to the current one (written from its callers: the corpus and document
	/// migrators). A segment is converted as the converter framework's ExSegmentConverter converts its own legacy
	/// segment: formatting per character, tags before the character at their position, a closing segment part at the
	/// end dropped; the right-to-left runs mark their characters for the builder's BiDi pass.
	/// </summary>
	internal static class LegacyMigrater
	{
		public static Segment UpgradeSegment(LegacySegment legacySeg, bool isRtl)
		{
			if (legacySeg == null)
				return null;

			string text = legacySeg.Text;
			var sb = new SegmentBuilder();
			var bold = new bool[text.Length];
			var italic = new bool[text.Length];
			var underline = new bool[text.Length];
			var rtlChar = new bool[text.Length];
			foreach (LegacyCharFormat cf in legacySeg.CharFormats)
			{
				bool[] f = cf.FormatType == LegacyCharFormatType.Bold ? bold : cf.FormatType == LegacyCharFormatType.Italics ? italic : underline;
				for (int j = cf.Start; j < cf.Start + cf.Length; j++)
					f[j] = true;
			}
			foreach (LegacyRightToLeftRun run in legacySeg.RightToLeftRuns)
				for (int j = run.Start; j < run.Start + run.Length; j++)
					rtlChar[j] = true;

			var rtl = new List<bool>();
			List<LegacyTag> tags = legacySeg.Tags;
			int k = 0;
			for (int i = 0; i <= text.Length; i++)
			{
				bool end = i == text.Length;
				for (; k < tags.Count && (end || tags[k].pos == i); k++)
				{
					if (tags[k] is LegacySegmentPart sp)
					{
						// the closing segment part (the segment's final label) is no tag of the new model
						if (end && k + 1 == tags.Count)
							break;
						if (!end && !sp.HasFollowingObject)
							throw new Exception("SegmentPart with HasFollowingObject=false not allowed inside segment");
					}
					if (tags[k] is LegacyITag it)
						sb.AppendInlineTag(upgradeInlineTag(it), !end && bold[i], !end && italic[i], !end && underline[i], false, false);
					else
						sb.AppendStructuralTag(!end && bold[i], !end && italic[i], !end && underline[i], false, false);
					rtl.Add(!end && rtlChar[i]);
				}
				if (end)
					break;
				sb.AppendChar(text[i], bold[i], italic[i], underline[i], false, false, null);
				rtl.Add(rtlChar[i]);
			}
			return sb.ToSegment(0, sb.Length, isRtl, rtl.ToArray());
		}

		/// <summary>
		/// The rows of a legacy document: each source/target pair upgraded with its status, the segment
		/// parts' labels renumbered (the old-to-new label table comes back in labels). isExisting and isImport
		/// are passed by the callers; no caller shows a row that either would change.
		/// </summary>
		public static List<TranslationRowImpl> UpgradeTranslationRowCollection(LegacyTranslationDocData data, out LabelTransformationDictionary labels, bool sourceIsRtl, bool targetIsRtl, bool isExisting, bool isImport)
		{
			var segParts = new SegPartConverter();
			var rows = new List<TranslationRowImpl>();
			for (int i = 0; i < data._source.Count; i++)
			{
				LegacySegment src = data._source[i];
				LegacyTranslationSegmentStatus stat = data._translationStatusCollection[i];
				int first, last;
				segParts.ConvertSegParts(src, out first, out last);
				var meta = new RowMeta(src.Id, src.Context, null,
					SegmentBuilder.CreateFromString(src.StartingWSWithoutFormating).FinalText,
					SegmentBuilder.CreateFromString(src.EndingWSWithoutFormating).FinalText, first, last);
				var decor = new RowDecorationImpl();
				decor.TranslationState = stat.ProofRead ? TranslationStates.Proofread
					: stat.TranslationState == LegacyTranslationState.ManuallyConfirmed ? TranslationStates.ManuallyConfirmed
					: stat.TranslationState == LegacyTranslationState.AutomaticallyConfirmed ? (stat.MachineTranslated ? TranslationStates.MachineTranslated : stat.FragmentAssembledMatch ? TranslationStates.AssembledFromFragments : TranslationStates.PreTranslated)
					: stat.TranslationState == LegacyTranslationState.Draft ? TranslationStates.PartiallyEdited
					: TranslationStates.NotStarted;
				decor.Locked = stat.Locked;
				decor.MaxLengthChars = stat.MaxLengthChars;
				((IRowDecorationStorage)decor).SetLastModified(new TimeStamp(stat.LastModifiedTime.AsUtcDateTime()), "");
				decor.LastModifiedRole = stat.LastModifiedRole;
				rows.Add(new TranslationRowImpl(UpgradeSegment(src, sourceIsRtl), UpgradeSegment(data._target[i], targetIsRtl), meta, decor));
			}
			labels = segParts.GetLabelTransformationDictionary();
			return rows;
		}

		/// <summary>
		/// The versions of one row (Version5BilingualXliffImporter's row histories), upgraded as the rows of a document
		/// are; the label table of a history is not kept (the caller's previews take the document's).
		/// </summary>
		public static List<TranslationRow> UpgradeTranslationRowCollection(IList<LegacyTranslationRowData> rowVersions, bool sourceIsRtl, bool targetIsRtl, bool isExisting, bool isImport)
		{
			var data = new LegacyTranslationDocData();
			data._source = new LegacySegmentCollection();
			data._target = new LegacySegmentCollection();
			data._translationStatusCollection = new LegacyTranslationStatusCollection();
			foreach (LegacyTranslationRowData row in rowVersions)
			{
				data._source.Add(row.SourceSegment);
				data._target.Add(row.TargetSegment);
				data._translationStatusCollection.Add(row.Status);
			}
			LabelTransformationDictionary unusedLabels;
			return UpgradeTranslationRowCollection(data, out unusedLabels, sourceIsRtl, targetIsRtl, isExisting, isImport).Cast<TranslationRow>().ToList();
		}

		public static TagDefinition UpgradeTagDefinitions(DocumentConverterConfigurationBase config, string filterName)
		{
			return new TagDefinitionConverter(config).GetTagDefinition();
		}

		public static MinorVersionCreateParams UpgradeMinorVersionCreateParams(LegacyMinorVersionInfo info)
		{
			var p = new MinorVersionCreateParams();
			p.CreatorUser = info.CreatorUser;
			p.Comment = info.Comment;
			p.Time = new TimeStamp(info.CreationTime.AsUtcDateTime());
			p.Tag = info.Tag;
			p.CreateReason = (MinorCreationReason)info.CreateReason; // same order (the legacy enum is order-dependent)
			p.CreatedThroughView = info.CreatedThroughView;
			if (info.Details is LegacyMinorVersionDetailsImport imp)
				p.Details = new MinorVersionDetailsImport { FilePath = imp.FilePath };
			else if (info.Details is LegacyMinorVersionDetailsCloned cl)
				p.Details = new MinorVersionDetailsCloned { SourceLanguage = cl.SourceLanguage };
			else if (info.Details is LegacyMinorVersionDetailsMTFinished mt)
				p.Details = new MinorVersionDetailsMTFinished(mt.NumOfUpdatedRows, mt.NumOfSkippedRows);
			return p;
		}

		private static InlineTag upgradeInlineTag(LegacyITag itag)
		{
			InlineTagTypes type = itag.Type == LegacyITagType.Open ? InlineTagTypes.Opening : itag.Type == LegacyITagType.Close ? InlineTagTypes.Closing : InlineTagTypes.Standalone;
			AttrValPair[] attrs = null;
			if (itag.Attributes != null && itag.Attributes.Length != 0)
			{
				attrs = new AttrValPair[itag.Attributes.Length];
				for (int i = 0; i < attrs.Length; i++)
				{
					LegacyAttr a = itag.Attributes[i];
					if (a.TextHolderSegment > -1)
					{
						// the text holder's index in the first four bytes of a Guid, as ExInlineTagConverter keeps it
						byte[] val = new byte[16];
						Array.Copy(BitConverter.GetBytes(a.TextHolderSegment), val, 4);
						attrs[i] = new AttrValPair(a.Name, new Guid(val));
					}
					else
						attrs[i] = new AttrValPair(a.Name, a.Value, false);
				}
			}
			return new InlineTag(type, itag.Name, attrs);
		}
	}
}

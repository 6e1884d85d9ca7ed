/*
 * Turns a source translation unit and its optional target into translatable sections with
 * metadata. CreateSections first checks the target's structure against the source, which throws on
 * a mismatch. It then builds one section per source section, with context id, inline-tag
 * highlights, comments, translation state, length limit and part labels. The part-label counter
 * lives in the instance, so successive calls on one creator keep numbering upward.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.XML;

namespace RentaZo.DocConverters.MuLiXML
{
	internal class SectionCreator
	{
		private readonly MuLiXMLConfig config;
		private int pl;

		private StructureComparer structureComparer;

		internal SectionCreator(MuLiXMLConfig config, int startingPartLabel = 1)
		{
			this.config = config;
			pl = startingPartLabel;
			structureComparer = new StructureComparer(config);
		}

		/// <summary>
		/// The target is used only when it has content and the mode is not DoNotImport; its
		/// sections are then paired by index, so it needs at least as many sections as the source.
		/// </summary>
		internal List<TranslatableSection> CreateSections(TranslationUnit sourceTu, TranslationUnit targetTu)
		{
			structureComparer.Compare(sourceTu, targetTu);

			var result = new List<TranslatableSection>();
			var sourceSections = sourceTu.Sections;
			List<SectionText> targetSections = null;

			if (targetTu != null && targetTu.HasContent
				  && config.TargetImportMode != MuLiXMLConfig.TargetImportModes.DoNotImport)
			{
				targetSections = targetTu.Sections;
			}

			for (var index = 0; index < sourceSections.Count; index++)
			{
				var sourceSection = sourceSections[index];
				TranslatableSection section = new TranslatableSection(
						sourceSection, targetSections == null ? null : targetSections[index],
						SectionSegmentationMode.NoSegmentation, SectionSplitJoinMode.EverythingGoes, true);

				var meta = section.CreateNewMeta(false, -1, -1, SectionSegmentationMode.Default,
					SectionSplitJoinMode.Default);
				meta.Context = sourceTu.ContextId;

				meta.AddSourceHighlights(createHighlights(section.Source));
				if (section.Target != null)
				{
					meta.AddTargetHighlights(createHighlights(section.Target));
				};

				// State is set for any target with non-empty raw content; DoNotImport reaches the
				// default case and sets nothing.
				if (targetTu != null && targetTu.HasContent && !string.IsNullOrEmpty(targetTu.Content))
				{
					setTranslationModeMetaInfo(config.TargetImportMode, meta);
				}

				if (sourceTu.Comments != null && sourceTu.Comments.Count > 0)
				{
					foreach (var serializableComment in sourceTu.Comments)
					{
						var commentText = serializableComment.Value;
						var commentAuthor = RentaZoResourceManager.Instance.GetString("DocConverters.Multilingual XML filter");
						// Every comment gets the same localized author and the current UTC time,
						// and applies to the whole row.
						var comment = new Comment(commentText, commentAuthor, new Bridarix.Utils.TimeStamp(DateTime.Now.ToUniversalTime()), serializableComment.Category, CommentOrigin.SourceFile, CommentAppliesTo.Row);

						meta.AddComment(comment, true, null);
					}
				}

				// The target's limit wins; the source limit is used only when the target has none
				// above zero.
				if (targetTu != null && targetTu.MaxLength > 0)
				{
					meta.MaxLength = targetTu.MaxLength;
				}
				else if (sourceTu.MaxLength > 0)
				{
					meta.MaxLength = sourceTu.MaxLength;
				}

				// n structural-tag characters yield n+1 labels: with pl at 7 and two such tags,
				// this adds 7, 8 and 9 and leaves pl at 10.
				for (var i = 0; i < sourceSection.Chars.Count(p => p.IsStructuralTag) + 1; i++)
				{
					meta.PartLabels.Add(pl++);
				}

				result.Add(section);
			}

			return result;
		}

		/// <summary>
		/// Pairs open and close tags on a stack, counting only inline tags configured with a
		/// highlight. The range runs from just after the open tag to just before the close tag: an
		/// open tag at 3 and a close tag at 8 give start 4, length 4. An adjacent pair gives length
		/// 0 and is dropped. The stored type is the configured highlight value minus one.
		/// </summary>
		private List<SectionHighlight> createHighlights(SectionText text)
		{
			var result = new List<SectionHighlight>();

			var stack = new Stack<HighlightStackEntry>();

			for (var charIndex = 0; charIndex < text.Length; charIndex++)
			{
				var c = text.Chars[charIndex];
				if (c.ITag == null)
					continue;
				var tag = c.ITag;
				if (tag.TagType == SectionTag.Types.Empty)
					continue;
				var tagDefinition = config.GetTag(tag.Name);
				if (tagDefinition == null || !tagDefinition.Inline || tagDefinition.Highlight == HighlightType.NoHighlight)
					continue;

				if (tag.TagType == SectionTag.Types.Open)
				{
					stack.Push(new HighlightStackEntry() { Start = charIndex + 1, Name = tag.Name, Type = (byte)(tagDefinition.Highlight - 1) });
				}
				else if (tag.TagType == SectionTag.Types.Close)
				{
					var item = stack.Pop();
					item.Length = charIndex - item.Start;
					if (item.Length <= 0)
						continue;

					result.Add(new SectionHighlight(item.Start, item.Length, item.Type,
							RentaZoResourceManager.Instance.GetString("DocConverters.Multilingual XML filter")));
				}
			}

			return result;
		}

		private static void setTranslationModeMetaInfo(MuLiXMLConfig.TargetImportModes targetImportMode, SectionMeta meta)
		{
			switch (targetImportMode)
			{
				case MuLiXMLConfig.TargetImportModes.Edited:
					meta.TranslationState = (ushort)2000;
					break;
				case MuLiXMLConfig.TargetImportModes.ConfirmedAndLocked:
					meta.TranslationState = (ushort)3000;
					meta.Locked = true;
					break;
				case MuLiXMLConfig.TargetImportModes.ConfirmedByTranslator:
					meta.TranslationState = 3000;
					break;
				case MuLiXMLConfig.TargetImportModes.ConfirmedByReviewer1:
					meta.TranslationState = 3200;
					break;
				case MuLiXMLConfig.TargetImportModes.ConfirmedByReviewer2:
					meta.TranslationState = 5000;
					break;
				default:
					break;
			}
		}

		private class HighlightStackEntry
		{
			public int Start { get; set; }
			public int Length { get; set; }
			public byte Type { get; set; }
			public string Name { get; set; }
		}
	}
}

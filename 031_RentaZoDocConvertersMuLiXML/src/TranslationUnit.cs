/*
 * Holds one language's text for one context id, with its settings and a parsed form created on
 * demand. The constructor sets the raw content and settings. CreateParsedContent must be called
 * before any parsed property is read, or those getters throw InvalidOperationException. The parsed
 * form is not serialized, so a serialized copy needs parsing again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using RentaZo.DocConverters.XML;

namespace RentaZo.DocConverters.MuLiXML
{
	[Serializable]
	internal class TranslationUnit
	{
		public string Content { get; private set; }

		/// <summary>
		/// A <see cref="TranslationUnit"/> only has content if it has been parsed
		/// and at least one of its sections contains characters.
		/// </summary>
		public bool HasContent
		{
			// Returns false instead of throwing when no parse has happened, and also when every
			// section is empty.
			get
			{
				// we can avoid null checking by just checking parsedContent, since for any remoting
				// operation it gets destroyed, so Sections and AllSections will be null as well.
				return parsedContent != null
					&& Sections.Any(e => e.Chars.Count > 0);
			}
		}

		public string ContextId { get; private set; }

		public WSHandlingType BaseWSHandling { get; private set; }

		public XmlSpace BaseXmlSpace { get; private set; }

		public string LanguageCode { get; private set; }

		public int MaxLength { get; private set; }

		public List<SerializableComment> Comments { get; private set; }

		public List<DocConverterFramework.Sdk.SectionText> Sections
		{
			get
			{
				ensureParsedContentNotNull();

				return parsedContent.Sections;
			}
		}

		public List<DocConverterFramework.Sdk.SectionText> AllSections
		{
			get
			{
				ensureParsedContentNotNull();

				return parsedContent.AllSections;
			}
		}

		public SegmentPartLists SegmentParts
		{
			get
			{
				ensureParsedContentNotNull();

				return parsedContent.SegmentParts;
			}
		}

		public string SkeletonContent
		{
			get
			{
				ensureParsedContentNotNull();

				return parsedContent.SkeletonContent;
			}
		}

		public string TargetTextForEmptySource
		{
			get
			{
				ensureParsedContentNotNull();

				return parsedContent.TargetTextForEmptySource;
			}
		}

		public bool InPlaceTranslation { get; private set; }

		/// <summary>
		/// Excluded from serialization, so a deserialized copy reports no content until it is
		/// parsed again.
		/// </summary>
		[NonSerialized]
		private ParsingResults parsedContent;

		private void ensureParsedContentNotNull()
		{
			if (parsedContent == null)
			{
				throw new InvalidOperationException(
					"Parsed content not available, call CreateParsedContent first.");
			}
		}

		public TranslationUnit(string content, string contextId, string languageCode, WSHandlingType wsHandling,
													 XmlSpace xmlSpace, int maxLength, List<SerializableComment> comments, bool inPlaceTranslation)
		{
			Content = content;
			ContextId = contextId;
			BaseWSHandling = wsHandling;
			BaseXmlSpace = xmlSpace;
			LanguageCode = languageCode;
			MaxLength = maxLength;

			// Comments are copied into a new list, so a null argument gives an empty list and
			// later changes to the caller's list do not reach this unit.
			Comments = new List<SerializableComment>();
			if (comments != null)
				Comments.AddRange(comments);

			InPlaceTranslation = inPlaceTranslation;
		}

		/// <summary>
		/// Parses Content with the unit's whitespace handling and passes sourceSections on to the
		/// parser; calling again replaces the earlier result.
		/// </summary>
		public void CreateParsedContent(MuLiXMLConfig config,
			DocConverterFramework.Sdk.TagDefinitionConverter tagDefinitionCollector,
			List<DocConverterFramework.Sdk.SectionText> sourceSections)
		{
			parsedContent = parse(config, tagDefinitionCollector, sourceSections);
		}

		private ParsingResults parse(MuLiXMLConfig config,
			DocConverterFramework.Sdk.TagDefinitionConverter tagDefinitionCollector,
			List<DocConverterFramework.Sdk.SectionText> sourceSections)
		{
			var parser = new NodeParser(config, BaseWSHandling, sourceSections);

			return parser.Parse(Content, tagDefinitionCollector);
		}
	}

	/// <summary>
	/// Comment text and category kept in serializable form; SectionCreator turns each one into a
	/// row comment.
	/// </summary>
	[Serializable]
	internal class SerializableComment
	{
		internal byte Category { get; private set; }
		internal string Value { get; private set; }

		internal SerializableComment(string value, byte category)
		{
			Category = category;
			Value = value;
		}
	}
}

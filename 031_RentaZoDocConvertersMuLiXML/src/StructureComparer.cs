/*
 * Checks that a target translation unit has the same structural shape as its source. Each unit's
 * content is wrapped in a root element and both are read in lockstep, each reader stopping at its
 * next structural point. A structural point is a non-inline element start or end, or a processing
 * instruction unless those are imported as inline tags. Under preserved whitespace with line
 * breaks as segment breaks, a text node holding a line break is one too. Paired stops must agree,
 * or InconsistentStructureException is thrown; a missing or empty target skips the check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;

using RentaZo.DocConverters.XML;

namespace RentaZo.DocConverters.MuLiXML
{
	internal class StructureComparer
	{
		private readonly MuLiXMLConfig filterConfiguration;

		public StructureComparer(MuLiXMLConfig config)
		{
			filterConfiguration = config;
		}

		/// <summary>
		/// Rounds continue until the source ends; because differing end states count as
		/// inconsistent, both readers must run out on the same round.
		/// </summary>
		public void Compare(TranslationUnit source, TranslationUnit target)
		{
			if (target == null || !target.HasContent)
				return;

			using (var sourceReader = createReaderFromContent(source))
			using (var targetReader = createReaderFromContent(target))
			{
				do
				{
					moveToNextStructureNode(sourceReader);
					moveToNextStructureNode(targetReader);

					if (areNodesInconsistent(sourceReader, targetReader))
					{
						throw new InconsistentStructureException(source, target);
					}
				}
				while (!sourceReader.EOF);
				// No need to check for target EOF, as sourceReader should identify different structure if source and target contain text node parts where source is empty
			}
		}

		private XmlReaderWrapper createReaderFromContent(TranslationUnit translationUnit)
		{
			// We need to wrap here, since we cut translation unit content from the entire file
			var xmlString = createWrappedXmlString(translationUnit);

			return new XmlReaderWrapper(xmlString, translationUnit.BaseWSHandling, filterConfiguration);
		}

		/// <summary>
		/// For content x&lt;b/&gt; with preserved space this gives &lt;a
		/// xml:space="preserve"&gt;x&lt;b/&gt;&lt;/a&gt;; a space value other than Preserve or
		/// Default adds no attribute.
		/// </summary>
		private string createWrappedXmlString(TranslationUnit translationUnit)
		{
			var result = new StringBuilder();

			result.Append("<a");

			if (translationUnit.BaseXmlSpace == XmlSpace.Preserve)
				result.Append(" xml:space=\"preserve\"");
			else if (translationUnit.BaseXmlSpace == XmlSpace.Default)
				result.Append(" xml:space=\"default\"");

			result.Append(">");
			result.Append(translationUnit.Content);
			result.Append("</a>");

			return result.ToString();
		}

		/// <summary>
		/// Also stops at end of input, leaving the reader on the node that the caller compares.
		/// </summary>
		private void moveToNextStructureNode(XmlReaderWrapper reader)
		{
			while (!reader.EOF)
			{
				reader.Read();

				if (isStructuralElement(reader))
					return;

				if (isProcessingInstruction(reader) && !filterConfiguration.ImportPIsAsInlineTags)
					return;

				if (isTextNode(reader) && filterConfiguration.TreatNewLineAsSegmentBreak
					&& reader.WSHandling == WSHandlingType.Preserve
					&& containsNewLine(reader.Value))
					return;
			}
		}

		private bool isStructuralElement(XmlReaderWrapper reader)
		{
			if (reader.NodeType != XmlNodeType.Element && reader.NodeType != XmlNodeType.EndElement)
				return false;

			// mq:ch follows its own inline setting; any other element is structural unless it is
			// configured as inline.
			if (reader.Name == "mq:ch")
			{
				return !filterConfiguration.IsMqChInline();
			}

			return !filterConfiguration.IsInlineTag(reader.Name);
		}

		private bool isProcessingInstruction(XmlReaderWrapper reader)
		{
			return reader.NodeType == XmlNodeType.ProcessingInstruction;
		}

		private bool isTextNode(XmlReaderWrapper reader)
		{
			return reader.NodeType == XmlNodeType.Text
				|| reader.NodeType == XmlNodeType.Whitespace
				|| reader.NodeType == XmlNodeType.SignificantWhitespace
				|| reader.NodeType == XmlNodeType.CDATA;
		}

		private bool containsNewLine(string value)
		{
			if (string.IsNullOrEmpty(value))
				return false;

			return value.Any(c => c == '\r' || c == '\n');
		}

		/// <summary>
		/// The source node's kind selects the checks. Elements must match in kind, name, emptiness
		/// and translatable attributes, and text must match in line-break count. A processing
		/// instruction needs one opposite it, and other node kinds pass.
		/// </summary>
		private bool areNodesInconsistent(XmlReaderWrapper sourceReader,
																			XmlReaderWrapper targetReader)
		{
			if (sourceReader.EOF != targetReader.EOF)
			{
				return true;
			}

			if (sourceReader.NodeType == XmlNodeType.Element
					|| sourceReader.NodeType == XmlNodeType.EndElement)
			{
				if (targetReader.NodeType != sourceReader.NodeType)
				{
					return true;
				}

				if (sourceReader.IsEmptyElement != targetReader.IsEmptyElement)
				{
					return true;
				}

				if (sourceReader.Name != targetReader.Name)
				{
					return true;
				}

				if (areTranslatableAttributesInconsistent(sourceReader, targetReader))
				{
					return true;
				}
			}
			else if (isTextNode(sourceReader))
			{
				if (!isTextNode(targetReader))
				{
					return true;
				}

				// The text itself may differ freely; only the number of breaks must agree.
				var sourceNewLinesCount = getNewLineCount(sourceReader.Value);
				var targetNewLinesCount = getNewLineCount(targetReader.Value);
				if (sourceNewLinesCount != targetNewLinesCount)
				{
					return true;
				}
			}
			else if (isProcessingInstruction(sourceReader))
			{
				if (!isProcessingInstruction(targetReader))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Only start elements are compared, position by position, so the same translatable
		/// attributes in another order count as inconsistent.
		/// </summary>
		private bool areTranslatableAttributesInconsistent(XmlReaderWrapper sourceReader,
																											XmlReaderWrapper targetReader)
		{
			if (sourceReader.NodeType != XmlNodeType.Element
					|| targetReader.NodeType != XmlNodeType.Element)
			{
				return false;
			}

			var sourceTranslatableAttributeNames = getTranslatableAttributeNamesInElement(sourceReader);
			var targetTranslatableAttributeNames = getTranslatableAttributeNamesInElement(targetReader);

			if (sourceTranslatableAttributeNames.Count != targetTranslatableAttributeNames.Count)
			{
				return true;
			}
			for (var index = 0; index < sourceTranslatableAttributeNames.Count; index++)
			{
				if (sourceTranslatableAttributeNames[index] != targetTranslatableAttributeNames[index])
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Unknown or non-translatable tags give an empty list; otherwise the result holds the
		/// names of attributes defined as translatable, in reading order. MoveToElement puts the
		/// reader back on the element, so the next Read continues from it.
		/// </summary>
		private List<string> getTranslatableAttributeNamesInElement(XmlReaderWrapper reader)
		{
			var tagDefinition = filterConfiguration.GetTag(reader.Name);
			if (tagDefinition == null || tagDefinition.IsNonTranslatable(reader.TagToExITag()).NonTranslatable)
			{
				return new List<string>();
			}

			var result = new List<string>();

			while (reader.MoveToNextAttribute())
			{
				var attributeName = reader.Name;
				var attributeDefinition = tagDefinition.GetAttribute(attributeName);

				if (attributeDefinition != null
						&& attributeDefinition.Translatable == AttributeTranslatabilityType.yes)
				{
					result.Add(attributeName);
				}
			}

			reader.MoveToElement();

			return result;
		}

		/// <summary>
		/// CR LF and LF CR each count once, as does a lone CR or LF: "a\r\n\r\nb" gives 2, and
		/// "a\n\n\rb" gives 2.
		/// </summary>
		private int getNewLineCount(string value)
		{
			var result = 0;
			for (int i = 0; i < value.Length; i++)
			{
				if (value[i] == '\r')
				{
					result++;
					if (i < value.Length - 1 && value[i + 1] == '\n')
						i++;
				}
				else if (value[i] == '\n')
				{
					result++;
					if (i < value.Length - 1 && value[i + 1] == '\r')
						i++;
				}
			}

			return result;
		}
	}
}

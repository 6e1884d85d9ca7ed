/*
 * Adds five formatting flags (bold, italic, underline, subscript, superscript) as string
 * attributes to an inline tag, but only when both the converter's filter name and the tag name are
 * in fixed lists. When either check fails, DecorateInlineTag returns the input tag itself. A
 * separate tag-name list answers ShouldHaveFormattingDecoration, which ignores the converter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverterFramework
{
    public class InlineTagFormatDecorator
    {
        public const string BoldAttributeName = "isBold";
        public const string ItalicAttributeName = "isItalic";
        public const string UnderlineAttributeName = "isUnderline";
        public const string SubscriptAttributeName = "isSubscript";
        public const string SuperscriptAttributeName = "isSuperscript";

        /// <summary>
        /// List.Contains compares with exact, case-sensitive string equality, so names must match
        /// these entries character for character.
        /// </summary>
        private static List<string> filtersWhereDecorationNeeded = new List<string>
        {
            "RentaZo.DocConverters.DOCX.DOCXConverter",
        };

        private static List<string> tagNamesWhereDecorationNeeded = new List<string>
        {
            "fnt",
        };


        private static List<string> tagNamesThatAreDecorated = new List<string>
        {
            "w:footnoteReference",
        };

        public static InlineTag DecorateInlineTag(IDocumentConverter converter, InlineTag inlineTagToDecorate, bool bold, bool italic, bool underline, bool subscript, bool superscript)
        {
            if (converter == null)
                return inlineTagToDecorate;

            if (!isDecorationNeeded(converter.FilterName, inlineTagToDecorate.Name))
                return inlineTagToDecorate;

			// bool.ToString() yields "True" or "False", so each flag is always stored with one of
			// those two strings.
			AttrValPair[] attributes = new AttrValPair[]{ new AttrValPair(BoldAttributeName, bold.ToString(), false),
														new AttrValPair(ItalicAttributeName, italic.ToString(), false),
														new AttrValPair(UnderlineAttributeName, underline.ToString(), false),
														new AttrValPair(SubscriptAttributeName, subscript.ToString(), false),
														new AttrValPair(SuperscriptAttributeName, superscript.ToString(), false),
															};

            // The flags come first and the existing attributes follow; an existing attribute with
            // the same name is kept alongside, not replaced.
            attributes = attributes.Concat(inlineTagToDecorate.Attributes).ToArray();
            return new InlineTag(inlineTagToDecorate.TagType, inlineTagToDecorate.Name, attributes);
        }

        private static bool isDecorationNeeded(string converterName, string iTagName)
        {
            // Both lists must match, so a listed converter with any other tag name gets no
            // decoration.
            return filtersWhereDecorationNeeded.Contains(converterName) && tagNamesWhereDecorationNeeded.Contains(iTagName);
        }

        public static bool ShouldHaveFormattingDecoration(string tagName)
        {
            return tagNamesThatAreDecorated.Contains(tagName);
        }
    }
}

/*
 * Reads a MIF math element, pulls each quoted string out of its MathFullForm value as translatable
 * text, and later writes translations back in. ReadElement copies the parsed node into a new
 * MifMath, restores the Guid and document order saved by addExtraChildElements, and calls
 * getStringsFromMathFullForm. That method swaps each non-blank string in the mathFullForm field
 * for a numbered placeholder and keeps the string in stringsInMathFullForm. AddMyContentToResult
 * turns those strings into sections recorded under this Guid. TranslateMathFullForm then fills the
 * placeholders from those sections' targets in the same order and writes mathFullForm back into
 * the MathFullForm child.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bridarix.Utils;
using RentaZo.DocConverterFramework.Sdk;
using System.Xml;
using RentaZo.Common;
using RentaZo.CoreStructures;

namespace RentaZo.DocConverters.MIF2
{
    public class MifMath : MifElement, ICanBeContainedByPageOrFrame, IHaveGuid
    {
        /// <summary>
        /// These patterns delimit string literals inside MathFullForm: a literal opens with
        /// string[" and closes with "], and string[""] is an empty literal.
        /// </summary>
        private const string stringStartPattern = "string[\"";
        private const string emptyStringPattern = "string[\"\"]";
        private const string stringEndPattern = "\"]";
        /// <summary>
        /// A closing pattern directly preceded by another quote is not taken as the end of a
        /// literal, so the end search skips past it.
        /// </summary>
        private const string fakeStringEndPattern = "\"\"]";
        /// <summary>
        /// Replaces the text of each extracted literal, followed by that literal's index in
        /// stringsInMathFullForm.
        /// </summary>
        private const string translatableStringPlaceholder = "mmqTranslatableStringPlaceholder(S41tl3ves:P)";

        public Guid Guid
        {
            get;
            private set;
        }

        /// <summary>
        /// Extracted strings in order of appearance, filled by ReadElement; the index of each
        /// equals the number written after its placeholder.
        /// </summary>
        private List<string> stringsInMathFullForm = new List<string>();

        public string Unique
        {
            get;
            private set;
        }

        /// <summary>
        /// MathFullForm value after extraction, with literals replaced by placeholders;
        /// TranslateMathFullForm swaps in translations and copies it back to the child element.
        /// </summary>
        private string mathFullForm = string.Empty;
        /// <summary>
        /// Stays -1 until set by a caller or restored from mmqSerializationOrderInDocument.
        /// </summary>
        private int orderInDocument = -1;

        public int OrderInDocument
        {
            get
            {
                return orderInDocument;
            }

            set
            {
                orderInDocument = value;
            }
        }

        public override TextSourceType TextSourceType
        {
            get { return TextSourceType.Math; }
        }

        public static new MifMath ReadElement(XmlReader orig, MifElementStore mifElementStore = null, FontFormat currentFormat = null, FontFormat defaultFormat = null)
        {
            // The throwaway instance only supplies updateFontFormat as the font callback for the
            // base reader; the returned object is a second instance that takes over the parsed
            // name, attributes and children.
            var currentMath = new MifMath();
            MifElement mifElem = MifElement.ReadElement(orig, mifElementStore, currentFormat, defaultFormat, currentMath.updateFontFormat);

            // A fresh Guid is assigned here and replaced below if the element carries a saved one.
            var mifMath = new MifMath()
            {
                Name = mifElem.Name,
                IsEmpty = mifElem.IsEmpty,
                Attributes = mifElem.Attributes,
                Children = mifElem.Children,
                Guid = Guid.NewGuid()
            };

            // If several MathFullForm children exist, the last one's val wins; with none,
            // mathFullForm stays empty and no strings are found.
            foreach (IMifNode element in mifMath.Children)
            {
                if (element.Name == "MathFullForm")
                {
                    mifMath.mathFullForm = ((MifElement)element).Attributes.Find(x => x.Name == "val").Value;
                }
            }

            // Rewrites mathFullForm in place, so the placeholders exist before any section is
            // built from stringsInMathFullForm.
            mifMath.getStringsFromMathFullForm(mifMath.mathFullForm, out mifMath.stringsInMathFullForm);
            mifMath.Unique = mifMath.GetChildsValueWhenExists("Unique", "val", "").First();


            // The dummy default tells a missing mmqGeneratedGuid child from a present one; a
            // present value must parse as a Guid or the Guid constructor throws.
            if (mifMath.GetChildsValueWhenExists("mmqGeneratedGuid", "val", "mmqDummyValue").First() != "mmqDummyValue")
            {
                mifMath.Guid = new Guid(mifMath.GetChildsValueWhenExists("mmqGeneratedGuid", "val", "").First());
            }

            // An order value that does not parse as an integer leaves OrderInDocument at -1.
            if (mifMath.GetChildsValueWhenExists("mmqSerializationOrderInDocument", "val", "mmqDummyValue").First() != "mmqDummyValue")
            {
                int newOrderInDoc = -1;
                if (int.TryParse(mifMath.GetChildsValueWhenExists("mmqSerializationOrderInDocument", "val", "").First(), out newOrderInDoc))
                {
                    mifMath.OrderInDocument = newOrderInDoc;
                }
            }

            // The helper children are dropped so they are not duplicated when
            // addExtraChildElements writes them again.
            mifMath.Children.RemoveAll(x => x.Name == "mmqGeneratedGuid" || x.Name == "mmqSerializationOrderInDocument");

            return mifMath;
        }

        private void getStringsFromMathFullForm(string mathFullFormContent, out List<string> foundStrings)
        {
            foundStrings = new List<string>();
            var startIndex = -1;
            var endIndex = -1;

            do
            {
                var possibleStartIndex = -1;
                var possibleEndIndex = -1;

                // Searching from startIndex + 1 moves past the literal just handled, or starts at
                // 0 on the first pass.
                possibleStartIndex = mathFullForm.IndexOf(stringStartPattern, startIndex + 1);

                // The empty pattern begins with the start pattern, so both searches agree only
                // when the next literal is empty or when neither is found (both -1). In the second
                // case startIndex becomes -1 and the loop ends. Handling the empty literal here
                // keeps its two quotes from being read as an escaped end.
                if (possibleStartIndex == mathFullForm.IndexOf(emptyStringPattern, startIndex + 1))
                {
                    // Empty string found
                    startIndex = possibleStartIndex;
                    continue;
                }

                startIndex = possibleStartIndex;

                if (startIndex >= 0)
                {
                    // start index exists

                    possibleEndIndex = mathFullForm.IndexOf(stringEndPattern, startIndex);
                    // An end is skipped when the two-quote end pattern starts one character before
                    // it. For example, in string["a""]b"] the "] at offset 10 follows a quote and
                    // is passed over, and the one at offset 13 ends the literal.
                    while (possibleEndIndex > -1 && possibleEndIndex == mathFullForm.IndexOf(fakeStringEndPattern, possibleEndIndex - 1) + 1)
                    {
                        // escaped quote before the closing bracket, keep searching
                        possibleEndIndex = mathFullForm.IndexOf(stringEndPattern, possibleEndIndex + 1);

                    }
                }

                if (possibleStartIndex >= 0 && possibleEndIndex >= 0)
                {
                    // end index also exists
                    endIndex = possibleEndIndex;

                    // Takes the literal from its start through the closing pattern. In
                    // string["ab"], start 0 and end 10 give length 12, the whole literal, which
                    // manipulateReadString then strips to ab.
                    string rawReadString = mathFullForm.Substring(startIndex, endIndex - startIndex + stringEndPattern.Length);
                    rawReadString = manipulateReadString(rawReadString);

                    // Blank literals stay in place and get no placeholder; startIndex already
                    // points at them, so the next search moves on.
                    if (string.IsNullOrWhiteSpace(rawReadString))
                    {
                        // no need to translate this
                        continue;
                    }

                    foundStrings.Add(rawReadString);

                    // Only the raw text between the delimiters is replaced, measured before
                    // unescaping, so the literal becomes string[ plus quote, placeholder, index
                    // and closing pattern; the index is this string's position in foundStrings.
                    mathFullForm = mathFullForm.Remove(startIndex + stringStartPattern.Length, endIndex - startIndex - stringStartPattern.Length);
                    int translatablesCount = foundStrings.Count - 1;
                    mathFullForm = mathFullForm.Insert(startIndex + stringStartPattern.Length, translatableStringPlaceholder + translatablesCount.ToString());
                }

            } while (startIndex >= 0);
        }

        /// <summary>
        /// Strips the opening and closing patterns and turns each \&gt; into &gt;, so
        /// string["a\&gt;b"] becomes a&gt;b.
        /// </summary>
        private string manipulateReadString(string rawReadString)
        {
            string cleanString = rawReadString.Substring(0, rawReadString.Length - stringEndPattern.Length);
            cleanString = cleanString.Substring(stringStartPattern.Length);
            cleanString = cleanString.Replace("\\>", ">");
            return cleanString;
        }

        /// <summary>
        /// Writes the Guid and document order as helper children so ReadElement can restore them
        /// when this element is read back.
        /// </summary>
        protected override void addExtraChildElements(XmlTextWriter dest)
        {
            mifImportHelper.WriteElementWithAttribute(dest, "mmqGeneratedGuid", "val", Guid.ToString());
            mifImportHelper.WriteElementWithAttribute(dest, "mmqSerializationOrderInDocument", "val", OrderInDocument.ToString());
        }

        #region font format handling
        public void updateFontFormat(MifElement element, MifElementStore mifElementStore, FontFormat currentFontFormat, FontFormat defaultFontFormat)
        {
            // Font callback handed to MifElement.ReadElement, where only Font elements change the
            // format. A Font with no FTag name first resets currentFontFormat to the default, so
            // its own settings apply over the default rather than over earlier fonts.
            FontFormatHelper fontFormatHelper = new FontFormatHelper(mifImportHelper);
            if (element.Name == "Font")
            {
                XmlDocument fontElementAsXml;
                element.ConvertMifElementToXmlDocument(out fontElementAsXml);

                if (string.IsNullOrEmpty(fontFormatHelper.GetFTagName(fontElementAsXml)))
                {
                    currentFontFormat.SetValues(defaultFontFormat);
                }

                fontFormatHelper.GetFontFormatsFromFontElement(fontElementAsXml, currentFontFormat, mifElementStore.FontCollection);
            }
        }
        #endregion
        public void TranslateMathFullForm(List<TranslatableSection> sections, MifElementStore mifElementStore)
        {
            // Section numbers are 1-based, so the section for origin number n sits at index n - 1
            // of sections.
            IEnumerable<SectionOrigin> sectionOrigins = mifElementStore.GetSectionOrigins(Guid);

            int currentlyHandledString = 0;
            foreach (SectionOrigin sectionOrigin in sectionOrigins)
            {
                TranslatableSection currentSection = sections[sectionOrigin.SectionNumber - 1];
                WrappedStringBuilder currentTranslatedContent = new WrappedStringBuilder();
                // Plain characters are copied as they are. mq:ch inline tags, which
                // addMathStringToTagNormalizer makes for CR, LF and tab, are turned back into
                // their val text, and other tags add nothing.
                foreach (SectionChar sectionChar in currentSection.Target.Chars)
                {
                    if (sectionChar.Char != null)
                    {
                        // simple char
                        currentTranslatedContent.Append(sectionChar.Char);
                    }
                    else if (sectionChar.ITag != null && sectionChar.ITag.Name == "mq:ch")
                    {
                        currentTranslatedContent.Append(sectionChar.ITag.Attributes.Where(attr => attr.Name == "val").First().Value);
                    }
                }

                // The n-th origin fills placeholder n. Appending the end pattern to the search
                // keeps placeholder 1 from matching the start of placeholder 10.
                mathFullForm = mathFullForm.Replace(translatableStringPlaceholder + currentlyHandledString.ToString() + stringEndPattern, currentTranslatedContent.ToString() + stringEndPattern);
                currentlyHandledString++;
            }

            // The updated form is written back only when the MathFullForm child holds a non-empty
            // value.
            if (!string.IsNullOrEmpty(GetChildsValueWhenExists("MathFullForm", "val", string.Empty).First()))
            {
                ((MifElement)Children.Find(x => x.Name == "MathFullForm")).Attributes.Find(y => y.Name == "val").Value = mathFullForm;
            }
        }

        public void AddMyContentToResult(MifContentExtractor mifContentExtractor,
            MifElementStore mifElementStore,
            ref ParagraphBasedImportResult result,
            MIF2Config config)
        {
            // Each extracted string yields at most one section, in list order; strings that
            // normalize to only whitespace or only inline tags get no section and no origin.
            foreach (string stringInMath in stringsInMathFullForm)
            {
                TagNormalizer currentMathStringtext = new TagNormalizer(mifImportHelper, mifElementStore.FontCollection, config, false);
                addMathStringToTagNormalizer(stringInMath, currentMathStringtext);

                if (currentMathStringtext.IsNotEntirelyWhiteSpace
                        && currentMathStringtext.IsNotEntirelyInlineTag)
                {
                    // valid math string

                    SectionOrigin mathSectionOrigin = new SectionOrigin()
                    {
                        SectionNumber = result.Sections.Count + 1,
                        Origin = TextSourceType,
                        OriginGuid = Guid
                    };

                    // The origin number is Count + 1 taken before the Add below, so it is the
                    // 1-based position this section gets, matching the n - 1 lookup in
                    // TranslateMathFullForm.
                    TranslatableSection mathSection = new TranslatableSection(currentMathStringtext.GetSectionText(mathSectionOrigin),
                        null,
                        SectionSegmentationMode.SegmentSource,
                        SectionSplitJoinMode.EverythingGoes,
                        true);

                    // The meta spans the whole string from offset 0 with segmentation and
                    // split/join turned off. It carries a source comment marking the text as math,
                    // and its part label is the section's own number.
                    SectionMeta mathMeta = mathSection.CreateNewMeta(false, currentMathStringtext.Length, 0, SectionSegmentationMode.NoSegmentation,
                 SectionSplitJoinMode.NothingAllowed);
                    string mathComment = "Math expression content.";
                    mathMeta.AddComment(
                  new Comment(mathComment, RentaZoResourceManager.Instance.GetString("DocConverters.MIF2 Converter"),
                 new TimeStamp(DateTime.Now.ToUniversalTime()),
                  0,
                  default(CommentOrigin),
                  CommentAppliesTo.Source),
                  true);
                    mathMeta.PartLabels.Add(mathSectionOrigin.SectionNumber);


                    result.Sections.Add(mathSection);
                    // Recording the origin under this Guid is what lets TranslateMathFullForm find
                    // the section again.
                    mifElementStore.AddSectionOrigin(mathSectionOrigin);
                }
            }
        }

        private void addMathStringToTagNormalizer(string mathString, TagNormalizer mathSectionText)
        {
            string mathStringValue = mathString;

            // CR, LF and tab become mq:ch inline tags and every other character is appended as
            // text, so a, tab, b gives a, a tag whose val is the tab, then b.
            for (int i = 0; i < mathStringValue.Length; i++)
            {
                char currentChar = mathStringValue[i];
                switch (currentChar)
                {
                    case '\r':
                        appendSectionTagToSecText(mathSectionText, "\r");
                        continue;
                    case '\n':
                        appendSectionTagToSecText(mathSectionText, "\n");
                        continue;
                    case '\t':
                        appendSectionTagToSecText(mathSectionText, "\t");
                        continue;
                    default:
                        break;
                }

                mathSectionText.AppendString(currentChar.ToString(), false, false, false, false, false);
            }
        }

        public void appendSectionTagToSecText(TagNormalizer st, string sectionTagValue)
        {
            // Builds an empty mq:ch tag whose val holds the replaced character, the form
            // TranslateMathFullForm turns back into text.
            SectionTag currentSectionTag = new SectionTag(SectionTag.Types.Empty, "mq:ch");
            currentSectionTag.Attributes.Add(new SectionAttribute("val", sectionTagValue));
            st.AppendITag(currentSectionTag);
        }

    }
}

namespace RentaZo.DocConverters.MIF2
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;
    using RentaZo.DocConverterFramework.Sdk;

    /// <summary>
    /// Provides methods that can extract format data from Pgf/font tag and format it.
    /// </summary>
    public class FontFormatHelper
    {
        #region Fields

        private MifImportHelper mifImportHelper;

        #endregion

        #region Initialization

        /// <summary>
        /// Initializes a new instance of the <see cref="FontFormatHelper"/> class.
        /// </summary>
        /// <param name="mifImportHelper">The mif target helper object.</param>
        public FontFormatHelper(MifImportHelper mifImportHelper)
        {
            // The import helper is required to append section tags, so a null value fails here
            // instead of at first use.
            if (mifImportHelper == null)
            {
                throw new ArgumentNullException("mifImportHelper");
            }

            this.mifImportHelper = mifImportHelper;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Gets the font formats from Pgf.
        /// </summary>
        /// <param name="element">The XML document, that represents the Pgf element.</param>
        /// <param name="format">The font format object.</param>
        public void GetFontFormatsFromPgf(XmlDocument element, FontFormat format)
        {
            using (XmlNodeReader nodeReader = new XmlNodeReader(element))
            {
                while (nodeReader.Read())
                {
                    // Matches by name on every node, including end tags, so an element can be
                    // applied twice; the result is the same each time.
                    switch (nodeReader.Name)
                    {
                        case "FAngle":
                            // Any angle other than "Regular", including a missing attribute,
                            // counts as italic.
                            format.Italic = nodeReader.GetAttribute("val") != "Regular";
                            continue;
                        case "FWeight":
                            format.Bold = IsBold(nodeReader.GetAttribute("val"));
                            continue;
                        case "FUnderlining":
                            string underLineValue = nodeReader.GetAttribute("val");
                            // Only FSingle and FNoUnderlining map to the Underline flag; any other
                            // value, including a missing attribute, clears Underline and sets
                            // NotInterpretedUnderline instead.
                            if (underLineValue == "FSingle" || underLineValue == "FNoUnderlining")
                            {
                                format.NotInterpretedUnderline = false;
                                format.Underline = underLineValue == "FSingle";
                            }
                            else
                            {
                                // Handling unexpected underline values.
                                format.Underline = false;
                                format.NotInterpretedUnderline = true;
                            }

                            continue;
                        case "FPosition":
                            // Setting both flags from the same value means a later FPosition
                            // clears an earlier sub or superscript.
                            format.Subscript = nodeReader.GetAttribute("val") == "FSubscript";
                            format.Superscript = nodeReader.GetAttribute("val") == "FSuperscript";
                            continue;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the font formats from Font.
        /// </summary>
        /// <param name="fontElement">The XML document, that represents the Font element.</param>
        /// <param name="format">The font format object.</param>
        /// <param name="fontCatalog">The font catalog with all font elements.</param>
        /// <returns>The boolean value whether fontCatalog contains empty font tag or not.</returns>
        public bool GetFontFormatsFromFontElement(XmlDocument fontElement, FontFormat format, Dictionary<int, MifFont> fontCatalog)
        {
            bool containsEmptyFTag = false;

            // The Italic and Bold values must be set to false. Else if the whole refered Font element does not
            // contain an FAngle or FWeight element, these formatting propreties would be still set to true.
            bool italicAndBoldValuesOfFontNeedsReset = true;

            using (XmlNodeReader nodeReader = new XmlNodeReader(fontElement))
            {
                while (nodeReader.Read())
                {
                    if (nodeReader.NodeType == XmlNodeType.Element)
                    {
                        switch (nodeReader.Name)
                        {
                            case "Font":

                                // Several font tags, that will only contain formatting are stored in the fontcatalog as an <Font> element.
                                // There is no way to identify a single empty font element aside from the order they appear. IE. (6>, 6>, 7>,) 
                                // Will be defined as <Font <FLocked val="True"> <FTag `6'>FontUnderlined>
                                // <Font <FLocked val="True"> <FTag `6'>FontUnderlined> <Font <FLocked val="True"> <FTag `7'>FontUnderlined>, This order is necessary for exporting the correct text.
                                continue;
                            case "FLocked":
                                // FLocked has no relevance in converters
                                continue;
                            case "FTag":
                                // Reads the tag name from the whole document, not from the current
                                // node, so with several FTag elements the last non-empty value
                                // wins each time.
                                string fTagName = this.GetFTagName(fontElement);
                                if (string.IsNullOrEmpty(fTagName))
                                {
                                    containsEmptyFTag = true;
                                    continue;
                                }
                                
                                // Looks the tag up by name rather than by key, so the first
                                // catalog entry with that FTag applies its formats; an unknown
                                // name leaves the format untouched.
                                MifFont fontCatalogElement = fontCatalog.Values.FirstOrDefault(x => x.FTag == fTagName);

                                if (fontCatalogElement == null)
                                {
                                    continue;
                                }

                                // Catalog formats are applied at the FTag position, so FAngle,
                                // FWeight and similar elements read after it override them.
                                fontCatalogElement.UpdateFormat(format);
                                continue;
                            case "FAngle":
                                format.Italic = nodeReader.GetAttribute("val") != "Regular";
                                italicAndBoldValuesOfFontNeedsReset = false;
                                continue;
                            case "FWeight":
                                format.Bold = IsBold(nodeReader.GetAttribute("val"));
                                italicAndBoldValuesOfFontNeedsReset = false;
                                continue;
                            case "FUnderlining":
                                string underLineValue = nodeReader.GetAttribute("val");
                                if (underLineValue == "FSingle" || underLineValue == "FNoUnderlining")
                                {
                                    format.NotInterpretedUnderline = false;
                                    format.Underline = underLineValue == "FSingle";
                                }
                                else
                                {
                                    // Handling unexpected underline values.
                                    format.Underline = false;
                                    format.NotInterpretedUnderline = true;
                                }

                                italicAndBoldValuesOfFontNeedsReset = false;
                                continue;
                            case "FPosition":
                                format.Subscript = nodeReader.GetAttribute("val") == "FSubscript";
                                format.Superscript = nodeReader.GetAttribute("val") == "FSuperscript";
                                italicAndBoldValuesOfFontNeedsReset = false;
                                continue;
                            // Any other child element counts as real formatting content, so the
                            // font is no longer reported as needing an italic and bold reset.
                            default:
                                italicAndBoldValuesOfFontNeedsReset = false;
                                continue;
                        }
                    }
                }
            }

            // True only when no formatting element other than Font, FLocked or FTag was read and
            // an FTag held no name, so the caller can treat the font as a bare placeholder that
            // leaves inherited italic and bold unchanged.
            return italicAndBoldValuesOfFontNeedsReset && containsEmptyFTag;
        }

        public string GetFTagName(XmlDocument fontElement)
        {
            string fTagName = string.Empty;

            using (XmlNodeReader nodeReader = new XmlNodeReader(fontElement))
            {
                while (nodeReader.Read())
                {
                    if (nodeReader.NodeType == XmlNodeType.Element)
                    {
                        switch (nodeReader.Name)
                        {
                            case "FTag":
                                bool isEmpty = false;
                                // An FTag with no val attribute or an empty val is ignored,
                                // leaving any earlier name in place; with no usable FTag the
                                // result is the empty string.
                                isEmpty = !(nodeReader.HasAttributes && !string.IsNullOrEmpty(nodeReader.GetAttribute("val")));

                                if (!isEmpty)
                                {
                                    fTagName = nodeReader.GetAttribute("val");
                                }

                                continue;
                            default:
                                continue;
                        }
                    }
                }
            }

            return fTagName;
        }

        /// <summary>
        /// Gets the font formats from a Pgf element.
        /// </summary>
        /// <param name="pgfTagName">The Pgf tag that should be searched in the catalog.</param>
        /// <param name="mifElementStore">The flow book/mif elements object.</param>
        /// <param name="format">The font format object.</param>
        public void GetFontFormatsFromPgfCatalog(string pgfTagName, MifElementStore mifElementStore, FontFormat format)
        {
            // A Pgf tag missing from the collection leaves the format unchanged.
            MifPgf mifPgf = mifElementStore.PgfCollection.Find(x => x.PgfTag == pgfTagName);

            if (mifPgf != null)
            {
                XmlDocument pgfElement;
                mifPgf.ConvertMifElementToXmlDocument(out pgfElement);
                this.GetFontFormatsFromPgf(pgfElement, format);
            }
        }

        #endregion

        #region Helper methods

        /// <summary>
        /// Adds a Font tag to the SectionText.
        /// </summary>
        /// <param name="fontCatalog">The font catalog.</param>
        /// <param name="fontElement">The current font element.</param>
        /// <param name="secText">The importer's SectionText.</param>
        /// <param name="openedFontInfo">The information about the opened font.</param>
        /// <param name="config">The MIF config object.</param>
        public void AddFontTagsToSecText(Dictionary<int, MifFont> fontCatalog, MifFont fontElement, SectionText secText, ref OpenedFontInfo openedFontInfo, MIF2Config config)
        {
            // Runs before the format flag is evaluated, so settings that drop tracking, kerning,
            // shifting or stretching children change what counts as importable.
            this.RemoveLocallyDefinedFormats(fontElement, config);

            bool moreFontElementThatContainsOnlyFormatInfo = false;

            // A non-empty font that carries importable format values only updates formatting and
            // opens no new font tag.
            if (!fontElement.IsEmptyFont && fontElement.HoldsImportableFormatValue())
            {
                moreFontElementThatContainsOnlyFormatInfo = true;
            }

            FontFormat fontFormat = new FontFormat();
            XmlDocument fontElementNew;
            fontElement.ConvertMifElementToXmlDocument(out fontElementNew);
            this.GetFontFormatsFromFontElement(fontElementNew, fontFormat, fontCatalog);

            // A non-empty font always closes any open font first, so font tags in the section text
            // never nest.
            if (!fontElement.IsEmptyFont)
            {
                if (openedFontInfo.FontIsOpened)
                {
                    // This closing tag is emitted without a format, unlike the closing tag for an
                    // empty font.
                    this.mifImportHelper.AppendSectionTagToSecText(secText, "font", null, "id", openedFontInfo.IdOfOpenedFont.ToString(), SectionTag.Types.Close);
                }

                if (!moreFontElementThatContainsOnlyFormatInfo)
                {
                    // Store the info about the current font
                    openedFontInfo.FontIsOpened = true;
                    openedFontInfo.IdOfOpenedFont = fontElement.FontId;

                    // The first font seen with a given id stays in the catalog; later fonts with
                    // the same id do not replace it.
                    if (!fontCatalog.Keys.Contains(fontElement.FontId))
                    {
                        fontCatalog.Add(fontElement.FontId, fontElement);
                    }

                    this.mifImportHelper.AppendSectionTagToSecText(secText, "font", fontFormat, "id", openedFontInfo.IdOfOpenedFont.ToString(), SectionTag.Types.Open);
                }
            }
            else
            {
                // An empty font ends the current font run and resets the id to -1, meaning no font
                // is open.
                if (openedFontInfo.FontIsOpened)
                {
                    this.mifImportHelper.AppendSectionTagToSecText(secText, "font", fontFormat, "id", openedFontInfo.IdOfOpenedFont.ToString(), SectionTag.Types.Close);
                }

                openedFontInfo.FontIsOpened = false;
                openedFontInfo.IdOfOpenedFont = -1;
            }
        }

        /// <summary>
        /// Generates a Font block.
        /// </summary>
        /// <param name="fontId">The current font Id.</param>
        /// <param name="fontCollection">The font catalog with all font elements.</param>
        /// <param name="escapeGreaterThanSignInBuildingBlocksAndFonts">Represents whether formats like: <Font> <Bold> should be escaped or not.</param>
        /// <returns>The transformed text.</returns>
        public string GenerateFontBlock(int fontId, Dictionary<int, MifFont> fontCollection, bool escapeGreaterThanSignInBuildingBlocksAndFonts)
        {
            MifFont fontToSearch = null;
            // An unknown id yields an empty block instead of an exception.
            fontCollection.TryGetValue(fontId, out fontToSearch);

            if (fontToSearch == null)
            {
                return string.Empty;
            }

            if (escapeGreaterThanSignInBuildingBlocksAndFonts)
            {
                // With escaping on, the tag for FTag "Emphasis" becomes "<Emphasis\>" rather than
                // "<Emphasis>".
                return "<" + fontToSearch.FTag + "\\>";
            }
            else
            {
                return "<" + fontToSearch.FTag + ">";
            }
        }

        /// <summary>
        /// Removes the locally defined formats.
        /// </summary>
        /// <param name="font">The current font element.</param>
        /// <param name="config">The MIF config object.</param>
        public void RemoveLocallyDefinedFormats(MifFont font, MIF2Config config)
        {
            if (!config.MaintainTracking)
            {
                font.Children.RemoveAll(x => x.Name == "FDW");
            }

            if (!config.MaintainKerning)
            {
                font.Children.RemoveAll(x => x.Name == "FPairKern" || x.Name == "FDY");
            }

            if (!config.MaintainBlShifting)
            {
                font.Children.RemoveAll(x => x.Name == "FDX");
            }

            if (!config.MaintainStreching)
            {
                font.Children.RemoveAll(x => x.Name == "FStretch");
            }
        }

        /// <summary>
        /// Determines whether the provided string is equal to bold formattings.
        /// </summary>
        /// <param name="text">The text that should be checked.</param>
        /// <returns>If the provided string is equal to a bold format, returns true. Else false.</returns>
        public static bool IsBold(string text)
        {
            // The comparison is case-sensitive and covers only these four weights, so any other
            // weight or null means not bold.
            return text == "Bold" || text == "Bolded" || text == "Heavy" || text == "SemiBold";
        }

        #endregion
    }
}

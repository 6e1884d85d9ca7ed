/*
 * Converts a shape's text between the Aspose diagram model and a flat SectionText of characters
 * and inline tags. In that model the text is a list of Cp, Pp and Tp markers and Txt runs, with
 * character formats held in the shape's Chars. CreateRawSectionTextFromShape reads the list: each
 * Cp becomes an open "cp" tag whose ID comes from the FormatHandler, each Pp and Tp becomes an
 * open tag with its number, and each Txt becomes characters carrying the flags of the last Cp.
 * UpdateShapeWithRawSectionText rebuilds the shape from such text. It buffers characters and
 * writes them out as a Txt whenever a tag or a change of flags starts a new run. Closing cp tags
 * must be removed from the raw text before it is written back.
 */
using Aspose.Diagram;
using RentaZo.DocConverterFramework.Sdk;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Char = Aspose.Diagram.Char;

namespace RentaZo.DocConverters.Visio
{
    public static class ShapeProcessingScope
    {
        public static SectionText CreateRawSectionTextFromShape(Shape shape, FormatHandler fHandler)
        {
            SectionText rawText = new SectionText();
            // Text read before any Cp gets all flags off; only a Cp imported while the shape has
            // Chars replaces this value.
            InterpretedFormatting actualInterpForm = new InterpretedFormatting(false, false, false, false, false);
            for (int i = 0; i < shape.Text.Value.Count; i++)
            {
                FormatTxt element = shape.Text.Value[i];
                if (element is Cp)
                {
                    // When the shape has no Chars, the Cp produces no tag at all and the earlier
                    // flags stay in effect.
                    if (shape.Chars.Count > 0)
                    {
                        actualInterpForm = processCpImport(element, rawText, fHandler, shape.Chars);
                    }
                }
                else if (element is Pp)
                {
                    processPpOrTpImport(element, rawText, "pp");
                }
                else if (element is Tp)
                {
                    processPpOrTpImport(element, rawText, "tp");
                }
                else if (element is Txt)
                {
                    processTxtImport((element as Txt).Text, rawText, actualInterpForm);
                }
            }
            return rawText;
        }

        private static InterpretedFormatting processCpImport(FormatTxt element, SectionText rawText, FormatHandler fHandler, CharCollection asposeCharFormats)
        {
            // If no Char has the requested IX, the tag gets the default format ID and all flags
            // off.
            int newFormatId = fHandler.DefaultFormatId;
            InterpretedFormatting actualInterpForm = new InterpretedFormatting(false, false, false, false, false);
            // The first run of digits in the marker's value is the row index; if the value holds
            // no digit, Convert.ToInt32 gets an empty string and throws FormatException.
            int requestedCharIx = Convert.ToInt32(Regex.Match(element.Value, @"\d+").Value);

            foreach (Char charFormat in asposeCharFormats)
            {
                if (charFormat.IX == requestedCharIx)
                {
                    RentazoCharFormat wnCharFormat = new RentazoCharFormat(charFormat);
                    // The ID returned by the handler is what the cp tag carries, and the shape's
                    // Char is later recovered through it.
                    newFormatId = fHandler.AddFormatIfInexistent(wnCharFormat.NonInterpreted);
                    actualInterpForm = wnCharFormat.Interpreted;
                    break;
                }
            }

            SectionTag cpTag = new SectionTag(SectionTag.Types.Open, "cp");
            cpTag.Attributes.Add(new SectionAttribute("ID", newFormatId.ToString()));
            // The tag itself carries no flags; they are applied to the characters that follow,
            // using the returned value.
            rawText.AppendITag(cpTag, false, false, false, false, false);
            return actualInterpForm;
        }

        private static void processPpOrTpImport(FormatTxt element, SectionText rawText, string ppORtp)
        {
            SectionTag ppTpTag = new SectionTag(SectionTag.Types.Open, ppORtp);
            // Uses the same digit extraction as the Cp case and throws in the same way when the
            // value holds no digit.
            var tmpPpOrTpId = Convert.ToInt32(Regex.Match(element.Value, @"\d+").Value);
            ppTpTag.Attributes.Add(new SectionAttribute("ID", tmpPpOrTpId.ToString()));
            rawText.AppendITag(ppTpTag, false, false, false, false, false);
        }

        private static void processTxtImport(string text, SectionText rawText, InterpretedFormatting actualInterpForm)
        {
            for (int i = 0; i < text.Length; i++)
            {
                var nextCharAsString = text[i].ToString();
                // Newline, tab, backspace, form feed and carriage return become empty mq:ch tags
                // holding the character, so they survive as tags rather than text.
                if ("\n\t\b\f\r".Contains(text[i]))
                {
                    // A "\r\n" pair becomes one tag: "a\r\nb" yields 'a', an mq:ch with val
                    // "\r\n", then 'b'.
                    if (text[i] == '\r' && i < text.Length - 1 && text[i + 1] == '\n')
                    {
                        nextCharAsString = "\r\n";
                        // Skips the '\n' that the pair already consumed.
                        i++;
                        SectionTag chTag = new SectionTag(SectionTag.Types.Empty, "mq:ch");
                        chTag.Attributes.Add(new SectionAttribute("val", nextCharAsString));
                        rawText.AppendITag(chTag, actualInterpForm.Bold, actualInterpForm.Italic, actualInterpForm.Underline, actualInterpForm.Superscript, actualInterpForm.Subscript);
                    }
                    else
                    {
                        SectionTag chTag = new SectionTag(SectionTag.Types.Empty, "mq:ch");
                        chTag.Attributes.Add(new SectionAttribute("val", nextCharAsString));
                        rawText.AppendITag(chTag, actualInterpForm.Bold, actualInterpForm.Italic, actualInterpForm.Underline, actualInterpForm.Superscript, actualInterpForm.Subscript);
                    }
                }
                else if (nextCharAsString == "\u2028") // Line end char
                {
                    SectionTag chTag = new SectionTag(SectionTag.Types.Empty, "mq:ch");
                    chTag.Attributes.Add(new SectionAttribute("val", nextCharAsString));
                    rawText.AppendITag(chTag, actualInterpForm.Bold, actualInterpForm.Italic, actualInterpForm.Underline, actualInterpForm.Superscript, actualInterpForm.Subscript);
                }
                else
                {
                    rawText.AppendString(text[i].ToString(), actualInterpForm.Bold, actualInterpForm.Italic, actualInterpForm.Underline, actualInterpForm.Superscript, actualInterpForm.Subscript);
                }
            }
        }

        public static void UpdateShapeWithRawSectionText(SectionText rawText, Shape shape, FormatHandler fHandler)
        {
            // Existing text and character formats are discarded, so the raw text must describe the
            // whole shape.
            shape.Chars.Clear();
            shape.Text.Value.Clear();

            // Holds the ID of the most recent cp tag; chars whose flags change later start a Char
            // based on this format.
            int formatIdentifyer = fHandler.DefaultFormatId;

            string charCollector = String.Empty;
            // Numbers Cp markers and Char entries together, so Cp(n) always points at the Char
            // added with key n.
            int cpIndexer = 0;

            for (int i = 0; i < rawText.Chars.Count; i++)
            {
                SectionChar pos = rawText.Chars[i];
                SectionChar prevPos = (i > 0) ? rawText.Chars[i - 1] : null;

                if (pos.ITag == null)
                {
                    // May write the pending text as a Txt and open a new Cp before this character,
                    // so the character lands in the new run.
                    processFormattingsForNonTagSectionChars(shape, fHandler, pos, prevPos, ref cpIndexer, ref charCollector, ref formatIdentifyer);

                    charCollector += pos.Char.Value.ToString();
                }
                else
                {
                    if (pos.ITag.TagType == SectionTag.Types.Close)
                    {
                        // Closing cp tags must already be gone; a text with any close tag stops
                        // the rebuild here.
                        throw new Exception("Raw text should not contain closing tags.");
                    }
                    else if (pos.ITag.Name == "mq:ch")
                    {
                        processFormattingsForNonTagSectionChars(shape, fHandler, pos, prevPos, ref cpIndexer, ref charCollector, ref formatIdentifyer);

                        // An mq:ch without a val adds nothing to the text but can still start a
                        // new run.
                        var tmpValue = pos.ITag.GetAttribute("val");
                        if (tmpValue != null)
                        {
                            charCollector += tmpValue;
                        }
                    }
                    else if (pos.ITag.Name == "cp") // closingCpTag is not present in raw text
                    {
                        // Writes the pending text as a Txt, even when it is empty, so the marker
                        // follows the text before it.
                        charCollector = prepareAddingCpPpOrTpFormattingToShape(shape, charCollector);

                        shape.Text.Value.Add(new Cp(cpIndexer));
                        // A cp tag holding only its ID combines the tag's flags with the handler's
                        // stored format; any other cp starts from an empty Char.
                        if (pos.ITag.Attributes.Count == 1)
                        {
                            formatIdentifyer = Convert.ToInt32(pos.ITag.GetAttribute("ID"));
                            RentazoCharFormat wnCharFormat = new RentazoCharFormat(new InterpretedFormatting(pos.FmtBold, pos.FmtItalic, pos.FmtUnderline, pos.FmtSub, pos.FmtSuper),
                                                                            fHandler.ReturnMatchingFormat(formatIdentifyer));
                            shape.Chars.Add(wnCharFormat.CreateAsposeFormatWithKey(cpIndexer++));

                            processAsposeFontSizeNameFix(shape, shape.Chars[shape.Chars.Count - 1]);
                        }
                        else
                        {
                            Char asposeEmptyChar = new Char();
                            RentazoCharFormat asposeEmptyCharAsWnCharFormat = new RentazoCharFormat(asposeEmptyChar);

                            var charFromRawTextAsWnFormat = new RentazoCharFormat(readFormattingFromRentazoSectionChar(pos), asposeEmptyCharAsWnCharFormat.NonInterpreted);
                            shape.Chars.Add(charFromRawTextAsWnFormat.CreateAsposeFormatWithKey(cpIndexer++));
                        }
                    }
                    else if (pos.ITag.Name == "pp")
                    {
                        charCollector = prepareAddingCpPpOrTpFormattingToShape(shape, charCollector);

                        shape.Text.Value.Add(new Pp(Convert.ToInt32(pos.ITag.GetAttribute("ID"))));
                    }
                    else if (pos.ITag.Name == "tp")
                    {
                        charCollector = prepareAddingCpPpOrTpFormattingToShape(shape, charCollector);

                        shape.Text.Value.Add(new Tp(Convert.ToInt32(pos.ITag.GetAttribute("ID"))));
                    }
                }
            }
            // The remaining text is always written as a final Txt, even when empty.
            shape.Text.Value.Add(new Txt(charCollector));
        }

        private static void processFormattingsForNonTagSectionChars(Shape shape, FormatHandler fHandler, SectionChar currentChar,
                                                                    SectionChar previousChar, ref int cpIndexer, ref string charCollector, ref int formatIdentifyer)
        {
            InterpretedFormatting currentFormatting = readFormattingFromRentazoSectionChar(currentChar);
            // The first character opens a Cp only when some flag is set; otherwise it uses the
            // shape's default formatting.
            if (previousChar == null)
            {
                if (currentChar.FmtAny)
                {
                    shape.Text.Value.Add(new Cp(cpIndexer));

                    RentazoCharFormat wnCharFormat = new RentazoCharFormat(currentFormatting, fHandler.ReturnMatchingFormat(formatIdentifyer));
                    shape.Chars.Add(wnCharFormat.CreateAsposeFormatWithKey(cpIndexer++));

                    processAsposeFontSizeNameFix(shape, shape.Chars[shape.Chars.Count - 1]);
                }
            }
            else
            {
                // Different flags from the previous character start a new run.
                if (!(currentChar.FmtIsEqual(previousChar)))
                {
                    processIfTwoCharsInterpretedFormDiffers(shape, fHandler, currentChar, previousChar, ref charCollector, ref cpIndexer, 
                                                            ref formatIdentifyer, currentFormatting);
                }
            }
        }

        private static void processIfTwoCharsInterpretedFormDiffers(Shape shape, FormatHandler fHandler, SectionChar pos, 
            SectionChar prevPos, ref string charCollector, ref int cpIndexer, ref int formatIdentifyer, InterpretedFormatting interpreted)
        {
            if (!pos.FmtIsEqual(prevPos))
            {
                // Example: plain "a" then bold "b" writes Txt("a"), then Cp(n) with a bold Char,
                // and "b" starts the new buffer.
                shape.Text.Value.Add(new Txt(charCollector));
                charCollector = String.Empty;

                shape.Text.Value.Add(new Cp(cpIndexer));
                // The new Char takes the flags of this character and the rest of its format from
                // the handler's format for the most recent cp ID.
                RentazoCharFormat wnCharFormat = new RentazoCharFormat(interpreted, fHandler.ReturnMatchingFormat(formatIdentifyer));
                shape.Chars.Add(wnCharFormat.CreateAsposeFormatWithKey(cpIndexer++));

                processAsposeFontSizeNameFix(shape, shape.Chars[shape.Chars.Count - 1]);
            }
        }

        private static string prepareAddingCpPpOrTpFormattingToShape(Shape shape, string charCollector)
        {
            shape.Text.Value.Add(new Txt(charCollector));
            charCollector = String.Empty;
            return charCollector;
        }

        private static InterpretedFormatting readFormattingFromRentazoSectionChar(SectionChar sectionChar)
        {
            return new InterpretedFormatting(sectionChar.FmtBold, sectionChar.FmtItalic, sectionChar.FmtUnderline, sectionChar.FmtSub, sectionChar.FmtSuper);
        }

        private static void processAsposeFontSizeNameFix(Shape shape, Char ch)
        {
            // A size still at Double.MinValue is taken from the master's text style, or else from
            // the master's own Chars; without a master the size is left unchanged.
            if (shape.MasterShape?.TextStyle.Chars.Count > 0)
            {
                if (ch.Size.Value == Double.MinValue)
                {
                    ch.Size.Value = shape.MasterShape.TextStyle.Chars[0].Size.Value;
                }
            }
            else if (shape.MasterShape?.Chars.Count > 0)
            {
                if (ch.Size.Value == Double.MinValue)
                {
                    ch.Size.Value = shape.MasterShape.Chars[0].Size.Value;
                }
            }
        }
    }
}

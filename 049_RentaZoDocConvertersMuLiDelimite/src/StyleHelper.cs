/*
 * Reads the workbook styles saved in the working folder and works out one fill colour string per
 * cell format (xf). ReadCellStyleInfos streams xl/styles.xml with a stack of open element names
 * and copies each font and xf element into a TransUnitElement tree. It collects fill colours from
 * rgb values, indexed-palette positions or theme references. Theme colours come from the first
 * file in xl/theme, and a nonzero tint is applied by converting to a 0–240 hue, lightness and
 * saturation scale, shifting lightness and converting back. The result pairs the styles with
 * colours aligned to the xf list.
 */
using System;
using System.Xml;
using RentaZo.DocConverters.OpenXML.Common;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Drawing;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.XLSX;
using System.IO.Abstractions;
using System.Globalization;

namespace RentaZo.DocConverters.MuLiDelimited
{
    internal static class StyleHelper
    {
        /// <summary>
        /// Top of the 0–255 RGB channel scale used by the HLS conversions.
        /// </summary>
        private const ushort RGBMAX = 255;
        /// <summary>
        /// These method reads stylesheet information stored in a temp folder, which was previously created during the Generation stage   
        /// During conversion this information is used to applied to found cellStyleNumbers based on their values.  
        /// </summary>
        /// <returns>List of Fill data for each XF (CellStyle) information which then during conversion will be used</returns>
        public static CellStyleInfos ReadCellStyleInfos(string workingFolder)
        {
            IFileSystem fileSystem = DocConverterFileSystem.Default;
            // Only the first file in xl/theme is read; with no folder or no files there are no
            // theme colours, and theme-referenced fills keep an empty colour.
            IDirectoryInfo themeInfo = fileSystem.DirectoryInfo.New(Path.Combine(workingFolder, "xl", "theme"));
            IFileInfo[] themeFiles = themeInfo.Exists ? themeInfo.GetFiles() : null;
            List<string> themeColours = null;
            if (themeFiles != null && themeFiles.Length > 0)
            {
                themeColours = readThemeColours(themeFiles[0].FullName, fileSystem);
            }

            string stylesPath = Path.Combine(workingFolder, "xl", "styles.xml");
            CellStyles cellStyles = new CellStyles();
            // tempCellFills and fillIndices get one entry per fill in document order, so a fillId
            // indexes both; tempFills and relatedFillIndices get one entry per cellXfs xf.
            List<string> tempCellFills = new List<string>();
            List<string> tempFills = new List<string>();
            List<int> fillIndices = new List<int>();
            // Only non-empty elements are pushed, since self-closing ones give no end tag to pop
            // them; ToArray lists the innermost open element first.
            Stack<string> nodeStack = new Stack<string>();
            List<string> indexedColorsSet = new List<string>();
            List<int> relatedFillIndices = new List<int>();
            //Read styles.xml
            using (FileSystemStream fileStream = fileSystem.File.OpenRead(stylesPath))
            using (XmlTextReader xmlReader = new XmlTextReader(fileStream))
            {
                while (!xmlReader.EOF)
                {
                    //get the next node
                    xmlReader.Read();

                    if (xmlReader.NodeType == XmlNodeType.Element && !xmlReader.IsEmptyElement)
                        nodeStack.Push(xmlReader.LocalName);

                    if (xmlReader.NodeType == XmlNodeType.EndElement)
                    {
                        // A closing tag that does not match the top of the stack aborts the read.
                        var closingNodeName = nodeStack.Pop();
                        if (closingNodeName != xmlReader.LocalName)
                            throw new Exception("Incorrect tag order in stack");
                    }


                    if (xmlReader.LocalName == "font" && xmlReader.NodeType == XmlNodeType.Element)
                    {
                        // A non-empty font is on the stack itself (font, fonts, styleSheet) while
                        // a self-closing one is not (fonts, styleSheet), hence the two accepted
                        // shapes; fonts under other parents, such as dxfs, are skipped.
                        string[] stackArr = nodeStack.ToArray();

                        //check current and prior XML nodes to avoid adding Fonts from elements other than Fonts - such as XF elements which also may contain Font information so we are only looking at font infor for a specific cell in styles.xml
                        if (((stackArr.Length == 2 && stackArr[0] == "fonts" && stackArr[1] == "styleSheet")) || (stackArr.Length == 3 && stackArr[1] == "fonts" && stackArr[2] == "styleSheet"))
                        {
                            cellStyles.FontList.Add(createTransUnitElement(xmlReader));
                            // createTransUnitElement leaves the reader on the font end tag, which
                            // the next Read passes without the end-element check, so the stack
                            // entry is popped here.
                            if (xmlReader.LocalName == "font" && xmlReader.NodeType == XmlNodeType.EndElement)
                            {
                                nodeStack.Pop();
                            }
                        }

                    }


                    //fill node can have 2 different ancestors 
                    if (xmlReader.LocalName == "fill" && xmlReader.NodeType == XmlNodeType.Element)
                    {
                        // Each fill, whether self-closing or not, adds an empty colour and an
                        // index of -1 as placeholders, keeping both lists aligned with fillId
                        // numbering.
                        string[] stackArr = nodeStack.ToArray();

                        //just simple fill
                        if (stackArr.Length == 3 && stackArr[0] == "fill" && stackArr[1] == "fills" && stackArr[2] == "styleSheet")
                        {
                            //add an empty space for later
                            tempCellFills.Add(string.Empty);
                            fillIndices.Add(-1);
                        }

                        //patternFill within fill node
                        if (stackArr.Length == 2 && stackArr[0] == "fills" && stackArr[1] == "styleSheet")
                        {
                            //add an empty space for later
                            tempCellFills.Add(string.Empty);
                            fillIndices.Add(-1);
                        }
                    }

                    //Fill colors found in fill/patternFill/fgColor element
                    if (xmlReader.LocalName == "fgColor" && xmlReader.NodeType == XmlNodeType.Element)
                    {
                        string[] stackArr = nodeStack.ToArray();
                        // Only a self-closing fgColor directly inside fill/patternFill is read. An
                        // rgb value is stored as written, an indexed value is kept for palette
                        // lookup after the whole file is read, and a theme value becomes FF plus
                        // the theme colour. A theme reference without theme colours, or none of
                        // the three attributes, leaves the placeholder.
                        if (stackArr.Length == 4 && stackArr[0] == "patternFill" && stackArr[1] == "fill" && stackArr[2] == "fills" && stackArr[3] == "styleSheet")
                        {
                            var isSearchedAttributeFound = false;
                            if (xmlReader.MoveToAttribute("rgb"))
                            {
                                tempCellFills[tempCellFills.Count - 1] = xmlReader.Value;
                                isSearchedAttributeFound = true;
                                xmlReader.MoveToElement();
                            }
                            else if (xmlReader.MoveToAttribute("indexed"))
                            {
                                fillIndices[fillIndices.Count - 1] = int.Parse(xmlReader.Value);
                                xmlReader.MoveToElement();
                            }
                            else if (xmlReader.MoveToAttribute("theme") && themeColours != null)
                            {
                                int colorIndex = int.Parse(xmlReader.Value);
                                tempCellFills[tempCellFills.Count - 1] = String.Format("FF{0}", themeColours[colorIndex]);
                                isSearchedAttributeFound = true;
                                xmlReader.MoveToElement();
                            }

                            var tint = 0.0;
                            if (xmlReader.MoveToAttribute("tint"))
                            {
                                tint = double.Parse(xmlReader.Value, CultureInfo.InvariantCulture);
                                xmlReader.MoveToElement();
                            }

                            // The tint applies only to rgb or theme colours, never to indexed
                            // ones, and only when it differs from zero by more than 0.00001.
                            if ((tint > 0.00001 || tint < -0.00001) && isSearchedAttributeFound)
                            {
                                tempCellFills[tempCellFills.Count - 1] = applyTint(tint, tempCellFills[tempCellFills.Count - 1]);
                            }
                        }
                    }


                    //Read XF (CellFormats) 
                    if (xmlReader.LocalName == "xf" && xmlReader.NodeType == XmlNodeType.Element)
                    {
                        string[] stackArr = nodeStack.ToArray();

                        //check current and prior XML nodes to avoid adding Fonts from elements other than Fonts - such as XF elements which also may contain Font information so we are only looking at font infor for a specific cell in styles.xml
                        if ((stackArr.Length == 2 && stackArr[0] == "cellXfs" && stackArr[1] == "styleSheet") ||
                            (stackArr.Length == 3 && stackArr[1] == "cellXfs" && stackArr[2] == "styleSheet"))
                        {
                            //get attributes
                            xmlReader.MoveToAttribute("fillId");
                            // Without a fillId the reader stays on the element, whose Value is
                            // empty, so TryParse fails and fill 0 is used; the id must index a
                            // fill already read.
                            int id = 0;
                            int.TryParse(xmlReader.Value, out id);

                            relatedFillIndices.Add(id);
                            // For an indexed fill the colour copied now is still empty; it is
                            // replaced once the palette is resolved below.
                            tempFills.Add(tempCellFills[id]);
                            // Going back to the element lets createTransUnitElement enumerate the
                            // attributes from the first one rather than from fillId onward.
                            xmlReader.MoveToElement();

                            //create Fonts Xf Element within Cell Styles (holds XF info)
                            cellStyles.XfList.Add(createTransUnitElement(xmlReader));

                            // As with fonts, the xf end tag is consumed by createTransUnitElement,
                            // so its stack entry is popped here.
                            if (xmlReader.LocalName == "xf" && xmlReader.NodeType == XmlNodeType.EndElement)
                            {
                                nodeStack.Pop();
                            }
                        }
                    }

                    if (xmlReader.LocalName == "rgbColor" && xmlReader.NodeType == XmlNodeType.Element)
                    {
                        string[] stackArr = nodeStack.ToArray();
                        // Each rgbColor in a custom indexedColors palette takes the next palette
                        // position, with an empty colour when it has no rgb attribute.
                        if (stackArr.Length == 3 && stackArr[0] == "indexedColors" && stackArr[1] == "colors" && stackArr[2] == "styleSheet")
                        {
                            indexedColorsSet.Add(string.Empty);
                            if (xmlReader.MoveToAttribute("rgb"))
                            {
                                indexedColorsSet[indexedColorsSet.Count - 1] = xmlReader.Value;
                            }
                        }
                    }
                }
            }
            // Without a custom palette the default indexed colours are used.
            if (indexedColorsSet.Count == 0)
            {
                indexedColorsSet.AddRange(IndexedColors.DefaultIndexedColors);
            }
            // Every fill whose indexed value equals palette position i gets that colour; an
            // indexed value with no palette entry leaves the fill empty.
            for (int i = 0; i < indexedColorsSet.Count; i++)
            {
                //Store cell fill informations of color type indexed
                int[] indices = fillIndices.Select((item, index) => item == i ? index : -1).Where(index => index > -1 && index < tempCellFills.Count).ToArray();
                foreach (int index in indices)
                {
                    tempCellFills[index] = indexedColorsSet[i];
                }
            }
            // xf colours are copied again from the resolved fills so that palette colours reach
            // them.
            for (int i = 0; i < relatedFillIndices.Count; i++)
            {
                if (relatedFillIndices[i] > -1)
                {
                    tempFills[i] = tempCellFills[relatedFillIndices[i]];
                }
            }
            return new CellStyleInfos(cellStyles, tempFills);
        }

        /// <summary>
        /// Collects clrScheme colours in document order, lastClr from a:sysClr and val from
        /// a:srgbClr. The a: prefix is matched literally, and any other colour form adds nothing,
        /// shifting later positions down by one. A missing or empty clrScheme gives an empty list.
        /// </summary>
        private static List<string> readThemeColours(string filePath, IFileSystem fileSystem)
        {
            List<string> context = new List<string>();
            using (FileSystemStream xfile = fileSystem.File.OpenRead(filePath))
            using (XmlTextReader xreader = new XmlTextReader(xfile))
            {
                if (!xreader.ReadToFollowing("a:clrScheme") || xreader.IsEmptyElement) return context;
                while (!(xreader.Name == "a:clrScheme" && xreader.NodeType == XmlNodeType.EndElement))
                {
                    xreader.Read();
                    if (xreader.NodeType == XmlNodeType.Element)
                    {
                        if (xreader.Name == "a:sysClr" && xreader.MoveToAttribute("lastClr"))
                        {
                            context.Add(xreader.Value);
                            xreader.MoveToElement();
                        }
                        else if (xreader.Name == "a:srgbClr" && xreader.MoveToAttribute("val"))
                        {
                            context.Add(xreader.Value);
                            xreader.MoveToElement();
                        }
                    }
                }
            }
            // The scheme lists dk1, lt1, dk2, lt2 first; the two swaps put lt1, dk1, lt2, dk2 at
            // positions 0 to 3, and later entries keep their places.
            if (context.Count >= 2)
            {
                string swap = context[0];
                context[0] = context[1];
                context[1] = swap;
            }
            if (context.Count >= 4)
            {
                string swap = context[2];
                context[2] = context[3];
                context[3] = swap;
            }
            return context;
        }

        /// <summary>
        /// Copies the element at the reader, with attributes, text, whitespace and nested elements,
        /// into a TransUnitElement tree by recursion. A self-closing element returns with the
        /// reader still on it. Otherwise the reader is left on the matching end tag, so callers pop
        /// their stack entry and the nested case reads once more after each recursive call.
        /// Comments, CDATA and other node types throw.
        /// </summary>
        private static TransUnitElement createTransUnitElement(XmlTextReader orig)
        {
            TransUnitElement element = new TransUnitElement(orig.Name, orig.NamespaceURI, orig.IsEmptyElement, null);

            while (orig.MoveToNextAttribute())
            {
                TransUnitAttribute attribute = new TransUnitAttribute(orig.Name, orig.NamespaceURI, orig.Value);
                element.AddAttribute(attribute);
            }

            orig.MoveToElement();

            if (orig.IsEmptyElement)
                return element;

            orig.Read();
            while (!(orig.NodeType == XmlNodeType.EndElement && orig.Name == element.Name))
            {
                switch (orig.NodeType)
                {
                    case XmlNodeType.Element:
                        TransUnitElement subElement = createTransUnitElement(orig);
                        element.AddElement(subElement);
                        orig.Read();
                        break;

                    case XmlNodeType.Whitespace:
                    case XmlNodeType.SignificantWhitespace:
                    case XmlNodeType.Text:
                        TransUnitText text = new TransUnitText(orig.Value);
                        element.AddText(text);
                        orig.Read();
                        break;

                    case XmlNodeType.EndElement:
                        orig.Read();
                        break;

                    default:
                        throw new Exception("Unexpected nodetype!");
                }
            }
            return element;
        }

        /// <summary>
        /// Takes eight hex digits, alpha first, and rejects tints outside −1 to 1. Lightness moves
        /// toward 0 for a negative tint and toward 240 for a positive one, with hue and saturation
        /// unchanged, and the result is upper-case hex with alpha FF. Example: FF808080 has
        /// lightness 120; tint 0.5 gives trunc(60) + (240 − trunc(120)) = 180, which maps back to
        /// 191 per channel, FFBFBFBF.
        /// </summary>
        private static string applyTint(double tint, string originalColor)
        {
            const ushort HLSMAX = 240;
            if (tint > 1.0 || tint < -1.0) throw new ArgumentOutOfRangeException();
            int colorIntValue = int.Parse(originalColor, NumberStyles.HexNumber);
            Color color = Color.FromArgb(colorIntValue);
            HLS hls = RGBtoHLS(color, HLSMAX);

            // Example for a darkening tint: lightness 120 with tint −0.25 becomes 90.
            if (tint < 0.0) hls.L = truncateAfterMultiplication(hls.L * (1.0 + tint));
            else hls.L = truncateAfterMultiplication(hls.L * (1.0 - tint)) + (HLSMAX - truncateAfterMultiplication((double)HLSMAX * (1.0 - tint)));

            color = HLStoRGB(hls, HLSMAX);
            return color.Name.ToUpper();
        }

        /// <summary>
        /// The checked cast drops the fraction, so 71.9 becomes 71, and throws OverflowException
        /// outside the ushort range.
        /// </summary>
        private static ushort truncateAfterMultiplication(double d)
        {
            return checked((ushort)d);
        }

        /// <summary>
        /// Integer RGB-to-HLS on a 0–HLSMAX scale, with a rounding term added before each division.
        /// Lightness is ((max + min) × HLSMAX + 255) / 510, giving 120 for 128,128,128. For a grey,
        /// saturation is 0 and hue is set to HLSMAX as the marker HLStoRGB checks.
        /// </summary>
        private static HLS RGBtoHLS(Color color, int HLSMAX)
        {
            int r = color.R;
            int g = color.G;
            int b = color.B;
            int cMax = checked((byte)Math.Max(Math.Max(r, g), b));
            int cMin = checked((byte)Math.Min(Math.Min(r, g), b));
            int hue, sat;

            int cSum = checked((cMax + cMin) * HLSMAX + RGBMAX) / (RGBMAX * 2);

            if (cMax == cMin)
            {
                sat = 0;
                hue = HLSMAX;
            }
            else
            {
                // Saturation divides the channel spread by max + min in the darker half and by 510
                // − max − min in the lighter half.
                if (cSum <= HLSMAX >> 1)
                    sat = checked((int)((cMax - cMin) * HLSMAX + (cMax + cMin) / 2.0) / (cMax + cMin));
                else
                    sat = checked((int)((cMax - cMin) * HLSMAX + (2.0 * RGBMAX - cMax - cMin) / 2.0) / (int)(2.0 * RGBMAX - cMax - cMin));

                // The deltas place each channel relative to the maximum in sixths of the hue
                // circle; hue is then measured from the sector of the largest channel and wrapped
                // into 0 to HLSMAX.
                var rDelta = checked((ushort)(((cMax - r) * (HLSMAX / 6) + (cMax - cMin) / 2.0) / (cMax - cMin)));
                var gDelta = checked((ushort)(((cMax - g) * (HLSMAX / 6) + (cMax - cMin) / 2.0) / (cMax - cMin)));
                var bDelta = checked((ushort)(((cMax - b) * (HLSMAX / 6) + (cMax - cMin) / 2.0) / (cMax - cMin)));

                if (r == cMax)
                    hue = checked(bDelta - gDelta);
                else if (g == cMax)
                    hue = checked(HLSMAX / 3 + rDelta - bDelta);
                else
                    hue = checked(2 * HLSMAX / 3 + gDelta - rDelta);

                if (hue < 0)
                    hue = checked(hue + HLSMAX);
                if (hue > HLSMAX)
                    hue = checked(hue - HLSMAX);
            }

            HLS hls = new HLS();
            hls.H = hue;
            hls.L = cSum;
            hls.S = sat;

            return hls;
        }

        /// <summary>
        /// Piecewise linear between n1 and n2 around the hue circle: rising over the first sixth,
        /// n2 up to half, falling until two thirds, then n1; adding HLSMAX/12 rounds the division
        /// by HLSMAX/6.
        /// </summary>
        private static int HueToRGB(int n1, int n2, int hue, int HLSMAX)
        {
            if (hue < 0)
                hue = checked(hue + HLSMAX);

            if (hue > HLSMAX)
                hue = checked(hue - HLSMAX);

            if (hue < HLSMAX / 6)
                return checked(n1 + ((n2 - n1) * hue + (HLSMAX / 12)) / (HLSMAX / 6));

            if (hue < HLSMAX / 2)
                return n2;

            if (hue < checked(HLSMAX * 2) / 3)
                return checked(n1 + ((n2 - n1) * (2 * HLSMAX / 3 - hue) + (HLSMAX / 12)) / (HLSMAX / 6));

            return n1;
        }

        /// <summary>
        /// A grey scales lightness straight back to 0–255 and throws unless hue carries the HLSMAX
        /// marker. Other colours derive magic1 and magic2, sample HueToRGB a third of the circle
        /// apart for red, green and blue, round to 0–255 and clamp.
        /// </summary>
        private static Color HLStoRGB(HLS hls, int HLSMAX)
        {
            int r, b, g;
            int hue = hls.H;
            int sat = hls.S;
            int lum = hls.L;

            if (sat == 0)
            {
                r = b = g = (int)Math.Round((double)(lum * 255) / (double)HLSMAX);
                if (hue != HLSMAX) throw new Exception();
            }
            else
            {
                int magic1, magic2;
                if (lum <= HLSMAX >> 1)
                    magic2 = checked(lum * (HLSMAX + sat) + HLSMAX / 2) / HLSMAX;
                else
                    magic2 = checked(lum + sat - ((lum * sat) + HLSMAX / 2) / HLSMAX);

                magic1 = checked(2 * lum - magic2);

                r = checked((HueToRGB(magic1, magic2, hue + HLSMAX / 3, HLSMAX) * 255) + (HLSMAX / 2)) / HLSMAX;
                g = checked((HueToRGB(magic1, magic2, hue, HLSMAX) * 255) + (HLSMAX / 2)) / HLSMAX;
                b = checked((HueToRGB(magic1, magic2, hue - HLSMAX / 3, HLSMAX) * 255) + (HLSMAX / 2)) / HLSMAX;

                r = Math.Max(Math.Min(r, 255), 0);
                g = Math.Max(Math.Min(g, 255), 0);
                b = Math.Max(Math.Min(b, 255), 0);
            }
            return Color.FromArgb(r, g, b);
        }

        /// <summary>
        /// Hue, lightness and saturation, each on the 0–HLSMAX scale.
        /// </summary>
        private class HLS
        {
            public int H;
            public int L;
            public int S;
        }
    }
}

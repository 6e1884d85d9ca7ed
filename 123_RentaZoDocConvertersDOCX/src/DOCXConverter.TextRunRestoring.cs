/*
 * Rebuilds Word run markup from a flat list of translation-unit objects (texts and tag-like
 * elements). ReplaceNonimportableCatalogEntries expands placeholders that carry an "id" into the
 * structures stored in the converter's catalogs. Around some placeholders it inserts "rpr" range
 * markers or paired "mmq-insertLang" markers. ReintroduceTextRuns then walks the list once,
 * keeping bold, italic, underline, sub/superscript, right-to-left, deleted-text and language flags
 * as running state, plus a stack of open rPr elements. It wraps bare text in w:t or w:delText and
 * wraps each in-run element in a w:r whose properties AddLocalFormatingsToRPr completes; the
 * marker names it reacts to are the ones the expansion inserts.
 */
using System.Collections.Generic;
using RentaZo.DocConverters.OpenXML.Common;
using RentaZo.DocConverterFramework.Sdk;
using System;

namespace RentaZo.DocConverters.DOCX
{
    public partial class DOCXConverter : CharacterBasedConverterBase, IOpenXMLConverter, IDocumentExaminer
    {
        /// <summary>
        /// Rewrites the list in place. Formatting markers are consumed and removed, text becomes
        /// w:t/w:delText, and each in-run element is replaced by a w:r holding a property element
        /// and that element. Indexes are adjusted after every removal so no item is skipped.
        /// </summary>
        private void ReintroduceTextRuns(List<ITransUnitObject> list)
        {
            // Local copies of the two name sets; only Contains is called on them.
            List<string> insideR_ELements = new List<string>(InsideRElements);
            List<string> formatting_Elements = new List<string>(FormattingElements);
            // Open rPr elements in document order. The last entry is the one applied to runs that
            // carry no explicit w:rprid, so nesting behaves like a stack.
            List<TransUnitElement> rPrStack = new List<TransUnitElement>();
            // These flags carry the formatting state forward from marker to marker. Every run
            // built later gets the values in force at its position.
            bool isSuperscript = false;
            bool isSubscript = false;
            bool isUnderLine = false;
            bool isItalic = false;
            bool isBold = false;
            bool rtl = false;
            // Set while inside an "mmq-del" range, so text there is wrapped as w:delText instead
            // of w:t.
            bool deleteTextTag = false;
            // Language insertion starts enabled and is switched only by "mmq-insertLang" markers.
            bool tLang = true;

            // We know that rPr elements are like propsxml... let's put them together to the closest r
            for (int i = 0; i < list.Count; i++)
            {
                // Bare text is wrapped first. Because list[i] is replaced, the element check below
                // sees the new wrapper in the same iteration.
                if (list[i] is TransUnitText)
                {
                    // xml:space="preserve" keeps leading and trailing blanks of the translated
                    // text in the output.
                    TransUnitElement transUnitElement = new TransUnitElement(deleteTextTag ? "w:delText" : "w:t", null, false);
                    transUnitElement.AddAttribute(new TransUnitAttribute("xml:space", null, "preserve"));
                    transUnitElement.Childs.Add(list[i]);
                    list[i] = transUnitElement;
                }
                if (list[i] is TransUnitElement)
                {
                    var transUnitElement = list[i] as TransUnitElement;

                    // The marker only toggles tLang and is dropped; i-- keeps the next item from
                    // being skipped after RemoveAt.
                    if (transUnitElement.Name == "mmq-insertLang")
                    {
                        tLang = !transUnitElement.IsClose;
                        list.RemoveAt(i);
                        i--;
                        continue;
                    }

                    // Every formatting marker, recognised by the switch or not, is removed from
                    // the list after it updates the state.
                    if (formatting_Elements.Contains(transUnitElement.LocalName))
                    {
                        switch (transUnitElement.LocalName)
                        {
                            case "b":
                                // A self-contained marker states its direction through its
                                // transform type. A paired marker turns the flag on when opening
                                // and off when closing.
                                if (transUnitElement.IsEmpty)
                                {
                                    var opentype = transUnitElement.GetTransformType();
                                    isBold = opentype == ExITagType.Open;
                                }
                                else
                                {
                                    isBold = !transUnitElement.IsClose;
                                }
                                break;

                            case "vertAlign-sub":
                            case "vertAlign-super":
                            case "vertAlign":
                                // The generic "vertAlign" name sets both flags together, while the
                                // "-sub" and "-super" forms touch only their own flag.
                                if (transUnitElement.IsEmpty)
                                {
                                    var opentype = transUnitElement.GetTransformType();
                                    if (transUnitElement.LocalName == "vertAlign-sub")
                                    {
                                        isSubscript = opentype == ExITagType.Open;
                                    }
                                    else if (transUnitElement.LocalName == "vertAlign-super")
                                    {
                                        isSuperscript = opentype == ExITagType.Open;
                                    }
                                    else
                                    {
                                        isSubscript = isSuperscript = opentype == ExITagType.Open;
                                    }
                                }
                                else
                                {
                                    // For paired markers the w:type-style attribute can pick the
                                    // direction. For example, an opening "vertAlign" with
                                    // type="subscript" sets only isSubscript, and one with no type
                                    // attribute sets both flags.
                                    if (transUnitElement.LocalName == "vertAlign-sub" ||
                                        (transUnitElement.Attributes.Count > 0 &&
                                         transUnitElement.Attributes.Find(x => x.LocalName == "type") != null &&
                                         transUnitElement.Attributes.Find(x => x.LocalName == "type").Value ==
                                         "subscript"))
                                    {
                                        isSubscript = !transUnitElement.IsClose;
                                    }
                                    else if (transUnitElement.LocalName == "vertAlign-super" ||
                                             (transUnitElement.Attributes.Count > 0 &&
                                              transUnitElement.Attributes.Find(x => x.LocalName == "type") != null &&
                                              transUnitElement.Attributes.Find(x => x.LocalName == "type").Value ==
                                              "superscript"))
                                    {
                                        isSuperscript = !transUnitElement.IsClose;
                                    }
                                    else
                                    {
                                        isSubscript = isSuperscript = !transUnitElement.IsClose;
                                    }
                                }
                                break;

                            case "underline-sng":
                            case "u":
                                if (transUnitElement.IsEmpty)
                                {
                                    var opentype = transUnitElement.GetTransformType();
                                    isUnderLine = opentype == ExITagType.Open;
                                }
                                else
                                {
                                    isUnderLine = !transUnitElement.IsClose;
                                }
                                break;

                            case "i":
                                if (transUnitElement.IsEmpty)
                                {
                                    var opentype = transUnitElement.GetTransformType();
                                    isItalic = opentype == ExITagType.Open;
                                }
                                else
                                {
                                    isItalic = !transUnitElement.IsClose;
                                }
                                break;

                            // "rPr" (capital P) pushes a property set and "rpr" (lower case) pops
                            // it. The pop is ignored on an empty stack, so an unmatched closer
                            // does nothing.
                            case "rPr":
                                rPrStack.Add(transUnitElement);
                                break;

                            case "rpr":
                                if (rPrStack.Count <= 0) { break; }
                                rPrStack.RemoveAt(rPrStack.Count - 1);
                                break;

                            case "rtl-on":
                                rtl = true;
                                break;

                            case "rtl-off":
                                rtl = false;
                                break;
                        }

                        list.RemoveAt(i--);
                        continue;
                    }

                    // Elements that belong inside a run get their own w:r with a complete property
                    // element.
                    if (insideR_ELements.Contains(transUnitElement.LocalName))
                    {
                        // find the proper rPr for this
                        TransUnitElement actRPr;
                        // Property source, in order of priority: the catalogued rPr named by
                        // w:rprid, then the innermost open rPr, then an empty w:rPr. The helper
                        // attribute is removed so it does not reach the output.
                        if (transUnitElement.HasAttribute("w:rprid", false))
                        {
                            actRPr = scRPrCatalog.GetStructure(transUnitElement.GetAttributeValue("w:rprid")) as TransUnitElement;
                            transUnitElement.RemoveAttribute("w:rprid", false);
                        }
                        else if (rPrStack.Count > 0)
                        {
                            // Cloned, so adding language children below does not alter the entry
                            // still on the stack.
                            actRPr = rPrStack[rPrStack.Count - 1].Clone() as TransUnitElement;
                        }
                        else
                        {
                            actRPr = new TransUnitElement("w:rPr", null, false);
                        }

                        // The target language is written to w:bidi for right-to-left languages, to
                        // w:eastAsia for CCJK languages, and to w:val otherwise, using the
                        // two-letter code derived from the three-letter one.
                        if (tLang)
                        {
                            TransUnitElement rTLang = new TransUnitElement("w:lang", null, true, false, true);
                            if (RentaZo.Languages.LanguageData.IsRTL(this.docExportInfo.LanguagePair.Target.LangCode))
                            {
                                rTLang.Attributes.Add(new TransUnitAttribute("w:bidi", null,
                                    RentaZo.Languages.LanguageData.GetIsoCode2LetterFromIsoCode3Letter(
                                        this.docExportInfo.LanguagePair.Target.LangCode)));
                            }
                            else if (RentaZo.Languages.LanguageData.IsCCJK(this.docExportInfo.LanguagePair.Target.LangCode))
                            {
                                rTLang.Attributes.Add(new TransUnitAttribute("w:eastAsia", null,
                                    RentaZo.Languages.LanguageData.GetIsoCode2LetterFromIsoCode3Letter(
                                        this.docExportInfo.LanguagePair.Target.LangCode)));
                            }
                            else
                            {
                                rTLang.Attributes.Add(new TransUnitAttribute("w:val", null,
                                    RentaZo.Languages.LanguageData.GetIsoCode2LetterFromIsoCode3Letter(
                                        this.docExportInfo.LanguagePair.Target.LangCode)));
                            }

                            // Added only when no child of that name exists, so a language already
                            // present in the property set is kept.
                            if (!actRPr.HasChild(rTLang.Name))
                            {
                                actRPr.Childs.Add(rTLang);
                            }

                            // A helper indicator element, added at most once per property set like
                            // the language element.
                            TransUnitElement st_bidiIndicator = new TransUnitElement("mmq-bidiindicator", null, true, false, true);
                            if (!actRPr.HasChild(st_bidiIndicator.Name))
                            {
                                actRPr.Childs.Add(st_bidiIndicator);
                            }
                        }

                        bool isHlink = false;
                        // Scans backwards, starting at the current item, to the nearest
                        // w:hyperlink element. Being inside a link means that element is an
                        // opener; a closer or no link at all means outside.
                        for (int j = i; j >= 0; j--)
                        {
                            var item = list[j] as TransUnitElement;
                            if (item != null && item.Name == "w:hyperlink")
                            {
                                isHlink = !item.IsClose;
                                break;
                            }
                        }

                        // Local formatting goes onto a copy, so actRPr itself never receives the
                        // b/i/u/vertAlign/rtl children.
                        TransUnitElement rPr = (actRPr.Clone() as TransUnitElement);
                        AddLocalFormatingsToRPr(rPr, isBold, isItalic, isUnderLine, isSubscript, isSuperscript, rtl, isHlink);

                        // The run holds the properties first and then the element, in the order
                        // rPr must appear in a run.
                        TransUnitElement rTag = new TransUnitElement("w:r", null, false);
                        rTag.Childs.Add(rPr);
                        rTag.Childs.Add(transUnitElement);

                        // A footnote reference whose w:customMarkFollows is off gets a text child
                        // inside the same run.
                        if (transUnitElement.Name.Equals("w:footnoteReference") &&
                            transUnitElement.HasAttribute("w:customMarkFollows", false) &&
                            GetST_OnOffValue(transUnitElement.GetAttributeValue("w:customMarkFollows")) == OnOffType.False)
                        {
                            bool wasText = false;

                            // Takes the first raw text found anywhere after the reference,
                            // skipping elements in between, and moves it into this run. Items
                            // after i are not yet wrapped, so they are still TransUnitText.
                            for (int j = i + 1; j < list.Count; j++)
                            {
                                if (list[j] is TransUnitText)
                                {
                                    TransUnitElement whiteSpacedtextTransUnitElement = new TransUnitElement("w:t", null, false);
                                    whiteSpacedtextTransUnitElement.AddAttribute(new TransUnitAttribute("xml:space",
                                        null, "preserve"));
                                    whiteSpacedtextTransUnitElement.AddText(list[j] as TransUnitText);
                                    rTag.Childs.Add(whiteSpacedtextTransUnitElement);
                                    list.RemoveAt(j);
                                    wasText = true;
                                    break;
                                }
                            }

                            // With no later text, a single space is used so the run still has a
                            // w:t.
                            if (!wasText)
                            {
                                TransUnitElement whiteSpacedtextTransUnitElement = new TransUnitElement("w:t", null, false);
                                whiteSpacedtextTransUnitElement.AddAttribute(new TransUnitAttribute("xml:space",
                                    null, "preserve"));
                                whiteSpacedtextTransUnitElement.AddText(
                                    new TransUnitText(" "));
                                rTag.Childs.Add(whiteSpacedtextTransUnitElement);
                            }
                        }

                        // The run replaces the element in place; the element now lives only inside
                        // the run.
                        list[i] = rTag;
                    }

                    else if (transUnitElement.Name == "mmq-del")
                    {
                        // The "mmq-del" marker stays in the list and only switches how later text
                        // is wrapped.
                        deleteTextTag = !transUnitElement.IsClose;
                    }
                }
                else
                {
                    // Only text and element objects are accepted; anything else aborts the whole
                    // rewrite.
                    throw new Exception("Unexpected type.");
                }
            }
        }

        /// <summary>
        /// Appends explicit children for each local format to the given property element, after
        /// whatever it already holds. Bold, italic and rtl are always written as on ("1") or off
        /// ("0"), so a run never inherits them implicitly. Underline and vertical alignment reuse
        /// an existing child where there is one.
        /// </summary>
        private void AddLocalFormatingsToRPr(TransUnitElement actRPr, bool actb, bool acti,
            bool actu, bool actsub, bool actsuper, bool actrtl, bool insideHLink)
        {
            //inserting bold marks keeping it in the proper order
            if (actb)
            {
                // Bold writes both w:b and w:bCs with the same value, so complex-script text
                // follows the same setting.
                TransUnitElement bCsTag = new TransUnitElement("w:b", null, true, false, true);
                bCsTag.AddAttribute(
                    new TransUnitAttribute("w:val", null, "1"));
                TransUnitElement bTag = new TransUnitElement("w:bCs", null, true, false, true);
                bTag.AddAttribute(
                    new TransUnitAttribute("w:val", null, "1"));

                actRPr.Childs.Add(bCsTag);
                actRPr.Childs.Add(bTag);
            }
            else
            {
                TransUnitElement bCsTag = new TransUnitElement("w:b", null, true, false, true);
                bCsTag.AddAttribute(
                    new TransUnitAttribute("w:val", null,
                        "0"));
                TransUnitElement bTag = new TransUnitElement("w:bCs", null, true, false, true);
                bTag.AddAttribute(
                    new TransUnitAttribute("w:val", null,
                        "0"));

                actRPr.Childs.Add(bCsTag);
                actRPr.Childs.Add(bTag);
            }

            //inserting italic marks keeping it in the proper order
            if (acti)
            {
                TransUnitElement iCsTag = new TransUnitElement("w:i", null, true, false, true);
                iCsTag.AddAttribute(
                    new TransUnitAttribute("w:val", null, "1"));
                TransUnitElement iTag = new TransUnitElement("w:iCs", null, true, false, true);
                iTag.AddAttribute(
                    new TransUnitAttribute("w:val", null, "1"));

                actRPr.Childs.Add(iCsTag);
                actRPr.Childs.Add(iTag);
            }
            else
            {
                TransUnitElement iCsTag = new TransUnitElement("w:i", null, true, false, true);
                iCsTag.AddAttribute(
                    new TransUnitAttribute("w:val", null,
                        "0"));
                TransUnitElement iTag = new TransUnitElement("w:iCs", null, true, false, true);
                iTag.AddAttribute(
                    new TransUnitAttribute("w:val", null,
                        "0"));

                actRPr.Childs.Add(iCsTag);
                actRPr.Childs.Add(iTag);
            }

            //inserting u tags keeping it in the proper order for the schema-validation
            if (actu)
            {
                // When underline is on, an existing u child has its val replaced by "single", or
                // gets one added. A new w:u is appended only if none exists.
                TransUnitElement uTag = actRPr.GetChildReference("u");
                if (uTag != null)
                {
                    bool changed = false;
                    for (int j = 0; j < uTag.Attributes.Count; j++)
                    {
                        var item = uTag.Attributes[j];
                        if (item.LocalName == "val")
                        {
                            uTag.Attributes[j] =
                                new TransUnitAttribute(item.Name, null, "single");
                            changed = true;
                            break;
                        }
                    }

                    if (!changed)
                    {
                        uTag.Attributes.Add(new TransUnitAttribute("w:val", null,
                            "single"));
                    }
                }
                else
                {
                    TransUnitElement u = new TransUnitElement("w:u", null, true, false, true);
                    u.AddAttribute(
                        new TransUnitAttribute("w:val", null,
                            "single"));
                    actRPr.Childs.Add(u);
                }
            }
            else
            {
                // When underline is off, an existing u keeps any val it already has, so an
                // inherited non-single underline survives. A u without val gets "none".
                TransUnitElement uTag = actRPr.GetChildReference("u");
                if (uTag != null)
                {
                    bool changed = false;
                    for (int j = 0; j < uTag.Attributes.Count; j++)
                    {
                        var item = uTag.Attributes[j];
                        if (item.LocalName == "val")
                        {
                            changed = true;
                            break;
                        }
                    }

                    if (!changed)
                    {
                        uTag.Attributes.Add(new TransUnitAttribute("w:val", null,
                            "none"));
                    }
                }
                else
                {
                    TransUnitElement u = new TransUnitElement("w:u", null, true, false, true);
                    u.AddAttribute(new TransUnitAttribute("w:val", null,
                        "none"));
                    actRPr.Childs.Add(u);
                }
            }

            //inserting sub/superscript marks keeping it in the proper order for the schema-validation
            if (actsub)
            {
                // Subscript wins when both flags are set, e.g. after a generic vertAlign marker.
                // An existing vertAlign val is overwritten, otherwise one is added.
                TransUnitElement vertAlign = actRPr.GetChildReference("vertAlign");
                if (vertAlign != null)
                {
                    bool changed = false;
                    for (int j = 0; j < vertAlign.Attributes.Count; j++)
                    {
                        var item = vertAlign.Attributes[j];
                        if (item.LocalName == "val")
                        {
                            vertAlign.Attributes[j] =
                                new TransUnitAttribute(item.Name, null, "subscript");
                            changed = true;
                            break;
                        }
                    }

                    if (!changed)
                    {
                        vertAlign.Attributes.Add(new TransUnitAttribute("w:val", null,
                            "subscript"));
                    }
                }
                else
                {
                    TransUnitElement vertAlignTU = new TransUnitElement("w:vertAlign", null, true,
                        false, true);
                    vertAlignTU.AddAttribute(new TransUnitAttribute("w:val", null,
                        "subscript"));

                    actRPr.Childs.Add(vertAlignTU);
                }
            }
            else if (actsuper)
            {
                TransUnitElement vertAlign = actRPr.GetChildReference("vertAlign");
                if (vertAlign != null)
                {
                    bool changed = false;
                    for (int j = 0; j < vertAlign.Attributes.Count; j++)
                    {
                        var item = vertAlign.Attributes[j];
                        if (item.LocalName == "val")
                        {
                            vertAlign.Attributes[j] =
                                new TransUnitAttribute(item.Name, null, "superscript");
                            changed = true;
                            break;
                        }
                    }

                    if (!changed)
                    {
                        vertAlign.Attributes.Add(new TransUnitAttribute("w:val", null,
                            "superscript"));
                    }
                }
                else
                {
                    TransUnitElement vertAlignTU = new TransUnitElement("w:vertAlign", null, true,
                        false, true);
                    vertAlignTU.AddAttribute(new TransUnitAttribute("w:val", null,
                        "superscript"));

                    actRPr.Childs.Add(vertAlignTU);
                }
            }
            else
            {
                // With neither flag, vertical alignment is forced to "baseline", overwriting any
                // inherited value.
                TransUnitElement vertAlign = actRPr.GetChildReference("vertAlign");
                if (vertAlign != null)
                {
                    bool changed = false;
                    for (int j = 0; j < vertAlign.Attributes.Count; j++)
                    {
                        var item = vertAlign.Attributes[j];
                        if (item.LocalName == "val")
                        {
                            vertAlign.Attributes[j] =
                                new TransUnitAttribute(item.Name, null, "baseline");
                            changed = true;
                            break;
                        }
                    }

                    if (!changed)
                    {
                        vertAlign.Attributes.Add(new TransUnitAttribute("w:val", null,
                            "baseline"));
                    }
                }
                else
                {
                    TransUnitElement vertAlignTU = new TransUnitElement("w:vertAlign", null, true,
                        false, true);
                    vertAlignTU.AddAttribute(new TransUnitAttribute("w:val", null,
                        "baseline"));

                    actRPr.Childs.Add(vertAlignTU);
                }
            }

            //inserting rtl tags keeping it in the proper order for the schema-validation
            if (actrtl)
            {
                // Always appended, even when the property element already holds an rtl child.
                TransUnitElement rtl = new TransUnitElement("w:rtl", null, true, false, true);
                rtl.AddAttribute(new TransUnitAttribute("w:val", null, "1"));
                actRPr.Childs.Add(rtl);
            }
            else
            {
                TransUnitElement rtl = new TransUnitElement("w:rtl", null, true, false, true);
                rtl.AddAttribute(new TransUnitAttribute("w:val", null, "0"));
                actRPr.Childs.Add(rtl);
            }

            //remove 'lang' if not needed
            if (RentaZo.Languages.LanguageData.IsRTL(this.docExportInfo.LanguagePair.Target) != actrtl)
            {
                // If the run's direction differs from the target language's direction, every lang
                // child is removed. RemoveAt(i--) keeps consecutive lang children from being
                // skipped.
                for (int i = 0; i < actRPr.Childs.Count; i++)
                {
                    var item = actRPr.Childs[i] as TransUnitElement;
                    if (item != null && ((item as TransUnitElement).LocalName == "lang"))
                    {
                        actRPr.Childs.RemoveAt(i--);
                    }
                }
            }
        }

        /// <summary>
        /// Expands catalogued placeholders in place. The loop runs again over the inserted content
        /// (i--), so placeholders nested inside a structure are expanded too. Closing elements are
        /// left alone, except sdt closers.
        /// </summary>
        private void ReplaceNonimportableCatalogEntries(List<ITransUnitObject> list)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i] is TransUnitElement)
                {
                    var tue = list[i] as TransUnitElement;

                    // Closing tags carry no catalog id and are skipped after the sdt handling
                    // below.
                    if (tue.IsClose)
                    {
                        if (tue.LocalName == "sdt")
                        {
                            // An sdt closer marked "withoutId" only loses that marker. Any other
                            // sdt closer becomes a standalone w:sdtClose element.
                            if (tue.HasAttribute("withoutId", false))
                            {
                                tue.RemoveAttribute("withoutId", false);
                            }
                            else
                            {
                                tue.ChangeType(ExITagType.OpenClose);
                                tue.RenameTag("w:sdtClose");
                            }
                        }
                        continue;
                    }

                    // An "rprid" attribute is taken off the element, and the element is bracketed
                    // by an "rpr" opener carrying that id and an "rpr" closer.
                    string origRpr = null;
                    for (int j = 0; j < tue.Attributes.Count; j++)
                    {
                        var ta = tue.Attributes[j];
                        if (ta.Name == "rprid")
                        {
                            tue.Attributes.RemoveAt(j);
                            origRpr = ta.Value;
                            break;
                        }
                    }
                    // The closer goes in first at i+1 so that inserting the opener at i shifts the
                    // element to i+1 with its closer right after it.
                    if (origRpr != null)
                    {
                        TransUnitElement endrpr = new TransUnitElement("rpr", null, false, true, true);
                        list.Insert(i + 1, endrpr);
                        TransUnitElement rpr = new TransUnitElement("rpr", null, false, false, true);
                        rpr.AddAttribute(new TransUnitAttribute("id", null, origRpr));
                        list.Insert(i, rpr);
                    }

                    // list[i] is re-read because after an rprid insertion it is the new "rpr"
                    // opener, whose id is expanded here first. The original element, now one slot
                    // later, is visited on a following iteration.
                    tue = list[i] as TransUnitElement;
                    if (tue.HasAttribute("id", false))
                    {
                        StructureCatalog sc = null;
                        // The placeholder's name picks the catalog. A name matching none leaves
                        // the element unchanged in the list.
                        if (tue.Name == scCustomXmlCatalog.Name)
                        {
                            sc = scCustomXmlCatalog;
                        }
                        else if (tue.Name == scDrawingCatalog.Name)
                        {
                            sc = scDrawingCatalog;
                        }
                        else if (tue.Name == scExcludedExternalCatalog.Name)
                        {
                            // Excluded and hidden placeholders are bracketed by "mmq-insertLang"
                            // markers, so the run rebuilding switches language insertion off and
                            // back on around the content. For example, placeholder X at 5 becomes
                            // marker@5, X@6, marker@7, with i moved to 6.
                            TransUnitElement wLang = new TransUnitElement("mmq-insertLang", null, false, true, true);
                            list.Insert(i, wLang);
                            i++;
                            sc = scExcludedExternalCatalog;
                            wLang = new TransUnitElement("mmq-insertLang", null, false, false, true);
                            list.Insert(i + 1, wLang);

                        }
                        else if (tue.Name == scExcludedInternalCatalog.Name)
                        {
                            TransUnitElement wLang = new TransUnitElement("mmq-insertLang", null, false, true, true);
                            list.Insert(i, wLang);
                            i++;
                            sc = scExcludedInternalCatalog;
                            wLang = new TransUnitElement("mmq-insertLang", null, false, false, true);
                            list.Insert(i + 1, wLang);
                        }
                        else if (tue.Name == scFldCharCatalog.Name)
                        {
                            sc = scFldCharCatalog;
                        }
                        else if (tue.Name == scHiddenCatalog.Name)
                        {
                            TransUnitElement wLang = new TransUnitElement("mmq-insertLang", null, false, true, true);
                            list.Insert(i, wLang);
                            i++;
                            sc = scHiddenCatalog;
                            wLang = new TransUnitElement("mmq-insertLang", null, false, false, true);
                            list.Insert(i + 1, wLang);
                        }
                        else if (tue.Name == scInstrTextCatalog.Name)
                        {
                            sc = scInstrTextCatalog;
                        }
                        else if (tue.Name == scDelInstrTextCatalog.Name)
                        {
                            sc = scDelInstrTextCatalog;
                        }
                        else if (tue.Name == scObjectCatalog.Name)
                        {
                            sc = scObjectCatalog;
                        }
                        else if (tue.Name == scOMathCatalog.Name)
                        {
                            sc = scOMathCatalog;
                        }
                        else if (tue.Name == scOMathParaCatalog.Name)
                        {
                            sc = scOMathParaCatalog;
                        }
                        else if (tue.Name == scRPrCatalog.Name)
                        {
                            sc = scRPrCatalog;
                        }
                        else if (tue.Name == scRubyCatalog.Name)
                        {
                            sc = scRubyCatalog;
                        }
                        else if (tue.Name == scSdtCatalog.Name)
                        {
                            sc = scSdtCatalog;
                        }

                        // The placeholder is replaced by the flattened structure, and the tags in
                        // the ignore list are passed on to the flattening.
                        if (sc != null)
                        {
                            string id = tue.GetAttributeValue("id");
                            List<string> ignoredTags = new List<string>() { "rPr", "drawing", "instrText", "delInstrText", "object", "fldChar", "oMath", "ruby", "sdtOpen" };
                            List<ITransUnitObject> stcElements = sc.GetStructure(id).FlattenStructure(ignoredTags);

                            foreach (var e in stcElements)
                            {
                                if (e is TransUnitElement)
                                {
                                    var tueOfStructure = e as TransUnitElement;
                                    // Called for every element of the structure; it acts only when
                                    // the placeholder is a drawing.
                                    this.changeAltTextsToTheirTranslationInsideDrawing(tue, tueOfStructure);

                                    // End-of-range indicators become "rpr" closers, the name that
                                    // pops the rPr stack during run rebuilding.
                                    if (tueOfStructure.Name == "rPrRangeEndIndicator")
                                    {
                                        tueOfStructure.RenameTag("rpr");
                                        tueOfStructure.ChangeType(ExITagType.Close);
                                    }
                                }
                            }

                            list.RemoveAt(i);
                            list.InsertRange(i, stcElements);
                            // Steps back so the first inserted item is examined on the next
                            // iteration. For example, the placeholder at 6 is replaced by s1..sn,
                            // i becomes 5, and s1 at 6 is checked next; a marker at 5 is not
                            // revisited.
                            i--;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies translated alternative texts from a drawing placeholder onto the wp:docPr element
        /// of the structure element.
        /// </summary>
        private void changeAltTextsToTheirTranslationInsideDrawing(TransUnitElement tue, TransUnitElement posrpr)
        {
            if (tue.Name == scDrawingCatalog.Name)
            {
                string alttitle = tue.HasAttribute("mmq-alttitle", false)
                    ? tue.GetAttributeValue("mmq-alttitle")
                    : null;
                string altdescr = tue.HasAttribute("mmq-altdescr", false)
                    ? tue.GetAttributeValue("mmq-altdescr")
                    : null;

                // Only title and descr attributes that already exist are changed; nothing is added
                // when docPr lacks them.
                if (alttitle != null || altdescr != null)
                {
                    TransUnitElement docpr = posrpr.GetChildElement("wp:docPr", true);
                    if (docpr != null && docpr.HasAttribute("title", false) && alttitle != null)
                    {
                        docpr.ChangeAttribute("title", alttitle);
                    }

                    if (docpr != null && docpr.HasAttribute("descr", false) && altdescr != null)
                    {
                        docpr.ChangeAttribute("descr", altdescr);
                    }
                }
            }
        }

        /// <summary>
        /// Strips the first attribute named "text" from each element named exactly "hidden" or
        /// "exl". All other elements are left unchanged.
        /// </summary>
        private void RemoveHelperAttributesFromCatalogizedContent(List<ITransUnitObject> list)
        {
            foreach (var o in list)
            {
                if (o is TransUnitElement)
                {
                    var tue = o as TransUnitElement;
                    if (tue.Name != "hidden" && tue.Name != "exl")
                    {
                        continue;
                    }

                    // Only the first matching attribute is removed; the loop stops after it.
                    for (int i = 0; i < tue.Attributes.Count; i++)
                    {
                        if (tue.Attributes[i].Name == "text")
                        {
                            tue.Attributes.RemoveAt(i);
                            break;
                        }
                    }
                }
            }
        }
    }
}

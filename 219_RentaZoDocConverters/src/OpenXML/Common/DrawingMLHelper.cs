using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverterFramework.Sdk.FontSubstitution;
using RentaZo.DocConverters;
using RentaZo.Languages;
using Shape = RentaZo.DocConverters.OpenXML.Common.Shape;
using RentaZo.DocConverters.PPTX;

namespace RentaZo.DocConverters.OpenXML.Common
{
    public class DrawingMLHelper
    {
        /// <summary>
        /// Local names in the DrawingML main namespace that ReactOnImportDocument hands to
        /// GetResponseForElement; every name listed must have a case there, or that method throws
        /// "Unhandled interesting content".
        /// </summary>
        private static readonly string[] InterestingLocalNames = new string[]
        {
            "p",
            "r",
            "rPr",
            "t",
            "fld",
            "rPr",
            "t",
            "pPr",
            "br",
            "endParaRPr"
        };

        /// <summary>
        /// Font child elements of rPr. UniteFontTags merges their converted tags into one "font"
        /// tag on import, and SplitFontTags expands a font tag back into separate a:-prefixed
        /// elements on export.
        /// </summary>
        private static readonly string[] FontTagNames = new string[]
        {
            "ea",
            "cs",
            "sym",
            "latin"
        };

        /// <summary>
        /// Inline names for bold, single underline, no underline and italic.
        /// EliminateEmptyFormatings and StructuralizeFormatings let these stand between structural
        /// tags and text without counting as content. NormalizeFormattingTags reads index 1
        /// directly, so the order of the entries matters.
        /// </summary>
        private static readonly string[] WYSWYGFormatingTags = new string[]
        {
            "b",
            "underline-sng",
            "underline-none",
            "i"
        };

        /// <summary>
        /// Paragraph direction markers made from a pPr rtl attribute; they are treated like
        /// formatting tags when deciding where content starts, and they are dropped before
        /// implosion on export.
        /// </summary>
        private static readonly string[] RtlTags = new string[]
        {
            "rtl-on",
            "rtl-off"
        };

        /// <summary>
        /// Wrapper names marking a unit as math text, comment text or section; a unit holding one
        /// of them at top level is written by SaveConvertedSpecialTU and gets no format closers.
        /// </summary>
        private static readonly string[] specialTuTagNames = new string[]
        {
            "mtext",
            "cmt",
            "sct"
        };

        /// <summary>
        /// On export FindNextContent stops at elements with these local names, and ImplodeMarkup
        /// writes no a:rPr in front of them.
        /// </summary>
        private static readonly string[] sectionAndDescendantTagNames = new string[]
        {
            "section",
            "sldIdLst",
            "sldId",
            "extLst"
        };

        /// <summary>
        /// Every inline tag name the converted form may contain. It is passed to each
        /// SaveConvertedForm call, and ReadObjectList rebuilds an element whose inline name is
        /// listed as a bare inline tag instead of parsing it from a val attribute.
        /// </summary>
        private static readonly string[] ConvertedTagNames = new string[]
        {
            "rtl-on",
            "rtl-off",
            "font",
            "b",
            "i",
            "u",
            "c",
            "lnk-c",
            "ext",
            "ln",
            "lnk-m",
            "eff-l",
            "eff-c",
            "ul-f",
            "ul-p",
            "fill-pt",
            "fill-no",
            "fill-bl",
            "fill-gr",
            "fill-sd",
            "fill-gd",
            "fill-ug",
            "fill-uf",
            "km",
            "size",
            "strike",
            "kern",
            "cap",
            "spc",
            "normh",
            "bline",
            "bmk",
            "underline-sng",
            "underline-none",
            "vertAlign",
            "vertAlign-sub",
            "vertAlign-super",
            "sym",
            "mo",
            "mtext",
            "sct",
            "cmt",
            "modcmt"
        };

        /// <summary>
        /// Placeholder type of the current shape; reset to Other at each sp, set from the ph
        /// element, and used with actPlaceholderIdx to look up inherited formatting.
        /// </summary>
        private Shape.PHType actPlaceholderType = Shape.PHType.Other;

        /// <summary>
        /// List style of the current shape; replaced by an empty one at each sp and by the parsed
        /// lstStyle element when one is read.
        /// </summary>
        private TextListStyle actlstStyle = new TextListStyle();

        /// <summary>
        /// Set after a soft break ended a unit without being imported inline, so the next unit
        /// continues the same paragraph. While it is set, ExplodeMarkup adds no alignment and
        /// HandleTransUnitFinished tags the unit with dontAddPPrAtExport.
        /// </summary>
        private bool currentTransUnitStartedAfterBr;

        /// <summary>
        /// Attributes handed to the framework when a paragraph end or break finishes a unit; a new
        /// list is made at every ReactOnImportDocument call, so an attribute added here applies
        /// only to the unit finished in that call.
        /// </summary>
        private List<TransUnitAttribute> specialAtts = new List<TransUnitAttribute>();

        /// <summary>
        /// Formatting inherited by the current shape from the registered styles;
        /// UpdateInheritedFormating refreshes it for each unit before the formatting defaults are
        /// filled in.
        /// </summary>
        private TextListStyle actInheritedFormating = new TextListStyle();

        /// <summary>
        /// Placeholder index of the current shape: "0" when ph has no idx attribute, and null after
        /// an sp outside any placeholder.
        /// </summary>
        private string actPlaceholderIdx;

        /// <summary>
        /// Non-null only between the start and the end of a tbl element; while it is set, bold and
        /// italic defaults come from the table style rather than from inherited shape formatting.
        /// </summary>
        private TableTracker tableTracker;

        /// <summary>
        /// The last lstStyle element read; its a:defRPr child supplies the default run formatting
        /// in ExplodeMarkup and GetFormattingContainerElement. It is kept until the next lstStyle
        /// replaces it.
        /// </summary>
        internal TransUnitElement ActualStyleElement;

        /// <summary>
        /// Paragraph level of the unit being saved, taken from the last lvl attribute on a pPr; 0
        /// when there is none.
        /// </summary>
        private int actLvl;

        /// <summary>
        /// Stores the title, body, layout, master, table and default styles registered through the
        /// Add methods, and resolves inherited formatting and table styles from them.
        /// </summary>
        private readonly FormattingInformationProvider fip = new FormattingInformationProvider();

        /// <summary>
        /// Namespaces stripped from comment and section elements on import; RegainNamespace and
        /// SaveTransUnitRevertedForm use the recorded aliases to restore the prefixed names on
        /// export.
        /// </summary>
        public RemovedNamespaceBag RemovedNamespaces = new RemovedNamespaceBag();

        /// <summary>
        /// GetExplodedMarkup accepts elements outside this namespace only when they are mo, modcmt
        /// or one of the special wrappers.
        /// </summary>
        private const string DrawingMLNSURI = "http://schemas.openxmlformats.org/drawingml/2006/main";

        private const string PresentationMLNSURI = "http://schemas.openxmlformats.org/presentationml/2006/main";

        private const string Drawing2010NSURI = "http://schemas.microsoft.com/office/drawing/2010/main";

        /// <summary>
        /// Name of the wrapper element put around comment text, so a comment becomes a special
        /// unit.
        /// </summary>
        private const string TnComment = "cmt";

        /// <summary>
        /// Name of the wrapper put around math text read from mmq-mt; on export it is renamed to
        /// mmq-mtext.
        /// </summary>
        private const string TnMathTextPart = "mtext";

        /// <summary>
        /// Unit attribute naming which alt-text attribute, title or descr, the unit's text came
        /// from.
        /// </summary>
        public const string TnAltTextAttributeName = "altTextAttributeValue";

        /// <summary>
        /// Wrapper name for section units; RegainSpecialTuName turns it back into a section
        /// element.
        /// </summary>
        public const string TnSection = "sct";

        /// <summary>
        /// Modern comment range markers; they pass through the pipelines in place and are skipped
        /// by SaveTransUnitRevertedForm.
        /// </summary>
        public const string ModernComment = "modcmt";

        /// <summary>
        /// Math structures keyed by id. It must be created by InitStructureCatalogs or
        /// LoadStructureCatalogs before a math element is imported or an mo tag with an id is read
        /// back, because both uses dereference it directly.
        /// </summary>
        private StructureCatalog oMathCatalog;

        /// <summary>
        /// On export, decides whether inserted text (when true) or deleted text (when false) is
        /// skipped.
        /// </summary>
        private readonly bool rejectTrackChanges;

        /// <summary>
        /// When false, every paired inline tag written in converted form also gets
        /// drawingmltag="true".
        /// </summary>
        private readonly bool originatesFromPPTX;

        /// <summary>
        /// Which font slot (latin, ea or cs) the source language's script uses; CreateUnitedFontTag
        /// copies that slot's font into missing slots.
        /// </summary>
        private string sourceLanguageFontTagName = string.Empty;

        /// <summary>
        /// Only the source language is read, in the constructor.
        /// </summary>
        private LanguagePair languagePair;

        public DrawingMLHelper(LanguagePair languagePair, bool rejectTrackChanges = false, bool originatesFromPPTX = true)
        {
            this.languagePair = languagePair;
            this.rejectTrackChanges = rejectTrackChanges;
            this.originatesFromPPTX = originatesFromPPTX;

            // Resolves the source language to a script family and then to a font slot;
            // construction throws when the source language code is not in the font substitution
            // data.
            this.sourceLanguageFontTagName = getLanguageFontTagName(getLanguageScriptFamilyName(languagePair.Source.LangCode));
        }

        /// <summary>
        /// Decides for one reader node how the framework should treat it and updates per-shape and
        /// per-table state along the way; the returned response chooses between stepping into,
        /// stepping over, removing, copying or calling back into HandleInterestingContent.
        /// </summary>
        public XmlResponse ReactOnImportDocument(XmlTextReader orig, OpenXMLStack stack, bool importSoftBreakAsInlineTag, IOpenXMLFramework framework, TransUnit tu, bool importAltText)
        {
            // A fresh list each call keeps a dontAddPPrAtExport flag from leaking into a later
            // unit.
            specialAtts = new List<TransUnitAttribute>();

            // The text node following a tableStyleId element carries the style id. It is caught
            // before the switch because a text node's local name is empty and would otherwise fall
            // through every check.
            if (this.tableTracker != null && this.tableTracker.IsStyleIdElementWasFound && orig.NodeType == XmlNodeType.Text)
            {
                this.tableTracker.CurrentTableStyleId = orig.Value;
            }

            // Shape and table structure elements only update state here and are always stepped
            // into.
            switch (orig.LocalName)
            {
                case "ph":
                    {
                        // A placeholder without idx counts as index 0 and one without type counts
                        // as a body placeholder; MoveToElement puts the reader back on the element
                        // so the framework continues from the right node.
                        this.actPlaceholderIdx = (orig.MoveToAttribute("idx") ? orig.Value : "0");
                        this.actPlaceholderType = (orig.MoveToAttribute("type") ? Shape.GetTypeFromAttribute(orig.Value) : Shape.PHType.Body);
                        orig.MoveToElement();
                        return XmlResponse.UnInteresting_StepInto;
                    }
                // A new shape clears the placeholder and list style of the previous one, so
                // inherited formatting is looked up only for this shape.
                case "sp":
                    this.actlstStyle = new TextListStyle();
                    this.actPlaceholderIdx = null;
                    this.actPlaceholderType = Shape.PHType.Other;
                    return XmlResponse.UnInteresting_StepInto;

                // tbl is seen both at its start and at its end; the end element drops the tracker,
                // which switches AddLocalyNonDefinedFormatingAttributes back to shape formatting.
                case "tbl":
                    if (orig.NodeType == XmlNodeType.Element)
                    {
                        this.tableTracker = new TableTracker();
                    }
                    else
                    {
                        this.tableTracker = null;
                    }
                    return XmlResponse.UnInteresting_StepInto;

                // Records which table parts (first row, banding and so on) the table properties
                // turn on, so cell text can pick up the matching table-style formatting.
                case "tblPr":
                    if (this.tableTracker != null)
                    {
                        this.tableTracker.StoreCurrentlyValidTablePartFormats(orig);
                    }
                    return XmlResponse.UnInteresting_StepInto;

                // Arms the tracker so the next text node is stored as the current table style id.
                case "tableStyleId":
                    if (this.tableTracker != null)
                    {
                        this.tableTracker.StyleIdElementWasFound();
                    }
                    return XmlResponse.UnInteresting_StepInto;

                // Row and cell counts let the tracker know which table parts the current cell
                // belongs to.
                case "tr":
                    if (this.tableTracker != null)
                    {
                        this.tableTracker.RowWasFound();
                    }
                    return XmlResponse.UnInteresting_StepInto;

                case "tc":
                    if (this.tableTracker != null)
                    {
                        this.tableTracker.ColumnWasFound();
                    }
                    return XmlResponse.UnInteresting_StepInto;

                // The whole list style element is read, kept as the current style, written back
                // unchanged as a substitution, and removed from the token stream so its children
                // are not visited again.
                case "lstStyle":
                    this.ActualStyleElement = framework.ReadXMLNodeIntoElement();
                    this.actlstStyle = new TextListStyle(this.ActualStyleElement);
                    framework.WriteSubstitutionElement(this.ActualStyleElement, null);
                    return XmlResponse.UnInteresting_RemoveToken;
                   
            }

            // Handle math elements
            if (orig.LocalName == "m" && orig.NamespaceURI == Drawing2010NSURI && orig.NodeType == XmlNodeType.Element)
            {
                // A 2010 drawing math element is read whole, stored in the math catalog, and only
                // a replacement tag goes into the unit; the original markup is later restored from
                // the catalog by its id.
                TransUnitElement tueMath = framework.ReadXMLNodeIntoElement();
                this.oMathCatalog.CatalogizeStructure(tueMath);
                TransUnitElement tueMathReplacement = this.oMathCatalog.GetReplacementTagForStructure(tueMath, true);
                tu.AddObject(tueMathReplacement);
                return XmlResponse.UnInteresting_RemoveToken;
            }

            // Is it mmq-mt?
            if (orig.Name == "mmq-mt")
            {
                // The mmq-mt element is copied to the output and also called back, where its text
                // becomes a unit of its own.
                return XmlResponse.Interesting_CopyAndCallMeBack;
            }

            // DrawingML paragraph, run, text, field, properties and break elements get their
            // response from GetResponseForElement.
            if (orig.NamespaceURI == DrawingMLNSURI && IsInterestingLocalName(orig.LocalName))
            {
                return this.GetResponseForElement(orig, importSoftBreakAsInlineTag, framework, tu);
            }

            // PresentationML text elements hold comment text and are handled in the callback.
            if (orig.NamespaceURI == PresentationMLNSURI && orig.LocalName == "text")
            {
                return XmlResponse.Interesting_CallMeBack;
            }

            // Inside a diagram data model, units default to centred alignment: the start tag sets
            // the flag and the end tag clears it.
            if (orig.NamespaceURI == "http://schemas.openxmlformats.org/drawingml/2006/diagram" && orig.LocalName == "dataModel" && !orig.IsEmptyElement)
            {                 
                tu.AlignCenterByDefault = orig.NodeType != XmlNodeType.EndElement;
            }
            else if ((orig.LocalName == "docPr" || orig.LocalName == "cNvPr") & importAltText && this.HasTitleOrDescrAttribute(orig))
            {
                // Alt text is only taken from these four element and namespace combinations; any
                // other docPr or cNvPr falls through to the default handling below.
                if ((orig.NamespaceURI == "http://schemas.openxmlformats.org/drawingml/2006/wordprocessingDrawing" && orig.LocalName == "docPr"))
                {
                    return XmlResponse.Interesting_CallMeBack;
                }
                else if ((orig.NamespaceURI == PresentationMLNSURI && orig.LocalName == "cNvPr"))
                {
                    return XmlResponse.Interesting_CallMeBack;
                }
                else if (orig.LocalName == "cNvPr" && orig.NamespaceURI == "http://schemas.microsoft.com/office/drawing/2010/diagram")
                {
                    return XmlResponse.Interesting_CallMeBack;
                }
                else if (orig.LocalName == "cNvPr" && orig.NamespaceURI == "http://schemas.openxmlformats.org/drawingml/2006/picture")
                {
                    return XmlResponse.Interesting_CallMeBack;
                }
            }

            // Throws when an unrecognised element sits directly inside a run, field or line break,
            // so translatable content is never dropped without notice.
            TestForUnknownTranslatableContent(orig, stack);

            return XmlResponse.UnInteresting_StepInto;
        }

        /// <summary>
        /// Alt text exists when either attribute is present, even if its value is empty.
        /// </summary>
        private bool HasTitleOrDescrAttribute(XmlTextReader orig)
        {
            return orig.GetAttribute("title") != null || orig.GetAttribute("descr") != null;
        }

        private bool IsInterestingLocalName(string tagname)
        {
            return InterestingLocalNames.Contains(tagname);
        }

        /// <summary>
        /// Maps paragraph-level DrawingML elements to responses. Paragraph ends and breaks also
        /// finish the unit being collected.
        /// </summary>
        private XmlResponse GetResponseForElement(XmlTextReader orig, bool importSoftBreakAsInlineTag, IOpenXMLFramework framework, TransUnit tu)
        {
            switch (orig.LocalName)
            {
                // The opening p is copied and called back so HandleInterestingContent can check
                // that the unit is empty; the closing p hands the collected unit to the framework.
                case "p":
                    if (orig.NodeType == XmlNodeType.Element)
                    {
                        return XmlResponse.Interesting_CopyAndCallMeBack;
                    }
                    else if (orig.NodeType == XmlNodeType.EndElement)
                    {
                        this.HandleTransUnitFinished(framework, tu, this.specialAtts);
                        return XmlResponse.UnInteresting_StepInto;
                    }
                    // Any other node type on p, such as a whitespace node, is not handled.
                    throw new Exception("Unexpected nodetype!");
                case "r":
                    return XmlResponse.Interesting_CallMeBack;
                case "rPr":
                    return XmlResponse.Interesting_CallMeBack;
                case "t":
                    return XmlResponse.Interesting_CallMeBack;
                case "fld":
                    return XmlResponse.Interesting_CallMeBack;
                case "pPr":
                    return XmlResponse.Interesting_CallMeBack;
                // The paragraph's end run properties finish the unit and are skipped with all
                // their content, so they never reach the unit.
                case "endParaRPr":
                    if (orig.NodeType == XmlNodeType.Element)
                    {
                        this.HandleTransUnitFinished(framework, tu, this.specialAtts);                        
                        if (orig.LocalName == "br")
                        {
                            this.currentTransUnitStartedAfterBr = true;
                        }
                        return XmlResponse.UnInteresting_StepOver;
                    }
                    throw new Exception("BR tags are skipped totaly, we should not encounter with any close tags!");
                // With inline soft breaks the br is read into the current unit. Otherwise it ends
                // the unit, marks the next unit as a continuation, and is skipped, so no end
                // element for it is ever met.
                case "br":
                    if (importSoftBreakAsInlineTag)
                    {
                        return XmlResponse.Interesting_CallMeBack;
                    }
                    else
                    {
                        if (orig.NodeType == XmlNodeType.Element)
                        {
                            this.HandleTransUnitFinished(framework, tu, this.specialAtts);
                            if (orig.LocalName == "br")
                            {
                                this.currentTransUnitStartedAfterBr = true;
                            }
                            return XmlResponse.UnInteresting_StepOver;
                        }
                        throw new Exception("BR tags are skipped totaly, we should not encounter with any close tags!");
                    }
            }

            throw new Exception("Unhandled interesting content!");
        }

        /// <summary>
        /// Finishes a unit through the framework. A unit that began after a soft break carries
        /// dontAddPPrAtExport, which makes ProcessObjectList skip the paragraph-level RTL property
        /// on export.
        /// </summary>
        private void HandleTransUnitFinished(IOpenXMLFramework framework, TransUnit tu, List<TransUnitAttribute> specialAtts)
        {
            if (this.currentTransUnitStartedAfterBr)
            {
                specialAtts.Add(new TransUnitAttribute("dontAddPPrAtExport",null,"dontAddPPrAtExport"));                
            }

            framework.HandleTransUnitFinished(tu, specialAtts);

            // Cleared after the framework call, so only the unit that followed the break is
            // flagged.
            this.currentTransUnitStartedAfterBr = false;
        }

        private static void TestForUnknownTranslatableContent(XmlTextReader orig, OpenXMLStack stack)
        {
            // stack.LastEntry is the schema type of the enclosing element; only runs, fields and
            // line breaks are checked.
            if (stack.LastEntry != null && orig.NodeType == XmlNodeType.Element &&
                 (stack.LastEntry.Tag.TypeName == "CT_RegularTextRun" ||
                 stack.LastEntry.Tag.TypeName == "CT_TextField" ||
                 stack.LastEntry.Tag.TypeName == "CT_TextLineBreak"))
            {
                throw new Exception("Unknown translatable content!");
            }
        }

        /// <summary>
        /// Called back for nodes flagged as interesting; it reads their content into the unit or,
        /// for math text, comments and alt text, finishes units of its own.
        /// </summary>
        public void HandleInterestingContent(XmlTextReader orig, TransUnit tu, IOpenXMLFramework framework, bool importAltText)
        {
            ITransUnitObject o;

            switch (orig.LocalName)
            {
                case "p":
                    if (orig.NodeType == XmlNodeType.Element)
                    {
                        // A paragraph must start with an empty unit, which holds as long as the
                        // previous paragraph's unit was finished.
                        tu.AssertClear();
                    }
                    else
                    {
                        throw new Exception("Unexpected nodetype!");
                    }
                    break;
                case "r":
                    break;
                // Only the opening t reads its text; the end element adds nothing.
                case "t":
                    if (orig.NodeType == XmlNodeType.Element)
                    {
                        o = framework.ReadXMLNodeIntoText();
                        tu.AddObject(o);
                    }
                    break;
                // These elements are read whole, children included, so their end elements are
                // consumed by the read and reaching one here is an error.
                case "fld":
                case "pPr":
                case "rPr":
                case "br":
                    if (orig.NodeType == XmlNodeType.Element)
                    {
                        o = framework.ReadXMLNodeIntoElement();
                        tu.AddObject(o);
                    }
                    else
                    {
                        throw new Exception();
                    }
                    break;
                case "mmq-mt":
                    if (orig.NodeType == XmlNodeType.Element)
                    {
                        // Math text gets its own unit made of a single mtext wrapper around the
                        // text; the current unit is left untouched.
                        TransUnitElement mtext = new TransUnitElement(DrawingMLHelper.TnMathTextPart, null, false, null);
                        TransUnitText tt = framework.ReadXMLNodeIntoText();                       
                        mtext.AddText(tt);
                        TransUnit transUnitWithMTextPart = new TransUnit();
                        transUnitWithMTextPart.AddObject(mtext);
                        // The unit is finished immediately with no attributes, so it is saved on
                        // its own path as a special unit.
                        framework.HandleTransUnitFinished(transUnitWithMTextPart, new List<TransUnitAttribute>());
                    }
                    break;                                                                 
                case "text":
                    if (orig.NodeType == XmlNodeType.Element)
                    {
                        TransUnitElement r = framework.ReadXMLNodeIntoElement();
                        // The comment element's namespaces are removed and recorded in
                        // RemovedNamespaces so export can restore the prefixed name.
                        r.LooseNamespace(this.RemovedNamespaces);
                        TransUnitElement m = new TransUnitElement(DrawingMLHelper.TnComment, null, false, null);
                        // Only the merged plain text of the comment is kept inside the cmt
                        // wrapper; the comment's own markup is not carried into the unit.
                        TransUnitText t = new TransUnitText(r.GetMergedSimpleText());
                        m.AddText(t);
                        tu.AddObject(m);
                        framework.HandleTransUnitFinished(tu, new List<TransUnitAttribute>());
                    }
                    break;

                // Title and descr each become a separate unit; the element itself is then written
                // back unchanged as a substitution.
                case "docPr":
                case "cNvPr":
                    {
                        // The non-short-circuit & still needs both conditions to hold.
                        if (orig.NodeType == XmlNodeType.Element & importAltText)
                        {
                            TransUnitElement altTextElement = framework.ReadXMLNodeIntoElement();

                            if (altTextElement.HasAttribute("title", false))
                            {
                                this.HandleAltTextAttribute("title", tu, altTextElement, framework);
                            }

                            if (altTextElement.HasAttribute("descr", false))
                            {
                                this.HandleAltTextAttribute("descr", tu, altTextElement, framework);
                            }

                            framework.WriteSubstitutionElement(altTextElement, null);
                        }
                    }
                    break;
                default:
                    throw new Exception("Unhandled interesting tag!");
            }
        }

        /// <summary>
        /// Puts the attribute's value into the unit as plain text and finishes the unit with an
        /// attribute naming its source attribute, so export knows which attribute to fill.
        /// </summary>
        private void HandleAltTextAttribute(string attributeName, TransUnit tu, TransUnitElement altTextElement, IOpenXMLFramework framework)
        {
            TransUnitText textContainingElement = new TransUnitText(altTextElement.GetAttributeValue(attributeName));
            tu.AddObject(textContainingElement);
            framework.HandleTransUnitFinished(
                tu,
                new List<TransUnitAttribute>(new TransUnitAttribute[]
                    {
                        new TransUnitAttribute(DrawingMLHelper.TnAltTextAttributeName,null,attributeName)
                    }));
        }

        /// <summary>
        /// The Add methods only forward to the formatting provider; UpdateInheritedFormating and
        /// the table lookups see only what was registered before a unit is saved.
        /// </summary>
        public void AddTitleStyle(string actProcessedFile, TransUnitElement titleStyle)
        {
            this.fip.AddTitleStyle(actProcessedFile, titleStyle);
        }

        public void AddBodyStyle(string actProcessedFile, TransUnitElement bodyStyle)
        {
            this.fip.AddBodyStyle(actProcessedFile, bodyStyle);
        }

        public void AddLayoutShape(string actProcessedFile, TransUnitElement tueSp)
        {
            this.fip.AddLayoutShape(actProcessedFile, tueSp);
        }

        public void AddMasterShape(string actProcessedFile, TransUnitElement tueSp)
        {
            this.fip.AddMasterShape(actProcessedFile, tueSp);
        }

        public void AddMasterSlideToLayout(string masterId, string layoutID)
        {
            this.fip.AddMasterSlideToLayout(masterId, layoutID);
        }

        public void AddSlideLayoutPair(string slideID, string layoutId)
        {
            this.fip.AddSlideLayoutPair(slideID, layoutId);
        }

        public void AddTableStyle(TransUnitElement tueTblStyle)
        {
            this.fip.AddTableStyle(tueTblStyle);
        }

        public void AddLayout(string layout)
        {
            this.fip.AddLayout(layout);
        }

        public void AddDefaultTextStyle(string actProcessedFile, TransUnitElement defTextStyle)
        {
            this.fip.AddDefaultTextStyle(actProcessedFile, defTextStyle);
        }

        public void AddNoteMasterPair(string notesSlideID, string masterID)
        {
            this.fip.AddNoteMasterPair(notesSlideID, masterID);
        }

        /// <summary>
        /// Writes one unit in converted form through a fixed sequence of steps, each relying on the
        /// list shape the previous one leaves. It closes the element that the caller opened on the
        /// writer, and returns modern comment range data, or null when no range options are given.
        /// </summary>
        public ModernCommentRangeProcessingResult SaveTransUnitConvertedForm(TransUnit tu, XmlTextWriter rentazo_trans, long ID, string actProcessedFile, bool ignoreSpacingAndKerning = false, ModernCommentRangeOptions modernCommentRangeOptions = null, Dictionary<string, string> hyperlinkRelations = null)
        {
            // Runs first because ExplodeMarkup's default-filling step reads actLvl and
            // actInheritedFormating.
            this.actLvl = this.UpdateInheritedFormating(tu.Objects, actProcessedFile);

            // Judged on the unit's own objects, before cleaning changes the list.
            bool isSpecial = this.IsTransUnitSpecial(tu);

            ModernCommentRangeProcessingResult iterationSpecificData = null;
            // Works on a new list of cleaned objects; a null cleaned form removes that object.
            List<ITransUnitObject> cleaned = this.CleanObjectList(tu.Objects);
            // An empty list skips every step, since ExplodeMarkup reads the first element
            // directly.
            if (cleaned.Count > 0)
            {
                // Turns pPr and rPr into opening and closing inline tags around the text they
                // format.
                this.ExplodeMarkup(cleaned, this.actLvl, tu.AlignCenterByDefault, ignoreSpacingAndKerning, hyperlinkRelations); 
                // Fonts are united before ranges are merged so that one combined font tag is
                // compared instead of several.
                this.UniteFontTags(cleaned);
                // Joins neighbouring ranges of equal tags, such as two runs with the same size,
                // into one range.
                this.MergeSimilarFormatingRanges(cleaned);
                // Re-orders opening and closing tags so that ranges nest properly instead of
                // overlapping.
                this.EliminateOverlappings(cleaned);
                // Removes pairs left with nothing between them, then text objects with no
                // characters.
                this.EliminateEmptyFormatings(cleaned);
                this.EliminateEmptyTexts(cleaned);
                // Tags covering the whole segment are made structural, then a field that is the
                // whole content is made structural too.
                this.StructuralizeFormatings(cleaned);
                this.StructuralizeFields(cleaned);
                // Comment range markers are placed on the final tag order; adding them can split
                // texts, so empty texts are removed again.
                if (modernCommentRangeOptions != null)
                {
                    modernCommentRangeOptions.TransUnitObjects = cleaned;
                    iterationSpecificData = ModernCommentRangeHelper.AddCommentRangeMarkersToTransUnit(modernCommentRangeOptions);

                    // The marker elements might have created empty texts
                    EliminateEmptyTexts(cleaned);
                }
                // Symbol characters are split out of the text only after all range work, so they
                // cannot split ranges while those are being merged.
                this.ConvertSymbols(cleaned);
                // Special units are written without the b, i and underline closers, which only
                // matter for normal text.
                if (!isSpecial)
                {
                    this.AddFormatClosers(cleaned);
                }
                // Must run last on the list, as it inspects the first element, which ExplodeMarkup
                // left as the paragraph properties.
                this.ClearDumyPPrs(cleaned);
            }

            if (isSpecial)
            {
                this.SaveConvertedSpecialTU(cleaned, rentazo_trans);
            }
            else
            {
                // Normal units go through NormalizeFormattingTags, which fixes the nesting of
                // bold, italic, underline and vertical-alignment tags and turns other paired tags
                // into open-close form.
                foreach (ITransUnitObject obj in this.NormalizeFormattingTags(cleaned))
                {                    
                    obj.SaveConvertedForm(rentazo_trans, ConvertedTagNames);
                    
                }
            }

            // Closes the element the caller opened, whether the unit was special, normal or empty.
            rentazo_trans.WriteFullEndElement();

            return iterationSpecificData;
        }

        /// <summary>
        /// Writes only the top-level wrapper elements of a special unit: the opening tag, each
        /// child, then a closing tag made by switching the same object to Close. Other top-level
        /// objects are not written.
        /// </summary>
        private void SaveConvertedSpecialTU(List<ITransUnitObject> objects, XmlTextWriter rentazo_trans)
        {
            for (int i = 0; i < objects.Count; i++)
            {
                if (objects[i] is TransUnitElement && DrawingMLHelper.specialTuTagNames.Contains(((TransUnitElement)objects[i]).Name))
                {
                    // root
                    ((TransUnitElement)objects[i]).SaveConvertedForm(rentazo_trans, ConvertedTagNames);

                    // children
                    foreach (var child in ((TransUnitElement)objects[i]).Childs)
                    {
                        // The wrapper's children are written in converted form one by one, not as
                        // nested XML.
                        child.SaveConvertedForm(rentazo_trans, ConvertedTagNames);
                    }
                    
                    // close 
                    ((TransUnitElement)objects[i]).ChangeType(ExITagType.Close);
                    ((TransUnitElement)objects[i]).SaveConvertedForm(rentazo_trans, ConvertedTagNames);
                }
            }
        }

        /// <summary>
        /// Returns the level from the last lvl attribute on any pPr in the list, 0 when none, and
        /// refreshes the inherited formatting of the current shape; for pPr lvl="2" the result is
        /// 2. int.Parse throws on a non-numeric value.
        /// </summary>
        private int UpdateInheritedFormating(List<ITransUnitObject> list, string actProcessedFile)
        {
            int lvl = 0;
            foreach (ITransUnitObject obj in list)
            {
                if (obj is TransUnitElement)
                {
                    TransUnitElement tueStep_1 = obj as TransUnitElement;
                    if (tueStep_1.LocalName == "pPr")
                    {
                        foreach (TransUnitAttribute attr in tueStep_1.Attributes)
                        {
                            if (attr.LocalName == "lvl")
                            {
                                lvl = int.Parse(attr.Value);
                            }
                        }
                    } 
                }
            }

            // The lookup uses the placeholder and list style set while importing the current
            // shape.
            this.actInheritedFormating = this.fip.GetInheritedFormatingForShape(
                actProcessedFile, this.actPlaceholderIdx, this.actPlaceholderType, this.actlstStyle);

            return lvl;
        }

        /// <summary>
        /// Builds the working list from each object's cleaned form; objects whose cleaned form is
        /// null are left out.
        /// </summary>
        private List<ITransUnitObject> CleanObjectList(List<ITransUnitObject> objects)
        {
            List<ITransUnitObject> cleaned = new List<ITransUnitObject>();
            foreach (ITransUnitObject o in objects)
            {
                ITransUnitObject res = o.GetCleanedForm();
                if (res != null)
                {
                    cleaned.Add(res);
                }
            }
            return cleaned;
        }

        /// <summary>
        /// True when any top-level element is named mtext, cmt or sct; nested elements are not
        /// checked.
        /// </summary>
        public bool IsTransUnitSpecial(TransUnit tu)
        {
            for (int i = 0; i < tu.Objects.Count; i++)
            {
                if (tu.Objects[i] is TransUnitElement && DrawingMLHelper.specialTuTagNames.Contains(((TransUnitElement)tu.Objects[i]).Name))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Replaces pPr and rPr with paired inline tags and fills in formatting the source left to
        /// inheritance. Ends of rPr ranges go right after the run's text, ends of pPr ranges go to
        /// the end of the unit. The list must be non-empty.
        /// </summary>
        private void ExplodeMarkup(List<ITransUnitObject> cleaned, int lvl, bool alignCenterByDefault, bool ignoreSpacingAndKerning = false, Dictionary<string, string> hyperlinkRelations = null)
        {
            // The first object has to be a pPr element, an empty one is inserted when missing
            if (!((cleaned[0] is TransUnitElement) && ((TransUnitElement)cleaned[0]).LocalName == "pPr"))
            {
                // An empty pPr gives later steps a fixed first element to attach alignment and
                // paragraph-level ranges to.
                TransUnitElement tue = new TransUnitElement("a:pPr", DrawingMLHelper.DrawingMLNSURI, true, false, false, null);
                cleaned.Insert(0, tue);
            }

            // A unit continuing after a soft break keeps the paragraph's alignment, so nothing is
            // added to it.
            if (!currentTransUnitStartedAfterBr)
            {
                this.AddLocalyNonDefinedAlignmentSetting(cleaned[0] as TransUnitElement, alignCenterByDefault);
            }

            // Copy the core attributes
            ITransUnitObject root = cleaned[0].Clone();

            // Walking backwards, this ends up true when the first formatting container after the
            // pPr is an rPr; the pPr's own default run properties are then not exploded.
            bool formattingAlreadyFound = false;
            // Default run formatting comes from the paragraph's own a:defRPr, or else from the
            // list style's a:defRPr.
            TransUnitElement actualFormattingContainerElement = ((cleaned[0] as TransUnitElement).GetChildElement("a:defRPr", true) ?? this.ActualStyleElement?.GetChildElement("a:defRPr", true));

            // "a:rPr" and "a:defRPr" elements can define formatting as well. This methods add formatting attributes to that element, if missing
            SimpleFormating actualFormatting = actualFormattingContainerElement != null ? new SimpleFormating() : null;
            // Without a default container, GetFormattingContainerElement leaves rPr elements alone
            // and only the inherited or table defaults are added below.
            if (actualFormattingContainerElement != null)
            {
                actualFormatting.LoadFormating(actualFormattingContainerElement);
            }
            // For [pPr, rPr, text] the rPr is visited first and sets the flag, so when the pPr is
            // visited its defaults are skipped.
            for (int i = cleaned.Count - 1; i >= 0; i--)
            {
                if (cleaned[i] is TransUnitElement)
                {                    
                    // Returns the element whose attributes should be exploded: an rPr, or a
                    // default run properties element with attributes for the pPr.
                    var formatttingContainerElement = this.GetFormattingContainerElement((TransUnitElement)cleaned[i], formattingAlreadyFound, actualFormatting);
                    if (formatttingContainerElement != null)
                    {                        
                        this.AddLocalyNonDefinedFormatingAttributes(formatttingContainerElement, null);                        
                        // The flag follows the last container seen, walking backwards, not whether
                        // any rPr exists.
                        formattingAlreadyFound = (formatttingContainerElement.LocalName == "rPr");                        
                    }                    
                }
            }                     

            // Handling wysiwyg tags and close tags
            for (int i = cleaned.Count - 1; i >= 0; i--)
            {
                // Walks backwards so inserting tags after index i never shifts elements still to
                // be visited.
                if ((cleaned[i] is TransUnitText) == false && !(cleaned[i] is TransUnitElement && (cleaned[i] as TransUnitElement).LocalName == "br"))
                {
                    if (cleaned[i] is TransUnitElement)
                    {
                        List<TransUnitElement> start = new List<TransUnitElement>();
                        List<TransUnitElement> end = new List<TransUnitElement>();
                        bool deloriginal;
                        bool insertEndAfterConsecutive;
                        // For [pPr, rPr sz=1800, "Hi"] at i=1 this gives start [size val=1800] and
                        // end [size close]. The ends go in at 3, the start at 2, and the rPr is
                        // removed, leaving [pPr, size, "Hi", size close].
                        this.GetExplodedMarkup(cleaned[i] as TransUnitElement, start, end, out deloriginal, out insertEndAfterConsecutive, formattingAlreadyFound, ignoreSpacingAndKerning, hyperlinkRelations);
                        // Ends are inserted before starts because an end's index i+2 is counted
                        // from the list before the starts push the text along.
                        for (int j = end.Count - 1; j >= 0; j--)
                        {
                            if (insertEndAfterConsecutive)
                            {
                                // Each end is inserted at the same index, and the end list is
                                // walked from its last entry, so the ends keep their list order
                                // right after the following object.
                                cleaned.Insert(i + 2, end[j]);
                            }
                            else
                            {
                                // Places each end at the list's end while keeping the list order,
                                // so paragraph-level ranges close after everything else.
                                cleaned.Insert(cleaned.Count - (end.Count - 1 - j), end[j]);
                            }
                        }
                        for (int j = start.Count - 1; j >= 0; j--)
                        {
                            cleaned.Insert(i + 1, start[j]);
                        }
                        if (deloriginal)
                        {
                            cleaned.RemoveAt(i);
                        }
                    }
                    else
                    {
                        // Anything that is neither text nor element cannot be exploded.
                        throw new Exception();
                    }
                }
            }

            // Restores the paragraph properties as cloned before formatting was added to them,
            // keeping the added alignment but dropping any defaults attached during explosion.
            cleaned[0] = root;

            //explode subtags to their starting and closing subtags
            for (int i = cleaned.Count - 1; i >= 0; i--)
            {
                // Each object is replaced by its exploded tag form, which may be several objects;
                // walking backwards keeps the remaining indexes valid.
                List<ITransUnitObject> explodedTag = cleaned[i].GetExplodedTagForm();
                cleaned.RemoveAt(i);
                cleaned.InsertRange(i, explodedTag);
            }
        }

        /// <summary>
        /// For rPr, fills missing attributes from the paragraph defaults overlaid by the run's own
        /// values and returns the rPr. For pPr without an earlier rPr, returns its default run
        /// properties, attaching the list style's copy when the paragraph has none. Returns null
        /// otherwise.
        /// </summary>
        internal TransUnitElement GetFormattingContainerElement(TransUnitElement cleanedElement, bool rPrFound, SimpleFormating defaultParagraphFormatting)
        {
            if (cleanedElement.LocalName == "rPr")
            {
                if(defaultParagraphFormatting != null)
                {
                    // Defaults first, then the run's own determined values, so the run wins. With
                    // default b on and run i on, the merge yields both.
                    var mergedFormatting = new SimpleFormating();
                    mergedFormatting.OverwriteWithDetermined(defaultParagraphFormatting);

                    var currentFormatting = new SimpleFormating();
                    currentFormatting.LoadFormating(cleanedElement);
                    mergedFormatting.OverwriteWithDetermined(currentFormatting);
                    this.AddLocalyNonDefinedFormatingAttributes(cleanedElement, mergedFormatting);
                }
                return cleanedElement;
            }
            else if (cleanedElement.LocalName == "pPr" && !rPrFound)
            {
                var pPrDefRPrChildElement = cleanedElement.GetChildElement("a:defRPr", true);
                if (pPrDefRPrChildElement == null)
                {
                    if (this.ActualStyleElement != null && this.ActualStyleElement.HasChild("a:defRPr", true))
                    {
                        var styleDefRPrElement = this.ActualStyleElement.GetChildElement("a:defRPr", true);
                        if (styleDefRPrElement.Attributes.Any())
                        {
                            // The list style's default run properties become a child of this
                            // paragraph so GetExplodedMarkup finds them through HasChild.
                            cleanedElement.Childs.Add(styleDefRPrElement);
                            return styleDefRPrElement;   // return it, because this element has childs and attributes, so they should become exploded
                        }
                    }
                }
                else
                {
                    // A default run properties element without attributes has nothing to explode.
                    if (pPrDefRPrChildElement.Attributes.Any())
                    {
                        return pPrDefRPrChildElement;  // return it, because this element has childs and attributes, so they should become exploded
                    }
                }
            }
            return null;
        }


        /// <summary>
        /// Adds b, i and, outside tables, u attributes only where the element lacks them. Inside a
        /// table the values come from the active table-style parts; otherwise from the given
        /// defaults or from the inherited formatting at the current level.
        /// </summary>
        private void AddLocalyNonDefinedFormatingAttributes(TransUnitElement transUnitElement, SimpleFormating defaultFormatting = null)
        {
            bool boldFound = false;
            bool italicFound = false;
            bool underlineFound = false;
            bool baselineFound = false;

            // Only attributes set on the element itself count; a run with b="1" keeps its value
            // unchanged.
            foreach (TransUnitAttribute attr in transUnitElement.Attributes)
            {
                if (attr.LocalName == "b")
                {
                    boldFound = true;
                }
                if (attr.LocalName == "u")
                {
                    underlineFound = true;
                }
                if (attr.LocalName == "i")
                {
                    italicFound = true;
                }
                if (attr.LocalName == "baseline")
                {
                    baselineFound = true;
                }
            }

            if (this.tableTracker != null)
            {
                TablePartFormat tempTablePartFormat = new TablePartFormat();
                //Glossary for this part of code:
                //TablePartStack: The part of the cell of the actual text (like: FirstRow, LastRow, band1Horizontal)
                //TablePartFormat: The TablePartStack's converted format (with the previously inherited format)

                if (this.fip.TableStyles.ContainsKey(this.tableTracker.CurrentTableStyleId))
                {
                    // Parts are visited in the tracker's order, and a later part's determined
                    // value replaces an earlier one; parts without formatting are skipped.
                    foreach (var actualTablePartStack in this.tableTracker.GetCurrentlyTurnedOnTablePartFormats())
                    {
                        if (this.fip.TableStyles[this.tableTracker.CurrentTableStyleId].TablePartFormattings.ContainsKey(actualTablePartStack) && this.fip.TableStyles[this.tableTracker.CurrentTableStyleId].TablePartFormattings[actualTablePartStack] != null)
                        {
                            if (this.fip.TableStyles[this.tableTracker.CurrentTableStyleId].TablePartFormattings[actualTablePartStack].Bold != OnOffType.Undetermined)
                            {
                                tempTablePartFormat.Bold =
                                    this.fip.TableStyles[this.tableTracker.CurrentTableStyleId].TablePartFormattings[actualTablePartStack].Bold;
                            }

                            if (this.fip.TableStyles[this.tableTracker.CurrentTableStyleId].TablePartFormattings[actualTablePartStack].Italic != OnOffType.Undetermined)
                            {
                                tempTablePartFormat.Italic =
                                    this.fip.TableStyles[this.tableTracker.CurrentTableStyleId].TablePartFormattings[actualTablePartStack].Italic;
                            }
                        }
                    }
                }

                if (!boldFound && tempTablePartFormat.Bold != OnOffType.Undetermined)
                {
                    // if the format is bold, the converter puts b="0" to the preprocessed xml format
                    TransUnitAttribute addedAttribute = new TransUnitAttribute("b", null, tempTablePartFormat.Bold == OnOffType.Off ? "1" : "0");
                    transUnitElement.AddAttribute(addedAttribute);
                }

                if (!italicFound && tempTablePartFormat.Italic != OnOffType.Undetermined)
                {
                    // if the format is italic, the converter puts i="0" to the preprocessed xml format
                    TransUnitAttribute addedAttribute = new TransUnitAttribute("i", null, tempTablePartFormat.Italic == OnOffType.Off ? "1" : "0");
                    transUnitElement.AddAttribute(addedAttribute);
                }
            }
            else
            {
                // Explicit defaults, as passed for rPr merging, take priority over the inherited
                // level formatting.
                var formatting = defaultFormatting ?? this.actInheritedFormating.GetFormatingForNestingLevel(this.actLvl);                

                if (!boldFound && formatting.Bold != SimpleFormating.Bool.Undetermined)
                {
                    // if the format is bold, the converter puts b="0" to the preprocessed xml format
                    TransUnitAttribute addedAttribute = new TransUnitAttribute("b", null, formatting.Bold == SimpleFormating.Bool.False ? "1" : "0");
                    transUnitElement.AddAttribute(addedAttribute);
                }

                if (!italicFound && formatting.Italic != SimpleFormating.Bool.Undetermined)
                {
                    // if the format is italic, the converter puts i="0" to the preprocessed xml format
                    TransUnitAttribute addedAttribute = new TransUnitAttribute("i", null, formatting.Italic == SimpleFormating.Bool.False ? "1" : "0");
                    transUnitElement.AddAttribute(addedAttribute);
                }

                // Neither Other nor None adds anything; Single gives "sng", and any other
                // underline type that reaches here is written as "none".
                if (!underlineFound && formatting.Underlined != UnderlineType.Other && formatting.Underlined != UnderlineType.None)
                {
                    TransUnitAttribute addedAttribute = new TransUnitAttribute(
                        "u", null, formatting.Underlined == UnderlineType.Single ? "sng" : "none");
                    transUnitElement.AddAttribute(addedAttribute);
                }

                // Subscript gives -25000 and superscript gives 30000, matching what
                // ConvertBIUSAttribute turns into vertAlign tags. Any other determined alignment
                // gives "0", which GetExplodedMarkup drops again.
                // (Left out: SimpleFormating of 206, built here, records no vertical alignment - VertAlign.)
                // if (!baselineFound && formatting.VertAlign != VerticalAlignmentType.Other)
                // {
                //     TransUnitAttribute addedAttribute = new TransUnitAttribute(
                //         "baseline",
                //         null,
                //         formatting.VertAlign == VerticalAlignmentType.Subscript ? "-25000" : formatting.VertAlign == VerticalAlignmentType.Superscript ? "30000" : "0");
                //     transUnitElement.AddAttribute(addedAttribute);
                // }
            }
        }
        

        /// <summary>
        /// Adds an algn attribute only when the paragraph has none and the inherited alignment is
        /// Other or Right. Diagram text gets "ctr"; otherwise Right gives "r" and Other gives "l".
        /// Any other inherited alignment adds nothing.
        /// </summary>
        private void AddLocalyNonDefinedAlignmentSetting(TransUnitElement transUnitElement, bool alignCenterByDefault)
        {
            bool alignmentFound = false;
            foreach (TransUnitAttribute attr in transUnitElement.Attributes)
            {
                if (attr.LocalName == "algn")
                {
                    alignmentFound = true;
                    break;
                }
            }

            // The inherited formatting is read at the level found by UpdateInheritedFormating.
            SimpleFormating formatting = this.actInheritedFormating.GetFormatingForNestingLevel(this.actLvl);

            if (!alignmentFound)
            {
                if (formatting.Alignment == SimpleFormating.AlignmentType.Other || formatting.Alignment == SimpleFormating.AlignmentType.Right)
                {
                    string algnValue;
                    if (alignCenterByDefault)
                    {
                        algnValue = "ctr";
                    }
                    else
                    {
                        algnValue = formatting.Alignment == SimpleFormating.AlignmentType.Right ? "r" : "l";
                    }

                    TransUnitAttribute addedAttribute = new TransUnitAttribute(
                        "algn",
                        null,
                        algnValue);
                    transUnitElement.AddAttribute(addedAttribute);
                }
            }
        }

        /// <summary>
        /// Fills start and end with the tags that replace one element, and reports whether the
        /// element is removed and where its ends go. It throws for content it does not know, so a
        /// new rPr attribute or child needs a case here and in ImplodeMarkup.
        /// </summary>
        private void GetExplodedMarkup(TransUnitElement transUnitElement, List<TransUnitElement> start, List<TransUnitElement> end, out bool deloriginal, out bool insertEndAfterConsecutive, bool formattingAlreadyFound, bool ignoreSpacingAndKerning = false, Dictionary<string, string> hyperlinkRelations = null)
        {
            // The caller's lists are reused per element and must start empty.
            start.Clear();
            end.Clear();

            if (transUnitElement.NamespaceURI != DrawingMLHelper.DrawingMLNSURI && transUnitElement.Name != "mo" && transUnitElement.Name != ModernComment && !DrawingMLHelper.specialTuTagNames.Contains(transUnitElement.Name))
            {
                throw new Exception("Unexpected content.");
            }

            switch (transUnitElement.LocalName)
            {
                // The run properties are removed and their ends follow the run text, so each range
                // covers exactly that run.
                case "rPr":
                    deloriginal = true;
                    insertEndAfterConsecutive = true;

                    // Each attribute becomes an opening tag carrying the value and a matching
                    // close; an attribute not listed here throws.
                    for (int i = 0; i < transUnitElement.Attributes.Count; i++)
                    {
                        TransUnitAttribute attr = transUnitElement.Attributes[i];

                        switch (attr.Name)
                        {
                            case "kumimoji":
                                ConvertAttribute("km", attr.Value, start, end);
                                break;

                            case "sz":
                                ConvertAttribute("size", attr.Value, start, end);
                                break;

                            case "strike":
                                ConvertAttribute("strike", attr.Value, start, end);
                                break;

                            case "kern":
                                // The rPr is removed afterwards, so kerning and spacing left out
                                // here are gone from the unit.
                                if (!ignoreSpacingAndKerning)
                                {
                                    ConvertAttribute("kern", attr.Value, start, end); 
                                }
                                break;

                            case "cap":
                                ConvertAttribute("cap", attr.Value, start, end);
                                break;

                            case "spc":
                                if (!ignoreSpacingAndKerning)
                                {
                                    ConvertAttribute("spc", attr.Value, start, end); 
                                }
                                break;

                            case "normalizeH":
                                ConvertAttribute("normh", attr.Value, start, end);
                                break;

                            case "bmk":
                                ConvertAttribute("bmk", attr.Value, start, end);
                                break;

                            case "baseline":
                            case "b":
                            case "i":
                            case "u":
                                // Baselines of -25000 and 30000 go to ConvertBIUSAttribute as
                                // subscript and superscript. A baseline of 0 is dropped, with i
                                // stepped back so the next attribute is not skipped. Any other
                                // value is kept raw in a bline tag, so baseline="10000" gives
                                // bline val=10000.
                                if (attr.Name == "baseline" &&
                                    Convert.ToDouble(attr.Value, CultureInfo.InvariantCulture) != -25000 && Convert.ToDouble(attr.Value, CultureInfo.InvariantCulture) != 30000)
                                {
                                    if (Convert.ToDouble(attr.Value, CultureInfo.InvariantCulture) == 0)   // Fail-safe, remove baseline="0"
                                    {
                                        transUnitElement.Attributes.RemoveAt(i);
                                        i--;
                                    }
                                    else
                                    {
                                        ConvertAttribute("bline", attr.Value, start, end);
                                    }
                                }
                                else
                                {
                                    ConvertBIUSAttribute(attr.Name, attr.Value, start, end);
                                }
                                break;

                            default:
                                throw new Exception("Unexpected Attribute!");
                        }
                    }

                    // Each child's XML text is carried as the val of its tag, so the child can be
                    // rebuilt unchanged on export.
                    for (int i = 0; i < transUnitElement.Childs.Count; i++)
                    {
                        TransUnitElement child = (TransUnitElement)transUnitElement.Childs[i];

                        switch (child.LocalName)
                        {
                            case "highlight":
                                ConvertChildTag("c", child.ToString(), start, end);
                                break;

                            case "ea":
                                ConvertChildTag("ea", child.ToString(), start, end);
                                break;

                            case "hlinkClick":
                                // Without relation data the link is kept as XML only. With it, the
                                // relation whose key ends in a backslash followed by the r:id is
                                // attached so its target can be translated.
                                if (hyperlinkRelations == null)
                                {
                                    ConvertChildTag("lnk-c", child.ToString(), start, end);
                                }
                                else
                                {
                                    string transRelationKey = null;

                                    string relationId = null;
                                    if (child.HasAttribute("r:id", false))
                                    {
                                        relationId = child.GetAttributeValue("r:id");
                                    }

                                    if(relationId != null)
                                    {
                                        // SingleOrDefault throws when more than one key matches;
                                        // with no match the default pair has a null key and no
                                        // relation attribute is added.
                                        var tempRel = hyperlinkRelations.Where(x => x.Key.EndsWith("\\" + relationId)).SingleOrDefault();
                                        transRelationKey = tempRel.Key;
                                    }

                                    ConvertChildTag(
                                        "lnk-c",
                                        child.ToString(),
                                        start,
                                        end,
                                        transRelationKey == null ? null : new TranslatableRelationAttribute(transRelationKey, hyperlinkRelations[transRelationKey]));
                                }
                                break;

                            case "cs":
                                ConvertChildTag("cs", child.ToString(), start, end);
                                break;

                            case "sym":
                                ConvertChildTag("sym", child.ToString(), start, end);
                                break;

                            case "extLst":
                                ConvertChildTag("ext", child.ToString(), start, end);
                                break;

                            case "latin":
                                ConvertChildTag("latin", child.ToString(), start, end);
                                break;

                            case "ln":
                                ConvertChildTag("ln", child.ToString(), start, end);
                                break;

                            case "hlinkMouseOver":
                                ConvertChildTag("lnk-m", child.ToString(), start, end);
                                break;

                            case "effectLst":
                                ConvertChildTag("eff-l", child.ToString(), start, end);
                                break;

                            case "effectDag":
                                ConvertChildTag("eff-c", child.ToString(), start, end);
                                break;

                            case "uLnTx":
                                ConvertChildTag("ul-f", child.ToString(), start, end);
                                break;

                            case "uLn":
                                ConvertChildTag("ul-p", child.ToString(), start, end);
                                break;

                            case "pattFill":
                                ConvertChildTag("fill-pt", child.ToString(), start, end);
                                break;

                            case "noFill":
                                ConvertChildTag("fill-no", child.ToString(), start, end);
                                break;

                            case "blipFill":
                                ConvertChildTag("fill-bl", child.ToString(), start, end);
                                break;

                            case "grpFill":
                                ConvertChildTag("fill-gr", child.ToString(), start, end);
                                break;

                            case "solidFill":
                                ConvertChildTag("fill-sd", child.ToString(), start, end);
                                break;

                            case "gradFill":
                                ConvertChildTag("fill-gd", child.ToString(), start, end);
                                break;

                            case "uFill":
                                ConvertChildTag("fill-ug", child.ToString(), start, end);
                                break;

                            case "uFillTx":
                                ConvertChildTag("fill-uf", child.ToString(), start, end);
                                break;

                            case "rtl":
                                // rtl children are dropped, with i stepped back to stay on the
                                // next child.
                                transUnitElement.Childs.RemoveAt(i--);
                                break;

                            default:
                                throw new Exception("Unexpected child!");
                        }
                    }

                    break;

                // The paragraph properties stay in place and their ends go to the end of the unit,
                // so the paragraph-level tags span the whole segment.
                case "pPr":
                    deloriginal = false;
                    insertEndAfterConsecutive = false;

                    bool rtl = false;

                    // <a:pPr rtl="1">
                    foreach (TransUnitAttribute attr in transUnitElement.Attributes)
                    {
                        // Only "1" or "true" count as right-to-left; the later loop in
                        // StructuralizeFormatings can then make the pair structural.
                        if (attr.Name == "rtl")
                        {
                            if (attr.Value == "1" || attr.Value == "true")
                            {
                                rtl = true;
                            }
                        }
                    }

                    if (rtl)
                    {
                        TransUnitElement tue5 = new TransUnitElement("rtl-on", null, true, false, true, null);
                        start.Add(tue5);
                        TransUnitElement tue6 = new TransUnitElement("rtl-off", null, true, false, true, null);
                        end.Insert(0, tue6);
                    }

                    // When an rPr came first, the pPr's own attributes are scanned instead of its
                    // default run properties; only b, i, u and baseline produce tags in either
                    // case.
                    if (transUnitElement.HasChild("a:defRPr"))
                    {
                        TransUnitElement actualDefRPrElement = formattingAlreadyFound ? transUnitElement : transUnitElement.GetChildElement("a:defRPr", true);

                        foreach (TransUnitAttribute attr in actualDefRPrElement.Attributes)
                        {
                            switch (attr.Name)
                            {
                                case "b":
                                case "i":
                                case "u":
                                case "baseline":
                                    if (!(attr.Name == "baseline" &&
                                    Convert.ToDouble(attr.Value, CultureInfo.InvariantCulture) == 0))   // Fail-safe, remove baseline="0"
                                    {
                                        ConvertBIUSAttribute(attr.Name, attr.Value, start, end);
                                    }
                                    break;
                            }
                        }
                    }

                    break;

                // Comment range markers stay in place with no tags added.
                case ModernComment:
                    deloriginal = false;
                    insertEndAfterConsecutive = false;

                    break;

                // These stay in place; with empty start and end lists the end placement does not
                // matter.
                case "fld":
                case "cmt":
                case "sct":
                case "br":
                case "mo":
                case "mtext":
                    deloriginal = false;
                    insertEndAfterConsecutive = true;
                    break;
                default:
                    throw new Exception("Unexpected content.");
            }
        }

        /// <summary>
        /// Makes an opening tag holding the value and its close. Ends are inserted at the front, so
        /// for sz then strike the ends come out as strike close, size close and nest inside out.
        /// </summary>
        private static void ConvertAttribute(string tagname, string attval, List<TransUnitElement> start, List<TransUnitElement> end)
        {
            TransUnitElement st = new TransUnitElement(tagname, null, false, false, true);
            TransUnitAttribute valAttr = new TransUnitAttribute("val", null, attval);
            st.Attributes.Add(valAttr);
            start.Add(st);
            TransUnitElement clos = new TransUnitElement(tagname, null, false, true, true);
            end.Insert(0, clos);
        }

        /// <summary>
        /// Turns b, i, u and the two special baselines into inline tags. For b and i the value
        /// decides which comes first: "1" or "true" gives an opening tag before the run and two
        /// closes after it; any other value gives a close before the run and an opening plus a
        /// close after it.
        /// </summary>
        private static void ConvertBIUSAttribute(string attname, string attval, List<TransUnitElement> start, List<TransUnitElement> end)
        {
            // Callers pass only -25000 or 30000 here.
            if (attname == "baseline")
            {
                if (Convert.ToDouble(attval, CultureInfo.InvariantCulture) == -25000)
                {
                    TransUnitElement st = new TransUnitElement("vertAlign-sub", null, false, false, true);
                    start.Add(st);
                    st = new TransUnitElement("vertAlign-sub", null, false, true, true);
                    end.Insert(0, st);
                }
                else if (Convert.ToDouble(attval, CultureInfo.InvariantCulture) == 30000)
                {
                    TransUnitElement st = new TransUnitElement("vertAlign-super", null, false, false, true);
                    start.Add(st);
                    st = new TransUnitElement("vertAlign-super", null, false, true, true);
                    end.Insert(0, st);
                }
                else
                {
                    throw new Exception("This point should not be reached");
                }
            }
            else if (attname == "u")
            {
                // sng and none have their own tag names; any other underline type is kept as a u
                // tag with the type as an attribute.
                if (attval == "sng")
                {
                    TransUnitElement st = new TransUnitElement("underline-sng", null, false, false, true);
                    start.Add(st);
                    st = new TransUnitElement("underline-sng", null, false, true, true);
                    end.Insert(0, st);
                }
                else if (attval == "none")
                {
                    TransUnitElement st = new TransUnitElement("underline-none", null, false, false, true);
                    start.Add(st);
                    st = new TransUnitElement("underline-none", null, false, true, true);
                    end.Insert(0, st);
                }
                else
                {
                    TransUnitElement st = new TransUnitElement("u", null, false, false, true);
                    TransUnitAttribute typeAttr = new TransUnitAttribute("type", null, attval);
                    st.Attributes.Add(typeAttr);
                    start.Add(st);
                    st = new TransUnitElement("u", null, false, true, true);
                    end.Insert(0, st);
                }
            }
            else
            {
                // For b="0": start gets a closing b, and end gets an opening b followed by a
                // closing b.
                bool isTrue = attval == "1" || attval == "true";

                TransUnitElement st = new TransUnitElement(attname, null, false, !isTrue, true);
                start.Add(st);
                st = new TransUnitElement(attname, null, false, isTrue, true);
                end.Insert(0, st);
                st = new TransUnitElement(attname, null, false, true, true);
                end.Insert(1, st);
            }
        }

        /// <summary>
        /// Makes an opening tag whose val holds a child element's XML text, plus its close inserted
        /// at the front of the end list.
        /// </summary>
        private static void ConvertChildTag(string tagname, string val, List<TransUnitElement> start, List<TransUnitElement> end, TranslatableRelationAttribute transRelAttr = null)
        {
            TransUnitElement st = new TransUnitElement(tagname, null, false, false, true);
            TransUnitAttribute valAttr = new TransUnitAttribute("val", null, val);
            st.Attributes.Add(valAttr);

            // The relation key and value ride along as attributes so the hyperlink target can be
            // translated and matched on export.
            if(transRelAttr != null)
            {
                // It keeps relation that translate on export
                TransUnitAttribute transRelIdAttr = new TransUnitAttribute("linkRelId", null, transRelAttr.RelationId);
                st.Attributes.Add(transRelIdAttr);

                TransUnitAttribute transRelValueAttr = new TransUnitAttribute("linkRelVal", null, transRelAttr.RelationValue);
                st.Attributes.Add(transRelValueAttr);
            }

            start.Add(st);

            TransUnitElement clos = new TransUnitElement(tagname, null, false, true, true);
            end.Insert(0, clos);
        }

        /// <summary>
        /// Within each group of tags before a text, replaces all font tags with one united font tag
        /// placed just before the text. In the closes after the text, the first font close becomes
        /// the single font close and the rest are removed.
        /// </summary>
        private void UniteFontTags(List<ITransUnitObject> cleaned)
        {
            if (cleaned.Count == 0)
            {
                return;
            }

            // Leading texts have no tags before them to unite.
            int i = 0;
            while (i < cleaned.Count && 
                (cleaned[i] is TransUnitText) == true)
            {
                i++;
            }

            // A list made only of texts has no font tags.
            if (i == cleaned.Count)
            {
                return;
            }

            while (i < cleaned.Count)
            {
                // Font tags are recognised by tag name, which for converted tags has no namespace
                // prefix.
                List<TransUnitElement> fontTags = new List<TransUnitElement>();
                while (i < cleaned.Count && 
                    (cleaned[i] is TransUnitText) == false)
                {
                    if (DrawingMLHelper.FontTagNames.Contains(((TransUnitElement)cleaned[i]).Name))
                    {
                        fontTags.Add(cleaned[i] as TransUnitElement);
                    }
                    i++;
                }

                bool inserted = false;
                if (fontTags.Count > 0)
                {
                    // For [pPr, latin, ea, "x", latin close, ea close] the united tag goes in at 3
                    // and i becomes 2; removing latin and ea leaves [pPr, font, "x", ...], with i
                    // on the text.
                    cleaned.Insert(i, this.CreateUnitedFontTag(fontTags));
                    i -= fontTags.Count - 1;
                    foreach (ITransUnitObject o in fontTags)
                    {
                        cleaned.Remove(o);
                    }                    
                    inserted = true;
                }

                // Consumes the texts and the closing or empty tags after a text; the next opening
                // tag starts a new group.
                while (i < cleaned.Count && ((cleaned[i] is TransUnitText) == true || 
                    (cleaned[i] is TransUnitElement &&
                    ((cleaned[i] as TransUnitElement).IsClose == true || (cleaned[i] as TransUnitElement).IsEmpty == true)
                    )))
                {
                    if (cleaned[i] is TransUnitElement)
                    {
                        if (DrawingMLHelper.FontTagNames.Contains(((TransUnitElement)cleaned[i]).LocalName))
                        {
                            // The first font close after a united open becomes the font close; in
                            // the same example the result ends as [pPr, font, "x", font close].
                            if (inserted)
                            {
                                cleaned.RemoveAt(i);
                                cleaned.Insert(i, new TransUnitElement("font", null, false, true, true));
                                i++;
                                inserted = false;
                            }
                            else
                            {
                                cleaned.RemoveAt(i);
                            }
                        }
                        else
                        {
                            i++;
                        }
                    }
                    else
                    {
                        i++;
                    }
                }
            }
        }

        /// <summary>
        /// Builds one font tag holding each font's XML text as an attribute named after its slot. A
        /// missing latin, ea or cs slot is derived from the source-language font when all typed
        /// fonts are alike apart from their slot name. sym and other fonts are copied as they are.
        /// </summary>
        private TransUnitElement CreateUnitedFontTag(List<TransUnitElement> fonts)
        {
            if (fonts.Count == 0)
            {
                throw new Exception("There should be font tags here.");
            }

            TransUnitElement uf = new TransUnitElement("font", null, false, false, true);

            // Only these three slots take part in pattern derivation; sym is passed through
            // separately.
            string[] existingFontCharacterTypes = new string[] { "latin", "ea", "cs" };
            string patternAdaptation = string.Empty;
            bool patternAdaptationIsPossible = true;

            List<TransUnitElement> existingTypedFonts = fonts.Where(x => existingFontCharacterTypes.Contains(x.LocalName)).ToList();
            List<TransUnitElement> otherFonts = fonts.Except(existingTypedFonts).ToList();

            foreach(var typedFont in existingTypedFonts)
            {

                foreach(TransUnitAttribute typedFontValueAttr in typedFont.Attributes)
                {
                    // Removing the slot name from each font's text leaves a pattern; fonts whose
                    // text differs only in the slot name give the same pattern.
                    string currentTypedFontPattern = typedFontValueAttr.Value.Replace(typedFont.LocalName, string.Empty);
                    if (patternAdaptation.Equals(string.Empty))
                    {
                        patternAdaptation = currentTypedFontPattern;
                    }
                    else if(!patternAdaptation.Equals(currentTypedFontPattern))
                    {
                        patternAdaptationIsPossible = false;
                        break;
                    }
                }

                if(!patternAdaptationIsPossible)
                {
                    patternAdaptation = string.Empty;
                    break;
                }
            }

            // The font in the source language's slot, or null when the source text has none.
            TransUnitElement sourceLanguageTypedFont = 
                existingTypedFonts.Any(x => x.LocalName == this.sourceLanguageFontTagName) ?
                existingTypedFonts.Single(f => f.LocalName == this.sourceLanguageFontTagName) : null;

            foreach (var charType in existingFontCharacterTypes)
            {
                // An existing font always wins over a derived one; Single throws if two fonts
                // share a slot.
                if(existingTypedFonts.Any(f => f.LocalName == charType))
                {
                    TransUnitAttribute addedAttribute = new TransUnitAttribute(
                            charType,
                            null,
                            existingTypedFonts.Single(f => f.LocalName == charType).ToString());
                    uf.AddAttribute(addedAttribute);
                    continue;
                }
                else if (patternAdaptationIsPossible && patternAdaptation != string.Empty && sourceLanguageTypedFont != null)
                {
                    // Copies the source-language font into the missing slot by replacing its slot
                    // name, so a latin font with no ea or cs gets both slots filled with the same
                    // font.
                    string adaptedPattern = sourceLanguageTypedFont.ToString().Replace(sourceLanguageTypedFont.LocalName, charType);
                    TransUnitAttribute addedPatternBasedAttribute = new TransUnitAttribute(
                            charType,
                            null,
                            adaptedPattern);
                    uf.AddAttribute(addedPatternBasedAttribute);
                    continue;
                }
            }

            foreach(var theRestOfFonts in otherFonts)
            {
                TransUnitAttribute addedAttribute = new TransUnitAttribute(
                            theRestOfFonts.LocalName,
                            null,
                            theRestOfFonts.ToString());
                uf.AddAttribute(addedAttribute);
                continue;
            }

            return uf;
        }

        /// <summary>
        /// Returns the script family of the first entry with the given language code and throws
        /// when there is none.
        /// </summary>
        private ScriptFamiliesEnum getLanguageScriptFamilyName(string langCode)
        {
            var froSourceLang =
                    FontSubstitutionData.AllLanguagesWithScriptFamilies.Where(
                        x => x.LanguageCode == langCode);
            if (froSourceLang.Count() == 0)
            {
                throw new Exception("The given source language was not found.");
            }

            return froSourceLang.First().ScriptFamilyNameEnum;
        }

        /// <summary>
        /// Maps a script family to the font slot its text uses; families not listed fall back to
        /// latin.
        /// </summary>
        private string getLanguageFontTagName(ScriptFamiliesEnum languageScriptName)
        {
            switch (languageScriptName)
            {
                // (Case labels in the names of 148's ScriptFamiliesEnum, which this file was not written against.)
                case ScriptFamiliesEnum.Latin:
                case ScriptFamiliesEnum.Cyrillic:
                    return "latin";
                case ScriptFamiliesEnum.ChineseSimplified:
                case ScriptFamiliesEnum.ChineseTraditional:
                case ScriptFamiliesEnum.Japanese:
                case ScriptFamiliesEnum.Korean:
                    return "ea";
                case ScriptFamiliesEnum.Bengali:
                case ScriptFamiliesEnum.Devanagari:
                case ScriptFamiliesEnum.Gujarati:
                case ScriptFamiliesEnum.Gurmukhi:
                case ScriptFamiliesEnum.Kannada:
                case ScriptFamiliesEnum.Malayalam:
                case ScriptFamiliesEnum.Oriya:
                case ScriptFamiliesEnum.Tamil:
                case ScriptFamiliesEnum.Telugu:
                case ScriptFamiliesEnum.Arabic:
                case ScriptFamiliesEnum.Hebrew:
                case ScriptFamiliesEnum.Thai:
                case ScriptFamiliesEnum.Armenian:
                case ScriptFamiliesEnum.Ethiopic:
                case ScriptFamiliesEnum.Georgian:
                case ScriptFamiliesEnum.Greek:
                case ScriptFamiliesEnum.Khmer:
                    return "cs";
                default:
                    return "latin";
            }
        }

        /// <summary>
        /// For each opening simple tag, looks past the next text for its close, then among the tags
        /// before the following text for a reopening with an equal value. If found, both are
        /// removed so the range covers both texts. [size18, "a", size close, size18, "b", size
        /// close] becomes [size18, "a", "b", size close].
        /// </summary>
        private void MergeSimilarFormatingRanges(List<ITransUnitObject> cleaned)
        {
            for(int i = 0; i < cleaned.Count; i++)
            {
                if(cleaned[i] is TransUnitElement)
                {
                    TransUnitElement actElement = cleaned[i] as TransUnitElement;
                    // Only opening, non-empty simple tokens start a merge.
                    if(!actElement.IsClose && !actElement.IsEmpty && actElement.IsSimpleToken)
                    {
                        int j = i;
                        while (j < cleaned.Count)
                        {
                            // Find next text
                            while (j < cleaned.Count && !(cleaned[j] is TransUnitText))
                            {
                                j++;
                            }
                            // When no text follows the opening tag there is nothing to merge and
                            // the scan ends.
                            if (j != cleaned.Count)
                            {
                                // Find next closing tag
                                j++;
                                // Finds the first close with the same name after that text.
                                while (j < cleaned.Count && (!(cleaned[j] is TransUnitElement) || ((cleaned[j] as TransUnitElement).Name != actElement.Name || !(cleaned[j] as TransUnitElement).IsClose)))
                                {
                                    j++;
                                }
                                if (j != cleaned.Count)
                                {
                                    TransUnitElement nextClosingTag = cleaned[j] as TransUnitElement;

                                    // tmp keeps the close's position so same-named closes between
                                    // it and the reopening can be removed.
                                    int tmp = j;
                                    // Find next opening the same tag, or a close that is not the same tag (unnecessary)
                                    while (j < cleaned.Count && !(cleaned[j] is TransUnitText))
                                    {
                                        TransUnitElement consequtiveElement = cleaned[j] as TransUnitElement;
                                        // Closes are passed over; only openings and empty tags are
                                        // compared.
                                        if (consequtiveElement.IsEmpty || !consequtiveElement.IsClose)
                                        {
                                            if(consequtiveElement.Name == actElement.Name)
                                            {
                                                // Equal tags merge; a same-named tag with a
                                                // different value ends the search, because its range
                                                // must stay separate.
                                                if (actElement.CompareTo(consequtiveElement) == 0)
                                                {
                                                    // Close all <b>...<b/> to adapt all of them too
                                                    for(int k = tmp + 1; k < j; k++)
                                                    {
                                                        if(cleaned[k] is TransUnitElement)
                                                        {
                                                            var closeElement = cleaned[k] as TransUnitElement;
                                                            if(closeElement.Name == actElement.Name && closeElement.IsClose)
                                                            {
                                                                // j is stepped back with each removal so it still
                                                                // points at the reopening tag.
                                                                cleaned.RemoveAt(k);
                                                                j--;
                                                            }
                                                        }
                                                    }

                                                    // Delete tags
                                                    cleaned.Remove(nextClosingTag);
                                                    cleaned.Remove(consequtiveElement);

                                                    // Step the cursor back to check every <b> tags again
                                                    j = j - 2;
                                                }
                                                else
                                                {
                                                    // The different value opened
                                                    j = cleaned.Count;
                                                }
                                            }
                                        }
                                        j++;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Makes ranges nest instead of overlap. Before each text, opening tags are re-ordered so
        /// the one that closes last opens first. After each text, working back from the end,
        /// closing tags are re-ordered so that tags opened earlier close later. Bold, italic,
        /// underline and rtl tags are left to NormalizeFormattingTags.
        /// </summary>
        private void EliminateOverlappings(List<ITransUnitObject> cleaned)
        {
            // Eliminate wrongly faced overlappings at the begining of the sentence
            int lasttextidx = -1;
            // Starting at -1 takes in the tags before the first text.
            int nexttextidx = FindNextText(lasttextidx, cleaned);
            while (nexttextidx < cleaned.Count)
            {
                // Find open tags in between
                List<int> openidxs = FindOpeningTags(lasttextidx, nexttextidx, cleaned);

                // Find matching closetags
                List<int> cloidxs = FindClosingPairs(openidxs, cleaned);

                // Swaps tags until the close positions run from latest to earliest; with size
                // closing at 5 and km at 6, km is moved to open first so it encloses size.
                for (int i = 0; i < cloidxs.Count; i++)
                {
                    int j = i;
                    for (int k = j + 1; k < cloidxs.Count; k++)
                    {
                        if (cloidxs[j] < cloidxs[k])
                        {
                            int t = cloidxs[j];
                            cloidxs[j] = cloidxs[k];
                            cloidxs[k] = t;
                            ITransUnitObject o = cleaned[openidxs[j]];
                            cleaned[openidxs[j]] = cleaned[openidxs[k]];
                            cleaned[openidxs[k]] = o;
                            j++;
                        }
                    }
                    // After a swap the same position is checked again.
                    if (j != i)
                    {
                        i--;
                    }
                }
                // The next group lies between this text and the following one.
                lasttextidx = nexttextidx;
                nexttextidx = FindNextText(nexttextidx, cleaned);
            }

            // Eliminate wrongly faced overlappings at the end of the sentence
            lasttextidx = cleaned.Count;
            // Starting from Count takes in the closes after the last text.
            int prevtextidx = FindPreviousText(lasttextidx, cleaned);
            while (prevtextidx >= 0)
            {
                List<int> closetags = FindClosingTags(lasttextidx, prevtextidx, cleaned);
                List<int> openindexes = FindOpeningPairs(closetags, cleaned);
                // Closing tags are re-ordered by where their ranges open, using the opening
                // positions found for each.
                for (int i = 0; i < closetags.Count; i++)
                {
                    int j = i;
                    for (int k = j + 1; k < closetags.Count; k++)
                    {
                        if (openindexes[j] > openindexes[k])
                        {
                            int t = openindexes[j];
                            openindexes[j] = openindexes[k];
                            openindexes[k] = t;
                            ITransUnitObject o = cleaned[closetags[j]];
                            cleaned[closetags[j]] = cleaned[closetags[k]];
                            cleaned[closetags[k]] = o;
                            j++;
                        }
                    }
                    if (j != i)
                    {
                        i--;
                    }
                }
                lasttextidx = prevtextidx;
                prevtextidx = FindPreviousText(prevtextidx, cleaned);
            }
        }

        /// <summary>
        /// Index of the first text after pos, or Count when there is none; pos may be -1 to search
        /// from the start.
        /// </summary>
        private static int FindNextText(int pos, List<ITransUnitObject> cleaned)
        {
            if (pos >= cleaned.Count)
            {
                return cleaned.Count;
            }
            for (int i = pos + 1; i < cleaned.Count; i++)
            {
                if (cleaned[i] is TransUnitText)
                {
                    return i;
                }
            }
            return cleaned.Count;
        }

        /// <summary>
        /// Indexes of opening, non-empty tags strictly between two texts, excluding the tags
        /// NormalizeFormattingTags handles. Only elements can lie between two texts.
        /// </summary>
        private List<int> FindOpeningTags(int lasttextidx, int textidx, List<ITransUnitObject> cleaned)
        {
            List<int> tags = new List<int>();
            for (int i = lasttextidx + 1; i < textidx; i++)
            {
                if ((cleaned[i] is TransUnitElement) == false)
                {
                    throw new Exception("Element expected");
                }
                TransUnitElement element = cleaned[i] as TransUnitElement;
                if (element.Name != "b" && element.Name != "i" && element.Name != "underline-sng" && element.Name != "underline-none" && element.Name != "rtl-on" && element.Name != "rtl-off" && !element.IsClose && !element.IsEmpty)
                {
                    tags.Add(i);
                }
            }
            return tags;
        }

        /// <summary>
        /// One close position per opening index, in the same order.
        /// </summary>
        private List<int> FindClosingPairs(List<int> openidxs, List<ITransUnitObject> cleaned)
        {
            List<int> closeindexes = new List<int>();
            foreach (int i in openidxs)
            {
                closeindexes.Add(this.FindClosingPair(i, cleaned));
            }
            return closeindexes;
        }

        /// <summary>
        /// Counts same-named opening and closing tags from the opening one, ignoring empty tags,
        /// and returns where the depth returns to zero. For [b, b, b close, b close] from 0 that is
        /// 3. Returns int.MaxValue when unmatched, so callers compare the result with Count.
        /// </summary>
        private int FindClosingPair(int openidx, List<ITransUnitObject> cleaned)
        {
            int depth = 0;
            int pos = openidx;
            TransUnitElement open = cleaned[openidx] as TransUnitElement;
            while (pos < cleaned.Count)
            {
                if ((cleaned[pos] is TransUnitText) == false)
                {
                    TransUnitElement actual = cleaned[pos] as TransUnitElement;
                    if (!actual.IsEmpty && actual.Name == open.Name)
                    {
                        if (actual.IsClose)
                        {
                            depth--;
                        }
                        else
                        {
                            depth++;
                        }
                        if (depth == 0)
                        {
                            return pos;
                        }
                    }
                }
                pos++;
            }
            return int.MaxValue;
        }

        /// <summary>
        /// One opening position per closing index, in the same order.
        /// </summary>
        private List<int> FindOpeningPairs(List<int> closidxs, List<ITransUnitObject> cleaned)
        {
            List<int> openindexes = new List<int>();
            foreach (int i in closidxs)
            {
                openindexes.Add(this.FindOpeningPair(i, cleaned));
            }
            return openindexes;
        }

        /// <summary>
        /// Mirror of FindClosingPair, walking backwards from a close; returns -1 when no opening
        /// tag balances it.
        /// </summary>
        private int FindOpeningPair(int closeidx, List<ITransUnitObject> cleaned)
        {
            int depth = 0;
            int pos = closeidx;
            TransUnitElement close = cleaned[closeidx] as TransUnitElement;
            while (pos >= 0)
            {
                if ((cleaned[pos] is TransUnitText) == false)
                {
                    TransUnitElement actual = cleaned[pos] as TransUnitElement;
                    if (!actual.IsEmpty && actual.Name == close.Name)
                    {
                        if (actual.IsClose)
                        {
                            depth++;
                        }
                        else
                        {
                            depth--;
                        }
                        if (depth == 0)
                        {
                            return pos;
                        }
                    }
                }
                pos--;
            }
            return -1;
        }

        /// <summary>
        /// Indexes of closing tags between two texts, listed from right to left, excluding the tags
        /// NormalizeFormattingTags handles.
        /// </summary>
        private List<int> FindClosingTags(int lasttextidx, int textidx, List<ITransUnitObject> cleaned)
        {
            List<int> tags = new List<int>();
            for (int i = lasttextidx - 1; i > textidx; i--)
            {
                if ((cleaned[i] is TransUnitElement) == false)
                {
                    throw new Exception("Element expected");
                }
                TransUnitElement element = cleaned[i] as TransUnitElement;
                if (element.Name != "b" && element.Name != "i" && element.Name != "underline-sng" && element.Name != "underline-none" && element.Name != "rtl-on" && element.Name != "rtl-off" && element.IsClose)
                {
                    tags.Add(i);
                }
            }
            return tags;
        }

        /// <summary>
        /// Index of the last text before pos, or -1 when there is none.
        /// </summary>
        private int FindPreviousText(int pos, List<ITransUnitObject> cleaned)
        {
            if (pos < 0)
            {
                return -1;
            }
            for (int i = pos - 1; i >= 0; i--)
            {
                if (cleaned[i] is TransUnitText)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Removes every opening and closing pair of a simple token with no importable content
        /// between them, such as [pPr, size, size close, "x"]. It then steps back over the
        /// formatting tags before the removed pair, because an outer pair may have become empty
        /// too.
        /// </summary>
        private void EliminateEmptyFormatings(List<ITransUnitObject> cleaned)
        {
            // The last object cannot open a range that closes after it.
            for (int i = 0; i < cleaned.Count - 1; i++)
            {
                if ((cleaned[i] is TransUnitText) == false)
                {
                    TransUnitElement actual = cleaned[i] as TransUnitElement;
                    if (actual.IsSimpleToken && !actual.IsEmpty && !actual.IsClose)
                    {
                        // An unmatched opening returns int.MaxValue and is left in place.
                        int closepos = FindClosingPair(i, cleaned);
                        if (closepos < cleaned.Count)
                        {
                            bool hasAnyContent = false;
                            for (int k = i + 1; k < closepos; k++)
                            {
                                if (cleaned[k].IsImportableContent)
                                {
                                    hasAnyContent = true;
                                    break;
                                }
                            }
                            if (!hasAnyContent)
                            {
                                // The close is removed first so the opening tag's index i stays
                                // valid.
                                cleaned.RemoveAt(closepos);
                                cleaned.RemoveAt(i);
                                // check if we have to reset the i counter
                                int j;
                                bool hasAnyFormatingTag = false;
                                // Walks left from two before the removed pair while the objects
                                // are formatting or rtl tags; index 0, the paragraph tag, is never
                                // reached.
                                for (j = System.Math.Max(i - 2, 0); j > 0; j--)   // the first tag is the paragraph tag, so we can start with 1, but the previous tag should be checked as well
                                {
                                    if ((cleaned[j] is TransUnitText) || (false == DrawingMLHelper.WYSWYGFormatingTags.Contains((cleaned[j] as TransUnitElement).Name) && false == DrawingMLHelper.RtlTags.Contains((cleaned[j] as TransUnitElement).Name)))
                                    {
                                        break;
                                    }
                                    hasAnyFormatingTag = true;
                                }
                                if (hasAnyFormatingTag)
                                {
                                    j--;
                                }
                                // The loop's i++ then resumes at or just before the first
                                // formatting tag found.
                                i = System.Math.Max(j, 0);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Walks backwards so each removal leaves the indexes still to be visited unchanged.
        /// </summary>
        private void EliminateEmptyTexts(List<ITransUnitObject> cleaned)
        {
            for (int i = cleaned.Count - 1; i >= 0; i--)
            {
                if (cleaned[i] is TransUnitText && ((TransUnitText)cleaned[i]).Value.Length == 0)
                {
                    cleaned.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Turns tags that enclose the whole segment into structural tags, working inward from the
        /// tags before the first text, then renames soft breaks that stand before all content or
        /// after all content to a:struct-br.
        /// </summary>
        private void StructuralizeFormatings(List<ITransUnitObject> cleaned)
        {
            // # 51423 - RTL formatting information elements are standing between the paragraph property tag and the content,
            // so we are looking for closing made of an opening tag up to the first string.
            int closingidx = FindNextText(-1, cleaned);
            // lastidx marks the end of the part still enclosed by tags that have not been
            // converted; every converted outer pair moves it inward.
            int lastidx = cleaned.Count;
            // Only elements stand before the first text, so the casts below hold.
            for (int i = 0; i < closingidx; i++)
            {
                TransUnitElement te = cleaned[i] as TransUnitElement;
                if (DrawingMLHelper.ConvertedTagNames.Contains(te.LocalName))
                {
                    // Formatting, rtl, math, comment range and special wrapper tags are not
                    // converted by this branch; they only shrink the enclosed part when their
                    // close is its last object.
                    if (te.Name == "b" || te.Name == "underline-sng" || te.Name == "underline-none" || te.Name == "i" || te.Name == "rtl-on" || te.Name == "rtl-off" || te.Name == "mo" || te.Name == ModernComment || DrawingMLHelper.specialTuTagNames.Contains(te.Name))
                    {
                        // Close b is still the first simple tag, or there is a complete pair
                        if (te.Name == "mo")
                        {
                            // A math tag that is the only object, or that follows only the
                            // paragraph properties, is made structural on its own.
                            if (cleaned.Count == 1 || (cleaned.Count == 2 && cleaned[0] is TransUnitElement && ((TransUnitElement)cleaned[0]).Name == "a:pPr"))
                            {
                                // Convert each wysiwyg tag to structural tag, becaues they are not static part of the segment
                                te.ChangeNameToStructural();
                                continue;
                            }
                        }
                        // When this tag's close is the last object of the enclosed part, inner
                        // tags are checked against the part before that close.
                        if (this.FindClosingPair(i, cleaned) == lastidx - 1)
                        {
                            lastidx--;
                        }
                    }
                    else
                    {
                        // If I find closing b tag, everything was between that tag should be b
                        int clospos = this.FindClosingPair(i, cleaned);
                        // The pair can become structural only if nothing but formatting tags, rtl
                        // tags and a:br follow its close within the enclosed part.
                        bool canBeConverted = true;
                        for (int j = clospos + 1; j < lastidx; j++)
                        {
                            if (cleaned[j] is TransUnitText)
                            {
                                canBeConverted = false;
                                break;
                            }
                            else if(cleaned[j] is TransUnitElement)
                            {
                                var tempElement = cleaned[j] as TransUnitElement;
                                if (!DrawingMLHelper.WYSWYGFormatingTags.Contains(tempElement.Name) && tempElement.Name != "a:br" && !DrawingMLHelper.RtlTags.Contains(tempElement.Name))
                                {
                                    canBeConverted = false;
                                }
                            }
                        }
                        // The first tag that does not enclose everything stops the conversion;
                        // tags opened after it stay inline.
                        if (!canBeConverted)
                        {
                            break;
                        }
                        if (te.Name != te.LocalName)
                        {
                            throw new Exception("Do something with this case.");
                        }
                        // Both the opening tag and its close become structural, and the enclosed
                        // part shrinks to end at the close.
                        te.ChangeNameToStructural();
                        (cleaned[clospos] as TransUnitElement).ChangeNameToStructural();
                        lastidx = clospos;
                    }
                }
            }

            // Repeats until a pass renames nothing, since a break renamed at one end no longer
            // counts as content.
            bool br2strc;
            do
            {
                // convert br tags to structural brs
                br2strc = false;
                bool textfound = false, cl_textfound = false;
                // Forward pass: a:br before any content is renamed; formatting, rtl and struct-
                // tags do not count as content.
                for (int i = 0; i < cleaned.Count; i++)
                {
                    if (i == 0 && cleaned[i] is TransUnitElement && (cleaned[i] as TransUnitElement).Name == "a:pPr")
                    {
                        continue;
                    }

                    if (!textfound && (cleaned[i] is TransUnitElement) && (cleaned[i] as TransUnitElement).Name == "a:br")
                    {
                        (cleaned[i] as TransUnitElement).RenameTag("a:struct-br");
                        br2strc = true;
                    }
                    if ((cleaned[i] is TransUnitText) || ((DrawingMLHelper.WYSWYGFormatingTags.Contains((cleaned[i] as TransUnitElement).Name) == false && (cleaned[i] as TransUnitElement).Name != "a:struct-br" && DrawingMLHelper.RtlTags.Contains((cleaned[i] as TransUnitElement).Name) == false && !(cleaned[i] as TransUnitElement).Name.StartsWith("struct-"))))
                    {
                        textfound = true;
                    }
                }
                // Backward pass: the same renaming for breaks after the last content.
                for (int i = cleaned.Count - 1; i >= 0; i--)
                {
                    if (!cl_textfound && (cleaned[i] is TransUnitElement) && (cleaned[i] as TransUnitElement).Name == "a:br")
                    {
                        (cleaned[i] as TransUnitElement).RenameTag("a:struct-br");
                        br2strc = true;
                    }
                    if (cleaned[i] is TransUnitText || DrawingMLHelper.WYSWYGFormatingTags.Contains((cleaned[i] as TransUnitElement).Name) == false && (cleaned[i] as TransUnitElement).Name != "a:struct-br" && DrawingMLHelper.RtlTags.Contains((cleaned[i] as TransUnitElement).Name) == false && !(cleaned[i] as TransUnitElement).Name.StartsWith("struct-"))
                    {
                        cl_textfound = true;
                    }
                }
            } while (br2strc);
        }

        /// <summary>
        /// Makes a field structural when it is the whole content after the optional paragraph
        /// properties: either a single field element, or an opening and a closing field part with
        /// only texts between them.
        /// </summary>
        private void StructuralizeFields(List<ITransUnitObject> cleaned)
        {
            int idx = 0;

            if (idx >= cleaned.Count)
            {
                return;
            }

            if (cleaned[idx] is TransUnitElement && ((TransUnitElement)cleaned[idx]).LocalName == "pPr")
            {
                idx++;
            }

            if (idx == cleaned.Count)
            {
                return;
            }

            // A lone field element after the paragraph properties becomes structural.
            if ((cleaned.Count - idx == 1) && (cleaned[idx] is TransUnitElement) && ((TransUnitElement)cleaned[idx]).LocalName == "fld")
            {
                (cleaned[idx] as TransUnitElement).ChangeNameToStructural();
                return;
            }

            bool cont_found = false;

            // An opening part, some text and a closing part need at least three objects.
            if (cleaned.Count - idx <= 2)
            {
                return;
            }

            // The field parts made by GetExplodedTagForm carry a fldtype attribute naming their
            // pairing type; the first must be the opening part.
            if (cleaned[idx] is TransUnitElement && ((TransUnitElement)cleaned[idx]).LocalName == "fld")
            {
                TransUnitElement tue = cleaned[idx] as TransUnitElement;
                foreach (TransUnitAttribute at in tue.Attributes)
                {
                    if (at.Name == "fldtype")
                    {
                        if (at.Value == TransUnitElement.ExplodedTagPairingType.o.ToString())
                        {
                            cont_found = true;
                        }
                    }
                }
            }

            if (!cont_found)
            {
                return;
            }

            cont_found = false;

            // The last object must be the matching closing part.
            if ((cleaned[cleaned.Count - 1]) is TransUnitElement && ((TransUnitElement)cleaned[cleaned.Count - 1]).LocalName == "fld")
            {
                TransUnitElement tue = cleaned[cleaned.Count - 1] as TransUnitElement;
                foreach (TransUnitAttribute at in tue.Attributes)
                {
                    if (at.Name == "fldtype")
                    {
                        if (at.Value == TransUnitElement.ExplodedTagPairingType.c.ToString())
                        {
                            cont_found = true;
                        }
                    }
                }
            }

            if (!cont_found)
            {
                return;
            }

            cont_found = true;
            // Every object between the two field parts must be text, otherwise both stay inline.
            for (int i = idx + 1; i < cleaned.Count - 1; i++)
            {
                if (!(cleaned[i] is TransUnitText))
                {
                    cont_found = false;
                }
            }
            if (cont_found)
            {
                (cleaned[idx] as TransUnitElement).ChangeNameToStructural();
                (cleaned[cleaned.Count - 1] as TransUnitElement).ChangeNameToStructural();
            }
        }

        /// <summary>
        /// Walks backwards so inserting a text's pieces never shifts the objects still to be
        /// visited.
        /// </summary>
        private void ConvertSymbols(List<ITransUnitObject> cleaned)
        {
            for (int i = cleaned.Count - 1; i >= 0; i--)
            {
                if (cleaned[i] is TransUnitText)
                {
                    // Each text is replaced by the pieces SplitBySymbol returns, with symbol
                    // characters split out of the plain text.
                    List<ITransUnitObject> splitted = (cleaned[i] as TransUnitText).SplitBySymbol(false);
                    cleaned.RemoveAt(i);
                    cleaned.InsertRange(i, splitted);
                }
            }
        }

        /// <summary>
        /// The italic, bold and no-underline closers are appended whether or not the tags are open;
        /// NormalizeFormattingTags drops closes for tags it has not seen opened.
        /// </summary>
        private void AddFormatClosers(List<ITransUnitObject> cleaned)
        {
            // Add italic formating closer tag, to ensure we does not break formating while inserting the structural <br/> tag
            TransUnitElement ie = new TransUnitElement("i", null, false, true, true);
            cleaned.Add(ie);
            // Add bold formating closer tag, to ensure we does not break formating while inserting the structural <br/> tag
            ie = new TransUnitElement("b", null, false, true, true);
            cleaned.Add(ie);
            // Add underline formating closer tag, to ensure we does not break formating while inserting the structural <br/> tag
            ie = new TransUnitElement("underline-none", null, false, true, true);
            cleaned.Add(ie);
        }

        /// <summary>
        /// Strips b, i, u and baseline from the first element, which ExplodeMarkup left as the
        /// paragraph properties, and removes the element when no attributes or children remain.
        /// </summary>
        private void ClearDumyPPrs(List<ITransUnitObject> cleaned)
        {
            // if the first tag is pPr with no attributes, then remove it
            TransUnitElement tue = cleaned[0] as TransUnitElement;
            // Walks backwards so removing an attribute does not skip the next one.
            for (int i = tue.Attributes.Count - 1; i >= 0; i--)
            {

                if (tue.Attributes[i].LocalName == "b" || tue.Attributes[i].LocalName == "i" || tue.Attributes[i].LocalName == "u" || tue.Attributes[i].LocalName == "baseline")
                {
                    tue.Attributes.RemoveAt(i);
                }
            }
            if (tue.Attributes.Count == 0 && tue.Childs.Count == 0)
            {
                cleaned.RemoveAt(0);
            }
        }

        /// <summary>
        /// Keeps bold, underline, italic and vertical-alignment tags strictly nested. A close for a
        /// tag lower in the stack closes the tags above it, then reopens them. Every other paired
        /// converted tag is turned into an open-close tag with a transform attribute naming its
        /// side.
        /// </summary>
        private List<ITransUnitObject> NormalizeFormattingTags(List<ITransUnitObject> cleaned)
        {
            // We are converting tags to attributes, that means there will never tags between front and end <b>,<i> or <u> tags.
            // However it is possible that we will wrongly open the same tag which has been opened before.
            List<ITransUnitObject> converted = new List<ITransUnitObject>();
            // The tags tracked on the stack; all other tags are handled in the else branch.
            List<string> trace = new List<string>(new string[] { "b", DrawingMLHelper.WYSWYGFormatingTags[1],
                "underline-none", "i", "vertAlign-super", "vertAlign-sub" });
            List<string> stack = new List<string>();
            foreach (ITransUnitObject o in cleaned)
            {
                if (o is TransUnitText)
                {
                    converted.Add(o);
                }
                else
                {
                    TransUnitElement actual = o as TransUnitElement;
                    if (trace.Contains(actual.Name))
                    {
                        if (!actual.IsClose)
                        {
                            // Opening a tracked tag that is already open throws.
                            if (stack.Contains(actual.Name))
                            {
                                throw new ApplicationException("The formatting stack already contains this formatting indicator.");
                            }
                            else
                            {
                                converted.Add(actual);
                                stack.Add(actual.Name);
                            }
                        }
                        else
                        {
                            // Unwind stack for close tag normalization!
                            if (stack.Contains(actual.Name))
                            {
                                // Remember opened tags
                                List<string> openedtags = new List<string>();
                                // With b then i open, a closing b emits i close, b close, then
                                // reopens i, leaving only i on the stack.
                                for (int i = stack.Count - 1; i >= 0; i--)
                                {
                                    TransUnitElement closingtag = new TransUnitElement(stack[i], null, false, true, true);
                                    converted.Add(closingtag);
                                    stack.RemoveAt(i);
                                    if (closingtag.Name == actual.Name)
                                    {
                                        break;
                                    }
                                    openedtags.Insert(0, closingtag.Name);
                                }
                                // Reopened in their original order so the stack order is kept.
                                foreach (string s in openedtags)
                                {
                                    converted.Add(new TransUnitElement(s, null, false, false, true));
                                    stack.Add(s);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Converted tags that are not tracked are written as open-close tags with
                        // a transform attribute of "o" or "c", so the opening and closing halves
                        // stay recognisable.
                        if (DrawingMLHelper.ConvertedTagNames.Contains(TransUnitElement.GetInlineName(actual.LocalName)))
                        {
                            if (actual.IsEmpty)
                            {
                                converted.Add(actual);
                            }
                            else
                            {
                                // A close for a tracked tag that is not open falls through without
                                // output, which removes the closers added by AddFormatClosers.
                                if (actual.IsClose)
                                {
                                    // Unmanaged trackchanges should get some point of reference to make dummy layout possible.
                                    actual.AddAttribute(new TransUnitAttribute("transform", "", "c"));

                                    if (!originatesFromPPTX)
                                    {
                                        actual.AddAttribute(new TransUnitAttribute("drawingmltag", "", "true")); 
                                    }
                                }
                                else
                                {
                                    // Unmanaged trackchanges should get some point of reference to make dummy layout possible.
                                    actual.AddAttribute(new TransUnitAttribute("transform", "", "o"));

                                    if (!originatesFromPPTX)
                                    {
                                        actual.AddAttribute(new TransUnitAttribute("drawingmltag", "", "true"));
                                    }
                                }
                                actual.ChangeType(ExITagType.OpenClose);
                                converted.Add(actual);
                            }
                        }
                        else
                        {
                            // Tags outside the converted set pass unchanged.
                            converted.Add(actual);
                        }
                    }
                }
            }
            return converted;
        }

        /// <summary>
        /// Reads the converted form of one unit from the reader's current node up to the end of
        /// trans-unit, turning texts and tags back into objects. Tracked-change markers switch text
        /// skipping on and off.
        /// </summary>
        public void ReadObjectList(XmlTextReader orig, List<ITransUnitObject> list)
        {
            bool skipTransUnitProperty = false; // In case of tracked changes we should explicitly specify which translatable text should be converted 
            // The reader advances one node per pass at the bottom of the loop.
            while (!(orig.NodeType == XmlNodeType.EndElement && orig.Name == "trans-unit"))
            {
                switch (orig.NodeType)
                {
                    // Whitespace nodes are kept as text too, so spacing between tags survives.
                    case XmlNodeType.Text:
                    case XmlNodeType.Whitespace:
                    case XmlNodeType.SignificantWhitespace:
                        if (!skipTransUnitProperty)
                        {
                            TransUnitText text = new TransUnitText(orig.Value);
                            list.Add(text);
                        }
                        break;
                    case XmlNodeType.Element:
                        // Converted inline tags are rebuilt from their name and attributes rather
                        // than parsed from a val attribute.
                        if (DrawingMLHelper.ConvertedTagNames.Contains(TransUnitElement.GetInlineName(orig.Name)))
                        {
                            // Element tagnames never suffixed! Just classes has suffix to avoid name collisions in XSLT
                            bool isEmpty, isClosing;
                            // A tagtype attribute says whether the tag is an open-close ("oc"), a
                            // close ("c") or an opening tag; without it, the reader's node state
                            // decides.
                            if (TransUnitElement.GetInlineName(orig.Name) == orig.Name)
                            {
                                if (orig.MoveToAttribute("tagtype"))
                                {
                                    isEmpty = (orig.Value == "oc");
                                    isClosing = (orig.Value == "c");
                                    orig.MoveToElement();
                                }
                                else
                                {
                                    isEmpty = orig.IsEmptyElement;
                                    isClosing = orig.NodeType == XmlNodeType.EndElement;
                                }
                            }
                            else
                            {
                                isEmpty = orig.IsEmptyElement;
                                isClosing = orig.NodeType == XmlNodeType.EndElement;
                            }
                            // The tag is created from its inline name; the remaining attributes
                            // are copied except tagtype.
                            TransUnitElement tue = new TransUnitElement(TransUnitElement.GetInlineName(orig.Name), null, isEmpty, isClosing, true);
                            while (orig.MoveToNextAttribute())
                            {
                                if (orig.Name == "tagtype")
                                {
                                    continue;
                                }
                                // A math tag with an id is replaced by a clone of the structure
                                // stored under that id, and its other attributes are no longer
                                // read.
                                if (orig.Name == "id" && tue.Name == "mo")
                                {
                                    tue = this.oMathCatalog.GetStructure(orig.Value).Clone() as TransUnitElement;
                                    break;
                                }
                                TransUnitAttribute ta = new TransUnitAttribute(orig.Name, null, orig.Value);
                                tue.AddAttribute(ta);
                            }
                            list.Add(tue);
                        }
                        else if (TransUnitElement.GetInlineName(orig.Name) == "fld")
                        {
                            bool isClosing, isEmpty;
                            // Field openings carry their whole element in val, while a field close
                            // is rebuilt as an a:fld close carrying fldtype c.
                            if (orig.MoveToAttribute("tagtype"))
                            {
                                isClosing = (orig.Value == "c");
                                isEmpty = (orig.Value == "oc");
                                orig.MoveToElement();
                            }
                            else
                            {
                                isEmpty = orig.IsEmptyElement;
                                isClosing = orig.NodeType == XmlNodeType.EndElement;
                            }
                            if (isEmpty || !isClosing)
                            {
                                if (!orig.MoveToAttribute("val"))
                                {
                                    throw new Exception("Val attribute missing!");
                                }
                                // The val attribute holds serialised XML; it is written into
                                // memory and read back as its own document to rebuild the element.
                                MemoryStream ms = new MemoryStream();
                                StreamWriter sw = new StreamWriter(ms);
                                XmlTextWriter writer = new XmlTextWriter(sw);
                                writer.WriteRaw(orig.Value);
                                writer.Flush();
                                ms.Position = 0;
                                StreamReader sr = new StreamReader(ms);
                                // With Namespaces off, prefixes such as a: parse without namespace
                                // declarations.
                                XmlTextReader reader = new XmlTextReader(sr) { Namespaces = false };
                                reader.Read();
                                // The flag passed is true when val contains at most one '>', as in
                                // a single tag such as <a:br/>, and false when it holds nested
                                // markup.
                                TransUnitElement tue = TransUnitElement.LoadConvertedForm(reader, orig.Value.IndexOf('>', orig.Value.IndexOf('>') + 1) < 0);
                                // The structural name given on import is turned back into the
                                // DrawingML name.
                                tue.RevertNameFromStructural();
                                list.Add(tue);
                            }
                            else
                            {
                                TransUnitElement tue = new TransUnitElement("a:fld", null, false, true, true);
                                tue.AddAttribute(new TransUnitAttribute("fldtype", null, TransUnitElement.ExplodedTagPairingType.c.ToString()));
                                list.Add(tue);
                            }
                        }
                        else if (TransUnitElement.GetInlineName(orig.Name) == "br")
                        {
                            // Breaks, whether inline or structural, are parsed from their val and
                            // renamed back.
                            if (!orig.MoveToAttribute("val"))
                            {
                                throw new Exception("Val attribute missing!");
                            }
                            MemoryStream ms = new MemoryStream();
                            StreamWriter sw = new StreamWriter(ms);
                            XmlTextWriter writer = new XmlTextWriter(sw);
                            writer.WriteRaw(orig.Value);
                            writer.Flush();
                            ms.Position = 0;
                            StreamReader sr = new StreamReader(ms);
                            XmlTextReader reader = new XmlTextReader(sr) { Namespaces = false };
                            reader.Read();

                            TransUnitElement tue = TransUnitElement.LoadConvertedForm(reader, orig.Value.IndexOf('>', orig.Value.IndexOf('>') + 1) < 0);
                            tue.RevertNameFromStructural();
                            list.Add(tue);
                        }
                        else if (TransUnitElement.GetInlineName(orig.Name) == "mmq-ins" || TransUnitElement.GetInlineName(orig.Name) == "mmq-del")
                        {
                            // The latest tracked-change marker sets or clears text skipping.
                            skipTransUnitProperty = this.ToSkipTrackChangedText(orig, this.rejectTrackChanges);
                            // ToSkipTrackChangedText leaves the reader on an attribute; moving
                            // back to the element lets the loop advance correctly.
                            orig.MoveToElement();
                        }
                        else
                        {
                            // Any other element, such as an alt-text or comment element, is parsed
                            // from its val without renaming.
                            if (!orig.MoveToAttribute("val"))
                            {
                                throw new Exception("Val attribute missing!");
                            }
                            MemoryStream ms = new MemoryStream();
                            StreamWriter sw = new StreamWriter(ms);
                            XmlTextWriter writer = new XmlTextWriter(sw);

                            writer.WriteRaw(orig.Value);
                            writer.Flush();
                            ms.Position = 0;
                            StreamReader sr = new StreamReader(ms);
                            XmlTextReader reader = new XmlTextReader(sr) { Namespaces = false };
                            reader.Read();
                            TransUnitElement tue = TransUnitElement.LoadConvertedForm(reader, orig.Value.IndexOf('>', orig.Value.IndexOf('>') + 1) < 0);
                            list.Add(tue);
                        }
                        break;
                    // Closing tags of converted names become close tags; other end elements are
                    // loaded as they are.
                    case XmlNodeType.EndElement:
                        if (DrawingMLHelper.ConvertedTagNames.Contains(TransUnitElement.GetInlineName(orig.Name)))
                        {
                            TransUnitElement tue =
                                new TransUnitElement(TransUnitElement.GetInlineName(orig.Name), null, false, true, true);
                            list.Add(tue);
                        }
                        else
                        {
                            TransUnitElement tue = TransUnitElement.LoadConvertedForm(orig, true);
                            list.Add(tue);
                        }
                        break;
                    // Comments, processing instructions and other node types stop the read.
                    default:
                        throw new Exception("Unexpected nodetype.");
                }
                orig.Read();
            }
        }

        /// <summary>
        /// True only for an opening tag of the tracked change that is being dropped: insertions
        /// when rejecting, deletions when accepting. A close gives false, so skipping stops at the
        /// end of the tracked text.
        /// </summary>
        private bool ToSkipTrackChangedText(XmlTextReader orig, bool rejectTrackChanges)
        {
            string tagName = TransUnitElement.GetInlineName(orig.Name);

            // When rejecting, the text of an insertion is skipped when its opening tag is reached.
            // When accepting, the text of a deletion is skipped when its opening tag is reached.
            // Only the latest tag decides.
            if (orig.MoveToAttribute("tagtype") && orig.Value == "o" &&
                ((rejectTrackChanges && tagName == "mmq-ins") || (!rejectTrackChanges && tagName == "mmq-del")))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Turns read-back objects into a unit ready for export: symbols back to characters, font
        /// tags back to separate elements, inline tags imploded into a:rPr runs. When export info
        /// is given it adds the target language and, for normal units not continuing after a break,
        /// the paragraph-level RTL setting.
        /// </summary>
        public TransUnit ProcessObjectList(List<ITransUnitObject> list, out List<ErrorWarningDescription> warningIDs, bool inNonParagraphFile, DocumentExportInfo docExportInfo, List<TransUnitAttribute> specialAtts)
        {
            // The order matters: symbol tags become characters and font tags are split before
            // implosion, since ImplodeMarkup only knows the separate font elements.
            DrawingMLHelper.RevertSymbols(list);
            DrawingMLHelper.SplitFontTags(list);
            bool isIsInParagraph;
            // The flag returned here is true for math, comment and section units, which get no
            // paragraph-level RTL setting.
            list = DrawingMLHelper.ImplodeMarkup(list, this.RemovedNamespaces, out isIsInParagraph, out warningIDs);
            TransUnit tu = new TransUnit
            {
                Objects = list
            };

            if (docExportInfo != null)
            {
                // The two-letter code is adjusted for Russian and Korean to the forms with a
                // region.
                string lang = LanguageData.GetIsoCode2LetterFromIsoCode3Letter(docExportInfo.LanguagePair.Target.LangCode);
                if(lang == "ru")
                {
                    lang = "ru-Ru";
                }
                if (lang == "ko")
                {
                    lang = "ko-KR";
                }
                tu.AddLanguage(lang);

                // We had an issue (#69681) relied on copy paste phenomenon, when a new line is inserted in the originally opened document.
                // In this case we should not decide to align text based on the target language. The actually filled text should look weird
                // in one place atleast.
                bool targetLanguageRelevant = true;
                // A unit flagged dontAddPPrAtExport continues a paragraph, so its direction is not
                // set from the target language.
                foreach (TransUnitAttribute att in specialAtts)
                {
                    if (att.LocalName == "dontAddPPrAtExport")
                    {
                        targetLanguageRelevant = false;
                    }
                }
                if (targetLanguageRelevant && !isIsInParagraph)
                {
                    tu.AddParagraphLevelRtlProprty(LanguageData.IsRTL(docExportInfo.LanguagePair.Target));
                }
            }
            return tu;
        }

        /// <summary>
        /// Replaces each sym tag by a one-character text whose code is the hexadecimal char
        /// attribute; char="41" gives 65, that is "A". A value that is not hexadecimal throws.
        /// </summary>
        private static void RevertSymbols(List<ITransUnitObject> list)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (!(list[i] is TransUnitElement))
                {
                    continue;
                }
                TransUnitElement el = list[i] as TransUnitElement;
                if (el.Name != "sym")
                {
                    continue;
                }
                string hex = el.GetAttributeValue("char");
                int dec = Convert.ToInt32(hex, 16);
                TransUnitText text = new TransUnitText(((char)dec).ToString());
                list[i] = text;
            }
        }

        private static void SplitFontTags(List<ITransUnitObject> list)
        {
            // Walks backwards so inserting several elements at i leaves the earlier indexes in
            // place.
            for (int i = list.Count - 1; i >= 0; i--)
            {
                if (!(list[i] is TransUnitElement))
                {
                    continue;
                }
                TransUnitElement font = list[i] as TransUnitElement;
                if (font.Name != "font")
                {
                    continue;
                }
                list.RemoveAt(i);
                // A font close becomes closes for all four font elements, inserted in reverse list
                // order.
                if (font.IsClose)
                {
                    foreach (string tagname in DrawingMLHelper.FontTagNames)
                    {
                        TransUnitElement close = new TransUnitElement("a:" + tagname, null, false, true, true);
                        list.Insert(i, close);
                    }
                }
                else
                {
                    if (font.IsEmpty)
                    {
                        throw new Exception("This tag can not be empty");
                    }
                    // Each attribute must be named after a font slot; its value is the slot's
                    // converted tag, whose quoted val holds the escaped element XML.
                    foreach (TransUnitAttribute at in font.Attributes)
                    {
                        if (!DrawingMLHelper.FontTagNames.Contains(at.Name))
                        {
                            throw new Exception("Unexpected attribute.");
                        }
                        MemoryStream ms = new MemoryStream();
                        StreamWriter sw = new StreamWriter(ms);
                        // Takes the text between the first and the last double quote, which is the
                        // val of the stored tag.
                        int startPos = at.Value.IndexOf('"');
                        int endPos = at.Value.LastIndexOf('"');
                        string escapedString = at.Value.Substring(startPos + 1, endPos - startPos - 1);
                        // Quotes and less-than signs are unescaped and any remaining ampersands
                        // escaped before the text is parsed as XML.
                        escapedString = escapedString.Replace("&quot;", "\"").Replace("&lt;", "<").Replace("&", "&amp;");
                        sw.Write(escapedString);
                        sw.Flush();
                        ms.Position = 0;
                        StreamReader sr = new StreamReader(ms);
                        XmlTextReader reader = new XmlTextReader(sr) { Namespaces = false };
                        reader.Read();
                        TransUnitElement elem = TransUnitElement.LoadConvertedForm(reader, at.Value.IndexOf('>', at.Value.IndexOf('>') + 1) < 0);
                        // Inserting each element at i keeps them in front of the following text,
                        // in reverse attribute order.
                        list.Insert(i, elem);
                    }
                }
            }
        }

        /// <summary>
        /// Reverses ExplodeMarkup: walks from one piece of content to the next, updates the current
        /// formatting from the tags between them, and emits a new a:rPr before each text run or
        /// field. Also reports whether the unit is a math, comment or section unit and collects
        /// warnings from each object's imploded form.
        /// </summary>
        private static List<ITransUnitObject> ImplodeMarkup(List<ITransUnitObject> list, RemovedNamespaceBag removedNamespaces, out bool isSpecialTu, out List<ErrorWarningDescription> warningIDs)
        {
            warningIDs = null;
            // Comment range markers are moved out of fields first, so the field text can then be
            // joined into one text.
            list = DrawingMLHelper.moveModernCommentMarkupsOutsideOfFldMarkups(list);
            list = DrawingMLHelper.removeRtlMarkupsAndJoinTextsInsideFldMarkups(list);

            // Each object implodes itself within the list and may return a new list, so list is
            // reassigned on each pass.
            for (int i = 0; i < list.Count; i++)
            {
                list = list[i].GetImplodedTagForm(list, out List<ErrorWarningDescription> w); // (148's form: the element implodes within the list it is given)
                if (w != null) (warningIDs = warningIDs ?? new List<ErrorWarningDescription>()).AddRange(w);
            }

            List<ITransUnitObject> imploded = new List<ITransUnitObject>();
            int lastcontent = -1;

            // Only a first element can be the paragraph properties or a special wrapper.
            bool first = list.Count > 0 && (list[0] is TransUnitElement);
            TransUnitElement firstTue = list.Count > 0 ? list[0] as TransUnitElement : null;

            bool isMathTextPart = first && firstTue.Name == DrawingMLHelper.TnMathTextPart;
            bool isComment = first && firstTue.Name == DrawingMLHelper.TnComment;
            bool isSection = first && firstTue.Name == DrawingMLHelper.TnSection;

            // The unit is special when its first element is one of the three wrappers.
            isSpecialTu = isMathTextPart || isComment || isSection;

            // RTL information should be inserted directly after the pPr
            if ((first && (firstTue.LocalName == "pPr")) || isSpecialTu)
            {
                // The paragraph properties or the special wrapper go first in the output, and the
                // wrapper regains its export name.
                DrawingMLHelper.RegainSpecialTuName(firstTue, removedNamespaces, isMathTextPart, isComment, isSection);
                lastcontent++;
                imploded.Add(list[0]);
            }
            // Content means a text, a field, a break, a math element, a special wrapper or a
            // section element.
            int nextcontent = FindNextContent(lastcontent, list);

            // The current formatting state. Each variable holds the last opening tag seen for its
            // property and is cleared by that property's close. Because the state is kept between
            // runs, for [pPr, b, "x", fld, "y", b close] both runs get b="1".
            TransUnitElement rPr_km = null, rPr_b = null, rPr_sz = null, rPr_strike = null, rPr_kern = null,
                rPr_cap = null, rPr_spc = null, rPr_normh = null, rPr_baseline = null, rPr_bmk = null,
                rPr_effectLst = null, rPr_highlight = null, rPr_uLnTx = null, rPr_uLn = null, rPr_solidFill = null,
                rPr_noFill = null, rPr_blipFill = null, rPr_gradFill = null, rPr_grpFill = null, rPr_uFill = null,
                rPr_uFillTx = null, rPr_effectDag = null, rPr_ln = null, rPr_hlinkMouseOver = null, rPr_hlinkClick = null,
                rPr_ea = null, rPr_cs = null, rPr_sym = null, rPr_latin = null, rPr_u = null, rPr_i = null,
                rPr_extLst = null;

            TransUnitElement rPr_pattFill = null;

            // Each pass handles the tags before one piece of content, then the content itself.
            while (nextcontent < list.Count)
            {
                // Iterate through markups between the actual text node and the last recognized one
                for (int i = lastcontent + 1; i < nextcontent; i++)
                {
                    // Only elements can stand between two pieces of content.
                    if ((list[i] is TransUnitElement) == false)
                    {
                        throw new Exception("Element needed.");
                    }
                    TransUnitElement te = list[i] as TransUnitElement;
                    switch (te.Name)
                    {
                        // Breaks, direction markers and special wrappers carry no run formatting.
                        case "a:br":
                        case DrawingMLHelper.TnMathTextPart:
                        case "rtl-off":
                        case DrawingMLHelper.TnComment:
                        case DrawingMLHelper.TnSection:
                        case "rtl-on":
                            break;

                        // Bold and italic are on while their tag is open; underline and vertical
                        // alignment keep the last tag seen, opening or closing.
                        case "b":
                            HandleWYSQYGTag(ref rPr_b, te);
                            break;
                        case "i":
                            HandleWYSQYGTag(ref rPr_i, te);
                            break;
                        case "u":
                            HandleWYSQYGTag(ref rPr_u, te);
                            break;
                        case "vertAlign":
                        case "vertAlign-sub":
                        case "vertAlign-super":
                            HandleWYSQYGTag(ref rPr_baseline, te);
                            break;

                        // Font elements are kept whole and become children of the rPr.
                        case "a:ea":
                            HandleFontTag(ref rPr_ea, te);
                            break;
                        case "a:cs":
                            HandleFontTag(ref rPr_cs, te);
                            break;
                        case "a:sym":
                            HandleFontTag(ref rPr_sym, te);
                            break;
                        case "a:latin":
                            HandleFontTag(ref rPr_latin, te);
                            break;


                        // These tags hold whole child elements in their val, which HandleTagTag
                        // parses back.
                        case "c":
                            HandleTagTag(ref rPr_highlight, te);
                            break;
                        case "lnk-c":
                            HandleTagTag(ref rPr_hlinkClick, te);
                            break;
                        case "ext":
                            HandleTagTag(ref rPr_extLst, te);
                            break;
                        case "ln":
                            HandleTagTag(ref rPr_ln, te);
                            break;
                        case "lnk-m":
                            HandleTagTag(ref rPr_hlinkMouseOver, te);
                            break;
                        case "eff-l":
                            HandleTagTag(ref rPr_effectLst, te);
                            break;
                        case "eff-c":
                            HandleTagTag(ref rPr_effectDag, te);
                            break;
                        case "ul-f":
                            HandleTagTag(ref rPr_uLnTx, te);
                            break;
                        case "ul-p":
                            HandleTagTag(ref rPr_uLn, te);
                            break;
                        case "fill-pt":
                            HandleTagTag(ref rPr_pattFill, te);
                            break;
                        case "fill-no":
                            HandleTagTag(ref rPr_noFill, te);
                            break;
                        case "fill-bl":
                            HandleTagTag(ref rPr_blipFill, te);
                            break;
                        case "fill-gr":
                            HandleTagTag(ref rPr_grpFill, te);
                            break;
                        case "fill-sd":
                            HandleTagTag(ref rPr_solidFill, te);
                            break;
                        case "fill-gd":
                            HandleTagTag(ref rPr_gradFill, te);
                            break;
                        case "fill-ug":
                            HandleTagTag(ref rPr_uFill, te);
                            break;
                        case "fill-uf":
                            HandleTagTag(ref rPr_uFillTx, te);
                            break;


                        // These tags hold a single attribute value in their first attribute.
                        case "km":
                            HandleAttributeTag(ref rPr_km, te);
                            break;
                        case "size":
                            HandleAttributeTag(ref rPr_sz, te);
                            break;
                        case "strike":
                            HandleAttributeTag(ref rPr_strike, te);
                            break;
                        case "kern":
                            HandleAttributeTag(ref rPr_kern, te);
                            break;
                        case "cap":
                            HandleAttributeTag(ref rPr_cap, te);
                            break;
                        case "spc":
                            HandleAttributeTag(ref rPr_spc, te);
                            break;
                        case "normh":
                            HandleAttributeTag(ref rPr_normh, te);
                            break;
                        case "bline":
                            HandleAttributeTag(ref rPr_baseline, te);
                            break;
                        case "bmk":
                            HandleAttributeTag(ref rPr_bmk, te);
                            break;
                        // Comment range markers go to the output at their place among the tags.
                        case DrawingMLHelper.ModernComment:
                            imploded.Add(te);
                            break;
                        default:
                            throw new Exception("Unexpexted name.");
                    }
                }
                // A new a:rPr is built for each run from the current state.
                TransUnitElement rPr = new TransUnitElement("a:rPr", null, false, false, false);
                if (rPr_km != null)
                {
                    AddAttributeTorPr(rPr, "kumimoji", rPr_km);
                }
                if (rPr_sz != null)
                {
                    AddAttributeTorPr(rPr, "sz", rPr_sz);
                }
                if (rPr_strike != null)
                {
                    AddAttributeTorPr(rPr, "strike", rPr_strike);
                }
                if (rPr_kern != null)
                {
                    AddAttributeTorPr(rPr, "kern", rPr_kern);
                }
                if (rPr_cap != null)
                {
                    AddAttributeTorPr(rPr, "cap", rPr_cap);
                }
                if (rPr_spc != null)
                {
                    AddAttributeTorPr(rPr, "spc", rPr_spc);
                }
                if (rPr_normh != null)
                {
                    AddAttributeTorPr(rPr, "normalizeH", rPr_normh);
                }
                if (rPr_bmk != null)
                {
                    AddAttributeTorPr(rPr, "bmk", rPr_bmk);
                }
                // A raw baseline kept in a bline tag is written as is, for example
                // baseline="10000"; subscript and superscript are written below.
                if (rPr_baseline != null && rPr_baseline.Name == "a:bline")
                {
                    AddAttributeTorPr(rPr, "baseline", rPr_baseline);
                }

                // b, i, u and baseline are always written, so every exported run states them
                // explicitly: b and i as "1" or "0", u as its type or "none", baseline as 0 when
                // no vertical alignment is active.
                AddWYSWYGAttributeTorPr(rPr, "b", rPr_b);
                AddWYSWYGAttributeTorPr(rPr, "i", rPr_i);
                AddWYSWYGAttributeTorPr(rPr, "u", rPr_u);
                AddWYSWYGAttributeTorPr(rPr, "vertAlign", rPr_baseline);

                // Children are added in the order the DrawingML run properties schema expects:
                // outline, fill, effects, highlight, underline line, underline fill, fonts,
                // hyperlinks, extensions.
                if (rPr_ln != null)
                {
                    rPr.AddElement(rPr_ln);
                }

                // The schema allows one fill, so the first set in this order wins.
                if (rPr_noFill != null)
                {
                    rPr.AddElement(rPr_noFill);
                }
                else if (rPr_solidFill != null)
                {
                    rPr.AddElement(rPr_solidFill);
                }
                else if (rPr_gradFill != null)
                {
                    rPr.AddElement(rPr_gradFill);
                }
                else if (rPr_blipFill != null)
                {
                    rPr.AddElement(rPr_blipFill);
                }
                else if (rPr_pattFill != null)
                {
                    rPr.AddElement(rPr_pattFill);
                }
                else if (rPr_grpFill != null)
                {
                    rPr.AddElement(rPr_grpFill);
                }

                // Effect lists and effect containers are alternatives, as are the two underline
                // line forms and the two underline fill forms below.
                if (rPr_effectLst != null)
                {
                    rPr.AddElement(rPr_effectLst);
                }
                else if (rPr_effectDag != null)
                {
                    rPr.AddElement(rPr_effectDag);
                }
                if (rPr_highlight != null)
                {
                    rPr.AddElement(rPr_highlight);
                }
                if (rPr_uLnTx != null)
                {
                    rPr.AddElement(rPr_uLnTx);
                }
                else if (rPr_uLn != null)
                {
                    rPr.AddElement(rPr_uLn);
                }
                if (rPr_uFill != null)
                {
                    rPr.AddElement(rPr_uFill);
                }
                else if (rPr_uFillTx != null)
                {
                    rPr.AddElement(rPr_uFillTx);
                }
                if (rPr_latin != null)
                {
                    rPr.AddElement(rPr_latin);
                }
                if (rPr_ea != null)
                {
                    rPr.AddElement(rPr_ea);
                }
                if (rPr_cs != null)
                {
                    rPr.AddElement(rPr_cs);
                }
                if (rPr_sym != null)
                {
                    rPr.AddElement(rPr_sym);
                }
                if (rPr_hlinkClick != null)
                {
                    rPr.AddElement(rPr_hlinkClick);
                }
                if (rPr_hlinkMouseOver != null)
                {
                    rPr.AddElement(rPr_hlinkMouseOver);
                }
                if (rPr_extLst != null)
                {
                    rPr.AddElement(rPr_extLst);
                }
                // Consecutive texts are merged into one text under one rPr.
                if (list[nextcontent] is TransUnitText)
                {
                    TransUnitText txt = new TransUnitText("");
                    while (nextcontent < list.Count && (list[nextcontent] is TransUnitText))
                    {
                        txt.Append(list[nextcontent++] as TransUnitText);
                    }
                    // Steps back to the last text so the search for the next content starts right
                    // after it.
                    nextcontent--;
                    if (!isSpecialTu)
                    {
                        imploded.Add(rPr);
                    }
                    imploded.Add(txt);

                    // In a special unit the element after the text is the closing wrapper; it
                    // regains its export name and is written.
                    if (isSpecialTu)
                    {
                        TransUnitElement afterText = list[nextcontent + 1] as TransUnitElement;
                        bool regained = DrawingMLHelper.RegainSpecialTuName(afterText, removedNamespaces, isMathTextPart, isComment, isSection);
                        if (regained)
                        {
                            imploded.Add(list[nextcontent + 1]);
                        }
                    }
                }
                else
                {
                    TransUnitElement te = list[nextcontent] as TransUnitElement;
                    // Only fields get an rPr in front; breaks, math, wrappers and section elements
                    // get none.
                    if (te.LocalName != "br" && te.LocalName != "m" && !isSection && !DrawingMLHelper.specialTuTagNames.Contains(te.LocalName) && !DrawingMLHelper.sectionAndDescendantTagNames.Contains(te.LocalName))
                    {
                        imploded.Add(rPr);
                    }
                    // In a special unit the element regains its export name when an element comes
                    // right before it.
                    if (isSpecialTu)
                    {
                        if (nextcontent > 0 && list[nextcontent - 1] is TransUnitElement)
                        {
                            DrawingMLHelper.RegainSpecialTuName(te, removedNamespaces, isMathTextPart, isComment, isSection);
                        }
                    }

                    imploded.Add(list[nextcontent]);
                }

                lastcontent = nextcontent;
                nextcontent = FindNextContent(nextcontent, list);
            }

            // After the last content only comment range markers are kept; remaining closing tags
            // are dropped.
            for (int i = lastcontent + 1; i < nextcontent; i++)
            {
                if (list[i] is TransUnitElement)
                {
                    TransUnitElement te = list[i] as TransUnitElement;
                    if (te != null && te.Name == DrawingMLHelper.ModernComment)
                    {
                        imploded.Add(te);
                    }
                }
            }

            return imploded;
        }

        /// <summary>
        /// Removes the rtl markups and joins the texts between an opening and a closing fld markup into a single text.
        /// </summary>
        private static List<ITransUnitObject> removeRtlMarkupsAndJoinTextsInsideFldMarkups(List<ITransUnitObject> list)
        {
            // Other markup passes through unchanged and in order.
            List<ITransUnitObject> newList = new List<ITransUnitObject>();

            // Non-null while inside a field; texts found there are appended to it.
            TransUnitText collectingText = null;

            foreach (ITransUnitObject one in list)
            {
                if (one is TransUnitElement)
                {
                    TransUnitElement oneElement = (one as TransUnitElement);

                    switch (TransUnitElement.GetInlineName(oneElement.LocalName))
                    {
                        case "rtl-on":
                        case "rtl-off":
                            continue;
                        // An empty field has no inner text and passes through unchanged.
                        case "fld":
                            if (oneElement.IsEmpty)
                            {
                                break;
                            }
                            if (oneElement.IsClose)
                            {
                                if (collectingText != null)
                                {
                                    newList.Add(collectingText);
                                    collectingText = null;
                                }
                                else
                                {
                                    throw new Exception("Found closing fld markup without opening fld markup.");
                                }
                            }
                            else if (collectingText == null)
                            {
                                // An opening field starts a new collected text; the opening tag
                                // itself is added after the switch.
                                collectingText = new TransUnitText("");
                            }
                            else
                            {
                                throw new Exception("Found opening fld markup inside another opening fld markup.");
                            }
                            break;
                        default:
                            // An element inside a field splits the collected text, so the element
                            // keeps its place between the text before it and the text after it.
                            if (collectingText != null && !collectingText.Value.Equals(string.Empty))
                            {
                                newList.Add(collectingText);
                                collectingText = new TransUnitText("");
                            }
                            break;

                    }

                    // The field tag or other element follows the text that was flushed.
                    newList.Add(oneElement);
                }
                else if (one is TransUnitText)
                {
                    TransUnitText textOne = (one as TransUnitText);
                    if (collectingText != null)
                    {
                        collectingText.Append(textOne);
                    }
                    else
                    {
                        newList.Add(textOne);
                    }
                }
                else
                {
                    if (collectingText != null && !collectingText.Value.Equals(string.Empty))
                    {
                        newList.Add(collectingText);
                        collectingText = new TransUnitText("");
                    }

                    newList.Add(one);
                }
            }

            // A field left open at the end of the list is not accepted.
            if (collectingText != null)
            {
                throw new Exception("Could not find closing fld markup.");
            }

            return newList;
        }

        /// <summary>
        /// If there is an modern comment range markup inside an opening and a closing fld markup, shift them outside before the opening fld markup element.
        /// </summary>
        private static List<ITransUnitObject> moveModernCommentMarkupsOutsideOfFldMarkups(List<ITransUnitObject> list)
        {
            // Opening range markers inside a field go right before the field's opening tag, and
            // closing ones right after the field's close. [fld, modcmt, "x", modcmt close, fld
            // close] becomes [modcmt, fld, "x", fld close, modcmt close].
            List<ITransUnitObject> newList = new List<ITransUnitObject>();

            // The opening field tag currently open, or null outside a field.
            TransUnitElement openingFldElement = null;
            // Closing range markers met inside the current field, kept until it closes.
            List<ITransUnitObject> shouldBeMovedAtTheEnd = null;

            foreach (ITransUnitObject one in list)
            {
                if (one is TransUnitElement)
                {
                    TransUnitElement oneElement = (one as TransUnitElement);

                    switch (TransUnitElement.GetInlineName(oneElement.LocalName))
                    {
                        case DrawingMLHelper.ModernComment:
                            if (openingFldElement != null)
                            {
                                if (oneElement.IsClose)
                                {
                                    if (shouldBeMovedAtTheEnd == null)
                                    {
                                        shouldBeMovedAtTheEnd = new List<ITransUnitObject>();
                                    }
                                    shouldBeMovedAtTheEnd.Add(oneElement);
                                }
                                else
                                {
                                    // Inserted at the field tag's index, which puts the marker
                                    // just before it.
                                    newList.Insert(newList.IndexOf(openingFldElement), oneElement);
                                }
                                continue;
                            }
                            else
                            {
                                newList.Add(oneElement);
                            }
                            break;
                        case "fld":
                            newList.Add(oneElement);

                            // An empty field neither opens nor closes anything.
                            if (oneElement.IsEmpty)
                            {
                                continue;
                            }

                            if (oneElement.IsClose)
                            {
                                if (openingFldElement != null)
                                {
                                    // The held closing markers follow the field close in the order
                                    // they were met.
                                    if (shouldBeMovedAtTheEnd != null)
                                    {
                                        newList.AddRange(shouldBeMovedAtTheEnd);
                                        shouldBeMovedAtTheEnd = null;
                                    }
                                    openingFldElement = null;
                                    continue;
                                }
                                else
                                {
                                    throw new Exception("Found closing fld markup without opening fld markup.");
                                }
                            }
                            else
                            {
                                if (openingFldElement == null)
                                {
                                    openingFldElement = oneElement;
                                    continue;
                                }

                                throw new Exception("Found opening fld markup inside another opening fld markup.");
                            }
                        default:
                            newList.Add(oneElement);
                            break;
                    }
                }
                else
                {
                    newList.Add(one);
                }
            }

            // An open field or held markers at the end are not accepted.
            if (openingFldElement != null || shouldBeMovedAtTheEnd != null)
            {
                throw new Exception("Could not find closing fld markup.");
            }

            return newList;
        }

        /// <summary>
        /// Restores the export name of a special wrapper and returns true, or returns false when
        /// the element needs no renaming. Math text becomes mmq-mtext, comment text gets its stored
        /// prefix on "text", and in a section unit any element gets its prefix, with sct becoming
        /// section.
        /// </summary>
        private static bool RegainSpecialTuName(TransUnitElement tue, RemovedNamespaceBag removedNamespaces, bool isMathTextPart, bool isComment, bool isSection)
        {
            if (isMathTextPart && tue.Name == DrawingMLHelper.TnMathTextPart)
            {
                tue.RenameTag("mmq-mtext");
            }
            else if (isComment && tue.Name == DrawingMLHelper.TnComment)
            {
                DrawingMLHelper.RegainNamespace(tue, removedNamespaces, "text"); 
            }
            else if (isSection)
            {
                DrawingMLHelper.RegainNamespace(tue, removedNamespaces, tue.LocalName == DrawingMLHelper.TnSection ? "section" : tue.LocalName);
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Prefixes the element with the alias recorded for the local name, so an alias such as p
        /// turns a cmt wrapper into p:text. Children are handled the same way by their own local
        /// names, but only when the parent's name was recorded.
        /// </summary>
        private static void RegainNamespace(TransUnitElement tue, RemovedNamespaceBag removedNamespaces, string localName)
        {
            if (removedNamespaces.ContainsKey(localName))
            {
                string removedNamespace = removedNamespaces[localName].NamespaceObject.NamespaceAlias;

                // A recorded name without an alias keeps its current name, and its children are
                // still visited.
                if (removedNamespace != null)
                {
                    tue.RenameTag($"{removedNamespace}:{localName}");
                }

                foreach (ITransUnitObject one in tue.Childs)
                {
                    if (one is TransUnitElement)
                    {
                        TransUnitElement element = one as TransUnitElement;

                        RegainNamespace(element, removedNamespaces, element.LocalName);
                    }
                }
            }
        }

        /// <summary>
        /// An opening tag's first attribute holds an element's XML text, which is parsed into the
        /// current state; a close clears the state.
        /// </summary>
        private static void HandleTagTag(ref TransUnitElement tagtag, TransUnitElement currtag)
        {
            if (currtag.IsClose)
            {
                tagtag = null;
            }
            else
            {
                MemoryStream ms = new MemoryStream();
                StreamWriter sw = new StreamWriter(ms);
                XmlTextWriter writer = new XmlTextWriter(sw);
                // Ampersands are escaped before the raw write, so the text parses as XML.
                writer.WriteRaw(currtag.Attributes[0].Value.Replace("&", "&amp;"));
                writer.Flush();
                ms.Position = 0;
                StreamReader sr = new StreamReader(ms);
                XmlTextReader reader = new XmlTextReader(sr) { Namespaces = false };
                reader.Read();
                tagtag = TransUnitElement.LoadConvertedForm(reader,
                    currtag.Attributes[0].Value.IndexOf('>', currtag.Attributes[0].Value.IndexOf('>') + 1) < 0);
            }
        }

        /// <summary>
        /// Writes b, i, u or baseline onto the rPr from the stored tag: a stored b or i gives "1"
        /// and none gives "0". u takes the type of a stored opening tag, otherwise "none". Vertical
        /// alignment gives -25000 for subscript, 30000 for superscript and 0 otherwise, unless a
        /// raw baseline was already written.
        /// </summary>
        private static void AddWYSWYGAttributeTorPr(TransUnitElement rPr, string attname, TransUnitElement attag)
        {
            if (attname == "vertAlign")
            {
                if (attag != null)
                {
                    // Subscript is recognised by the tag name or by a u-style type attribute set
                    // to subscript.
                    if (attag.Name == "vertAlign-sub" ||
                        (attag.HasAttribute("type", true) && attag.GetAttributeValue("type", true) == "subscript"))
                    {
                        TransUnitAttribute subscript = new TransUnitAttribute("baseline", null, "-25000");
                        rPr.AddAttribute(subscript);
                    }
                    else if (attag.Name == "vertAlign-super" ||
                        (attag.HasAttribute("type", true) && attag.GetAttributeValue("type", true) == "superscript"))
                    {
                        TransUnitAttribute superscript = new TransUnitAttribute("baseline", null, "30000");
                        rPr.AddAttribute(superscript);
                    }
                    else if (!rPr.HasAttribute("baseline", false))
                    {
                        // A raw baseline written from a bline tag is not overwritten with 0.
                        TransUnitAttribute superscript = new TransUnitAttribute("baseline", null, "0");
                        rPr.AddAttribute(superscript);
                    }
                }
                else if (!rPr.HasAttribute("baseline", false))
                {
                    TransUnitAttribute baseline = new TransUnitAttribute("baseline", null, "0");
                    rPr.AddAttribute(baseline);
                }
            }
            else if (attname == "u")
            {
                // A stored close, or no tag at all, means no underline.
                string val = "none";
                if (attag != null && !attag.IsClose)
                {
                    val = attag.Attributes[0].Value;
                }
                TransUnitAttribute att = new TransUnitAttribute(attname, null, val);
                rPr.AddAttribute(att);
            }
            else
            {
                if (attag != null)
                {
                    TransUnitAttribute att = new TransUnitAttribute(attname, null, "1");
                    rPr.AddAttribute(att);
                }
                else
                {
                    TransUnitAttribute att = new TransUnitAttribute(attname, null, "0");
                    rPr.AddAttribute(att);
                }
            }
        }

        /// <summary>
        /// Copies the first attribute of the stored tag, which is the val written by
        /// ConvertAttribute, under its DrawingML name.
        /// </summary>
        private static void AddAttributeTorPr(TransUnitElement rPr, string attname, TransUnitElement atttag)
        {
            TransUnitAttribute rPr_att = new TransUnitAttribute(attname, null, atttag.Attributes[0].Value);
            rPr.AddAttribute(rPr_att);
        }

        /// <summary>
        /// An opening tag is stored as a clone with an a prefix, which is why a raw baseline tag is
        /// later matched as a:bline; a close clears the state.
        /// </summary>
        private static void HandleAttributeTag(ref TransUnitElement atttag, TransUnitElement currtag)
        {
            if (currtag.IsClose)
            {
                atttag = null;
            }
            else
            {
                atttag = currtag.Clone() as TransUnitElement;
                atttag.Prefix("a");
            }
        }

        /// <summary>
        /// Font tags are stored as clones, already carrying the a: prefix from SplitFontTags.
        /// </summary>
        private static void HandleFontTag(ref TransUnitElement fonttag, TransUnitElement currtag)
        {
            if (currtag.IsClose)
            {
                fonttag = null;
            }
            else
            {
                fonttag = currtag.Clone() as TransUnitElement;
            }
        }

        /// <summary>
        /// Bold and italic set or clear the state. Underline and vertical-alignment tags are stored
        /// even when closing, leaving AddWYSWYGAttributeTorPr to read their close state.
        /// </summary>
        private static void HandleWYSQYGTag(ref TransUnitElement wtag, TransUnitElement currtag)
        {
            if (currtag.Name != "u" && currtag.Name != "vertAlign" && currtag.Name != "vertAlign-super" && currtag.Name != "vertAlign-sub")
            {
                if (currtag.IsClose)
                {
                    wtag = null;
                }
                else
                {
                    wtag = currtag.Clone() as TransUnitElement;
                }
            }
            else
            {
                wtag = currtag.Clone() as TransUnitElement;
            }
        }

        /// <summary>
        /// Index of the next text or content element after startidx, or Count when there is none.
        /// </summary>
        private static int FindNextContent(int startidx, List<ITransUnitObject> list)
        {
            if (startidx >= list.Count)
            {
                return list.Count;
            }
            for (int i = startidx + 1; i < list.Count; i++)
            {
                if (list[i] is TransUnitText)
                {
                    return i;
                }
                TransUnitElement te = list[i] as TransUnitElement;
                // Fields, breaks, math elements, special wrappers and section elements count as
                // content of their own, so no rPr state applies to them.
                if (list[i] is TransUnitElement && (te.LocalName == "fld" || te.LocalName == "br" || te.LocalName == "m" ||
                                                    DrawingMLHelper.specialTuTagNames.Contains(te.LocalName) || DrawingMLHelper.sectionAndDescendantTagNames.Contains(te.LocalName)))
                {
                    return i;
                }
            }
            return list.Count;
        }

        /// <summary>
        /// Writes a unit back as DrawingML: the leading pPr first, then breaks, math, special
        /// wrappers and alt-text elements as they are, and everything else grouped into a:r runs,
        /// each closed by its text. The list is changed, because the leading pPr is removed from
        /// tu.Objects after writing.
        /// </summary>
        public void SaveTransUnitRevertedForm(TransUnit tu, XmlTextWriter dest, bool inNonParagraphFile, DocumentExportInfo docExportInfo)
        {
            // Nothing is written for an empty unit.
            if (tu.Objects.Count == 0)
                return;

            if (tu.Objects[0] is TransUnitElement)
            {
                TransUnitElement tue = (TransUnitElement)tu.Objects[0];
                if (tue.Name.Substring(tue.Name.LastIndexOf(':') + 1) == "pPr")
                {
                    // Swaps left and right alignment when the source and target directions differ,
                    // before the pPr is written.
                    this.ChangeAlignmentInPPr(tue, docExportInfo);
                    tue.SaveRevertedForm(dest, null);
                    tu.Objects.RemoveAt(0);
                }
            }

            // insideOfParagraph means an a:r is open; insideOfFld means an opening field was
            // written without an a:r. The last flag records that the current run's first object
            // has already been written.
            bool insideOfParagraph = false;
            bool insideOfFld = false;
            bool insideOfSpecialContent = false;
            bool insideOfSpecialContentAndCurrentInnerTagIsSaved = false;

            for (int i = 0; i < tu.Objects.Count; i++)
            {
                // Breaks and math elements are written directly, outside any run.
                if (tu.Objects[i] is TransUnitElement && ((TransUnitElement)tu.Objects[i]).Name == "a:br")
                {
                    tu.Objects[i].SaveRevertedForm(dest, null);
                }
                else if (tu.Objects[i] is TransUnitElement && ((TransUnitElement)tu.Objects[i]).LocalName == "m")
                {
                    tu.Objects[i].SaveRevertedForm(dest, null);
                }
                else if (tu.Objects[i] is TransUnitElement && (
                    ((TransUnitElement)tu.Objects[i]).Name == "mmq-mtext" ||
                    (RemovedNamespaces.ContainsKey("text") &&
                    ((TransUnitElement)tu.Objects[i]).Name == (RemovedNamespaces["text"].NamespaceObject.NamespaceAlias + ":" + "text")) ||
                     (RemovedNamespaces.ContainsKey("section") &&
                    ((TransUnitElement)tu.Objects[i]).Name == (RemovedNamespaces["section"].NamespaceObject.NamespaceAlias + ":" + "section"))
                    ))
                {
                    // A special wrapper is written directly; its opening tag switches to special
                    // mode, where texts are written as plain strings, and its close switches back.
                    tu.Objects[i].SaveRevertedForm(dest, null);
                    if (!((TransUnitElement)tu.Objects[i]).IsClose && !((TransUnitElement)tu.Objects[i]).IsEmpty)
                    {
                        insideOfSpecialContent = true;
                    }
                    else if (((TransUnitElement)tu.Objects[i]).IsClose)
                    {
                        insideOfSpecialContent = false;
                    }
                }
                else if (insideOfSpecialContent)
                {
                    // In special mode texts are written as escaped plain strings, not as runs.
                    if (tu.Objects[i] is TransUnitText)
                    {
                        dest.WriteString(tu.Objects[i].GetMergedSimpleText());
                    }
                    else if (tu.Objects[i] is TransUnitElement)
                    {
                        tu.Objects[i].SaveRevertedForm(dest, null);
                    }
                    continue;
                }
                else if (tu.Objects[i] is TransUnitElement && ((TransUnitElement)tu.Objects[i]).LocalName == "cNvPr")
                {
                    // Alt-text elements are written whole, outside runs.
                    tu.Objects[i].SaveRevertedForm(dest, null);
                }
                else if (tu.Objects[i] is TransUnitElement && ((TransUnitElement)tu.Objects[i]).LocalName == DrawingMLHelper.ModernComment)
                {
                    // Comment range markers are not written back.
                    continue;
                }
                else
                {
                    // Starting a new group: an opening field is written without an a:r, anything
                    // else opens a run.
                    if (!insideOfParagraph && !insideOfFld)
                    {
                        if (tu.Objects[i] is TransUnitElement && ((TransUnitElement)tu.Objects[i]).Name == "a:fld" && !((TransUnitElement)tu.Objects[i]).IsClose && !((TransUnitElement)tu.Objects[i]).IsEmpty)
                        {
                            insideOfFld = true;
                        }
                        else
                        {
                            insideOfParagraph = true;
                        }
                        insideOfSpecialContentAndCurrentInnerTagIsSaved = false;
                    }
                    // The first object of a group opens the a:r unless it is a field.
                    if (!insideOfSpecialContentAndCurrentInnerTagIsSaved)
                    {
                        if (!insideOfFld)
                        {
                            if (insideOfParagraph)
                            {
                                dest.WriteStartElement("a:r");
                            }
                            else
                            {
                                throw new Exception();
                            }
                        }
                        insideOfSpecialContentAndCurrentInnerTagIsSaved = true;
                    }
                    else if (!(tu.Objects[i] is TransUnitText))
                    {
                        // A second element before any text ends the open run with an empty text,
                        // and i is stepped back so the element starts a new run.
                        if (insideOfParagraph)
                        {
                            // There are orphan tags, but they must be saved because they there are structural tags that are styling other text content
                            TransUnitText c = new TransUnitText("");
                            c.SaveRevertedForm(dest, "");
                            dest.WriteEndElement();
                            insideOfParagraph = false;
                            insideOfSpecialContentAndCurrentInnerTagIsSaved = false;
                            i--;
                            continue;
                        }
                    }

                    // The rPr or text is written inside the open run.
                    tu.Objects[i].SaveRevertedForm(dest, null);

                    // A text ends its run.
                    if (tu.Objects[i] is TransUnitText)
                    {
                        if (insideOfParagraph)
                        {
                            insideOfParagraph = false;
                            dest.WriteEndElement();
                        }
                        else if (!insideOfFld)
                        {
                            throw new Exception();
                        }
                    }

                    // An element written in field mode ends field mode, so the next object starts
                    // a new group.
                    if (tu.Objects[i] is TransUnitElement)
                    {
                        if (insideOfFld)
                        {
                            insideOfFld = false;
                        }
                    }
                }
            }
            // A run still open after the last object is closed with an empty text, so it keeps a
            // text element.
            if (insideOfParagraph)
            {
                TransUnitText c = new TransUnitText("");
                c.SaveRevertedForm(dest, "");
                dest.WriteEndElement();
            }
        }

        /// <summary>
        /// When source and target differ in direction, swaps the first algn value of "l" to "r" or
        /// "r" to "l"; centred, justified and other values are left alone, and nothing changes when
        /// both directions match.
        /// </summary>
        private void ChangeAlignmentInPPr(TransUnitElement pPr, DocumentExportInfo docExportInfo)
        {
            bool sourceIsRTL = LanguageData.IsRTL(docExportInfo.LanguagePair.Source);
            bool targetIsRTL = LanguageData.IsRTL(docExportInfo.LanguagePair.Target);

            if (sourceIsRTL != targetIsRTL) // Language context switching, we should revert alignment
            {
                for (int i = 0; i < pPr.Attributes.Count; i++)
                {
                    if (pPr.Attributes[i].LocalName == "algn")
                    {
                        if (pPr.Attributes[i].Value == "l" || pPr.Attributes[i].Value == "r")
                        {
                            TransUnitAttribute ta = new TransUnitAttribute(pPr.Attributes[i].Name, null,
                                pPr.Attributes[i].Value == "l" ? "r" : "l");
                            pPr.Attributes.RemoveAt(i);
                            pPr.Attributes.Insert(i, ta);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Starts an empty math catalog, used when math elements are imported.
        /// </summary>
        public void InitStructureCatalogs()
        {
            this.oMathCatalog = new StructureCatalog("mo");
        }

        /// <summary>
        /// Loads the math catalog saved by an earlier import, unless one is already set. When the
        /// catalog file is missing, the new catalog stays empty.
        /// </summary>
        public void LoadStructureCatalogs(IOpenXMLFramework framework, string tempFolder)
        {
            if (this.oMathCatalog != null)
            {
                return;
            }

            this.oMathCatalog = new StructureCatalog("mo");
            List<StructureCatalog> catalogs = new List<StructureCatalog>()
            {
                this.oMathCatalog
            };

            // The list form lets LoadCatalogs fill several catalogs from one file; here it holds
            // only the math catalog.
            foreach (StructureCatalog catalog in catalogs)
            {
                catalog.Clear();
            }

            // Existence is checked under the temp folder, while the reader is asked for the same
            // relative path from the framework.
            if (!framework.FileSystem.File.Exists(Path.Combine(tempFolder,
                    "rentazo-trans" + Path.DirectorySeparatorChar + "StructureCatalogs.xml")))
            {
                return;
            }

            using (XmlTextReader reader = framework.GetXmlReader("rentazo-trans" + Path.DirectorySeparatorChar + "StructureCatalogs.xml"))
            {
                StructureCatalog.LoadCatalogs(catalogs, reader);
                reader.Close();
            }
        }

        /// <summary>
        /// Writes the math catalog to the relative file that LoadStructureCatalogs reads back.
        /// </summary>
        public void SaveStructureCatalogs(IOpenXMLFramework framework)
        {
            using (XmlTextWriter writer = framework.GetXmlWriter("rentazo-trans" + Path.DirectorySeparatorChar + "StructureCatalogs.xml"))
            {
                List<StructureCatalog> catalogs = new List<StructureCatalog>()
                {
                    oMathCatalog
                };

                StructureCatalog.SaveCatalogs(catalogs, writer);
                writer.Close();
            }
        }

        /// <summary>
        /// Pairs a hyperlink relation key with its value so ConvertChildTag can store both on the
        /// link tag as linkRelId and linkRelVal.
        /// </summary>
        private class TranslatableRelationAttribute
        {
            public string RelationId;

            public string RelationValue;

            public TranslatableRelationAttribute(string relId, string relValue)
            {
                RelationId = relId;
                RelationValue = relValue;
            }
        }
    }
}

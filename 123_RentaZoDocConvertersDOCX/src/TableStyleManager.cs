/*
 * Tracks where a streamed WordprocessingML reader stands inside tables and collects the table
 * properties and conditional-format markers needed to derive text formatting from table styles.
 * ProcessTag is called for each tag with the open-element stack. It works out the nesting state,
 * keeps one slot per open table, row and cell, fills a slot when the matching tblPr or cnfStyle is
 * read through the framework, and pops the slot on the end tag. UpdateFormattings later reads the
 * innermost slots, looks up the table style, and merges its base and conditional formatting into
 * the caller's flags, also flagging style exclusion from the configuration.
 */
using RentaZo.DocConverters.OpenXML.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace RentaZo.DocConverters.DOCX
{
    public class TableStyleManager
    {
        /// <summary>
        /// Represents the current state of the <see cref="TableStyleManager"/>.
        /// </summary>
        private States state = States.NoTbl;

        /// <summary>
        /// Every tag must carry this namespace, both as element namespace and type namespace, to
        /// count as a table-related element.
        /// </summary>
        private readonly string WordProcessingMLNSURI = string.Empty;

        /// <summary>
        /// Stack with one entry per open tbl start tag. An entry stays null until that table's
        /// tblPr has been read, and the top entry belongs to the innermost table.
        /// </summary>
        private readonly List<TransUnitElement> tablePrs = new List<TransUnitElement>();
        /// <summary>
        /// Stack with one entry per open non-empty row, holding the row's trPr cnfStyle or null if
        /// none has been read.
        /// </summary>
        private readonly List<TransUnitElement> trPrCnfStyles = new List<TransUnitElement>();
        /// <summary>
        /// Same as the row stack but for cells, holding the tcPr cnfStyle of each open non-empty
        /// cell.
        /// </summary>
        private readonly List<TransUnitElement> tcPrCnfStyles = new List<TransUnitElement>();

        /// <summary>
        /// The order matters: position i of a cnfStyle val bit string maps to entry i, so
        /// "010000000000" means lastRow.
        /// </summary>
        private readonly List<string> cnfAttributeList = new List<string>
        {
            "firstRow", "lastRow", "firstColumn", "lastColumn", "oddVBand", "evenVBand", "oddHBand", "evenHBand", "firstRowLastColumn", "firstRowFirstColumn", "lastRowLastColumn", "lastRowFirstColumn"
        };

        /// <summary>
        /// Initializes a new instance of the <see cref="TableStyleManager"/> class.
        /// </summary>
        /// <param name="WordProcessingMLNSURI">The word processing ml namespace uri.</param>
        public TableStyleManager(string WordProcessingMLNSURI)
        {
            this.WordProcessingMLNSURI = WordProcessingMLNSURI;
        }

        /// <summary>
        /// Gets the table pr elements.
        /// </summary>
        /// <value>
        /// The table pr elements.
        /// </value>
        public List<TransUnitElement> TablePrs
        {
            get { return tablePrs; }
        }

        /// <summary>
        /// Processes the tag.
        /// </summary>
        /// <param name="orig">The orig.</param>
        /// <param name="framework">The framework.</param>
        /// <param name="xmlResponse">The XML response.</param>
        public bool ProcessTag(XmlTextReader orig, RentaZo.DocConverters.OpenXML.Framework.OpenXMLFramework framework, out XmlResponse xmlResponse,  List<OpenXMLStackEntry> tagStack)
        {
            // The state is rebuilt from scratch on every call rather than kept between calls.
            state = States.NoTbl;

            // Walks the stack in order, so the last table-related entry decides the state; tags
            // such as p or r change nothing. For example, a stack tbl, tr, tc, p ends in InsideTc.
            foreach (OpenXMLStackEntry entry in tagStack)
            {
                OpenXMLTag tag = entry.Tag;
                ChangeTblState(tag, ref state);
                ChangeTblPrState(tag, ref state);
                ChangeTrState(tag, ref state);
                ChangeTrPrState(tag, ref state);
                ChangeTcState(tag, ref state);
                ChangeTcPrState(tag, ref state);
            }

            if (orig.NodeType != XmlNodeType.EndElement)
            {
                // The last stack entry is the element whose start tag is being handled now.
                OpenXMLTag tag = tagStack[tagStack.Count - 1].Tag;
                // A tbl start pushes an empty slot for its tblPr, so nested tables each get their
                // own entry.
                if (state == States.InsideTbl && tag.TagName == "tbl")
                {
                    tablePrs.Add(null);

                    xmlResponse = XmlResponse.StartSubGroup;
                    return true;
                }
                else if (state == States.InsideTblPr && !(tablePrs.Count == 0) && tablePrs[tablePrs.Count - 1] == null)
                {
                    // Fires for the first element seen while inside tblPr whose top slot is still
                    // null; the element read by the framework is kept as the table's properties.
                    TransUnitElement el = framework.ReadXMLNodeIntoElement();
                    framework.WriteSubstitutionElement(el, null);
                    // Filling the slot makes the null check fail for any later tag inside the same
                    // tblPr, so only one element is captured per table.
                    tablePrs[tablePrs.Count - 1] = el;

                    xmlResponse = XmlResponse.FormatData;
                    return true;
                }
                else if (state == States.InsideTr && tag.TagName == "tr" && !orig.IsEmptyElement)
                {
                    // Each row pushes its slot, filled only if its trPr has a cnfStyle, so that
                    // the row's end tag pops its own slot.
                    trPrCnfStyles.Add(null);

                    xmlResponse = XmlResponse.StartSubGroup;
                    return true;
                }
                else if (state == States.InsideTrPr && tag.TagName == "cnfStyle" && !(trPrCnfStyles.Count == 0) && trPrCnfStyles[trPrCnfStyles.Count - 1] == null)
                {
                    // Only the first cnfStyle in a row's trPr is stored, since the slot is no
                    // longer null afterwards.
                    TransUnitElement el = framework.ReadXMLNodeIntoElement();
                    framework.WriteSubstitutionElement(el, null);
                    trPrCnfStyles[trPrCnfStyles.Count - 1] = el;

                    xmlResponse = XmlResponse.FormatData;
                    return true;
                }
                else if (state == States.InsideTc && tag.TagName == "tc" && !orig.IsEmptyElement)
                {
                    // Empty cells are skipped because they produce no end tag, and a pushed slot
                    // would then never be popped.
                    tcPrCnfStyles.Add(null);

                    xmlResponse = XmlResponse.StartSubGroup;
                    return true;
                }
                else if (state == States.InsideTcPr && tag.TagName == "cnfStyle" && !(tcPrCnfStyles.Count == 0) && tcPrCnfStyles[tcPrCnfStyles.Count - 1] == null)
                {
                    // Stores the cell's cnfStyle in the innermost cell slot, which
                    // UpdateFormattings reads as the cell's conditional formats.
                    TransUnitElement el = framework.ReadXMLNodeIntoElement();
                    framework.WriteSubstitutionElement(el, null);
                    tcPrCnfStyles[tcPrCnfStyles.Count - 1] = el;

                    xmlResponse = XmlResponse.FormatData;
                    return true;
                }
            }
            else
            {
                // End tags pop the innermost slot whose element name matches. Each stack is
                // checked for emptiness first, so a stray end tag with an empty stack falls
                // through to false.
                if (tablePrs.Count > 0)
                {
                    if (orig.LocalName == "tbl")
                    {
                        tablePrs.RemoveAt(tablePrs.Count - 1);

                        xmlResponse = XmlResponse.StartSubGroup;
                        return true;
                    }
                }
                if (trPrCnfStyles.Count > 0)
                {
                    // Rows push on the tr start tag and pop on its end tag, so a nested table's
                    // rows never remove an outer row's entry.
                    if (orig.LocalName == "tr")
                    {
                        trPrCnfStyles.RemoveAt(trPrCnfStyles.Count - 1);

                        xmlResponse = XmlResponse.StartSubGroup;
                        return true;
                    }
                }
                if (tcPrCnfStyles.Count > 0)
                {
                    if (orig.LocalName == "tc")
                    {
                        // The cell slot is popped on its own end tag, keeping the cell stack
                        // balanced with non-empty tc start tags.
                        tcPrCnfStyles.RemoveAt(tcPrCnfStyles.Count - 1);

                        xmlResponse = XmlResponse.StartSubGroup;
                        return true;
                    }
                }
            }

            // Returning false tells the caller this manager did not handle the tag; the out value
            // is only set because it must be.
            xmlResponse = XmlResponse.StartSubGroup;
            return false;
        }

        /// <summary>
        /// Each Change method moves the state only when name, namespace, schema type name and type
        /// namespace all match, so an element with the same local name but another type leaves the
        /// state as it was.
        /// </summary>
        private bool ChangeTblState(OpenXMLTag tag, ref States stateToChange)
        {
            if (tag.TagName == "tbl" && tag.TagNamespace == WordProcessingMLNSURI && tag.TypeName == "CT_Tbl" && tag.TypeNamespace == WordProcessingMLNSURI)
            {
                stateToChange = States.InsideTbl;
                return true;
            }

            return false;
        }

        private bool ChangeTblPrState(OpenXMLTag tag, ref States stateToChange)
        {
            if (tag.TagName == "tblPr" && tag.TagNamespace == WordProcessingMLNSURI && tag.TypeName == "CT_TblPr" && tag.TypeNamespace == WordProcessingMLNSURI)
            {
                stateToChange = States.InsideTblPr;
                return true;
            }

            return false;
        }

        private bool ChangeTrState(OpenXMLTag tag, ref States stateToChange)
        {
            if (tag.TagName == "tr" && tag.TagNamespace == WordProcessingMLNSURI && tag.TypeName == "CT_Row" && tag.TypeNamespace == WordProcessingMLNSURI)
            {
                stateToChange = States.InsideTr;
                return true;
            }

            return false;
        }

        private bool ChangeTrPrState(OpenXMLTag tag, ref States stateToChange)
        {
            if (tag.TagName == "trPr" && tag.TagNamespace == WordProcessingMLNSURI && tag.TypeName == "CT_TrPr" && tag.TypeNamespace == WordProcessingMLNSURI)
            {
                stateToChange = States.InsideTrPr;
                return true;
            }

            return false;
        }

        private bool ChangeTcState(OpenXMLTag tag, ref States stateToChange)
        {
            if (tag.TagName == "tc" && tag.TagNamespace == WordProcessingMLNSURI && tag.TypeName == "CT_Tc" && tag.TypeNamespace == WordProcessingMLNSURI)
            {
                stateToChange = States.InsideTc;
                return true;
            }

            return false;
        }

        private bool ChangeTcPrState(OpenXMLTag tag, ref States stateToChange)
        {
            if (tag.TagName == "tcPr" && tag.TagNamespace == WordProcessingMLNSURI && tag.TypeName == "CT_TcPr" && tag.TypeNamespace == WordProcessingMLNSURI)
            {
                stateToChange = States.InsideTcPr;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Modifies the simple formattings, if the current tblStyle has such a configuration. (current refers to latest tbl element on the stack.)
        /// </summary>
        /// <param name="tvwBold">The tvw bold.</param>
        /// <param name="tvwItalic">The TVW italic.</param>
        /// <param name="rtl">The Right2left representation.</param>
        /// <param name="underline">if set to <c>true</c> [underline].</param>
        /// <param name="subscript">if set to <c>true</c> [subscript].</param>
        /// <param name="superscript">if set to <c>true</c> [superscript].</param>
        public void UpdateFormattings(ToggleValueWrapper tvwBold, ToggleValueWrapper tvwItalic, ref bool rtl, ref bool underline, ref bool subscript, ref bool superscript,
            ref bool hidden, StyleCatalog styleCatalog, DOCXConverter converter, DOCXConverterConfiguration configuration, ref bool paraExcludedExternal, ref bool paraExcludedInternal, List<ITransUnitObject> list)
        {
            // Only the innermost open table is used; its slot is null if it has no tblPr yet, and
            // then no style formatting or exclusion is applied.
            TransUnitElement tblPr = null;
            if (tablePrs.Count > 0)
            {
                tblPr = tablePrs[tablePrs.Count - 1] as TransUnitElement;
            }

            string tblStyleID = null;
            TransUnitElement tblLook = null;
            if (tblPr != null)
            {
                // The style ID comes from the converter and tblLook from a search inside the
                // stored tblPr; either may be null.
                tblStyleID = converter.GetReferencedTblStyleID(tblPr);
                tblLook = FindTblLook(tblPr);
            }

            if (tblStyleID != null)
            {
                // A missing style still reaches the exclusion check below, but the logging branch
                // runs instead of formatting.
                Style style = styleCatalog.GetStyle(tblStyleID, StyleType.Table);
                if (style != null)
                {
                    // The style's base paragraph and run properties are applied first, with false,
                    // before any conditional formatting, which is applied with true.
                    style.PPr.GetSimpleFormatings(tvwBold, tvwItalic, ref rtl, ref underline, ref subscript, ref superscript, ref hidden, false);
                    style.RPr.GetSimpleFormatings(tvwBold, tvwItalic, ref rtl, ref underline, ref subscript, ref superscript, ref hidden, false);

                    // The top row and cell slots belong to the row and cell currently open, which
                    // may be inside a nested table; a null top slot adds no conditional types.
                    TransUnitElement trPrMostCnf = null;
                    if (trPrCnfStyles.Count > 0)
                    {
                        trPrMostCnf = trPrCnfStyles[trPrCnfStyles.Count - 1];
                    }

                    TransUnitElement tcPrMostCnf = null;
                    if (tcPrCnfStyles.Count > 0)
                    {
                        tcPrMostCnf = tcPrCnfStyles[tcPrCnfStyles.Count - 1];
                    }

                    // Types from the row and the cell are simply appended, so a type set in both,
                    // such as firstRow, appears twice and is applied twice.
                    List<TableStyleTypeEnum> tblStyleTypesInUse = new List<TableStyleTypeEnum>();
                    if (trPrMostCnf != null)
                    {
                        tblStyleTypesInUse.AddRange(TableStyleTypesInUse(trPrMostCnf, tblLook));
                    }
                    if (tcPrMostCnf != null)
                    {
                        tblStyleTypesInUse.AddRange(TableStyleTypesInUse(tcPrMostCnf, tblLook));
                    }

                    // Conditional formats are applied in ascending enum order, so for flags that
                    // later calls overwrite, the type with the higher enum value decides.
                    foreach (TableStyleTypeEnum tableStyleType in tblStyleTypesInUse.OrderBy(s => s))
                    {
                        if (style.TableStylePropertyDictionary.ContainsKey(tableStyleType) && style.TableStylePropertyDictionary[tableStyleType] != null)
                        {
                            style.TableStylePropertyDictionary[tableStyleType].PPr.GetSimpleFormatings(tvwBold, tvwItalic, ref rtl, ref underline, ref subscript, ref superscript, ref hidden, true);
                            style.TableStylePropertyDictionary[tableStyleType].RPr.GetSimpleFormatings(tvwBold, tvwItalic, ref rtl, ref underline, ref subscript, ref superscript, ref hidden, true);
                        }
                    }
                }
                else
                {
                    // The whole list range, from 0 to its last index, is passed as the span linked
                    // to the unresolved style reference.
                    converter.LogUnidentifiedStyleReference(tblStyleID, list, 0, list.Count - 1, StyleType.Table);
                }
                // Exclusion is looked up even when the style is missing, using the raw ID and the
                // linked style of the style ID or raw ID. The flags are only set to true and never
                // cleared here.
                ExcludedStyle excludedStyle = configuration.GetCorrespondingExcludedStyle(style, tblStyleID, styleCatalog.GetLinkedStyle(style != null ? style.StyleID : tblStyleID));
                if (excludedStyle != null)
                {
                    if (excludedStyle.External)
                    {
                        paraExcludedExternal = true;
                    }
                    else
                    {
						paraExcludedInternal = true;
					}
                }
            }
        }

        /// <summary>
        /// Examines the passed transunit for a <code>tblLook</code> element.
        /// </summary>
        /// <param name="tue">The TUE.</param>
        private TransUnitElement FindTblLook(TransUnitElement tue)
        {
            // Depth-first search: each child is checked by name before its own children are
            // searched, so the first tblLook in document order is returned.
            foreach (ITransUnitObject itobj in tue.Childs)
            {
                if (itobj is TransUnitElement)
                {
                    TransUnitElement tueChild = itobj as TransUnitElement;
                    if (tueChild.LocalName == "tblLook")
                    {
                        return tueChild;
                    }

                    TransUnitElement candidate = FindTblLook(tueChild);
                    if (candidate != null)
                    {
                        return candidate;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Deteccts, which table style types are present in the given cnfStyle <see cref="TransUnitElement"/>. 
        /// </summary>
        /// <param name="cnfStyle">The CNF style.</param>
        private List<TableStyleTypeEnum> TableStyleTypesInUse(TransUnitElement cnfStyle, TransUnitElement tblLook)
        {
            // Callers pass only elements stored from cnfStyle tags, so this check guards against
            // misuse.
            if (cnfStyle.LocalName != "cnfStyle")
            {
                throw new Exception("The received element is not a cnfStyle.");
            }

            List<TableStyleTypeEnum> styles = new List<TableStyleTypeEnum>();
            // With a val bit string, each '1' at position i selects cnfAttributeList[i]; for
            // example "100010000000" selects firstRow and oddVBand, before tblLook filtering.
            if (cnfStyle.HasAttribute("val", true))
            {
                string attrVal = cnfStyle.GetAttributeValue("val", true);
                for (int i = 0; i < attrVal.Length; i++)
                {
                    if (attrVal[i] == '1')
                    {
                        string cnfName = cnfAttributeList[i];
                        if (!IgnoreCnfStyleAttribute(cnfName, tblLook))
                        {
                            styles.Add(GetTableStyleTypeEnumFromCnfStyleAttributeName(cnfName));
                        }
                    }
                }
            }
            else
            {
                // Without val, the individual on/off attributes named in cnfAttributeList are
                // used; others are ignored.
                List<TransUnitAttribute> cnfAttributes = cnfStyle.Attributes.Where(x => cnfAttributeList.Contains(x.LocalName)).ToList();
                foreach (TransUnitAttribute attr in cnfAttributes)
                {
                    if (DOCXConverter.GetST_OnOffValue(attr.Value) ==  OnOffType.On && !IgnoreCnfStyleAttribute(attr.LocalName, tblLook))
                    {
                        styles.Add(GetTableStyleTypeEnumFromCnfStyleAttributeName(attr.LocalName));
                    }
                }
            }

            // Sorting here keeps each source's types in enum order before the caller merges row
            // and cell lists.
            return styles.OrderBy(s => s).ToList();
        }

        /// <summary>
        /// A null tblLook means no type is suppressed. Otherwise a type is dropped when tblLook
        /// turns banding off or sets its same-named attribute to something other than on.
        /// </summary>
        private bool IgnoreCnfStyleAttribute(string attrName, TransUnitElement tblLook)
        {
            if (tblLook == null)
            {
                return false;
            }

            // noHBand on suppresses both oddHBand and evenHBand, because both names contain
            // "HBand".
            TransUnitAttribute noHBand = tblLook.Attributes.Find(a => a.LocalName == "noHBand");
            if (attrName.Contains("HBand") && noHBand != null &&  DOCXConverter.GetST_OnOffValue(noHBand.Value) == OnOffType.On)
            {
                return true;
            }

            TransUnitAttribute noVBand = tblLook.Attributes.Find(a => a.LocalName == "noVBand");
            if (attrName.Contains("VBand") && noVBand != null   &&  DOCXConverter.GetST_OnOffValue(noVBand.Value) == OnOffType.On)
            {
                return true;
            }
            
            // For example, tblLook firstRow="0" drops firstRow. A type without a matching tblLook
            // attribute, such as lastRowFirstColumn, is kept.
            TransUnitAttribute attr = tblLook.Attributes.Find(a => a.LocalName == attrName);
            if (attr != null && DOCXConverter.GetST_OnOffValue(attr.Value) != OnOffType.On)
            {
                return true;
            }
                   
            return false;
        }

        /// <summary>
        /// Maps cnf attribute names to enum values; most "Column" suffixes become "Col", but
        /// lastRowLastColumn keeps its full name.
        /// </summary>
        private TableStyleTypeEnum GetTableStyleTypeEnumFromCnfStyleAttributeName(string cnfAttributeName)
        {
            switch (cnfAttributeName)
            {
                case "evenHBand":
                    return TableStyleTypeEnum.evenHBand;
                case "evenVBand":
                    return TableStyleTypeEnum.evenVBand;
                case "firstColumn":
                    return TableStyleTypeEnum.firstCol;
                case "firstRow":
                    return TableStyleTypeEnum.firstRow;
                case "firstRowFirstColumn":
                    return TableStyleTypeEnum.firstRowFirstCol;
                case "firstRowLastColumn":
                    return TableStyleTypeEnum.firstRowLastCol;
                case "lastColumn":
                    return TableStyleTypeEnum.lastCol;
                case "lastRow":
                    return TableStyleTypeEnum.lastRow;
                case "lastRowFirstColumn":
                    return TableStyleTypeEnum.lastRowFirstCol;
                case "lastRowLastColumn":
                    return TableStyleTypeEnum.lastRowLastColumn;
                case "oddHBand":
                    return TableStyleTypeEnum.oddHBand;
                case "oddVBand":
                    return TableStyleTypeEnum.oddVBand;
                // Every name in cnfAttributeList has a case above, and both callers take names
                // only from that list.
                default:
                    throw new Exception("Unexpected cnf attribute.");
            }
        }

        /// <summary>
        /// Represents the states of the <see cref="TableStyleManager"/>. 
        /// </summary>
        private enum States
        {
            /// <summary>
            /// Only equality checks are made on these values, so their numeric order carries no
            /// meaning; NoTbl is the starting state.
            /// </summary>
            NoTbl = 0,
            InsideTbl,
            InsideTblPr,
            InsideTr,
            InsideTrPr,
            InsideTc,
            InsideTcPr
        }
    }
}

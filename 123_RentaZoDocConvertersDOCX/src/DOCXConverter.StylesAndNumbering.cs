/*
 * Helpers for a DOCX converter that walks OpenXML while keeping a list of open tags. Most methods
 * match the tag path on that list, by tag name, namespace and schema type, to decide when a style,
 * a numbering definition, a numbering level or linearizable content begins.
 * UpdateBuildingStyleObjects takes values from the innermost tag and writes them into shared
 * fields: defaultPPr, defaultRPr, style, stylePPr, styleRPr and styleTblStylePr. InsideTags picks
 * which of those objects gets the value, and the GetCT_/GetST_ pairs read a "val" attribute and
 * map it to an enum. The field-char counters return +1 or -1 so callers can track how deeply
 * fields are nested, and TOC/INDEX detection inspects instrText content.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.OpenXML.Common;
using RentaZo.DocConverters.OpenXML.Framework;

namespace RentaZo.DocConverters.DOCX
{
	public partial class DOCXConverter : CharacterBasedConverterBase, IOpenXMLConverter, IDocumentExaminer
	{
		/// <summary>
		/// Counts ancestors carrying mmq-linearized, skipping the innermost entry because the loop
		/// starts at Count-2. The result is true only when the count equals linearizationDepth
		/// exactly. Example: depth 2 with marks on entries 1 and 3 of a five-entry stack gives
		/// true; a mark on the top entry is ignored. A depth of 0 always gives false.
		/// </summary>
		private bool IsLinearizableTag(List<OpenXMLStackEntry> stack, int linearizationDepth)
		{
			if (linearizationDepth == 0)
				return false;

			int found = 0;
			for (int i = stack.Count - 2; i >= 0; --i)
				if (stack[i].Tag.HasAttribute("mmq-linearized"))
					found++;

			return found == linearizationDepth;
		}

		/// <summary>
		/// Hands the current trans unit to the framework together with the paragraph's underline
		/// setting, if there is one. It uses the most recent entry in paragraphPPrs. tu is cleared
		/// afterwards so the next unit starts from null.
		/// </summary>
		private void HandleTransUnitFinished()
		{
			TransUnitElement paragraphPPr = null;
			if (paragraphPPrs.Count > 0)
				paragraphPPr = paragraphPPrs[paragraphPPrs.Count - 1];

			TransUnitElement paragraphRPr = null;
			if (paragraphPPr != null)
				paragraphRPr = (TransUnitElement)paragraphPPr.GetChildReference("rPr");

			var attrs = new List<TransUnitAttribute>();
			// The attribute is added only when the paragraph's rPr has an underline child; it
			// carries that element's string form under the key "pPrrPru".
			if (paragraphRPr != null && paragraphRPr.HasChild("w:u"))
				attrs.Add(new TransUnitAttribute("pPrrPru", null, ((TransUnitElement)paragraphRPr.GetChildReference("u")).ToString()));

			framework.HandleTransUnitFinished(tu, attrs);
			tu = null;
		}

		/// <summary>
		/// Returns +1 for a fldChar of type "begin", -1 for "end", and 0 for any other type, a
		/// missing type or any other element. Summing these over a run of elements gives the field
		/// nesting depth; for example, begin, begin, end gives 1.
		/// </summary>
		private int FieldCharIncrement(XmlTextReader orig)
		{
			if (orig.LocalName != "fldChar")
				return 0;

			// MoveToAttribute moves the reader onto the attribute, so both exit paths call
			// MoveToElement to put the reader back on the element for whatever reads it next.
			if (!orig.MoveToAttribute("w:fldCharType"))
			{
				orig.MoveToElement();
				return 0;
			}

			int result = 0;
			switch (orig.Value)
			{
				case "begin":
					result++;
					break;
				case "end":
					result--;
					break;
			}

			orig.MoveToElement();
			return result;
		}

		/// <summary>
		/// Applies the same begin/end rule to an already-built trans-unit object. Any object that
		/// is not a TransUnitElement counts as 0.
		/// </summary>
		private int FieldCharIncrement(ITransUnitObject iorig)
		{
			var orig = iorig as TransUnitElement;
			if (orig == null)
				return 0;

			if (orig.LocalName != "fldChar")
				return 0;

			if (!orig.HasAttribute("w:fldCharType", false))
				return 0;

			int result = 0;
			switch (orig.GetAttributeValue("w:fldCharType"))
			{
				case "begin":
					result++;
					break;
				case "end":
					result--;
					break;
			}

			return result;
		}

		/// <summary>
		/// Only self-closing elements are handled here, because an empty element produces no end
		/// node in XmlReader. The new entry describes the tag by name, namespace, schema type and
		/// attributes, so the stack-based checks can match it.
		/// </summary>
		private void AddEmptyTagToStackList(List<OpenXMLStackEntry> stacklist, XmlTextReader orig, OpenXMLStack stack)
		{
			if (orig.IsEmptyElement)
			{
				var localNamespaceURIs = OpenXMLHelper.GetLocalyDefinedNamespaceURIs(orig);

				string tagNamespace;
				string typeName;
				string typeNamespace;
				// Tags whose local name does not start with "mmq-" get real namespace and type
				// resolution from the enclosing entry's type. Tags that do start with "mmq-" get
				// the namespace "mmq" and empty type fields.
				if (orig.LocalName.IndexOf("mmq-") != 0)
				{
					tagNamespace = stack.GetNamespaceURI(orig.Prefix, localNamespaceURIs);
					typeName = stack.GetTypeName(tagNamespace, orig.LocalName, stack.LastEntry.Tag.TypeNamespace, stack.LastEntry.Tag.TypeName).Result;

					// When no type is found, the type fields become empty strings rather than
					// null, so later string comparisons still work.
					if (typeName == null)
					{
						typeNamespace = "";
						typeName = "";
					}
					else
					{
						typeNamespace = typeName.Substring(0, typeName.LastIndexOf(':'));
						typeName = typeName.Remove(0, typeName.LastIndexOf(':') + 1);
					}

				}
				else
				{    //mmq tagek
					tagNamespace = "mmq";
					typeNamespace = "";
					typeName = "";
				}

				// Puts the reader back on the element so that MoveToNextAttribute starts from the
				// first attribute.
				orig.MoveToElement();

				var attrlist = new List<OpenXMLAttribute>();
				while (orig.MoveToNextAttribute())
					attrlist.Add(new OpenXMLAttribute(orig.LocalName, orig.Value));
				// Restores the element position after the attribute loop; without it,
				// orig.LocalName on the next line would be the last attribute's name.
				orig.MoveToElement();

				stacklist.Add(new OpenXMLStackEntry(new OpenXMLTag(orig.LocalName, tagNamespace, typeName, typeNamespace, attrlist)));
			}

		}

		/// <summary>
		/// Reports the start of an INDEX field when the current node is text directly inside
		/// instrText and "INDEX " begins at position 0 or 1. Example: " INDEX \e" has pos 1 and
		/// gives true; "XX INDEX" has pos 3 and gives false.
		/// </summary>
		private bool StateIndicatesIndexBegin(List<OpenXMLStackEntry> stacklist, XmlTextReader orig)
		{
			var pos = orig.Value.IndexOf("INDEX ");

			if (stacklist.Count >= 1
				&& stacklist[stacklist.Count - 1].Tag.TagName == "instrText"
				&& orig.NodeType == XmlNodeType.Text && pos >= 0 && pos <= 1)
				return true;

			return false;
		}

		/// <summary>
		/// Collects field-instruction text across several instrText text nodes and reports a TOC
		/// field once the trimmed buffer has "TOC " at position 0 or 1. Example: "TO" followed by
		/// "C \o" builds "TOC \o", which gives true on the second node.
		/// </summary>
		private bool StateIndicatesTOCBegin(List<OpenXMLStackEntry> stacklist, XmlTextReader orig)
		{
			// Any w:fldChar empties the buffer, so text from one field never runs into the next.
			if (orig.Name == "w:fldChar")
				instrTextBuffer.Clear();

			if (stacklist.Count >= 1
				&& stacklist[stacklist.Count - 1].Tag.TagName == "instrText"
				&& orig.NodeType == XmlNodeType.Text)
			{
				instrTextBuffer.Append(orig.Value);
				var pos = instrTextBuffer.ToString().Trim().IndexOf("TOC ");
				if (pos >= 0 && pos <= 1)
					return true;
			}

			return false;
		}

		/// <summary>
		/// A tag ends the current trans unit unless it is listed in TransUnitNonBreakingTags. The
		/// exception is sdt, which counts as non-breaking only inside a paragraph.
		/// </summary>
		private bool IsTransUnitBreakingLocalName(string tagname, bool insideP)
		{
			foreach (string localname in TransUnitNonBreakingTags)
				if (localname == tagname)
					return false;
			if (insideP && tagname == "sdt")
				return false;
			return true;
		}

		/// <summary>
		/// Sorts the innermost tag into a kind of content that is handled separately: notes,
		/// comments, pictures, numbering level text, charts, SmartArt point lists or
		/// markup-compatibility alternates. An entry already marked mmq-linearized gives None, and
		/// so does an empty stack.
		/// </summary>
		private LinearizableContentType StateIndicatesLinearizableContent(List<OpenXMLStackEntry> stack)
		{
			if (stack.Count == 0)
				return LinearizableContentType.None;

			var last = stack[stack.Count - 1].Tag;
			if (last.HasAttribute("mmq-linearized"))
				return LinearizableContentType.None;

			// WordprocessingML kinds need both the tag namespace and the type namespace to be the
			// WordprocessingML URI, plus an exact tag/type pair.
			if (last.TagNamespace == WordProcessingMLNSURI && last.TypeNamespace == WordProcessingMLNSURI)
			{
				if (last.TagName == "endnote" && last.TypeName == "CT_FtnEdn")
					return LinearizableContentType.Endnote;
				else if (last.TagName == "footnote" && last.TypeName == "CT_FtnEdn")
					return LinearizableContentType.Footnote;
				else if (last.TagName == "comment" && last.TypeName == "CT_Comment")
					return LinearizableContentType.Comment;
				else if (last.TagName == "pict" && last.TypeName == "CT_Picture")
					return LinearizableContentType.Picture;
				else if (last.TagName == "lvlText" && last.TypeName == "CT_LevelText")
					return LinearizableContentType.NumberingLevel;
			}
			else if ((last.TagNamespace == GetChartNSURI(false) && last.TypeNamespace == GetChartNSURI(false) && last.TagName == "chart" && last.TypeName == "CT_Chart")
				|| (last.TagNamespace == GetChartNSURI(true) && last.TagName == "chart"))
				return LinearizableContentType.Chart;
			else if (last.TagNamespace == "http://schemas.openxmlformats.org/drawingml/2006/diagram" && last.TypeNamespace == "http://schemas.openxmlformats.org/drawingml/2006/diagram"
				&& last.TagName == "ptLst" && last.TypeName == "CT_PtList")
			{
				// A ptLst whose parent is mmq-smartarts, or a ptLst at the stack root, falls
				// through to None.
				if (stack.Count > 1 && stack[stack.Count - 2].Tag.TagName != "mmq-smartarts")
					return LinearizableContentType.Smartart;
			}
			else if (last.TagNamespace == "http://schemas.openxmlformats.org/markup-compatibility/2006" && last.TagName == "AlternateContent")
				return LinearizableContentType.AlternateContent;

			return LinearizableContentType.None;
		}

		/// <summary>
		/// Accepts three spellings each for on and off. Any other value, including null or an empty
		/// string, throws.
		/// </summary>
		public static OnOffType GetST_OnOffValue(string value)
		{
			switch (value)
			{
				case "true":
				case "on":
				case "1":
					return OnOffType.True;
				case "false":
				case "off":
				case "0":
					return OnOffType.False;
				default: throw new Exception("Unexcepted value.");
			}
		}

		/// <summary>
		/// Maps the four style type keywords; an unknown keyword throws instead of falling back to
		/// a default.
		/// </summary>
		private StyleType GetST_StyleTypeValue(string type)
		{
			switch (type)
			{
				case "paragraph":
					return StyleType.paragraph;
				case "character":
					return StyleType.character;
				case "table":
					return StyleType.table;
				case "numbering":
					return StyleType.numbering;
				default: throw new Exception("Unexpected type.");
			}
		}

		/// <summary>
		/// Maps table-style conditional-format types. A value not listed, such as "wholeTable",
		/// throws.
		/// </summary>
		private TableStyleTypeEnum GetST_TableStylePropertyTypeValue(string type)
		{
			switch (type)
			{
				case "band2Horz":
					return TableStyleTypeEnum.band2Horz;
				case "band2Vert":
					return TableStyleTypeEnum.band2Vert;
				case "firstCol":
					return TableStyleTypeEnum.firstCol;
				case "firstRow":
					return TableStyleTypeEnum.firstRow;
				case "nwCell":
					return TableStyleTypeEnum.nwCell;
				case "neCell":
					return TableStyleTypeEnum.neCell;
				case "lastCol":
					return TableStyleTypeEnum.lastCol;
				case "lastRow":
					return TableStyleTypeEnum.lastRow;
				case "swCell":
					return TableStyleTypeEnum.swCell;
				case "seCell":
					return TableStyleTypeEnum.seCell;
				case "band1Horz":
					return TableStyleTypeEnum.band1Horz;
				case "band1Vert":
					return TableStyleTypeEnum.band1Vert;
				default: throw new Exception("Unexpected type.");
			}
		}

		/// <summary>
		/// Applies the innermost tag to the style objects being built. Default paragraph and run
		/// properties are updated first, before the style null check, so they are filled in even
		/// when no style is open; both helpers ignore a null target. After that, work goes on only
		/// inside a style.
		/// </summary>
		private void UpdateBuildingStyleObjects(List<OpenXMLStackEntry> stacklist)
		{
			if (stacklist.Count == 0)
				return;

			var tag = stacklist[stacklist.Count - 1].Tag;

			UpdatePPrFromTag(defaultPPr, tag);
			UpdatePropertyBase(defaultRPr, tag);

			if (style == null)
				return;

			switch (tag.TagName)
			{
				case "name":
					style.Name = GetCT_StringValue(tag);
					break;

				case "aliases":
					style.AddAlias(GetCT_StringValue(tag));
					break;

				case "basedOn":
					style.BasedOn = GetCT_StringValue(tag);
					break;

				case "link":
					style.Link = GetCT_StringValue(tag);
					break;

				case "rPr":
					// A new rPr gets a fresh object. It goes on the open table style property when
					// tblStylePr is on the path, and on the style itself otherwise. pPr follows
					// the same rule.
					if (!InsideTags(stacklist, new string[] { "tblStylePr" }))
						styleRPr = new RPr();
					else
						styleTblStylePr.RPr = new RPr();
					break;

				case "pPr":
					if (!InsideTags(stacklist, new string[] { "tblStylePr" }))
						stylePPr = new PPr();
					else
						styleTblStylePr.PPr = new PPr();
					break;

				case "style":
					// Only default="1" sets IsDefault; any other value leaves it unchanged.
					if (tag.HasAttribute("default") && tag.GetAttribute("default") == "1")
						style.IsDefault = true;

					break;

				case "tblStylePr":
					// Each tblStylePr starts a new property object. It is written into
					// TableStylePropertyDictionary only when its type is already a key there,
					// replacing that entry; otherwise it stays only in styleTblStylePr.
					styleTblStylePr = new TableStyleProperty();
					foreach (OpenXMLAttribute Attribute in tag.Attributes)
						if (Attribute.LocalName == "type")
						{
							styleTblStylePr.Type = GetST_TableStylePropertyTypeValue(Attribute.Value);
							if (style.TableStylePropertyDictionary.ContainsKey(styleTblStylePr.Type))
								style.TableStylePropertyDictionary[styleTblStylePr.Type] = styleTblStylePr;
						}
					break;

				default:
					break;
			}

			// The tblStylePr paths are tested first, so a setting under tblStylePr/pPr or
			// tblStylePr/rPr goes to the table style property and not to stylePPr or styleRPr.
			// Example: stack style, rPr, b matches style/rPr and updates styleRPr.
			if (InsideTags(stacklist, new string[] { "tblStylePr", "pPr" }))
				UpdatePPrFromTag(styleTblStylePr.PPr, tag);
			else
				if (InsideTags(stacklist, new string[] { "style", "pPr" }))
				UpdatePPrFromTag(stylePPr, tag);

			if (InsideTags(stacklist, new string[] { "tblStylePr", "rPr" }))
			{
				UpdatePropertyBase(styleTblStylePr.RPr, tag);

			}
			else
				if (InsideTags(stacklist, new string[] { "style", "rPr" }))
				UpdatePropertyBase(styleRPr, tag);
		}

		/// <summary>
		/// Finds the nearest entry, counting from the innermost, whose name equals the last of
		/// parentnames. It then requires the entries just before it to match the remaining names in
		/// order, with no gaps. Example: styles, style, rPr, b with {"style","rPr"} gives true;
		/// styles, style, tblStylePr, rPr, b gives false, because rPr's parent is tblStylePr. Only
		/// the nearest match is tried.
		/// </summary>
		private bool InsideTags(List<OpenXMLStackEntry> stacklist, string[] parentnames)
		{
			var i = stacklist.Count - 1;
			var j = parentnames.Length - 1;

			for (; i >= -1; i--)
			{
				// Reaching -1 without a match, which includes an empty stack, gives false.
				if (i < 0)
					return false;

				if (stacklist[i].Tag.TagName == parentnames[j])
					break;
			}

			while (j >= 0 && i >= 0)
			{
				if (stacklist[i].Tag.TagName != parentnames[j])
					return false;

				j--;
				i--;
			}

			return j < 0;
		}

		/// <summary>
		/// Sets the paragraph-only values, then passes the same tag to UpdatePropertyBase, so a PPr
		/// also takes run-level settings such as bold or fonts. A null target is ignored.
		/// </summary>
		private void UpdatePPrFromTag(PPr PPr, OpenXMLTag tag)
		{
			if (PPr == null)
				return;

			switch (tag.TagName)
			{
				case "pStyle":
					PPr.PStyle = GetCT_StringValue(tag);
					break;
				case "numId":
					PPr.NumId = GetCT_StringValue(tag);
					break;
				case "ilvl":
					PPr.Ilvl = GetCT_StringValue(tag);
					break;
				default:
					break;
			}

			UpdatePropertyBase(PPr, tag);
		}

		/// <summary>
		/// Stores recognised run-property tags on the target. An on/off tag without a val counts as
		/// True; rFonts is handled by the property object itself. Unknown tags leave it unchanged.
		/// </summary>
		private void UpdatePropertyBase(PropertyBase propertyBase, OpenXMLTag tag)
		{
			if (propertyBase == null)
				return;

			switch (tag.TagName)
			{
				case "rStyle":
					propertyBase.RStyle = GetCT_StringValue(tag);
					break;
				case "b":
					propertyBase.Bold = GetCT_OnOffValue(tag);
					break;
				case "bCs":
					propertyBase.BoldComplexScript = GetCT_OnOffValue(tag);
					break;
				case "i":
					propertyBase.Italics = GetCT_OnOffValue(tag);
					break;
				case "iCs":
					propertyBase.ItalicsComplexScript = GetCT_OnOffValue(tag);
					break;
				case "u":
					propertyBase.Underline = GetCT_UnderlineValue(tag);
					break;
				case "vertAlign":
					propertyBase.VerticalAlignment = GetCT_VerticalAlignValue(tag);
					break;
				case "rtl":
					propertyBase.Rtl = GetCT_OnOffValue(tag);
					break;
				case "vanish":
					propertyBase.Vanish = GetCT_OnOffValue(tag);
					break;
				case "rFonts":
					propertyBase.OverwriteRfontsBasedOnTag(tag);
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Returns the first attribute whose local name is val; a tag without one throws, so
		/// callers must expect that exception.
		/// </summary>
		private string GetCT_StringValue(OpenXMLTag tag)
		{
			foreach (OpenXMLAttribute attrib in tag.Attributes)
				if (attrib.LocalName == "val")
					return attrib.Value;

			throw new Exception("val attribute missing.");
		}

		/// <summary>
		/// Matches val by Name, not LocalName. A missing val gives undefined, which keeps an absent
		/// value distinct from an explicit "none".
		/// </summary>
		private UnderlineType GetCT_UnderlineValue(OpenXMLTag tag)
		{
			foreach (OpenXMLAttribute attrib in tag.Attributes)
				if (attrib.Name == "val")
					return GetST_UnderlineValue(attrib.Value);

			return UnderlineType.undefined;
		}

		private UnderlineType GetCT_UnderlineValue(TransUnitElement tue)
		{
			foreach (TransUnitAttribute attrib in tue.Attributes)
				if (attrib.LocalName == "val")
					return GetST_UnderlineValue(attrib.Value);

			return UnderlineType.undefined;
		}

		/// <summary>
		/// Only single and none are kept apart; every other style, including null, becomes other.
		/// </summary>
		private UnderlineType GetST_UnderlineValue(string value)
		{
			switch (value)
			{
				case "single":
					return UnderlineType.single;
				case "none":
					return UnderlineType.none;
				default:
					return UnderlineType.other;
			}
		}

		private VerticalAlignmentType GetCT_VerticalAlignValue(OpenXMLTag tag)
		{
			foreach (OpenXMLAttribute attrib in tag.Attributes)
				if (attrib.Name == "val")
					return GetST_VerticalAlignValue(attrib.Value);

			return VerticalAlignmentType.undefined;
		}

		private VerticalAlignmentType GetCT_VerticalAlignValue(TransUnitElement tue)
		{
			foreach (TransUnitAttribute attrib in tue.Attributes)
				if (attrib.LocalName == "val")
					return GetST_VerticalAlignValue(attrib.Value);

			return VerticalAlignmentType.undefined;
		}

		/// <summary>
		/// baseline and none both map to none; unknown or null values map to undefined.
		/// </summary>
		private VerticalAlignmentType GetST_VerticalAlignValue(string value)
		{
			switch (value)
			{
				case "subscript":
					return VerticalAlignmentType.subscript;
				case "superscript":
					return VerticalAlignmentType.superscript;
				case "baseline":
				case "none":
					return VerticalAlignmentType.none;
				default:
					return VerticalAlignmentType.undefined;
			}
		}

		/// <summary>
		/// A tag with no val counts as on, so &lt;w:b/&gt; means bold. A val that is present but
		/// not recognised throws from GetST_OnOffValue.
		/// </summary>
		private OnOffType GetCT_OnOffValue(OpenXMLTag tag)
		{
			foreach (OpenXMLAttribute attrib in tag.Attributes)
				if (attrib.Name == "val")
					return GetST_OnOffValue(attrib.Value);

			return OnOffType.True;
		}

		private OnOffType GetCT_OnOffValue(TransUnitElement tue)
		{
			foreach (TransUnitAttribute attrib in tue.Attributes)
				if (attrib.LocalName == "val")
					return GetST_OnOffValue(attrib.Value);

			return OnOffType.True;
		}

		/// <summary>
		/// True only when the stack is exactly numbering/num with WordprocessingML namespaces and
		/// types. The check therefore fires on the num element itself and not on its descendants.
		/// </summary>
		private bool NumberingBuildingStarts(List<OpenXMLStackEntry> stacklist)
		{
			if (stacklist.Count != 2)
				return false;

			if (stacklist[0].Tag.TagName == "numbering"
				&& stacklist[0].Tag.TagNamespace == DOCXConverter.WordProcessingMLNSURI
				&& stacklist[0].Tag.TypeName == "CT_Numbering"
				&& stacklist[0].Tag.TypeNamespace == DOCXConverter.WordProcessingMLNSURI
				&& stacklist[1].Tag.TagName == "num" && stacklist[1].Tag.TagNamespace == DOCXConverter.WordProcessingMLNSURI
				&& stacklist[1].Tag.TypeName == "CT_Num" && stacklist[1].Tag.TypeNamespace == DOCXConverter.WordProcessingMLNSURI)
				return true;

			return false;
		}

		/// <summary>
		/// Same depth-2 test as above, for abstractNum under numbering.
		/// </summary>
		private bool AbstractNumberingBuildingStarts(List<OpenXMLStackEntry> stacklist)
		{
			if (stacklist.Count != 2)
				return false;

			if (stacklist[0].Tag.TagName == "numbering"
				&& stacklist[0].Tag.TagNamespace == DOCXConverter.WordProcessingMLNSURI
				&& stacklist[0].Tag.TypeName == "CT_Numbering"
				&& stacklist[0].Tag.TypeNamespace == DOCXConverter.WordProcessingMLNSURI
				&& stacklist[1].Tag.TagName == "abstractNum" && stacklist[1].Tag.TagNamespace == DOCXConverter.WordProcessingMLNSURI
				&& stacklist[1].Tag.TypeName == "CT_AbstractNum" && stacklist[1].Tag.TypeNamespace == DOCXConverter.WordProcessingMLNSURI)
				return true;

			return false;
		}

		/// <summary>
		/// Matches a numStyleLink directly under abstractNum, at depth 3 only.
		/// </summary>
		private bool AbstractNumberingStyleReferencingStarts(List<OpenXMLStackEntry> stacklist)
		{
			if (stacklist.Count != 3)
				return false;

			if (stacklist[0].Tag.TagName == "numbering"
				&& stacklist[0].Tag.TagNamespace == DOCXConverter.WordProcessingMLNSURI
				&& stacklist[0].Tag.TypeName == "CT_Numbering"
				&& stacklist[0].Tag.TypeNamespace == DOCXConverter.WordProcessingMLNSURI
				&& stacklist[1].Tag.TagName == "abstractNum" && stacklist[1].Tag.TagNamespace == DOCXConverter.WordProcessingMLNSURI
				&& stacklist[1].Tag.TypeName == "CT_AbstractNum" && stacklist[1].Tag.TypeNamespace == DOCXConverter.WordProcessingMLNSURI
				&& stacklist[2].Tag.TagName == "numStyleLink" && stacklist[2].Tag.TagNamespace == DOCXConverter.WordProcessingMLNSURI
				&& stacklist[2].Tag.TypeName == "CT_String" && stacklist[2].Tag.TypeNamespace == DOCXConverter.WordProcessingMLNSURI)
				return true;

			return false;
		}

		/// <summary>
		/// Matches a styleLink directly under abstractNum, at depth 3 only.
		/// </summary>
		private bool AbstractNumberingStyleBuildingStarts(List<OpenXMLStackEntry> stacklist)
		{
			if (stacklist.Count != 3)
				return false;

			if (stacklist[0].Tag.TagName == "numbering"
				&& stacklist[0].Tag.TagNamespace == DOCXConverter.WordProcessingMLNSURI
				&& stacklist[0].Tag.TypeName == "CT_Numbering"
				&& stacklist[0].Tag.TypeNamespace == DOCXConverter.WordProcessingMLNSURI
				&& stacklist[1].Tag.TagName == "abstractNum" && stacklist[1].Tag.TagNamespace == DOCXConverter.WordProcessingMLNSURI
				&& stacklist[1].Tag.TypeName == "CT_AbstractNum" && stacklist[1].Tag.TypeNamespace == DOCXConverter.WordProcessingMLNSURI
				&& stacklist[2].Tag.TagName == "styleLink" && stacklist[2].Tag.TagNamespace == DOCXConverter.WordProcessingMLNSURI
				&& stacklist[2].Tag.TypeName == "CT_String" && stacklist[2].Tag.TypeNamespace == DOCXConverter.WordProcessingMLNSURI)
				return true;

			return false;
		}

		/// <summary>
		/// Matches abstractNumId directly under num, at depth 3 only.
		/// </summary>
		private bool AbstractNumberingReferencingStarts(List<OpenXMLStackEntry> stacklist)
		{
			if (stacklist.Count != 3)
				return false;

			if (stacklist[0].Tag.TagName == "numbering"
				&& stacklist[0].Tag.TagNamespace == DOCXConverter.WordProcessingMLNSURI
				&& stacklist[0].Tag.TypeName == "CT_Numbering"
				&& stacklist[0].Tag.TypeNamespace == DOCXConverter.WordProcessingMLNSURI
				&& stacklist[1].Tag.TagName == "num" && stacklist[1].Tag.TagNamespace == DOCXConverter.WordProcessingMLNSURI
				&& stacklist[1].Tag.TypeName == "CT_Num" && stacklist[1].Tag.TypeNamespace == DOCXConverter.WordProcessingMLNSURI
				&& stacklist[2].Tag.TagName == "abstractNumId" && stacklist[2].Tag.TagNamespace == DOCXConverter.WordProcessingMLNSURI
				&& stacklist[2].Tag.TypeName == "CT_DecimalNumber" && stacklist[2].Tag.TypeNamespace == DOCXConverter.WordProcessingMLNSURI)
				return true;

			return false;
		}

		/// <summary>
		/// Take(2) checks only the root pair, so deeper stacks can still qualify; a shorter stack
		/// fails the exact-count test. isAbstractNumbering is set even when the result is false.
		/// Example: numbering, num, lvlOverride, lvl gives true with isAbstractNumbering false.
		/// </summary>
		private bool NumberingLevelBuildingStarts(List<OpenXMLStackEntry> stacklist, out bool isAbstractNumbering)
		{
			var numBuildRes = this.NumberingBuildingStarts(stacklist.Take(2).ToList());
			isAbstractNumbering = this.AbstractNumberingBuildingStarts(stacklist.Take(2).ToList());

			if (!numBuildRes && !isAbstractNumbering)
				return false;

			// A level is accepted either directly at depth 3 or under lvlOverride at depth 4.
			if (stacklist.Count == 3)
			{
				if (stacklist[2].Tag.TagName == "lvl" && stacklist[2].Tag.TagNamespace == DOCXConverter.WordProcessingMLNSURI
					&& stacklist[2].Tag.TypeName == "CT_Lvl" && stacklist[2].Tag.TypeNamespace == DOCXConverter.WordProcessingMLNSURI)
					return true;
			}
			else
				if (stacklist.Count == 4
				&& stacklist[2].Tag.TagName == "lvlOverride" && stacklist[2].Tag.TagNamespace == DOCXConverter.WordProcessingMLNSURI
				&& stacklist[2].Tag.TypeName == "CT_NumLvl" && stacklist[2].Tag.TypeNamespace == DOCXConverter.WordProcessingMLNSURI
				&& stacklist[3].Tag.TagName == "lvl" && stacklist[3].Tag.TagNamespace == DOCXConverter.WordProcessingMLNSURI
				&& stacklist[3].Tag.TypeName == "CT_Lvl" && stacklist[3].Tag.TypeNamespace == DOCXConverter.WordProcessingMLNSURI)
				return true;

			return false;
		}

		/// <summary>
		/// Matches lvlText inside a level: depth 4 under lvl, or depth 5 under lvlOverride/lvl.
		/// Example: numbering, abstractNum, lvl, lvlText gives true.
		/// </summary>
		private bool NumberingLevelTextBuildingStarts(List<OpenXMLStackEntry> stacklist)
		{
			var numBuildRes = this.NumberingBuildingStarts(stacklist.Take(2).ToList());
			var absNumBuildRes = this.AbstractNumberingBuildingStarts(stacklist.Take(2).ToList());

			if (!numBuildRes && !absNumBuildRes)
				return false;

			if (stacklist.Count == 4)
			{
				if (stacklist[2].Tag.TagName == "lvl" && stacklist[2].Tag.TagNamespace == DOCXConverter.WordProcessingMLNSURI
					&& stacklist[2].Tag.TypeName == "CT_Lvl" && stacklist[2].Tag.TypeNamespace == DOCXConverter.WordProcessingMLNSURI
					&& stacklist[3].Tag.TagName == "lvlText" && stacklist[3].Tag.TagNamespace == DOCXConverter.WordProcessingMLNSURI
					&& stacklist[3].Tag.TypeName == "CT_LevelText" && stacklist[3].Tag.TypeNamespace == DOCXConverter.WordProcessingMLNSURI)
					return true;
			}
			else
				if (stacklist.Count == 5
				&& stacklist[2].Tag.TagName == "lvlOverride" && stacklist[2].Tag.TagNamespace == DOCXConverter.WordProcessingMLNSURI
				&& stacklist[2].Tag.TypeName == "CT_NumLvl" && stacklist[2].Tag.TypeNamespace == DOCXConverter.WordProcessingMLNSURI
				&& stacklist[3].Tag.TagName == "lvl" && stacklist[3].Tag.TagNamespace == DOCXConverter.WordProcessingMLNSURI
				&& stacklist[3].Tag.TypeName == "CT_Lvl" && stacklist[3].Tag.TypeNamespace == DOCXConverter.WordProcessingMLNSURI
				&& stacklist[4].Tag.TagName == "lvlText" && stacklist[4].Tag.TagNamespace == DOCXConverter.WordProcessingMLNSURI
				&& stacklist[4].Tag.TypeName == "CT_LevelText" && stacklist[4].Tag.TypeNamespace == DOCXConverter.WordProcessingMLNSURI)
				return true;
			return false;
		}

		/// <summary>
		/// True only at styles/style with WordprocessingML namespaces and types, so it fires once
		/// per style element.
		/// </summary>
		private bool StyleBuildingStarts(List<OpenXMLStackEntry> stacklist)
		{
			if (stacklist.Count == 2
				&& stacklist[0].Tag.TagName == "styles"
				&& stacklist[0].Tag.TagNamespace == DOCXConverter.WordProcessingMLNSURI
				&& stacklist[0].Tag.TypeName == "CT_Styles"
				&& stacklist[0].Tag.TypeNamespace == DOCXConverter.WordProcessingMLNSURI
				&& stacklist[1].Tag.TagName == "style"
				&& stacklist[1].Tag.TagNamespace == DOCXConverter.WordProcessingMLNSURI
				&& stacklist[1].Tag.TypeName == "CT_Style"
				&& stacklist[1].Tag.TypeNamespace == DOCXConverter.WordProcessingMLNSURI)
				return true;

			return false;
		}
	}
}

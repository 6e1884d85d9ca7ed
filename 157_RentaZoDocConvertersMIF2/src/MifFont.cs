using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace RentaZo.DocConverters.MIF2
{
    /// <summary>
    /// Class that represents a Font element in a MIF file. Can be an empty font or a font with format.
	/// With setter methods where available, it is recommended to use the setter methods only to change attributes (not the default setters),
	/// as they update dependent variable values at once.
    /// </summary>
    public class MifFont : MifElement
    {
        private static MifFont emptyFontElement;
        private FontFormatValue Bold = FontFormatValue.NotDefined;
        private FontFormatValue Italic = FontFormatValue.NotDefined;
        private FontFormatValue underline = FontFormatValue.NotDefined;
        private FontFormatValue Subscript = FontFormatValue.NotDefined;
        private FontFormatValue Superscript = FontFormatValue.NotDefined;
        /// <summary>
        /// Elements that can be omitted when comparing MifFonts.
        /// </summary>
        private static readonly string[] omittableElements = new string[] { "FLocked", "FEncoding" };

        /// <summary>
        /// Gets the empty font element - creates it if needed.
        /// </summary>
        public static MifFont EmptyFontElement
        {
            get
            {
                if (emptyFontElement == null)
                {
                    // The shared empty font uses FontId -1 and a single FTag child whose val is
                    // empty; it is created lazily on first access, and every caller receives the
                    // same instance.
                    emptyFontElement = new MifFont() { Name = "Font", FTag = string.Empty, FontId = -1, IsEmptyFont = true };
                    MifElement ftagEmpty = new MifElement() { Name = "FTag" };
                    ftagEmpty.Attributes.Add(new MifAttribute("val", string.Empty));
                    emptyFontElement.Children.Add(ftagEmpty);
                }
                return emptyFontElement;
            }
        }

        /// <summary>
        /// Get the FTag of the font element
        /// </summary>
        public string FTag { get; private set; }
        public int FontId { get; private set; }
        public bool IsEmptyFont { get; private set; }
        private FontFormatValue Underline
        {
            get
            {
                return underline;
            }
            set
            {
                // Assigning this property always throws, so the underline state can change only
                // through setUnderline, which keeps underline and notInterpretedUnderline
                // consistent.
                throw new Exception("Please use the setter method to modify the underline attribute!");
            }
        }
        public bool NotInterpretedUnderline
        {
            get
            {
                return notInterpretedUnderline;
            }
            set
            {
                // Assigning this property always throws; use setUnderline so both underline fields
                // are validated together.
                throw new Exception("Please use the setter method to modify the notInterpretedUnderline attribute!");
            }
        }
        private bool notInterpretedUnderline = false;

        private void setUnderline(FontFormatValue underline, bool notInterpretedUnderline = false)
        {
            // A font can never have a real underline and a not-interpreted underline at once.
            // False or NotDefined may be combined with the not-interpreted flag.
            if (underline == FontFormatValue.True && notInterpretedUnderline)
            {
                throw new Exception("Cannot set font as having underline and not interpreted underline at same time!");
            }
            this.underline = underline;
            this.notInterpretedUnderline = notInterpretedUnderline;
        }

        private void setUnderline()
        {
            // The dummy default marks a missing FUnderlining child. The second test is true when
            // an FUnderlining child exists but its val reads back as empty, and that case is also
            // treated as underlined.
            if (this.GetChildsValueWhenExists("FUnderlining", "val", "").First() == "FSingle" ||                 //FSingle => Underline is there
                this.GetChildsValueWhenExists("FUnderlining", "val", "mmqDummyValue").First() == string.Empty)  //<< because of rentazo's bug; it can happen that small ' to ' is replaced by '<Font > to '. this is the way to avoid an error because of that. in that case the "FUnderlining" element is completely missing
            {
                this.underline = FontFormatValue.True;
                this.notInterpretedUnderline = false;

            }
            else if (this.GetChildsValueWhenExists("FUnderlining", "val", "mmqDummyValue").First() != "mmqDummyValue")
            {
                // Any FUnderlining value other than FSingle or empty counts as no underline. Only
                // FNoUnderlining is an explicit "off"; any other value is recorded as not
                // interpreted.
                this.underline = FontFormatValue.False;
                //when there is "FNoUnderlining" element, it couldn't be "not interpreted" at that point => FNoUnderlining 
                //when there is anything else in "FUnderlining", it could be "not interpreted" at that point => FNoUnderlining 
                //this checking will decide whether is not interpreted.
                if (this.GetChildsValueWhenExists("FUnderlining", "val", "").First() == "FNoUnderlining")
                {
                    this.notInterpretedUnderline = false;
                }
                else
                {
                    this.notInterpretedUnderline = true;
                }


            }

            // A serialized flag written by addExtraChildElements overrides whatever the
            // FUnderlining value implied. If the text does not parse as a bool, TryParse leaves
            // the field false.
            if (this.GetChildsValueWhenExists("mmqSerializationNotInterpretedUnderline", "val", "mmqDummyValue").First() != "mmqDummyValue")
            {
                Boolean.TryParse(this.GetChildsValueWhenExists("mmqSerializationNotInterpretedUnderline", "val", "").First(), out this.notInterpretedUnderline);
            }

            // This repeats the consistency rule, because the serialized flag above may have turned
            // on not-interpreted while underline is True.
            if (this.underline == FontFormatValue.True && this.notInterpretedUnderline)
            {
                throw new Exception("Cannot set font as having underline and not interpreted underline at same time!");
            }
        }

        public MifFont() { }

        /// <summary>
        /// Constructor that creates an instance without additional child elements.
        /// </summary>
        /// <param name="fTag">ftag if the font should have one</param>
        /// <param name="fontId">font id</param>
        /// <param name="isEmptyFont">is it supposed to be an empty font element with just the FTag</param>
        /// <param name="bold">bold value</param>
        /// <param name="italic">italic value</param>
        /// <param name="underline">underline value</param>
        /// <param name="subScript">subscript value</param>
        /// <param name="superScript">superscript value</param>
        public MifFont(string fTag, int fontId, bool isEmptyFont,
            FontFormatValue bold, FontFormatValue italic, FontFormatValue underline,
            FontFormatValue subScript, FontFormatValue superScript,
            bool notInterpretedUnderline)
        {
            this.FTag = fTag;
            this.FontId = fontId;
            // The isEmptyFont argument sets the IsEmptyFont property.
            this.IsEmptyFont = isEmptyFont;
            this.Bold = bold;
            this.Italic = italic;
            this.setUnderline(underline, notInterpretedUnderline);
            this.Subscript = subScript;
            this.Superscript = superScript;
        }

        /// <summary>
        /// Reads the font object from an XmlReader.
        /// </summary>
        /// <param name="orig">The reader to read from.</param>
        /// <param name="fontId">Id used for comparing.</param>
        /// <param name="fontCatalog">If set, this font element will take the Bold, Italic and Underline properties from giving tag. </param>
        /// <returns>The font element.</returns>
        public static MifFont ReadElement(XmlReader orig, int fontId = -1, Dictionary<int, MifFont> fontCatalog = null)
        {
            // The generic element is read first, and its attributes and children are adopted by
            // reference, so later removals edit these same lists.
            MifElement el = MifElement.ReadElement(orig);
            MifFont ret = new MifFont()
            {
                Name = el.Name,
                IsEmpty = el.IsEmpty,
                Attributes = el.Attributes,
                Children = el.Children,
                FontId = fontId
            };
            ret.FTag = ret.GetChildsValueWhenExists("FTag", "val", "").First();

            if (fontCatalog != null)
            {
                // Catalog fonts with an empty FTag never match, so untagged fonts inherit nothing.
                // When several fonts share the tag, the first in dictionary enumeration order
                // wins.
                var toCopy = fontCatalog.Values.Where(x => x.FTag == ret.FTag && !string.IsNullOrEmpty(x.FTag));
                if (toCopy.Count() > 0)
                {
                    MifFont el2 = toCopy.First();
                    ret.Bold = el2.Bold;
                    ret.Italic = el2.Italic;
                    ret.setUnderline(el2.Underline, el2.NotInterpretedUnderline);
                    ret.Subscript = el2.Subscript;
                    ret.Superscript = el2.Superscript;
                }
            }
            // Precedence runs: catalog values first, then the font's own child elements, then the
            // attributes below, which apply only where the value is still NotDefined. For example,
            // FWeight "Regular" forces False even if the catalog said True.
            ret.Bold = ret.GetChildsValueWhenExists("FWeight", "val", "").First() == "Regular" ? FontFormatValue.False : FontFormatHelper.IsBold(ret.GetChildsValueWhenExists("FWeight", "val", "mmqDummyValue").First()) ? FontFormatValue.True : ret.Bold;            //rentazo export uses "Regular" value instead of "False"
            // Any FAngle value other than "Regular" counts as italic; a missing FAngle keeps the
            // catalog value.
            ret.Italic = ret.GetChildsValueWhenExists("FAngle", "val", "").First() == "Regular" ? FontFormatValue.False : ret.GetChildsValueWhenExists("FAngle", "val", "mmqDummyValue").First() != "mmqDummyValue" ? FontFormatValue.True : ret.Italic;                        //rentazo export uses "Regular" value instead of "False"

            // This runs after the catalog copy, so a local FUnderlining child overrides the
            // inherited underline.
            ret.setUnderline();

            // FNormal clears both subscript and superscript. A missing FPosition leaves the
            // inherited values untouched.
            ret.Subscript = ret.GetChildsValueWhenExists("FPosition", "val", "").First() == "FNormal" ? FontFormatValue.False : ret.GetChildsValueWhenExists("FPosition", "val", string.Empty).First() == "FSubscript" ? FontFormatValue.True : ret.Subscript;
            ret.Superscript = ret.GetChildsValueWhenExists("FPosition", "val", "").First() == "FNormal" ? FontFormatValue.False : ret.GetChildsValueWhenExists("FPosition", "val", string.Empty).First() == "FSuperscript" ? FontFormatValue.True : ret.Superscript;

            string boldval = ret.GetAttributeValue("Bold");
            string italicval = ret.GetAttributeValue("Italic");
            string underlineval = ret.GetAttributeValue("underline");
            string notInterpretedUnderline = ret.GetAttributeValue("notinterpretedunderline");
            string subscriptval = ret.GetAttributeValue("subscript");
            string superscriptval = ret.GetAttributeValue("superscript");
            //important: if bold element not exist -> don't touch font. Rentazo export doesn't give back one, if bold attribute wasn't set.
            if (ret.Bold == FontFormatValue.NotDefined)
            {
                // bool.Parse throws on any non-empty text other than true or false,
                // case-insensitive, so a malformed attribute aborts the read.
                ret.Bold = string.IsNullOrEmpty(boldval) ? FontFormatValue.NotDefined : bool.Parse(boldval) ? FontFormatValue.True : FontFormatValue.False;

            }
            if (ret.Italic == FontFormatValue.NotDefined)
            {
                ret.Italic = string.IsNullOrEmpty(italicval) ? FontFormatValue.NotDefined : bool.Parse(italicval) ? FontFormatValue.True : FontFormatValue.False;
            }

            if (ret.Underline == FontFormatValue.NotDefined)
            {
                // The not-interpreted flag is taken from its attribute only when underline is
                // still undefined. setUnderline throws if both attributes are true.
                ret.setUnderline(
                    string.IsNullOrEmpty(underlineval) ? FontFormatValue.NotDefined : bool.Parse(underlineval) ? FontFormatValue.True : FontFormatValue.False,
                    !string.IsNullOrEmpty(notInterpretedUnderline) && bool.Parse(notInterpretedUnderline));
            }

            if (ret.Subscript == FontFormatValue.NotDefined)
            {
                ret.Subscript = string.IsNullOrEmpty(subscriptval) ? FontFormatValue.NotDefined : bool.Parse(subscriptval) ? FontFormatValue.True : FontFormatValue.False;
            }
            if (ret.Superscript == FontFormatValue.NotDefined)
            {
                ret.Superscript = string.IsNullOrEmpty(superscriptval) ? FontFormatValue.NotDefined : bool.Parse(superscriptval) ? FontFormatValue.True : FontFormatValue.False;
            }

            // The attribute form of the format values is dropped once it has been folded into the
            // fields, so it is not written twice.
            ret.Attributes.RemoveAll(x => x.Name == "Bold"
                                      || x.Name == "Italic"
                                      || x.Name == "underline"
                                      || x.Name == "notinterpretedunderline"
                                      || x.Name == "subscript"
                                      || x.Name == "superscript");

            //False=and not Attribute prefer if tag defined. Attribute can be again added, if needed, when writing element
            ret.DeleteFormatElements();

            if (ret.GetChildsValueWhenExists("mmqSerializationFontId", "val", "mmqDummyValue").First() != "mmqDummyValue")
            {
                int fontIdVal = -1;
                // A present but non-numeric serialized id leaves the fontId argument in place.
                if (int.TryParse(ret.GetChildsValueWhenExists("mmqSerializationFontId", "val", "").First(), out fontIdVal))
                {
                    ret.FontId = fontIdVal;
                }
            }
            // This is hit when neither the caller nor the serialized data supplies an id, because
            // -1 is the default parameter value.
            if (ret.FontId == -1)
            {
                throw new Exception("MifFont: Invalid FontId. FontId must be set.");
            }

            // The serialization-only markers are stripped so they never reach the MIF output or
            // take part in EqualFont comparisons.
            ret.Children.RemoveAll(x => x.Name == "mmqSerializationFontId");
            ret.Children.RemoveAll(x => x.Name == "mmqSerializationNotInterpretedUnderline");

            // This must run after DeleteFormatElements; otherwise the removed format children
            // would still count against the single-child limit.
            ret.IsEmptyFont = ret.HoldsImportableFormatValue();

            return ret;
        }

        /// <summary>
        /// Removes the child elements that hold information about the values of the given format parameters.
        /// </summary>
        /// <param name="boldDefined">Bold property is defined</param>
        /// <param name="italicDefined">Italic property is defined</param>
        /// <param name="underlineDefined">Underline property is defined</param>
        /// <param name="subscriptDefined">Subscript property is defined</param>
        /// <param name="superscriptDefined">Superscript property is defined</param>
        public void DeleteFormatElements(
            bool boldDefined = true, bool italicDefined = true, bool underlineDefined = true,
            bool subscriptDefined = true, bool superscriptDefined = true)
        {
			if (boldDefined)
			{
				Children.RemoveAll(x => x.Name == "FWeight");
			}

			if (italicDefined)
			{
				Children.RemoveAll(x => x.Name == "FAngle");
			}

			if (underlineDefined)
			{
                // Only the two interpreted underline values are deleted; any other FUnderlining
                // value is kept, because it carries information the underline field cannot
                // represent.
                if (this.GetChildsValueWhenExists("FUnderlining", "val", "").First() == "FSingle"
                    || this.GetChildsValueWhenExists("FUnderlining", "val", "").First() == "FNoUnderlining")
                {
                    Children.RemoveAll(x => x.Name == "FUnderlining");
                }
             }

            // FPosition holds both properties, so it is removed when either one is defined.
            if (subscriptDefined | superscriptDefined)
			{
				Children.RemoveAll(x => x.Name == "FPosition");
			}
		}

        /// <summary>
        /// Removes child elements in which information about the values of properties Bold, Italic, Underline, Subscript and Superscript are stored.
        /// Should be used only when exporting into XmlNode.
        /// </summary>
        protected override void deleteExtraChildElementsForXmlNode()
        {
            // In the XmlNode path, only children whose value lives in a defined field are removed.
            // Undefined properties keep their original child element.
            this.DeleteFormatElements(
                 this.Bold != FontFormatValue.NotDefined,
                this.Italic != FontFormatValue.NotDefined,
                this.Underline != FontFormatValue.NotDefined,
                this.Subscript != FontFormatValue.NotDefined,
                this.Superscript != FontFormatValue.NotDefined
                );
        }

        /// <summary>
        /// Removes child elements in which information about the values of properties Bold, Italic, Underline, Subscript and Superscript are stored.
        /// Should be used only when exporting into XmlTextWriter.
        /// </summary>
        protected override void deleteExtraChildElementsForXmlTextWriter()
        {
            // In the text-writer path, all format children are removed, because
            // addExtraChildElements(XmlTextWriter) rewrites every defined value.
            this.DeleteFormatElements();
        }

        /// <summary>
        /// Adds the format as element child-elements to the font.
        /// </summary>
        /// <param name="format"></param>
        /// <param name="underlineDefinedInITag">an option to pass parameters for underline. for example, if the inline tag has underline or underlineoff, it can't be set here, since it requires a new font.</param>
        public void AddFormatElementsToFont(FontFormat format, bool underlineDefinedInITag, MifFont inlineTagFont)
        {
            // When the inline tag defines underline, the existing FUnderlining child is kept and
            // no new one is added below.
            DeleteFormatElements(underlineDefined: !underlineDefinedInITag);

            if (format.Bold)
            {
                Children.Add(new MifElement("FWeight", "Bold"));
                Bold = FontFormatValue.True;
            }
            else
            {
                Children.Add(new MifElement("FWeight", "Regular"));
                Bold = FontFormatValue.False;
            }
            if (format.Italic)
            {
                Children.Add(new MifElement("FAngle", "Italic"));
                Italic = FontFormatValue.True;
            }
            else
            {
                Children.Add(new MifElement("FAngle", "Regular"));
                Italic = FontFormatValue.False;
            }

            /*
             * Explanation for this if-statement:
             * if the inline tag font equals TRUE or FALSE, then there 3 possibilities;
             *  1. the inline tag font was not set because of not interpreted underlining, the underlining will be deleted and no need to update the format
             *  2. there already is a FUnderlining with the same value
             *  3. there already is a FUnderlining with the different value, so underlining will not be added to the new font but the inline tag font will stay the same
             * if the inline tag font equals NotDefined, then;
             *  the inline tag might not have any underline tag, but the finalized format might have an underlining; so this case needs to be conisdered too
             * therefore, if the inline tag font and the format underline don't have the same value, a new element will not be added in the font.
             */
            if (!underlineDefinedInITag)
            {
                // A new FUnderlining is written when there is no inline tag font, when that font's
                // underline was interpreted, or when its underline contradicts format.Underline.
                if (inlineTagFont == null || (inlineTagFont != null && (
                                !inlineTagFont.NotInterpretedUnderline
                                || (format.Underline && inlineTagFont.Underline == FontFormatValue.False)
                                || (!format.Underline && inlineTagFont.Underline == FontFormatValue.True))))
                {
                    Children.RemoveAll(x => x.Name == "FUnderlining");
                    if (format.Underline)
                    {
                        Children.Add(new MifElement("FUnderlining", "FSingle"));
                        this.setUnderline(FontFormatValue.True);
                    }
                    else
                    {
                        Children.Add(new MifElement("FUnderlining", "FNoUnderlining"));
                        this.setUnderline(FontFormatValue.False);
                    }
                }
            }

            // Subscript takes priority over superscript when both are set, and the two flags
            // always end up mutually exclusive.
            if (format.Subscript)
            {
                Children.Add(new MifElement("FPosition", "FSubscript"));
                Subscript = FontFormatValue.True;
                Superscript = FontFormatValue.False;
            }
            else if (format.Superscript)
            {
                Children.Add(new MifElement("FPosition", "FSuperscript"));
                Superscript = FontFormatValue.True;
                Subscript = FontFormatValue.False;
            }
            else
            { //no subscript
                Children.Add(new MifElement("FPosition", "FNormal"));
                Subscript = FontFormatValue.False;
                Superscript = FontFormatValue.False;
            }

        }

        /// <summary>
        /// A deep copy of the node.
        /// </summary>
        /// <returns>The cloned node.</returns>
        public new IMifNode Clone()
        {
            // The constructor routes underline through setUnderline, so cloning a consistent font
            // cannot throw. IsEmptyFont is carried over through the constructor.
            MifFont ret = new MifFont(FTag, FontId, IsEmptyFont, Bold, Italic, Underline, Subscript, Superscript, NotInterpretedUnderline);
            ret.Name = this.Name;
            ret.IsEmpty = this.IsEmpty;

            foreach (MifAttribute attr in this.Attributes)
            {
                ret.Attributes.Add(new MifAttribute(attr.Name, attr.Value));
            }

            foreach (IMifNode child in this.Children)
            {
                ret.Children.Add(child.Clone());
            }

            return ret;
        }

        protected override void addExtraChildElements(XmlTextWriter dest)
        {
            // The id is always written, so ReadElement can restore it without a caller-supplied
            // fontId.
            mifImportHelper.WriteElementWithAttribute(dest, "mmqSerializationFontId", "val", FontId.ToString());

            if (Bold == FontFormatValue.True)
            {
                mifImportHelper.WriteElementWithAttribute(dest, "FWeight", "val", "Bold");
            }
            else if (Bold == FontFormatValue.False)
            {
                mifImportHelper.WriteElementWithAttribute(dest, "FWeight", "val", "Regular");
            }

            if (Italic == FontFormatValue.True)
            {
                mifImportHelper.WriteElementWithAttribute(dest, "FAngle", "val", "Italic");
            }
            else if (Italic == FontFormatValue.False)
            {
                mifImportHelper.WriteElementWithAttribute(dest, "FAngle", "val", "Regular");
            }

            if (Underline == FontFormatValue.True)
            {
                mifImportHelper.WriteElementWithAttribute(dest, "FUnderlining", "val", "FSingle");
            }
            else if (Underline == FontFormatValue.False)
            {
                // An existing FUnderlining child, such as a style that was kept, takes precedence
                // over writing an explicit FNoUnderlining.
                if (Children.Find(x => x.Name == "FUnderlining") == null)
                {
                    mifImportHelper.WriteElementWithAttribute(dest, "FUnderlining", "val", "FNoUnderlining");
                }
            }
       
            // The flag is written only when true; on reading, a missing element leaves the
            // underline state that FUnderlining implies.
            if (NotInterpretedUnderline)
            {
                mifImportHelper.WriteElementWithAttribute(dest, "mmqSerializationNotInterpretedUnderline", "val", NotInterpretedUnderline.ToString());
            }

            if (this.Subscript == FontFormatValue.True)
            {
                mifImportHelper.WriteElementWithAttribute(dest, "FPosition", "val", "FSubscript");
            }
            else if (this.Superscript == FontFormatValue.True)
            {
                mifImportHelper.WriteElementWithAttribute(dest, "FPosition", "val", "FSuperscript");
            }
            else if (this.Subscript == FontFormatValue.False && this.Superscript == FontFormatValue.False)
            {
                mifImportHelper.WriteElementWithAttribute(dest, "FPosition", "val", "FNormal");
            }

        }

        protected override IEnumerable<XmlNode> addExtraChildElements(XmlDocument doc)
        {
            List<XmlNode> ret = new List<XmlNode>();

            if (this.Bold != FontFormatValue.NotDefined)
            {
                XmlNode ftagName = doc.CreateElement("FWeight");
                XmlAttribute val = doc.CreateAttribute("val");
                val.Value = (this.Bold == FontFormatValue.True ? "Bold" : "Regular");
                ftagName.Attributes.Append(val);
                ret.Add(ftagName);
            }

            if (this.Italic != FontFormatValue.NotDefined)
            {
                XmlNode ftagName = doc.CreateElement("FAngle");
                XmlAttribute val = doc.CreateAttribute("val");
                val.Value = (this.Italic == FontFormatValue.True ? "Italic" : "Regular");
                ftagName.Attributes.Append(val);
                ret.Add(ftagName);
            }

            // FNoUnderlining is added only when no FUnderlining child exists and the underline was
            // interpreted. A True underline is always emitted.
            if (this.Underline == FontFormatValue.True || 
                (this.Underline == FontFormatValue.False && 
                    (Children.Find(x => x.Name == "FUnderlining") == null &&
                    !this.NotInterpretedUnderline) //when not interpreted, it shouldn't be added to the font.
                )
            )
            {
                XmlNode ftagName = doc.CreateElement("FUnderlining");
                XmlAttribute val = doc.CreateAttribute("val");
                val.Value = (this.Underline == FontFormatValue.True ? "FSingle" : "FNoUnderlining");
                ftagName.Attributes.Append(val);
                ret.Add(ftagName);
            }

            if (this.Subscript != FontFormatValue.NotDefined ||
                this.Superscript != FontFormatValue.NotDefined)
            {
                XmlNode ftagName = doc.CreateElement("FPosition");
                XmlAttribute val = doc.CreateAttribute("val");
                // Superscript wins over subscript here, which is the reverse of the order in the
                // text-writer path; the two orders differ only if both flags are True.
                val.Value = (this.Superscript == FontFormatValue.True ? "FSuperscript" :
                                (this.Subscript == FontFormatValue.True ? "FSubscript" : "FNormal"));
                ftagName.Attributes.Append(val);
                ret.Add(ftagName);
            }

            return ret;
        }

        /// <summary>
        /// Modifys a format instance to add or remove the format based on the attributes.
        /// </summary>
        /// <param name="fontFormat">The format instance to modify.</param>
        public void UpdateFormat(FontFormat fontFormat)
        {
            if (this.Bold != FontFormatValue.NotDefined)
            {
                fontFormat.Bold = this.Bold == FontFormatValue.True;
            }

            if (this.Italic != FontFormatValue.NotDefined)
            {
                fontFormat.Italic = this.Italic == FontFormatValue.True;
            }

            if (this.Underline != FontFormatValue.NotDefined)
            {
                fontFormat.Underline = this.Underline == FontFormatValue.True;
                // The not-interpreted flag is copied only together with a defined underline value.
                fontFormat.NotInterpretedUnderline = NotInterpretedUnderline;
            }

            if (this.Subscript != FontFormatValue.NotDefined)
            {
                fontFormat.Subscript = this.Subscript == FontFormatValue.True;
            }

            if (this.Superscript != FontFormatValue.NotDefined)
            {
                fontFormat.Superscript = this.Superscript == FontFormatValue.True;
            }
        }

        /// <summary>
        /// Checks if this font stores format information which may be imported by rentaZo.
        /// </summary>
        /// <returns>True if the font holds importable format value, false otherwise.</returns>
        public bool HoldsImportableFormatValue()
        {
            //if there is anything except ftag in the font...
            if (!string.IsNullOrEmpty(this.FTag))
            {
                // Any FTag, even alongside no other children, makes the font non-importable.
                return false;
            }
            else
                return this.Children.Where(x => !omittableElements.Contains(x.Name) && x.GetType() == typeof(MifElement)).Count() <= 1; //false, if more than "FTag" element
        }

        /// <summary>
        /// Evaluates two fonts based on some of their properties, not the whole object (consider them as equal objects if these properties are same).
        /// Comparison is not symmetric.
        /// This font should be the original (unless the other have extra actual values).
        /// </summary>
        /// <param name="mifFont">Font to evaluate.</param>
        /// <returns>True if they are equal, false otherwise.</returns>
        public bool EqualFont(MifFont mifFont)
        {
            if (this.FTag != mifFont.FTag)
            {
                return false;
            }

            // Each plain MifElement child is checked against the other font's value of the same
            // name. A missing child yields the sentinel text, which differs from a real val unless
            // a child's val equals that text.
            foreach (MifElement ele in this.Children.Where(x => x.GetType() == typeof(MifElement)))
            {
                if (!omittableElements.Contains(ele.Name))
                {
                    string val = mifFont.GetChildsValueWhenExists(ele.Name, "val", "child was not found").First();
                    if (val != ele.GetAttributeValue("val"))
                    {
                        return false;
                    }
                }
            }
            // The reverse pass catches children present only in the other font, so extra actual
            // values make the fonts unequal.
            foreach (MifElement ele in mifFont.Children.Where(x => x.GetType() == typeof(MifElement)))
            {
                if (!omittableElements.Contains(ele.Name))
                {
                    string val = this.GetChildsValueWhenExists(ele.Name, "val", "child was not found").First();
                    if (val != ele.GetAttributeValue("val"))
                    {
                        return false;
                    }
                }
            }

            return true;
        }
    }
}

/*
 * Represents one named text style read from IDML and resolves its bold, italic and underline
 * interpretation through its BasedOn chain. ReadStyle builds an instance from a style element.
 * UpdateInheritedFormatingProperties then interprets the style's own values and passes its
 * resolved base to UpdateUndeterminedProperties. SerializeToStream and DeserializeFromStream
 * round-trip the result through one flat Style element. The Updated flag from the base type stops
 * repeated resolution and is itself serialized, so a deserialized style that was already resolved
 * is not resolved again.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace RentaZo.DocConverters.IDML
{
    [Serializable]
    internal class Style : InterpretedFormating
    {
        internal string Self { get; private set; }
        internal string Name { get; private set; }
        /// <summary>
        /// Stays Undetermined unless the element carries an Underline attribute.
        /// </summary>
        internal IdmlCommon.ThreeStateBool Underline { get; private set; }
        internal string FontStyle { get; private set; }
        internal string BasedOn { get; private set; }
        internal string AppliedFont { get; private set; }

        /// <summary>
        /// Expects the reader on the style element; Self and Name are required and throw
        /// ApplicationException when absent, while Underline and FontStyle are optional attributes
        /// and BasedOn and AppliedFont come from child elements. On return the reader sits on the
        /// style's closing tag, or still on the element itself when it is empty.
        /// </summary>
        internal static Style ReadStyle(XmlTextReader orig)
        {
            if (!orig.MoveToAttribute("Self")) throw new ApplicationException("Self attribute missing.");
            String self = orig.Value;

            if (!orig.MoveToAttribute("Name")) throw new ApplicationException("Name attribute missing.");
            String name = orig.Value;

            Style style = new Style(self, name);

            if (orig.MoveToAttribute("Underline"))
                style.Underline = IdmlCommon.InterpretBoolValueAsTreeState(orig.Value);

            if (orig.MoveToAttribute("FontStyle"))
                style.FontStyle = orig.Value;

            // MoveToElement brings the reader back from the last attribute so IsEmptyElement and
            // Name describe the element itself.
            orig.MoveToElement();
            if (orig.IsEmptyElement)
                return style;

            string currentNodeName = orig.Name;
            orig.Read();

            // The loop stops at the first node whose qualified name matches the style element,
            // normally its end tag.
            while (orig.Name != currentNodeName)
            {
                // Only the first BasedOn and the first AppliedFont are kept; later duplicates fall
                // through to the plain Read.
                if (orig.LocalName == "BasedOn" && style.BasedOn == null)
                    style.BasedOn = orig.ReadElementContentAsString();

                else if (orig.LocalName == "AppliedFont" && style.AppliedFont == null)
                    style.AppliedFont = orig.ReadElementContentAsString();

                // ReadElementContentAsString already advances past the element, so Read is only
                // needed when no element was consumed.
                else
                    orig.Read();
            }


            return style;
        }


        private Style(String self, String name)
        {
            this.Self = self;
            this.Name = name;

            this.Underline = IdmlCommon.ThreeStateBool.Undetermined;
            this.BasedOn = null;
            this.FontStyle = null;
            this.AppliedFont = null;
        }

        /// <summary>
        /// Runs once per style: this style's own Underline and FontStyle are interpreted first,
        /// then the base style is resolved and handed to UpdateUndeterminedProperties. For example
        /// Underline True sets InterpretedUnderline to On, while an Undetermined Underline leaves
        /// InterpretedUnderline untouched here.
        /// </summary>
        internal void UpdateInheritedFormatingProperties(Dictionary<string, Style> styles, IdmlConverterConfiguration configuration)
        {
            if (this.Updated)
                return;

            if (this.Underline == IdmlCommon.ThreeStateBool.True)
                this.InterpretedUnderline = InterpretedFormating.FormatingType.On;
            else if (this.Underline == IdmlCommon.ThreeStateBool.False)
                this.InterpretedUnderline = InterpretedFormating.FormatingType.Off;

            // InterpretBIUFormating receives the bold and italic fields by ref together with the
            // configuration's TreatSemiboldAsBold switch.
            if (this.FontStyle != null)
                IdmlCommon.InterpretBIUFormating(this.FontStyle, ref this.InterpretedBold, ref this.InterpretedItalic, configuration.TreatSemiboldAsBold);

            if (this.BasedOn != null)
            {
                Style baseStyle = this.FindBaseCellStyle(styles);

                if (baseStyle != null)
                {
                    // Resolving the base first means that, in a chain where A is based on B and B
                    // on C, B has finished its own resolution against C before A uses it.
                    if (!baseStyle.Updated)
                        baseStyle.UpdateInheritedFormatingProperties(styles, configuration);

                    this.UpdateUndeterminedProperties(baseStyle);
                }
            }

            // Set only after the base has been processed.
            this.Updated = true;
        }

        /// <summary>
        /// Looks BasedOn up as a dictionary key first, then scans for a style whose Self or Name
        /// equals it. When neither matches, the two placeholder names for no paragraph style and no
        /// character style yield null, so nothing is inherited; any other value throws
        /// ApplicationException.
        /// </summary>
        private Style FindBaseCellStyle(Dictionary<string, Style> styles)
        {
            if (styles.ContainsKey(this.BasedOn))
                return styles[this.BasedOn];

            foreach (KeyValuePair<string, Style> style in styles)
                if (style.Value.Self == this.BasedOn || style.Value.Name == this.BasedOn)
                    return style.Value;

            if (this.BasedOn != "$ID/[No paragraph style]" && this.BasedOn != "$ID/[No character style]")
                throw new ApplicationException("Base style not found.");

            return null;
        }

        /// <summary>
        /// Writes every property as an attribute of one Style element, enums by their names.
        /// WriteFullEndElement forces an explicit end tag, which DeserializeFromStream consumes.
        /// </summary>
        internal void SerializeToStream(XmlTextWriter dest)
        {
            dest.WriteStartElement("Style");
            {
                dest.WriteAttributeString("BasedOn", this.BasedOn);
                dest.WriteAttributeString("FontStyle", this.FontStyle);
                dest.WriteAttributeString("InterpretedBold", this.InterpretedBold.ToString());
                dest.WriteAttributeString("InterpretedItalic", this.InterpretedItalic.ToString());
                dest.WriteAttributeString("InterpretedUnderline", this.InterpretedUnderline.ToString());
                dest.WriteAttributeString("Name", this.Name);
                dest.WriteAttributeString("Self", this.Self);
                dest.WriteAttributeString("Underline", this.Underline.ToString());
                dest.WriteAttributeString("Updated", this.Updated.ToString());
                dest.WriteAttributeString("AppliedFont", this.AppliedFont);
            }
            dest.WriteFullEndElement();
        }

        /// <summary>
        /// Leaves every property at its default for DeserializeFromStream to fill.
        /// </summary>
        private Style()
        {
        }
        /// <summary>
        /// Expects the reader on a Style element as written by SerializeToStream and returns null,
        /// without moving the reader, for any other element name. Enum values are parsed by name,
        /// so an unknown name makes Enum.Parse throw.
        /// </summary>
        internal static Style DeserializeFromStream(XmlTextReader orig)
        {
            if (orig.Name != "Style") return null;

            Style result = new Style();
            {
                orig.MoveToAttribute("BasedOn");
                result.BasedOn = orig.Value;

                orig.MoveToAttribute("FontStyle");
                result.FontStyle = orig.Value;

                orig.MoveToAttribute("InterpretedBold");
                result.InterpretedBold = (InterpretedFormating.FormatingType)Enum.Parse(typeof(InterpretedFormating.FormatingType), orig.Value);

                orig.MoveToAttribute("InterpretedItalic");
                result.InterpretedItalic = (InterpretedFormating.FormatingType)Enum.Parse(typeof(InterpretedFormating.FormatingType), orig.Value);

                orig.MoveToAttribute("InterpretedUnderline");
                result.InterpretedUnderline = (InterpretedFormating.FormatingType)Enum.Parse(typeof(InterpretedFormating.FormatingType), orig.Value);

                orig.MoveToAttribute("Name");
                result.Name = orig.Value;

                orig.MoveToAttribute("Self");
                result.Self = orig.Value;

                orig.MoveToAttribute("Underline");
                result.Underline = (IdmlCommon.ThreeStateBool)Enum.Parse(typeof(IdmlCommon.ThreeStateBool), orig.Value);

                orig.MoveToAttribute("Updated");
                result.Updated = bool.Parse(orig.Value);

                // AppliedFont is read only when the attribute is present; otherwise it stays null.
                if (orig.GetAttribute("AppliedFont") != null)
                {
                    orig.MoveToAttribute("AppliedFont");
                    result.AppliedFont = orig.Value;
                }
            }

            // Read moves from the attributes to the explicit end tag, and ReadEndElement consumes
            // it, leaving the reader on the following node; this pair of calls relies on the end
            // tag that SerializeToStream writes.
            orig.Read();
            orig.ReadEndElement();

            return result;
        }
    }
}

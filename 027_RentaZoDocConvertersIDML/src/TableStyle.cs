/*
 * Represents a table style read from IDML: the cell style named for each table region, four
 * three-state flags saying whether a region matches the body, and an optional BasedOn parent.
 * ReadStyle builds an instance from the element's attributes and its BasedOn child.
 * UpdateInheritedFormatingProperties fills any property this style leaves unset from its resolved
 * parent. SerializeToStream and DeserializeFromStream round-trip the result through one flat
 * TableStyle element. The Updated flag keeps a style from being resolved twice and travels with
 * the serialized form.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace RentaZo.DocConverters.IDML
{
    [Serializable]
    internal class TableStyle
    {
        internal string Self { get; private set; }
        internal string Name { get; private set; }
        /// <summary>
        /// Each region cell style stays null when the element lacks its attribute, and
        /// UpdateUndeterminedPropertiedFrom treats null as unset.
        /// </summary>
        internal string HeaderRegionCellStyle { get; private set; }
        internal string FooterRegionCellStyle { get; private set; }
        internal string LeftColumnRegionCellStyle { get; private set; }
        internal string RightColumnRegionCellStyle { get; private set; }
        internal string BodyRegionCellStyle { get; private set; }
        /// <summary>
        /// These start Undetermined and change only when the matching attribute is read or a parent
        /// supplies a value.
        /// </summary>
        internal IdmlCommon.ThreeStateBool HeaderRegionSameAsBodyRegion { get; private set; }
        internal IdmlCommon.ThreeStateBool FooterRegionSameAsBodyRegion { get; private set; }
        internal IdmlCommon.ThreeStateBool LeftColumnRegionSameAsBodyRegion { get; private set; }
        internal IdmlCommon.ThreeStateBool RightColumnRegionSameAsBodyRegion { get; private set; }
        internal string BasedOn { get; private set; }

        /// <summary>
        /// Set once inheritance is done, whether or not a parent was found.
        /// </summary>
        protected bool Updated { get; set; }


        /// <summary>
        /// Needs the reader on the TableStyle element; a missing Self or Name throws
        /// ApplicationException, and all region attributes are optional. BasedOn comes from a child
        /// element, and the scan stops at the first node whose name equals the element's own,
        /// normally its end tag.
        /// </summary>
        internal static TableStyle ReadStyle(XmlTextReader orig)
        {
            if (!orig.MoveToAttribute("Self")) throw new ApplicationException("Self attribute missing.");
            String self = orig.Value;

            if (!orig.MoveToAttribute("Name")) throw new ApplicationException("Name attribute missing.");
            String name = orig.Value;

            TableStyle style = new TableStyle(self, name);

            if (orig.MoveToAttribute("HeaderRegionCellStyle"))
                style.HeaderRegionCellStyle = orig.Value;

            if (orig.MoveToAttribute("FooterRegionCellStyle"))
                style.FooterRegionCellStyle = orig.Value;

            if (orig.MoveToAttribute("LeftColumnRegionCellStyle"))
                style.LeftColumnRegionCellStyle = orig.Value;

            if (orig.MoveToAttribute("RightColumnRegionCellStyle"))
                style.RightColumnRegionCellStyle = orig.Value;

            if (orig.MoveToAttribute("BodyRegionCellStyle"))
                style.BodyRegionCellStyle = orig.Value;

            if (orig.MoveToAttribute("HeaderRegionSameAsBodyRegion"))
                style.HeaderRegionSameAsBodyRegion = IdmlCommon.InterpretBoolValueAsTreeState(orig.Value);

            if (orig.MoveToAttribute("FooterRegionSameAsBodyRegion"))
                style.FooterRegionSameAsBodyRegion = IdmlCommon.InterpretBoolValueAsTreeState(orig.Value);

            if (orig.MoveToAttribute("LeftColumnRegionSameAsBodyRegion"))
                style.LeftColumnRegionSameAsBodyRegion = IdmlCommon.InterpretBoolValueAsTreeState(orig.Value);

            if (orig.MoveToAttribute("RightColumnRegionSameAsBodyRegion"))
                style.RightColumnRegionSameAsBodyRegion = IdmlCommon.InterpretBoolValueAsTreeState(orig.Value);


            // Returns from the attributes to the element so IsEmptyElement reflects the element;
            // an empty element has no children and so no BasedOn.
            orig.MoveToElement();
            if (orig.IsEmptyElement)
                return style;

            string currentNodeName = orig.Name;
            orig.Read();

            while (orig.Name != currentNodeName)
            {
                // Only the first BasedOn child is used.
                if (orig.LocalName == "BasedOn" && style.BasedOn == null)
                    style.BasedOn = orig.ReadElementContentAsString();

                orig.Read();
            }


            return style;
        }


        /// <summary>
        /// Region cell styles and BasedOn start as null; the four SameAsBody flags are set to
        /// Undetermined explicitly so the inheritance step can tell unset from false.
        /// </summary>
        private TableStyle(String self, String name)
        {
            this.Name = name;
            this.Self = self;
            HeaderRegionSameAsBodyRegion = FooterRegionSameAsBodyRegion = LeftColumnRegionSameAsBodyRegion = RightColumnRegionSameAsBodyRegion = IdmlCommon.ThreeStateBool.Undetermined;
        }

        /// <summary>
        /// Resolves inheritance once. A style with no BasedOn is final as read; otherwise the
        /// parent is looked up, resolved first if needed, and used to fill gaps. For a chain where
        /// A is based on B, B on C, and only C sets BodyRegionCellStyle to X, resolving A first
        /// resolves B, which copies X from C, and then A copies X from B.
        /// </summary>
        internal void UpdateInheritedFormatingProperties(Dictionary<string, TableStyle> TableStyles)
        {
            if (this.Updated)
                return;

            if (this.BasedOn == null)
            {
                this.Updated = true;
                return;
            }
            TableStyle baseStyle = this.FindBaseStyle(TableStyles);

            // A null parent means FindBaseStyle matched the no-table-style placeholder, so nothing
            // is inherited.
            if (baseStyle != null)
            {
                if (!baseStyle.Updated)
                    baseStyle.UpdateInheritedFormatingProperties(TableStyles);

                this.UpdateUndeterminedPropertiedFrom(baseStyle);
            }

            this.Updated = true;
        }

        /// <summary>
        /// Copies a value from the parent only where this style has none, that is a null region
        /// cell style or an Undetermined flag. Values this style set itself are kept, and BasedOn,
        /// Name and Self are never copied. For example, a HeaderRegionSameAsBodyRegion of False
        /// stays False even when the parent has True.
        /// </summary>
        private void UpdateUndeterminedPropertiedFrom(TableStyle b)
        {
            if (this.BodyRegionCellStyle == null)
                this.BodyRegionCellStyle = b.BodyRegionCellStyle;

            if (this.FooterRegionCellStyle == null)
                this.FooterRegionCellStyle = b.FooterRegionCellStyle;

            if (this.HeaderRegionCellStyle == null)
                this.HeaderRegionCellStyle = b.HeaderRegionCellStyle;

            if (this.LeftColumnRegionCellStyle == null)
                this.LeftColumnRegionCellStyle = b.LeftColumnRegionCellStyle;

            if (this.RightColumnRegionCellStyle == null)
                this.RightColumnRegionCellStyle = b.RightColumnRegionCellStyle;

            if (this.FooterRegionSameAsBodyRegion == IdmlCommon.ThreeStateBool.Undetermined)
                this.FooterRegionSameAsBodyRegion = b.FooterRegionSameAsBodyRegion;

            if (this.HeaderRegionSameAsBodyRegion == IdmlCommon.ThreeStateBool.Undetermined)
                this.HeaderRegionSameAsBodyRegion = b.HeaderRegionSameAsBodyRegion;

            if (this.LeftColumnRegionSameAsBodyRegion == IdmlCommon.ThreeStateBool.Undetermined)
                this.LeftColumnRegionSameAsBodyRegion = b.LeftColumnRegionSameAsBodyRegion;

            if (this.RightColumnRegionSameAsBodyRegion == IdmlCommon.ThreeStateBool.Undetermined)
                this.RightColumnRegionSameAsBodyRegion = b.RightColumnRegionSameAsBodyRegion;
                
        }
        /// <summary>
        /// Tries BasedOn as a dictionary key first, then returns null for the no-table-style
        /// placeholder, then scans for a style whose Self or Name equals BasedOn. Any other
        /// unmatched value throws ApplicationException, so an unresolved reference stops resolution
        /// instead of being ignored.
        /// </summary>
        private TableStyle FindBaseStyle(Dictionary<string, TableStyle> TableStyles)
        {
            if (TableStyles.ContainsKey(this.BasedOn))
                return TableStyles[this.BasedOn];

            if (this.BasedOn == "$ID/[No table style]")
                return null;

            foreach (KeyValuePair<string, TableStyle> style in TableStyles)
                if (style.Value.Self == this.BasedOn || style.Value.Name == this.BasedOn)
                    return style.Value;

            throw new ApplicationException("Base style not found.");
        }


        /// <summary>
        /// Writes each property as a same-named attribute, with the flags written by enum name.
        /// WriteFullEndElement ensures an explicit end tag follows, as DeserializeFromStream
        /// expects.
        /// </summary>
        internal void SerializeToStream(XmlTextWriter dest)
        {
            dest.WriteStartElement("TableStyle");
            {
                dest.WriteAttributeString("BasedOn", this.BasedOn);
                dest.WriteAttributeString("BodyRegionCellStyle", this.BodyRegionCellStyle);
                dest.WriteAttributeString("FooterRegionCellStyle", this.FooterRegionCellStyle);
                dest.WriteAttributeString("FooterRegionSameAsBodyRegion", this.FooterRegionSameAsBodyRegion.ToString());
                dest.WriteAttributeString("HeaderRegionCellStyle", this.HeaderRegionCellStyle);
                dest.WriteAttributeString("HeaderRegionSameAsBodyRegion", this.HeaderRegionSameAsBodyRegion.ToString());
                dest.WriteAttributeString("LeftColumnRegionCellStyle", this.LeftColumnRegionCellStyle);
                dest.WriteAttributeString("LeftColumnRegionSameAsBodyRegion", this.LeftColumnRegionSameAsBodyRegion.ToString());
                dest.WriteAttributeString("Name", this.Name);
                dest.WriteAttributeString("RightColumnRegionCellStyle", this.RightColumnRegionCellStyle);
                dest.WriteAttributeString("RightColumnRegionSameAsBodyRegion", this.RightColumnRegionSameAsBodyRegion.ToString());
                dest.WriteAttributeString("Self", this.Self);
                dest.WriteAttributeString("Updated", this.Updated.ToString());
            }
            dest.WriteFullEndElement();
        }

        /// <summary>
        /// Used only by DeserializeFromStream, which sets every property itself.
        /// </summary>
        private TableStyle()
        {
        }
        /// <summary>
        /// Needs the reader on a TableStyle element and returns null for any other name. Each
        /// attribute written by SerializeToStream is read back, with the flags and Updated going
        /// through Enum.Parse and bool.Parse, which throw on values they cannot parse.
        /// </summary>
        internal static TableStyle DeserializeFromStream(XmlTextReader orig)
        {
            if (orig.Name != "TableStyle") return null;

            TableStyle result = new TableStyle();

            orig.MoveToAttribute("BasedOn");
            result.BasedOn = orig.Value;

            orig.MoveToAttribute("BodyRegionCellStyle");
            result.BodyRegionCellStyle = orig.Value;

            orig.MoveToAttribute("FooterRegionCellStyle");
            result.FooterRegionCellStyle = orig.Value;

            orig.MoveToAttribute("FooterRegionSameAsBodyRegion");
            result.FooterRegionSameAsBodyRegion = (IdmlCommon.ThreeStateBool)Enum.Parse(typeof(IdmlCommon.ThreeStateBool), orig.Value);

            orig.MoveToAttribute("HeaderRegionCellStyle");
            result.HeaderRegionCellStyle = orig.Value;

            orig.MoveToAttribute("HeaderRegionSameAsBodyRegion");
            result.HeaderRegionSameAsBodyRegion = (IdmlCommon.ThreeStateBool)Enum.Parse(typeof(IdmlCommon.ThreeStateBool), orig.Value);

            orig.MoveToAttribute("LeftColumnRegionCellStyle");
            result.LeftColumnRegionCellStyle = orig.Value;

            orig.MoveToAttribute("LeftColumnRegionSameAsBodyRegion");
            result.LeftColumnRegionSameAsBodyRegion = (IdmlCommon.ThreeStateBool)Enum.Parse(typeof(IdmlCommon.ThreeStateBool), orig.Value);

            orig.MoveToAttribute("Name");
            result.Name = orig.Value;

            orig.MoveToAttribute("RightColumnRegionCellStyle");
            result.RightColumnRegionCellStyle = orig.Value;

            orig.MoveToAttribute("RightColumnRegionSameAsBodyRegion");
            result.RightColumnRegionSameAsBodyRegion = (IdmlCommon.ThreeStateBool)Enum.Parse(typeof(IdmlCommon.ThreeStateBool), orig.Value);

            orig.MoveToAttribute("Self");
            result.Self = orig.Value;

            orig.MoveToAttribute("Updated");
            result.Updated = bool.Parse(orig.Value);

            // Read steps from the attributes to the end tag and ReadEndElement consumes it,
            // leaving the reader after this element.
            orig.Read();
            orig.ReadEndElement();

            return result;
        }
    }
}

/*
 * Models one cell style read from IDML XML and works out its inherited bold, italic and underline
 * values. ReadStyle builds a style from the reader's current element. It takes Self, Name, an
 * optional AppliedParagraphStyle and the first BasedOn child. UpdateInheritedFormatingProperties
 * finds the applied paragraph style and the base cell style in the given dictionaries, brings each
 * up to date first, and passes each to UpdateUndeterminedProperties. It then marks this style
 * Updated, so later calls do nothing. SerializeToStream and DeserializeFromStream write and read
 * the same attributes on one CellStyle element.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace RentaZo.DocConverters.IDML;



[Serializable]
class CellStyle : InterpretedFormating
{
    internal string Self { get; private set; }
    internal string Name { get; private set; }
    internal string AppliedParagraphStyle { get; private set; }
    internal string BasedOn { get; private set; }

    /// <summary>
    /// Requires the reader to be on a style element. Throws ApplicationException when Self or Name
    /// is absent; AppliedParagraphStyle stays null when absent.
    /// </summary>
    internal static CellStyle ReadStyle(XmlTextReader orig)
    {
        if (!orig.MoveToAttribute("Self"))
        {
            throw new ApplicationException("Self attribute missing.");
        }
        string self = orig.Value;

        if (!orig.MoveToAttribute("Name"))
        {
            throw new ApplicationException("Name attribute missing.");
        }
        string name = orig.Value;

        CellStyle result = new CellStyle(self, name);

        // The attribute name is matched exactly as "AppliedParagraphStyle".
        if (orig.MoveToAttribute("AppliedParagraphStyle"))
        {
            result.AppliedParagraphStyle = orig.Value;
        }

        // Moves back from the last attribute to the element node, so IsEmptyElement and Name
        // describe the element itself.
        orig.MoveToElement();

        if (orig.IsEmptyElement)
        {
            return result;
        }

        // Reads child nodes until a node with the element's own name comes back, which is its end
        // tag; only the first BasedOn child is kept.
        string originalElementName = orig.Name;
        orig.Read();
        while (orig.Name != originalElementName)
        {
            if (orig.LocalName == "BasedOn" && result.BasedOn == null)
            {
                result.BasedOn = orig.ReadElementContentAsString();
            }
            orig.Read();
        }

        return result;
    }

    private CellStyle(string self, string name)
    {
        Self = self;
        Name = name;
    }

    /// <summary>
    /// The paragraph style goes to UpdateUndeterminedProperties before the base cell style. Each is
    /// first brought up to date by its own recursive call, so its values are complete before use.
    /// Throws when AppliedParagraphStyle names a style that cannot be found.
    /// </summary>
    internal void UpdateInheritedFormatingProperties(Dictionary<string, CellStyle> CellStyles, Dictionary<string, Style> ParagraphStyles, IdmlConverterConfiguration configuration)
    {
        if (!Updated)
        {
            if (AppliedParagraphStyle != null)
            {
                Style baseParagraphStyle = FindBaseParagraphStyle(ParagraphStyles);

                if (!baseParagraphStyle.Updated)
                {
                    baseParagraphStyle.UpdateInheritedFormatingProperties(ParagraphStyles, configuration);
                }

                UpdateUndeterminedProperties(baseParagraphStyle);
            }

            if (BasedOn != null)
            {
                CellStyle baseCellStyle = FindBaseCellStyle(CellStyles);

                if (baseCellStyle != null)    // Null means [No cell style]
                {
                    if (!baseCellStyle.Updated)
                    {
                        baseCellStyle.UpdateInheritedFormatingProperties(CellStyles, ParagraphStyles, configuration);
                    }

                    UpdateUndeterminedProperties(baseCellStyle);
                }
            }
            Updated = true;
        }
    }

    /// <summary>
    /// Looks up BasedOn first as a dictionary key, then as the Self or Name of any entry.
    /// "$ID/[None]" yields null only when no entry matched it; any other unmatched name throws.
    /// </summary>
    private CellStyle FindBaseCellStyle(Dictionary<string, CellStyle> CellStyles)
    {
        if (CellStyles.ContainsKey(BasedOn))
        {
            return CellStyles[BasedOn];
        }

        foreach (KeyValuePair<string, CellStyle> styleEntry in CellStyles)
        {
            if (styleEntry.Value.Self == BasedOn || styleEntry.Value.Name == BasedOn)
            {
                return styleEntry.Value;
            }
        }

        if (BasedOn == "$ID/[None]")
        {
            return null;
        }

        throw new ApplicationException("Base style not found.");
    }

    /// <summary>
    /// Same lookup as FindBaseCellStyle, over paragraph styles, but every unmatched name throws.
    /// </summary>
    private Style FindBaseParagraphStyle(Dictionary<string, Style> ParagraphStyles)
    {
        if (ParagraphStyles.ContainsKey(AppliedParagraphStyle))
        {
            return ParagraphStyles[AppliedParagraphStyle];
        }

        foreach (KeyValuePair<string, Style> styleEntry in ParagraphStyles)
        {
            if (styleEntry.Value.Self == AppliedParagraphStyle || styleEntry.Value.Name == AppliedParagraphStyle)
            {
                return styleEntry.Value;
            }
        }

        throw new ApplicationException("Base style not found.");
    }

    /// <summary>
    /// Enum values are written with ToString so that DeserializeFromStream can read them back with
    /// Enum.Parse.
    /// </summary>
    internal void SerializeToStream(XmlTextWriter dest)
    {
        dest.WriteStartElement("CellStyle");

        dest.WriteAttributeString("AppliedParagraphStyle", AppliedParagraphStyle);
        dest.WriteAttributeString("BasedOn", BasedOn);
        dest.WriteAttributeString("InterpretedBold", InterpretedBold.ToString());
        dest.WriteAttributeString("InterpretedItalic", InterpretedItalic.ToString());
        dest.WriteAttributeString("InterpretedUnderline", InterpretedUnderline.ToString());
        dest.WriteAttributeString("Name", Name);
        dest.WriteAttributeString("Self", Self);
        dest.WriteAttributeString("Updated", Updated.ToString());

        dest.WriteFullEndElement();
    }

    private CellStyle()
        : base()
    {
    }

    /// <summary>
    /// Returns null, reading nothing, unless the reader is on a CellStyle element. Attributes are
    /// fetched by name, so their order in the stream does not matter.
    /// </summary>
    internal static CellStyle DeserializeFromStream(XmlTextReader orig)
    {
        if (orig.Name != "CellStyle")
        {
            return null;
        }
        CellStyle result = new CellStyle();

        orig.MoveToAttribute("AppliedParagraphStyle");
        result.AppliedParagraphStyle = orig.Value;
        orig.MoveToAttribute("BasedOn");
        result.BasedOn = orig.Value;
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
        orig.MoveToAttribute("Updated");
        result.Updated  = bool.Parse(orig.Value);

        // SerializeToStream always writes a separate end tag, so one Read and then ReadEndElement
        // consume the whole element.
        orig.Read();
        orig.ReadEndElement();
        return result;
    }
}

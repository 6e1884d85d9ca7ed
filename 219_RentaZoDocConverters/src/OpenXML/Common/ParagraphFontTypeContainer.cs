/*
 * Gathers the run font names that rFonts elements declare in a paragraph and can write them back
 * into the paragraph's run properties. Each of the eight slots keeps a name only while every value
 * written to it agrees; a second, different value makes it read as null for good. Containers are
 * filled by scanning a trans-unit tree or one tag, merged through the copy helpers, and then
 * applied by IntroduceMissingFonts. Because each write to a slot counts, the order in which
 * containers are filled and merged decides which slots stay readable.
 */
using System.Collections.Generic;
using System.Text;

namespace RentaZo.DocConverters.OpenXML.Common
{
  public class ParagraphFontTypeContainer
  {
    /// <summary>
    /// One font slot whose name is readable until a different value has been written to it.
    /// </summary>
    public class FontTypeDeclaration
    {
      /// <summary>
      /// Last value written, kept even after the slot turns ambiguous.
      /// </summary>
      private string fontName;
      /// <summary>
      /// Number of real changes. Writing the value the slot already holds does not count, and the
      /// count never goes down.
      /// </summary>
      private int nameSetCount;
      /// <summary>
      /// Internal, so only code in this assembly creates slots; the container's fields do so for
      /// all eight.
      /// </summary>
      internal FontTypeDeclaration()
      { }

      public string FontName
      {
        get
        {
          // Trace: a write of "Arial" gives count 1 and "Arial" is read back; a second "Arial"
          // changes nothing; then "Calibri" gives count 2 and the getter returns null from then
          // on, even if "Arial" is written again later.
          return this.nameSetCount > 1 ? null : this.fontName;
        }
        set
        {
          // A first write of null to a fresh slot also returns here, so it leaves the count at
          // zero.
          if (this.fontName == value)
            return;
          this.fontName = value;
          ++this.nameSetCount;
        }
      }
    }

    /// <summary>
    /// The eight slots are filled from the rFonts attributes ascii, hAnsi, eastAsia and cs, plus
    /// their Theme variants; the CS theme attribute is looked up as the lowercase "cstheme".
    /// </summary>
    public ParagraphFontTypeContainer.FontTypeDeclaration Ascii = new ParagraphFontTypeContainer.FontTypeDeclaration();
    public ParagraphFontTypeContainer.FontTypeDeclaration HAnsi = new ParagraphFontTypeContainer.FontTypeDeclaration();
    public ParagraphFontTypeContainer.FontTypeDeclaration EA = new ParagraphFontTypeContainer.FontTypeDeclaration();
    public ParagraphFontTypeContainer.FontTypeDeclaration CS = new ParagraphFontTypeContainer.FontTypeDeclaration();
    public ParagraphFontTypeContainer.FontTypeDeclaration AsciiTheme = new ParagraphFontTypeContainer.FontTypeDeclaration();
    public ParagraphFontTypeContainer.FontTypeDeclaration HAnsiTheme = new ParagraphFontTypeContainer.FontTypeDeclaration();
    public ParagraphFontTypeContainer.FontTypeDeclaration EATheme = new ParagraphFontTypeContainer.FontTypeDeclaration();
    public ParagraphFontTypeContainer.FontTypeDeclaration CSTheme = new ParagraphFontTypeContainer.FontTypeDeclaration();

    /// <summary>
    /// True when every slot reads as null or empty, so slots made ambiguous by conflicting values
    /// count as not set.
    /// </summary>
    public bool FontTypesAreNotSet
    {
      get
      {
        return string.IsNullOrEmpty(this.Ascii.FontName) && string.IsNullOrEmpty(this.HAnsi.FontName) && (string.IsNullOrEmpty(this.EA.FontName) && string.IsNullOrEmpty(this.CS.FontName)) && (string.IsNullOrEmpty(this.AsciiTheme.FontName) && string.IsNullOrEmpty(this.HAnsiTheme.FontName) && (string.IsNullOrEmpty(this.EATheme.FontName) && string.IsNullOrEmpty(this.CSTheme.FontName)));
      }
    }

    /// <summary>
    /// Starts from a fresh container and lets the recursive scan fill it, so conflicting rFonts
    /// values in the tree leave their slots null.
    /// </summary>
    public static ParagraphFontTypeContainer GetFontTypes(List<ITransUnitObject> list)
    {
      ParagraphFontTypeContainer fontTypeContainer = new ParagraphFontTypeContainer();
      ParagraphFontTypeContainer.UpdateFontTypes(list, fontTypeContainer);
      return fontTypeContainer;
    }

    /// <summary>
    /// Depth-first walk over the tree. Each rFonts element found writes its attributes into the
    /// matching slots, so two rFonts elements that disagree on a slot make that slot ambiguous.
    /// </summary>
    private static void UpdateFontTypes(List<ITransUnitObject> list, ParagraphFontTypeContainer container)
    {
      foreach (ITransUnitObject transUnitObject in list)
      {
        TransUnitElement unitElement = transUnitObject as TransUnitElement;
        if (unitElement != null)
        {
          // An element with a w:rStyle child ends the scan of this list, so its later siblings are
          // skipped. The caller's own loop still goes on with its remaining elements.
          if (unitElement.HasChild("w:rStyle"))
            return;
          if (unitElement.LocalName == "rFonts")
          {
            string attributeValue;
            if (unitElement.HasAttribute("ascii", true))
            {
              attributeValue = unitElement.GetAttributeValue("ascii", true);
              container.Ascii.FontName = attributeValue;
            }
            if (unitElement.HasAttribute("hAnsi", true))
            {
              attributeValue = unitElement.GetAttributeValue("hAnsi", true);
              container.HAnsi.FontName = attributeValue;
            }
            if (unitElement.HasAttribute("cs", true))
            {
              attributeValue = unitElement.GetAttributeValue("cs", true);
              container.CS.FontName = attributeValue;
            }
            if (unitElement.HasAttribute("eastAsia", true))
            {
              attributeValue = unitElement.GetAttributeValue("eastAsia", true);
              container.EA.FontName = attributeValue;
            }
            if (unitElement.HasAttribute("asciiTheme", true))
            {
              attributeValue = unitElement.GetAttributeValue("asciiTheme", true);
              container.AsciiTheme.FontName = attributeValue;
            }
            if (unitElement.HasAttribute("hAnsiTheme", true))
            {
              attributeValue = unitElement.GetAttributeValue("hAnsiTheme", true);
              container.HAnsiTheme.FontName = attributeValue;
            }
            if (unitElement.HasAttribute("cstheme", true))
            {
              attributeValue = unitElement.GetAttributeValue("cstheme", true);
              container.CSTheme.FontName = attributeValue;
            }
            if (unitElement.HasAttribute("eastAsiaTheme", true))
            {
              attributeValue = unitElement.GetAttributeValue("eastAsiaTheme", true);
              container.EATheme.FontName = attributeValue;
            }
          }
          // The walk descends into every element, including the rFonts element itself, after its
          // attributes have been read.
          ParagraphFontTypeContainer.UpdateFontTypes(unitElement.Childs, container);
        }
      }
    }

    /// <summary>
    /// Walks the tree and gives each rFonts element the font attributes it lacks, using the
    /// container's readable slots. Ambiguous slots are never written, and an attribute that is
    /// already present is kept.
    /// </summary>
    public static void IntroduceMissingFonts(List<ITransUnitObject> list, ParagraphFontTypeContainer container)
    {
      for (int index = 0; index < list.Count; ++index)
      {
        ITransUnitObject transUnitObject = list[index];
        TransUnitElement unitElement = transUnitObject as TransUnitElement;
        if (unitElement != null)
        {
          // The w:rFonts child appended below is reached later, when this element's children are
          // walked, and is filled there.
          if (unitElement.LocalName == "rPr")
          {
            // A run that has a w:rStyle child stops the walk of this list, so no fonts are added
            // to it or to the elements after it.
            if (unitElement.HasChild("w:rStyle"))
              return;
            if (!unitElement.HasChild("w:rFonts"))
              unitElement.Childs.Add((ITransUnitObject) new TransUnitElement("w:rFonts", (string) null, true, (string) null));
          }
          // flag1 marks an rFonts element for removal. It stays true only when none of the moves
          // reports true and the element ends with no attributes at all.
          bool flag1 = unitElement.LocalName == "rFonts";
          if (unitElement.LocalName == "rFonts")
          {
            if (!unitElement.HasAttribute("ascii", true) && container.Ascii.FontName != null)
              unitElement.AddAttribute(new TransUnitAttribute("w:ascii", (string) null, container.Ascii.FontName));
            if (!unitElement.HasAttribute("hAnsi", true) && container.HAnsi.FontName != null)
              unitElement.AddAttribute(new TransUnitAttribute("w:hAnsi", (string) null, container.HAnsi.FontName));
            if (!unitElement.HasAttribute("cs", true) && container.CS.FontName != null)
              unitElement.AddAttribute(new TransUnitAttribute("w:cs", (string) null, container.CS.FontName));
            if (!unitElement.HasAttribute("eastAsia", true) && container.EA.FontName != null)
              unitElement.AddAttribute(new TransUnitAttribute("w:eastAsia", (string) null, container.EA.FontName));
            if (!unitElement.HasAttribute("asciiTheme", true) && container.AsciiTheme.FontName != null)
              unitElement.AddAttribute(new TransUnitAttribute("w:asciiTheme", (string) null, container.AsciiTheme.FontName));
            if (!unitElement.HasAttribute("hAnsiTheme", true) && container.HAnsiTheme.FontName != null)
              unitElement.AddAttribute(new TransUnitAttribute("w:hAnsiTheme", (string) null, container.HAnsiTheme.FontName));
            if (!unitElement.HasAttribute("cstheme", true) && container.CSTheme.FontName != null)
              unitElement.AddAttribute(new TransUnitAttribute("w:cstheme", (string) null, container.CSTheme.FontName));
            if (!unitElement.HasAttribute("eastAsiaTheme", true) && container.EATheme.FontName != null)
              unitElement.AddAttribute(new TransUnitAttribute("w:eastAsiaTheme", (string) null, container.EATheme.FontName));
            // Because && short-circuits, the moves run in this order only until one returns true;
            // the attributes after that one are not moved.
            bool flag2 = flag1 && !unitElement.moveAttributeToTheEnd("ascii");
            bool flag3 = flag2 && !unitElement.moveAttributeToTheEnd("hAnsi");
            bool flag4 = flag3 && !unitElement.moveAttributeToTheEnd("cs");
            bool flag5 = flag4 && !unitElement.moveAttributeToTheEnd("eastAsia");
            bool flag6 = flag5 && !unitElement.moveAttributeToTheEnd("asciiTheme");
            bool flag7 = flag6 && !unitElement.moveAttributeToTheEnd("hAnsiTheme");
            bool flag8 = flag7 && !unitElement.moveAttributeToTheEnd("cstheme");
            flag1 = flag8 && !unitElement.moveAttributeToTheEnd("eastAsiaTheme");
            if (flag1 && unitElement.Attributes.Count > 0)
              flag1 = false;
          }
          // Removed elements are not walked. Decrementing the index lets the loop look next at the
          // element that moved into the freed slot: after removing index 2, the next step checks
          // index 2 again.
          if (flag1)
          {
            list.Remove(transUnitObject);
            --index;
          }
          else
            ParagraphFontTypeContainer.IntroduceMissingFonts(unitElement.Childs, container);
        }
      }
    }

    /// <summary>
    /// Fills only the slots of toUpdate that read as null. A slot that is null because it is
    /// ambiguous stays null, since a new write only raises its count. If copyFrom's value equals
    /// the stored one, nothing changes.
    /// </summary>
    public static void OverwriteNotDeterminedFontTypes(ParagraphFontTypeContainer toUpdate, ParagraphFontTypeContainer copyFrom)
    {
      if (toUpdate.Ascii.FontName == null)
        toUpdate.Ascii.FontName = copyFrom.Ascii.FontName;
      if (toUpdate.HAnsi.FontName == null)
        toUpdate.HAnsi.FontName = copyFrom.HAnsi.FontName;
      if (toUpdate.CS.FontName == null)
        toUpdate.CS.FontName = copyFrom.CS.FontName;
      if (toUpdate.EA.FontName == null)
        toUpdate.EA.FontName = copyFrom.EA.FontName;
      if (toUpdate.AsciiTheme.FontName == null)
        toUpdate.AsciiTheme.FontName = copyFrom.AsciiTheme.FontName;
      if (toUpdate.HAnsiTheme.FontName == null)
        toUpdate.HAnsiTheme.FontName = copyFrom.HAnsiTheme.FontName;
      if (toUpdate.CSTheme.FontName == null)
        toUpdate.CSTheme.FontName = copyFrom.CSTheme.FontName;
      if (toUpdate.EATheme.FontName != null)
        return;
      toUpdate.EATheme.FontName = copyFrom.EATheme.FontName;
    }

    /// <summary>
    /// Copies all eight slots through the counting setter, so this does not simply overwrite them.
    /// If toUpdate holds "Arial" and copyFrom reads "Calibri" or null, the slot in toUpdate becomes
    /// ambiguous.
    /// </summary>
    public static void SetFontTypes(ParagraphFontTypeContainer toUpdate, ParagraphFontTypeContainer copyFrom)
    {
      toUpdate.Ascii.FontName = copyFrom.Ascii.FontName;
      toUpdate.HAnsi.FontName = copyFrom.HAnsi.FontName;
      toUpdate.CS.FontName = copyFrom.CS.FontName;
      toUpdate.EA.FontName = copyFrom.EA.FontName;
      toUpdate.AsciiTheme.FontName = copyFrom.AsciiTheme.FontName;
      toUpdate.HAnsiTheme.FontName = copyFrom.HAnsiTheme.FontName;
      toUpdate.CSTheme.FontName = copyFrom.CSTheme.FontName;
      toUpdate.EATheme.FontName = copyFrom.EATheme.FontName;
    }

    /// <summary>
    /// Handles the slots in four groups: ascii, hAnsi, cs and eastAsia, each with its theme slot.
    /// Each group is copied from the non-null defaults in list order until one default gives the
    /// group a non-null name or theme. Example: defaults [A with no ascii, B with ascii "Arial", C
    /// with ascii "Times"] leave Ascii as "Arial", and C is ignored for that group.
    /// </summary>
    public static void SetFontTypes(ParagraphFontTypeContainer toUpdate, List<ParagraphFontTypeContainer> defaultFonts)
    {
      bool flag1 = false;
      bool flag2 = false;
      bool flag3 = false;
      bool flag4 = false;
      foreach (ParagraphFontTypeContainer defaultFont in defaultFonts)
      {
        if (defaultFont != null)
        {
          if (!flag1)
          {
            toUpdate.Ascii.FontName = defaultFont.Ascii.FontName;
            toUpdate.AsciiTheme.FontName = defaultFont.AsciiTheme.FontName;
            if (defaultFont.Ascii.FontName != null || defaultFont.AsciiTheme.FontName != null)
              flag1 = true;
          }
          if (!flag2)
          {
            toUpdate.HAnsi.FontName = defaultFont.HAnsi.FontName;
            toUpdate.HAnsiTheme.FontName = defaultFont.HAnsiTheme.FontName;
            if (defaultFont.HAnsi.FontName != null || defaultFont.HAnsiTheme.FontName != null)
              flag2 = true;
          }
          if (!flag3)
          {
            toUpdate.CS.FontName = defaultFont.CS.FontName;
            toUpdate.CSTheme.FontName = defaultFont.CSTheme.FontName;
            if (defaultFont.CS.FontName != null || defaultFont.CSTheme.FontName != null)
              flag3 = true;
          }
          if (!flag4)
          {
            toUpdate.EA.FontName = defaultFont.EA.FontName;
            toUpdate.EATheme.FontName = defaultFont.EATheme.FontName;
            if (defaultFont.EA.FontName != null || defaultFont.EATheme.FontName != null)
              flag4 = true;
          }
        }
      }
    }

    /// <summary>
    /// Reads only a tag named rFonts. Any other tag gives a container whose slots all read null, so
    /// FontTypesAreNotSet is true for it.
    /// </summary>
    internal static ParagraphFontTypeContainer GetFontTypes(OpenXMLTag tue)
    {
      ParagraphFontTypeContainer fontTypeContainer = new ParagraphFontTypeContainer();
      if (tue.TagName == "rFonts")
      {
        string attribute;
        if (tue.HasAttribute("ascii"))
        {
          attribute = tue.GetAttribute("ascii");
          fontTypeContainer.Ascii.FontName = attribute;
        }
        if (tue.HasAttribute("hAnsi"))
        {
          attribute = tue.GetAttribute("hAnsi");
          fontTypeContainer.HAnsi.FontName = attribute;
        }
        if (tue.HasAttribute("cs"))
        {
          attribute = tue.GetAttribute("cs");
          fontTypeContainer.CS.FontName = attribute;
        }
        if (tue.HasAttribute("eastAsia"))
        {
          attribute = tue.GetAttribute("eastAsia");
          fontTypeContainer.EA.FontName = attribute;
        }
        if (tue.HasAttribute("asciiTheme"))
        {
          attribute = tue.GetAttribute("asciiTheme");
          fontTypeContainer.AsciiTheme.FontName = attribute;
        }
        if (tue.HasAttribute("hAnsiTheme"))
        {
          attribute = tue.GetAttribute("hAnsiTheme");
          fontTypeContainer.HAnsiTheme.FontName = attribute;
        }
        if (tue.HasAttribute("cstheme"))
        {
          attribute = tue.GetAttribute("cstheme");
          fontTypeContainer.CSTheme.FontName = attribute;
        }
        if (tue.HasAttribute("eastAsiaTheme"))
        {
          attribute = tue.GetAttribute("eastAsiaTheme");
          fontTypeContainer.EATheme.FontName = attribute;
        }
      }
      return fontTypeContainer;
    }

    /// <summary>
    /// Copies Ascii to HAnsi or HAnsi to Ascii, whichever is null, and does the same for the two
    /// theme slots. When both slots of a pair are set, or both are null, the pair is left as it is.
    /// </summary>
    public void MatchAsciiAndHAnsi()
    {
      if (this.Ascii.FontName != null && this.HAnsi.FontName == null)
        this.HAnsi.FontName = this.Ascii.FontName;
      if (this.Ascii.FontName == null && this.HAnsi.FontName != null)
        this.Ascii.FontName = this.HAnsi.FontName;
      if (this.AsciiTheme.FontName != null && this.HAnsiTheme.FontName == null)
        this.HAnsiTheme.FontName = this.AsciiTheme.FontName;
      if (this.AsciiTheme.FontName != null || this.HAnsiTheme.FontName == null)
        return;
      this.AsciiTheme.FontName = this.HAnsiTheme.FontName;
    }
  }
}

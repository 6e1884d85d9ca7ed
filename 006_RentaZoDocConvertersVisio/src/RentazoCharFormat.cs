/*
 * Splits an Aspose.Diagram Char into InterpretedFormatting (bold, italic, underline, subscript and
 * superscript) and NonInterpretedFormatting (the other copied properties), and builds a new Char
 * from the two parts. Reading uses bit masks on Char.Style and Char.Pos, plus enum and BOOL
 * mappings that throw on values outside their lists. Writing runs the interpreted step first and
 * the non-interpreted step second, because only that order keeps the small-caps bit and the normal
 * position.
 */
using Aspose.Diagram;


namespace RentaZo.DocConverters.Visio
{
  /// <summary>
  /// This class corresponds with the Aspose.Diagram.Char class.
  /// This class contains the interpreted and non-interpreted properties
  /// of an Aspose.Diagram.Char object, which are accessible and modifyable
  /// from this handler class.
  /// </summary>
  public class RentazoCharFormat
  {
    public readonly InterpretedFormatting Interpreted;
    public readonly NonInterpretedFormatting NonInterpreted;
    public RentazoCharFormat(Char asposeCharFormat)
    {

      Interpreted = getInterpreted(asposeCharFormat);
      // Only a Pos of exactly Normal gives true; Undef and every other value give false.
      bool normalPositionValue = asposeCharFormat.Pos.Value == PosValue.Normal ? true : false;
      // Style bit 0b1000 is kept as small caps, apart from the bold, italic and underline bits
      // that getInterpreted reads.
      bool smallCaps = ((int)asposeCharFormat.Style.Value & 0b1000) != 0 ? true : false;
      // A FontScale of double.MinValue is stored as 1 and an empty Color as "Themed". Three-state
      // BOOL cells become nullable bools, with Undef as null.
      NonInterpreted = new NonInterpretedFormatting(
        asposeCharFormat.ComplexScriptSize.Value,
        asposeLocalizeFontValueMappingToRentazo(asposeCharFormat.LocalizeFont.Value),
        asposeCharFormat.AsianFont.Value,
        asposeCharFormat.ColorTrans.Value,
        asposeCharFormat.Letterspace.Value,
        asposeBoolMappingToRentazo(asposeCharFormat.UseVertical.Value),
        asposeBoolMappingToRentazo(asposeCharFormat.RTLText.Value),
        asposeBoolMappingToRentazo(asposeCharFormat.DoubleStrikethrough.Value),
        asposeBoolMappingToRentazo(asposeCharFormat.Strikethru.Value),
        asposeCharFormat.Perpendicular.Value,
        asposeBoolMappingToRentazo(asposeCharFormat.Highlight.Value),
        asposeCharFormat.ComplexScriptFont.Value,
        asposeBoolMappingToRentazo(asposeCharFormat.Overline.Value),
        asposeCharFormat.Size.Value,
        asposeCharFormat.Locale.Value,
        asposeCharFormat.FontScale.Value == double.MinValue ? 1 : asposeCharFormat.FontScale.Value,
        asposeCaseValueMappingToRentazo(asposeCharFormat.Case.Value),
        asposeCharFormat.Color.Value == "" ? "Themed" : asposeCharFormat.Color.Value,
        asposeCharFormat.Font.Value,
        asposeBoolMappingToRentazo(asposeCharFormat.Del),
        asposeBoolMappingToRentazo(asposeCharFormat.DblUnderline.Value),
        asposeCharFormat.LangID.Value,
        normalPositionValue,
        smallCaps
      );
    }

    public RentazoCharFormat(InterpretedFormatting interpreted, NonInterpretedFormatting nonInterpreted)
    {
      Interpreted = interpreted;
      NonInterpreted = nonInterpreted;
    }

    /// <summary>
    /// Fills a new Char in a fixed order. The interpreted step resets Pos and assigns Style
    /// outright, so the non-interpreted step must follow it: it ORs in small caps and sets Normal
    /// only while Pos is still Undef. The key is assigned to IX after both steps.
    /// </summary>
    public Aspose.Diagram.Char CreateAsposeFormatWithKey(int key)
    {
      Char newAsposeCharFormat = new Char();
      this.putBackInterpretedInAsposeChar(Interpreted, newAsposeCharFormat);
      putBackNonInterpretedInAsposeChar(NonInterpreted, newAsposeCharFormat);
      newAsposeCharFormat.IX = key;
      return newAsposeCharFormat;
    }
    /// <summary>
    /// Copies each non-interpreted value back through the reverse mappings, so a null nullable bool
    /// becomes Undef again.
    /// </summary>
    private void putBackNonInterpretedInAsposeChar(NonInterpretedFormatting nonInterpreted, Aspose.Diagram.Char newAsposeFormat)
    {
      newAsposeFormat.ComplexScriptSize.Value = nonInterpreted.ComplexScriptSize;
      newAsposeFormat.LocalizeFont.Value = rentazoLocalizeFontMappingToAspose(nonInterpreted.LocalizeFontVal);
      newAsposeFormat.AsianFont.Value = nonInterpreted.AsianFont;
      newAsposeFormat.ColorTrans.Value = nonInterpreted.ColorTrans;
      newAsposeFormat.Letterspace.Value = nonInterpreted.Letterspace;
      newAsposeFormat.UseVertical.Value = rentazoBoolMappingToAspose(nonInterpreted.UseVertical);
      newAsposeFormat.RTLText.Value = rentazoBoolMappingToAspose(nonInterpreted.RTLText);
      newAsposeFormat.DoubleStrikethrough.Value = rentazoBoolMappingToAspose(nonInterpreted.DoubleStrikethrough);
      newAsposeFormat.Strikethru.Value = rentazoBoolMappingToAspose(nonInterpreted.Strikethru);
      newAsposeFormat.Perpendicular.Value = nonInterpreted.Perpendicular;
      newAsposeFormat.Highlight.Value = rentazoBoolMappingToAspose(nonInterpreted.Highlight);
      newAsposeFormat.ComplexScriptFont.Value = nonInterpreted.ComplexScriptFont;
      newAsposeFormat.Overline.Value = rentazoBoolMappingToAspose(nonInterpreted.Overline);
      newAsposeFormat.Size.Value = nonInterpreted.Size;
      newAsposeFormat.Locale.Value = nonInterpreted.Locale;
      newAsposeFormat.FontScale.Value = nonInterpreted.FontScale;
      // Pos keeps a sub or super position the interpreted step wrote.
      if (nonInterpreted.NormalPosition && newAsposeFormat.Pos.Value == PosValue.Undef)
      {
        newAsposeFormat.Pos.Value = PosValue.Normal;
      }
      newAsposeFormat.Case.Value = rentazoCaseValueMappingToAspose(nonInterpreted.Case);
      // The bit is only ORed in, so a false SmallCaps leaves Style exactly as the interpreted step
      // set it.
      if (nonInterpreted.SmallCaps)
      {
        newAsposeFormat.Style.Value |= StyleValue.Smallcaps;
      }
      newAsposeFormat.Color.Value = nonInterpreted.Color;
      newAsposeFormat.Font.Value = nonInterpreted.Font;
      // Del is written as a BOOL directly, not through a Value cell, matching how the constructor
      // reads it.
      newAsposeFormat.Del = rentazoBoolMappingToAspose(nonInterpreted.Del);
      newAsposeFormat.DblUnderline.Value = rentazoBoolMappingToAspose(nonInterpreted.DblUnderline);
      newAsposeFormat.LangID.Value = nonInterpreted.LangID;
    }

    public void putBackInterpretedInAsposeChar(InterpretedFormatting interpreted, Aspose.Diagram.Char newAsposeFormat)
    {
      newAsposeFormat.Pos.Value = PosValue.Undef;
      if (interpreted.Subscript == true)
      {
        newAsposeFormat.Pos.Value = PosValue.Sub;
      }
      // Superscript is checked after subscript, so when both are true Pos ends as Super.
      if (interpreted.Superscript == true)
      {
        newAsposeFormat.Pos.Value = PosValue.Super;
      }
      if (newAsposeFormat.Style.Value != StyleValue.Undef)
      {
        newAsposeFormat.Style.Value &= ~StyleValue.Undef;
      }
      // Style is built from 1 for bold, 2 for italic and 4 for underline, so bold with underline
      // gives 5; the assignment replaces any earlier Style value.
      int multiplierByte = 0;
      if (interpreted.Bold == true)
      {
        multiplierByte += 1;
      }
      if (interpreted.Italic == true)
      {
        multiplierByte += 2;
      }
      if (interpreted.Underline == true)
      {
        multiplierByte += 4;
      }
      newAsposeFormat.Style.Value = (StyleValue)multiplierByte;
    }

    /// <summary>
    /// The masks mirror putBackInterpretedInAsposeChar: Style bits 1, 2 and 4 give bold, italic and
    /// underline, Pos bit 0b0010 gives subscript and Pos bit 0b0001 gives superscript.
    /// </summary>
    private InterpretedFormatting getInterpreted(Char asposeCharFormat)
    {
      return new InterpretedFormatting(
        ((int)asposeCharFormat.Style.Value & 0b0001) != 0 ? true : false,
        ((int)asposeCharFormat.Style.Value & 0b0010) != 0 ? true : false,
        ((int)asposeCharFormat.Style.Value & 0b0100) != 0 ? true : false,
        ((int)asposeCharFormat.Pos.Value & 0b0010) != 0 ? true : false,
        ((int)asposeCharFormat.Pos.Value & 0b0001) != 0 ? true : false
      );
    }

    /// <summary>
    /// Each defined case maps to its Aspose counterpart; anything else, including Undefined, yields
    /// Undef.
    /// </summary>
    private CaseValue rentazoCaseValueMappingToAspose(NonInterpretedFormatting.CaseValues rentazoCV)
    {
      if (rentazoCV == NonInterpretedFormatting.CaseValues.AllCapitalLetters)
        return CaseValue.AllCaps;
      else if (rentazoCV == NonInterpretedFormatting.CaseValues.InitialCapitalLettersOnly)
        return CaseValue.InitCap;
      else if (rentazoCV == NonInterpretedFormatting.CaseValues.NormalCase)
        return CaseValue.Normal;
      else return CaseValue.Undef;
    }
    /// <summary>
    /// Null maps to Undef, so a three-state value read by the constructor keeps its undefined state
    /// when written back.
    /// </summary>
    private Aspose.Diagram.BOOL rentazoBoolMappingToAspose(bool? rentazoBool)
    {
      if (rentazoBool == true)
        return Aspose.Diagram.BOOL.True;
      else if (rentazoBool == false)
        return Aspose.Diagram.BOOL.False;
      else return Aspose.Diagram.BOOL.Undef;
    }
    private Aspose.Diagram.LocalizeFontValue rentazoLocalizeFontMappingToAspose(NonInterpretedFormatting.LocalizeFont rentaZoLocalize)
    {
      LocalizeFontValue aspLocalize = LocalizeFontValue.Undef;

      if (rentaZoLocalize == NonInterpretedFormatting.LocalizeFont.AlwaysLocalize)
        aspLocalize = LocalizeFontValue.Yes;
      if (rentaZoLocalize == NonInterpretedFormatting.LocalizeFont.Undefined)
        aspLocalize = LocalizeFontValue.NoLocUnlessSymbolFont;
      if (rentaZoLocalize == NonInterpretedFormatting.LocalizeFont.NeverLocalize)
        aspLocalize = LocalizeFontValue.No;

      return aspLocalize;
    }

    /// <summary>
    /// Any LocalizeFontValue outside the four listed cases throws, which stops the format from
    /// being built.
    /// </summary>
    private NonInterpretedFormatting.LocalizeFont asposeLocalizeFontValueMappingToRentazo(LocalizeFontValue asposeLFV)
    {
      NonInterpretedFormatting.LocalizeFont LocalizeFont = NonInterpretedFormatting.LocalizeFont.Undefined;
      switch (asposeLFV)
      {
        case LocalizeFontValue.Yes: LocalizeFont = NonInterpretedFormatting.LocalizeFont.AlwaysLocalize; break;
        case LocalizeFontValue.No: LocalizeFont = NonInterpretedFormatting.LocalizeFont.NeverLocalize; break;
        case LocalizeFontValue.NoLocUnlessSymbolFont: LocalizeFont = NonInterpretedFormatting.LocalizeFont.LocalizeOnlyArialSymbol; break;
        case LocalizeFontValue.Undef: LocalizeFont = NonInterpretedFormatting.LocalizeFont.Undefined; break;
        default: throw new System.Exception("Invalid incoming value for localizeFontValue type!");
      }
      return LocalizeFont;
    }

    /// <summary>
    /// Any BOOL other than False, True or Undef throws instead of being guessed.
    /// </summary>
    private bool? asposeBoolMappingToRentazo(Aspose.Diagram.BOOL asposeBOOL)
    {
      switch (asposeBOOL)
      {
        case Aspose.Diagram.BOOL.False: return false;
        case Aspose.Diagram.BOOL.True: return true;
        case Aspose.Diagram.BOOL.Undef: return null;
        default: throw new System.Exception("Invalid incoming value for BOOL type!");
      }
    }
    /// <summary>
    /// Any CaseValue outside the four listed cases throws, which stops the constructor.
    /// </summary>
    private NonInterpretedFormatting.CaseValues asposeCaseValueMappingToRentazo(CaseValue asposeCV)
    {
      NonInterpretedFormatting.CaseValues caseValue = NonInterpretedFormatting.CaseValues.Undefined;
      switch (asposeCV)
      {
        case CaseValue.AllCaps: caseValue = NonInterpretedFormatting.CaseValues.AllCapitalLetters; break;
        case CaseValue.InitCap: caseValue = NonInterpretedFormatting.CaseValues.InitialCapitalLettersOnly; break;
        case CaseValue.Normal: caseValue = NonInterpretedFormatting.CaseValues.NormalCase; break;
        case CaseValue.Undef: caseValue = NonInterpretedFormatting.CaseValues.Undefined; break;
        default: throw new System.Exception("Invalid incoming value for caseValue type!");
      }
      return caseValue;
    }
  }
}

/*
 * Holds the settings of one pixel-length rule: a pattern, a font given by face, style and size
 * with its unit, and a length limit with its own unit, each a plain property over a private field.
 * Font size and length limit are kept as strings, not numbers. Two instances are equal when all
 * seven properties match, and the hash code XORs the same seven values so that equal objects hash
 * alike.
 */
using System;
using System.Xml.Serialization;
using System.Drawing;
using System.Text.RegularExpressions;

using RentaZo.Common;
using RentaZo.Common.Resources;
using RentaZo.CoreStructures;

namespace RentaZo.QA {
  [Serializable]
  public class PixelLengthRuleOptions : IEquatable<PixelLengthRuleOptions> {

    /// <summary>
    /// Plain enum numbered from 0, so Regular is also the default style of a new instance.
    /// </summary>
    public enum FontStyle {
      Regular,
      Bold,
      Italic,
      BoldItalic
    }

    /// <summary>
    /// Shared by the font size and the length limit, so each of them carries its own unit.
    /// </summary>
    public enum SizeUnit {
      Point,
      Pixel,
      Millimeter,
      Inch,
      Twip
    }

    private string regex;

    private string fontFace;

    private FontStyle style;

    private string fontSize;

    private SizeUnit fontSizeUnit;

    private string lengthLimit;

    private SizeUnit lengthLimitUnit;

    public string Regex {
      get { return regex; }
      set { regex = value; }
    }

    public string FontFace {
      get { return fontFace; }
      set { fontFace = value; }
    }

    public FontStyle Style {
      get { return style; }
      set { style = value; }
    }

    public string FontSize {
      get { return fontSize; }
      set { fontSize = value; }
    }

    public SizeUnit FontSizeUnit {
      get { return fontSizeUnit; }
      set { fontSizeUnit = value; }
    }

    public string LengthLimit {
      get { return lengthLimit; }
      set { lengthLimit = value; }
    }

    public SizeUnit LengthLimitUnit {
      get { return lengthLimitUnit; }
      set { lengthLimitUnit = value; }
    }


    /// <summary>
    /// Calls Equals on this instance's Regex, FontFace, FontSize and LengthLimit, so each must be
    /// non-null here or the call throws NullReferenceException; a null value on the other object
    /// only gives false.
    /// </summary>
    public bool Equals( PixelLengthRuleOptions obj ) {

      if ( obj == null )
        return false;
      else {

        if ( this.Regex.Equals( obj.Regex ) && this.FontFace.Equals( obj.FontFace )
          && this.Style.Equals( obj.Style ) && this.FontSize.Equals( obj.FontSize )
          && this.FontSizeUnit.Equals( obj.FontSizeUnit ) && this.LengthLimit.Equals( obj.LengthLimit )
          && this.LengthLimitUnit.Equals( obj.LengthLimitUnit ) )
          return true;
        else
          return false;

      }

    }

    /// <summary>
    /// Any object that is not a PixelLengthRuleOptions becomes null through the as cast and so
    /// compares false.
    /// </summary>
    public override bool Equals( object obj ) {
      return Equals( obj as PixelLengthRuleOptions );
    }

    /// <summary>
    /// Has the same precondition as Equals: a null string property throws instead of adding a hash.
    /// </summary>
    public override int GetHashCode() {

      return Regex.GetHashCode() ^ FontFace.GetHashCode() ^ Style.GetHashCode() ^ FontSize.GetHashCode() ^ FontSizeUnit.GetHashCode() ^ LengthLimit.GetHashCode() ^ LengthLimitUnit.GetHashCode();
    }

  }

}

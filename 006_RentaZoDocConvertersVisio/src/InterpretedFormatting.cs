using Aspose.Diagram;

namespace RentaZo.DocConverters.Visio
{
  /// <summary>
  /// This class corresponds with the properties of the Aspose.Diagram.Char class.
  /// These properties are some of the text formattings which need special
  /// handling in rentaZo.
  /// </summary>
  public class InterpretedFormatting
  {
    /// <summary>
    /// These values are immutable. Subscript and Superscript can both be true, and then
    /// putBackInterpretedInAsposeChar writes Super.
    /// </summary>
    public readonly bool Bold;
    public readonly bool Italic;
    public readonly bool Underline;
    public readonly bool Subscript;
    public readonly bool Superscript;

    public InterpretedFormatting(
      bool bold,
      bool italic,
      bool underline,
      bool subscript,
      bool superscript)
    {
      Bold = bold;
      Italic = italic;
      Underline = underline;
      Subscript = subscript;
      Superscript = superscript;
    }
  }
}

using System;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.ExcelXmlIo;


namespace RentaZo.DocConverterFramework {
  /// <summary>
  /// This is a converter class that in each method will convert the old legacy types into the new ones.
  /// Now it is only important to the rentaZoXmlITagType to ExITagType convert. Others are structured in the same way in old and new structures.
  /// </summary>
  public static class RentaZoXmlITagTypeExtensions {

    /// <summary>
    /// A simple converter that converts the RentaZoXmlITagType value into ExITagType values
    /// e.g. the values don't really differ, it's just a transformation to avoid using old types
    /// </summary>
    /// <param name="value">The value we want to convert</param>
    /// <returns>The ExITagType value</returns>
    public static ExITagType ConvertToExITagType(this RentaZoXmlITagType value) {
      // Any value other than the three mapped ones throws and is not given a default.
      switch (value) {
        case RentaZoXmlITagType.Close: return ExITagType.Close;
        case RentaZoXmlITagType.Open: return ExITagType.Open;
        case RentaZoXmlITagType.OpenClose: return ExITagType.OpenClose;
        default:
          throw new Exception("Unable to convert RentaZoXmlITagType to ExITagType");
      }
    }
  }

  /// <summary>
  /// a copy of TRADOS InlineAttr, but it makes it also possible to handle attrs for inlinetags
  /// </summary>
  [Serializable]
  public sealed class ExAttr {
    public string Name;
    /// <summary>
    /// For TRADOS textHolder attribute storing.
    /// </summary>
    public int TextHolderSegment;
    public string Value;
    /// <summary>
    /// If set to true the attribute is distributed with filters rules, e.g. the sender is not interested in it, yet it is
    /// stored.
    /// </summary>
    public bool Filtered;

    public ExAttr() { }

    /// <summary>
    /// Copies only Name and Value. TextHolderSegment and Filtered keep their defaults, 0 and false.
    /// </summary>
    public ExAttr(RentaZoXmlAttr att) {
      this.Name = att.Name;
      this.Value = att.Value;
    }

    /// <summary>
    /// Field-by-field copy. The fields are all strings, an int and a bool, so the clone shares no
    /// mutable state.
    /// </summary>
    public ExAttr Clone() {
      ExAttr attr = new ExAttr();
      attr.Value = Value;
      attr.TextHolderSegment = TextHolderSegment;
      attr.Name = Name;
      attr.Filtered = Filtered;
      return attr;
    }
  }
}

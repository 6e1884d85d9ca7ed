/*
 * Serializable settings for a delimited-text import: encoding, delimiter, header and alternatives
 * handling, default values, and one FieldType per mapped column. EncodingObject and
 * OtherTypeObject pair a value with a name that ToString returns, and EncodingObject.Comparer
 * orders objects by that text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.Serialization;
using RentaZo.Termbase.Common;
using RentaZo.Languages;


namespace RentaZo.Termbase
{
  /// <summary>
  /// FieldType is a value type, so an element read from Fields is a copy; assign back to Fields[i]
  /// to change the stored entry.
  /// </summary>
  [Serializable()]
  public struct FieldType
  {
    public int ColumnIdx;
    public ImportType Type;
    public string Lang;
    public OtherTypeObject OtherObj;

    /// <summary>
    /// The getter builds a new Language from Lang on every read; setting null clears Lang.
    /// </summary>
    public Language LangObj
    {
      get
      {
        return new Language(Lang);
      }
      set
      {
        Lang = (value == null ? null : value.LangCode);
      }
    }
  }

  [Serializable()]
  public class TBImportConfiguration
  {
    public Encoding Encoding;
    public char Delimiter;
    public bool IsHeaderRow;
    public bool IsAlternatives;
    public bool UpdateBasedOnEntryIDs;
    public char AlternativeSeparator;
    public string DefaultUser;
    public string DefaultDomain;
    public string DefaultSubject;
    /// <summary>
    /// OnDeserializing runs before field values are read. Data saved before version 2 lacks this
    /// field and keeps true, while newer data overwrites it.
    /// </summary>
    [OptionalField(VersionAdded = 2)]
    public bool AlwaysParseWildcards;
    
    [OnDeserializing()]
    public void OnDeserializing(StreamingContext sc)
    {
      AlwaysParseWildcards = true;
    }

    /// <summary>
    /// Starts empty rather than null, so a new configuration has no mapped columns.
    /// </summary>
    public FieldType[] Fields = new FieldType[0];
  }

  public class EncodingObject
  {
    public string Name;
    public Encoding Encoding;
    public int Supported;

    public class Comparer : System.Collections.IComparer
    {
      public int Compare(object a, object b)
      {
        // Compares ToString results with culture-sensitive string.Compare, which for both classes
        // here is their Name.
        return string.Compare(a.ToString(), b.ToString());
      }
    }

    public EncodingObject(Encoding encoding, string name)
    {
      Encoding = encoding;
      Name = name;
      Supported = -1;
    }

    public override string ToString()
    {
      return Name;
    }
  }

  [Serializable()]
  public class OtherTypeObject
  {
    public string Name;
    public ImportType ImportType;

    public OtherTypeObject(ImportType importType, string name)
    {
      ImportType = importType;
      Name = name;
    }

    public override string ToString()
    {
      return Name;
    }
  }
}

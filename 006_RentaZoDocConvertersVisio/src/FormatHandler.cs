/*
 * Keeps a table of distinct NonInterpretedFormatting values under small integer keys and returns
 * the key for each value added. AddFormatIfInexistent reuses the key of an equal value already
 * held. WriteExistentNonInterpretedFormatsInXML saves the table to FormatHandlerFormats.xml, and
 * LoadExistentNonInterpretedFormatsInXML rebuilds it there with the same keys.
 * ReturnMatchingFormat looks a value up by key.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Xml;
using RentaZo.DocConverterFramework.Sdk;
using Aspose.Diagram;

namespace RentaZo.DocConverters.Visio
{
  public class FormatHandler
  {
#pragma warning disable IDE1006 // Naming Styles
    /// <summary>
    /// Key 0 holds the formatting of a fresh Aspose Char, which the public constructor adds first
    /// into the empty table.
    /// </summary>
    public int DefaultFormatId { get { return 0; } }
#pragma warning restore IDE1006 // Naming Styles

    private Dictionary<int, NonInterpretedFormatting> existentNonInterpretedFormats = new Dictionary<int, NonInterpretedFormatting>();

    private readonly IFileSystem fileSystem;

    private const string ExistentFormatsXmlName = "FormatHandlerFormats.xml";
    private const string Tag_FormatHandler = "FormatHandler";
    private const string Tag_ExistingFormats = "ExistingFormats";
    private const string Tag_Format = "Format";
    private const string Att_Id = "ID";

    public FormatHandler() : this(true) { }

    /// <summary>
    /// Loading passes false, so the table holds only the keys read from the file.
    /// </summary>
    private FormatHandler(bool addDefaultFormatting)
    {
      fileSystem = DocConverterFileSystem.Default;
      if (addDefaultFormatting)
      {
        Aspose.Diagram.Char defaultAsposeCharFormat = new Aspose.Diagram.Char();
        RentazoCharFormat defaultRentaZoCharFormat = new RentazoCharFormat(defaultAsposeCharFormat);
        AddFormatIfInexistent(defaultRentaZoCharFormat.NonInterpreted);
      }
    }

    /// <summary>
    /// A new value gets the current count as its key, so while the keys run 0..n-1 it receives n.
    /// Example: with keys 0 and 1 held, a value equal to key 1 returns 1, while an unseen value is
    /// stored and returned as 2. The loop never stops early, so if equal values exist under several
    /// keys, the last match wins.
    /// </summary>
    public int AddFormatIfInexistent(NonInterpretedFormatting newNonInterpretedFormat)
    {
      int result = existentNonInterpretedFormats.Count;
      if (existentNonInterpretedFormats.Count == 0)
      {
        existentNonInterpretedFormats.Add(result, newNonInterpretedFormat);
      }
      else
      {
        bool newAdded = false;
        foreach (var formatPair in existentNonInterpretedFormats)
        {
          if (newNonInterpretedFormat.Equals(formatPair.Value))
          {
            result = formatPair.Key;
            newAdded = true;
          }
        }
        if (!newAdded)
          existentNonInterpretedFormats.Add(result, newNonInterpretedFormat);
      }
      return result;
    }

    public void WriteExistentNonInterpretedFormatsInXML(string path)
    {
      using Stream stream = fileSystem.File.Create(System.IO.Path.Combine(path, ExistentFormatsXmlName));
      using (XmlWriter writer = XmlWriter.Create(stream))
      {
        writer.WriteStartDocument();
        writer.WriteStartElement(Tag_FormatHandler);
        writer.WriteStartElement(Tag_ExistingFormats);
        // Each Format element carries an ID attribute and the value's own XML, nested inside
        // FormatHandler and ExistingFormats.
        foreach (var pair in existentNonInterpretedFormats)
        {
          writer.WriteStartElement(Tag_Format);
          writer.WriteAttributeString(Att_Id, pair.Key.ToString());
          pair.Value.WriteToXml(writer);
          writer.WriteEndElement();
        }
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndDocument();
      }
    }

    public static FormatHandler LoadExistentNonInterpretedFormatsInXML(string folderPath)
    {
      FormatHandler newFormatHandler = new FormatHandler(false);
      using var iStream = newFormatHandler.fileSystem.File.OpenRead(System.IO.Path.Combine(folderPath, FormatHandler.ExistentFormatsXmlName));
      using (XmlTextReader reader = new XmlTextReader(iStream))
      {
        // A DTD in the file raises an XmlException instead of being processed.
        reader.DtdProcessing = DtdProcessing.Prohibit;
        while (reader.Read())
        {
          if (reader.NodeType == XmlNodeType.Element && reader.Name == FormatHandler.Tag_Format)
          {
            // The ID is read first, then reader.Read() moves past the Format start tag before
            // NonInterpretedFormatting reads from the reader. A non-numeric ID makes
            // Convert.ToInt32 throw, and a repeated ID makes Add throw.
            reader.MoveToAttribute(FormatHandler.Att_Id);
            int nonInterpretedKey = Convert.ToInt32(reader.Value);
            reader.Read();
            NonInterpretedFormatting newFormatting = new NonInterpretedFormatting(reader);
            newFormatHandler.existentNonInterpretedFormats.Add(nonInterpretedKey, newFormatting);
          }
        }
      }
      return newFormatHandler;
    }

    /// <summary>
    /// An unknown key throws instead of returning null.
    /// </summary>
    public NonInterpretedFormatting ReturnMatchingFormat(int key)
    {
      if (existentNonInterpretedFormats.ContainsKey(key))
      {
        return existentNonInterpretedFormats[key];
      }
      else
        throw new Exception("Format with this key does not exist!");
    }
  }
}

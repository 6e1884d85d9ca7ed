using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using ICSharpCode.SharpZipLib.Zip;
using RentaZo.Translation;

namespace RentaZo.Migration
{
  internal class LegacyBilingXliffImporter
  {
    private XmlTextReader xliff;
    private LegacyIXliffImportPolicy policy;

    public bool HasMoreFiles { get; private set; }

    /// <summary>
    /// Namespace URI used to find the namespaced id attribute on a file element.
    /// </summary>
    public const string RentazoXliffNamespaceURI = "MQXliff";

    public LegacyBilingXliffImporter(
      LegacyIXliffImportPolicy policy,
      Stream sourceStream, 
      bool compressed,
      Encoding enc)
    {
      this.policy = policy;

      // Only the first zip entry is read, unlike the examination scan, which searches for an entry
      // with an XLIFF extension.
      if (compressed)
      {
        ZipInputStream s = new ZipInputStream(sourceStream);
        ZipEntry ze = s.GetNextEntry();

        MemoryStream ms = new MemoryStream();
        byte[] buffer = new byte[65536];
        while (true)
        {
          int len = s.Read(buffer, 0, buffer.Length);
          if (len <= 0) break;
          ms.Write(buffer, 0, len);
        }

        ms.Position = 0;
        StreamReader str = new StreamReader(ms, enc);
        this.xliff = new XmlTextReader(str);
      }
      else
      {
        StreamReader str = new StreamReader(sourceStream, enc);
        this.xliff = new XmlTextReader(str);
      }
      // The resolver is cleared so that external entities and DTDs are never fetched.
      this.xliff.XmlResolver = null;

      // setting stream's position to the beginning of the file to be imported

      while (!xliff.EOF && xliff.Name != "file")
      {
        xliff.Read();
      }

      // The reader is left positioned on the first file element, which Import expects.
      this.HasMoreFiles = !xliff.EOF;
    }

    /// <summary>
    /// Falls back to UTF-8 when the XML declaration has no encoding attribute or no declaration
    /// precedes the root element.
    /// </summary>
    public static Encoding GetFileEncoding(string fileExt, string filePath)
    {
      Encoding enc = Encoding.UTF8;

      XmlTextReader xliff;

      if (fileExt.ToUpper(CultureInfo.InvariantCulture) == ".XLZ")
      {
        using (ZipInputStream s = new ZipInputStream(File.OpenRead(filePath)))
        {
          ZipEntry ze = s.GetNextEntry();

          MemoryStream ms = new MemoryStream();
          byte[] buffer = new byte[65536];
          while (true)
          {
            int len = s.Read(buffer, 0, buffer.Length);
            if (len <= 0) break;
            ms.Write(buffer, 0, len);
          }
          ms.Position = 0;
          xliff = new XmlTextReader(ms);
        }
      }
      else
        xliff = new XmlTextReader(filePath);
      xliff.XmlResolver = null;

      using (xliff)
      {
        while (!xliff.EOF && xliff.NodeType != XmlNodeType.Element)
        {
          xliff.Read();
          bool eof = false;
          if (xliff.NodeType == XmlNodeType.XmlDeclaration)
          {
            while (xliff.MoveToNextAttribute())
            {
              if (xliff.Name.ToLower(CultureInfo.InvariantCulture) == "encoding")
              {
                // An unknown encoding name throws here.
                enc = Encoding.GetEncoding(xliff.Value);
                eof = true;
                break;
              }
            }
          }
          if (eof) break;
        }
      }

      return enc;
    }

    /// <summary>
    /// Imports the section whose id matches, skipping others recursively; each skip goes one level
    /// deeper, so many skipped sections mean a deep call stack.
    /// </summary>
    public void Import(Guid documentIdToImport)
    {
      this.policy.ResetBeforeNewFileImport();

      // matching the current file on its guid provided by exporter from tasks, if exists

      // this guid doesn't have to exist, if it doesn't exist then we can
      // only import the only file of the xliff file and throw away 
      // all the others, we cannot decide otherwise which one
      // would be the matching file for the given task
      Guid currentFileID = Guid.Empty;

      // The plain id attribute is preferred; the namespaced id is used only when the plain one is
      // missing.
      if (xliff.MoveToAttribute("id"))
      {
        currentFileID = new Guid(xliff.Value);
      }
      else if (xliff.MoveToAttribute("id", RentazoXliffNamespaceURI))
      {
        currentFileID = new Guid(xliff.Value);
      }

      // Without an id in the file, the id the policy took from the file must equal the requested
      // one.
      if ((currentFileID == Guid.Empty && policy.DocumentGuid != Guid.Empty && policy.DocumentGuid == documentIdToImport) || 
        (currentFileID != Guid.Empty && currentFileID == documentIdToImport))
      {
        this.policy.SkipCurrentDoc = false;

        // file open tag processing
        policy.ReadFileOpenLegacyTag(xliff);

        // setting stream presistion to the beginning of the <header> element

        while (!xliff.EOF && xliff.Name != "header")
        {
          xliff.Read();
        }

        policy.ReadHeader(xliff);

        //////////////////////////////////////////////////////////////////////////
        // starting new file after the header internally starts:

        // setting stream presistion to the beginning of the <body> element
        while (!xliff.EOF && xliff.Name != "body")
        {
          xliff.Read();
        }

        policy.StartBodyImport();
        // Moves past the body start tag, so the loop's "body" check matches only the closing tag.
        xliff.Read();

        // body parsing:

        while (true)
        {
          //////////////////////////////////////////////////////////////////////////
          // row parsing
          if (xliff.EOF || xliff.Name == "body")
            break;

          // A true result from ReadToTag ends the body loop before a row is read.
          if (LegacyXliffImportPolicyBase.ReadToTag(xliff, "trans-unit"))
            break;

          this.policy.ReadRow(xliff);

          // Advances past the closing trans-unit tag and the whitespace after it, so the next
          // iteration starts at the following element.
          LegacyXliffImportPolicyBase.ReadToTag(xliff, "trans-unit");
          xliff.Read();
          LegacyXliffImportPolicyBase.ReadWhiteSpace(xliff);
        }

        //finish the previous file before the next new file

        policy.FinishFile();
      }
      else
      {
        // skipper:

        this.policy.SkipCurrentDoc = true;

        // we open the next file document, to see if it still exists, then
        // we can read it again, because this is not the file what we want to Import

        // until we get to the end of the file or to the end of the document
        // header:

        while (!xliff.EOF && xliff.Name != "file")
        {
          xliff.Read();
        }

        // Steps off the current file tag so the next scan finds the following section rather than
        // stopping at once.
        xliff.Read();

        // we are on the next 'file' or on the '</xliff>' tag:
        while (!xliff.EOF && xliff.Name != "file")
        {
          xliff.Read();
        }

        this.HasMoreFiles = !xliff.EOF;

        // recursive:
        if (this.HasMoreFiles)
          this.Import(documentIdToImport);
      }
    }

    public void Dispose()
    {
      if (xliff != null)
        xliff.Close();
    }
  }
}

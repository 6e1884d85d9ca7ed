/*
 * Loads a Visio diagram through Aspose.Diagram, wraps each page in a ReadablePage that shares one
 * FormatHandler, and hands those pages to SectionCollector to extract or write back translatable
 * sections. The one-argument constructor starts from the source file alone. SaveExportRelatedData
 * stores the handler's formats and the per-page data in a skeleton folder. The two-argument
 * constructor reopens the same source with that folder, reloads the formats and updates each page
 * by ID, so it needs both files that SaveExportRelatedData wrote. SaveDiagram writes the result in
 * the format that getMatchingFormat picks from the target extension, renaming the file and logging
 * a warning when the two differ.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Aspose.Diagram;
using System.IO;
using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk;
using System.IO.Abstractions;

namespace RentaZo.DocConverters.Visio
{
  public class DocumentProcessor
  {
    private Diagram diagram;
    private List<ReadablePage> readablePages;
    /// <summary>
    /// Holds the same pages as readablePages, keyed by page ID so the saved page data can be
    /// matched back to its page; a repeated ID makes processImport throw on Add.
    /// </summary>
    private Dictionary<Int64, ReadablePage> dReadablePages;
    private const string PagesExportInformationFileName = "PagesExportInformation.xml";
    private const string Tag_ReadablePages = "ReadablePages";
    private FormatHandler fHandler;
    private readonly IFileSystem fileSystem;

    public DocumentProcessor(string path)
    {
      fileSystem = DocConverterFileSystem.Default;
      fHandler = new FormatHandler();
      // AssureDiagramLicenseSet runs before the Diagram is built, and fHandler is created before
      // processImport because every ReadablePage is constructed with it.
      AsposeLicenseInit.AssureDiagramLicenseSet();
      using (var stream = fileSystem.File.OpenRead(path))
      {
        diagram = new Diagram(stream);
      }
      processImport();
    }

    public DocumentProcessor(string path, string skeletonStorageDir)
    {
      fileSystem = DocConverterFileSystem.Default;
      AsposeLicenseInit.AssureDiagramLicenseSet();
      // The formats come back from FormatHandlerFormats.xml under their saved keys, so key numbers
      // match those written by SaveExportRelatedData.
      fHandler = FormatHandler.LoadExistentNonInterpretedFormatsInXML(skeletonStorageDir);
      using (var stream = fileSystem.File.OpenRead(path))
      {
        diagram = new Diagram(stream);
      }
      // processImport has to run before this loop because it fills dReadablePages, which
      // UpdateFromXml is given. Only elements named ReadablePage are handed over.
      processImport();
      using Stream importInfoStream = fileSystem.File.OpenRead(System.IO.Path.Combine(skeletonStorageDir, PagesExportInformationFileName));
      using XmlReader reader = XmlReader.Create(importInfoStream);
      while (!reader.EOF) {
        reader.Read();
        if (reader.NodeType == XmlNodeType.Element && reader.Name == "ReadablePage") {
          ReadablePage.UpdateFromXml(reader, dReadablePages);
        }
      }
    }
    /// <summary>
    /// Writes asposeVersion.xml in the skeleton folder as a single Aspose_Version element whose
    /// VersionNumber attribute holds BuildVersionInfo.AssemblyVersion.
    /// </summary>
    public void SaveAsposeVersionInXML(string skeletonStorageDir)
    {
      using Stream stream = fileSystem.File.Create(System.IO.Path.Combine(skeletonStorageDir, "asposeVersion.xml"));
      using XmlWriter writer = XmlWriter.Create(stream);
      {
        writer.WriteStartDocument();
        writer.WriteStartElement("Aspose_Version");
        writer.WriteAttributeString("VersionNumber", BuildVersionInfo.AssemblyVersion);
        writer.WriteEndElement();
        writer.WriteEndDocument();
      }
    }

    /// <summary>
    /// Logs the same warning SaveDiagram would, but neither saves nor renames anything. For
    /// example, "plan.vss" maps to VSSX, and "vss" differs from it, so vss→vssx is logged. A path
    /// with no extension throws in getMatchingFormat because the empty extension has no leading
    /// dot.
    /// </summary>
    internal void CheckForExtensionChangeWarnings(string path, IWarningSet warnings)
    {
      string formatBasedOnTheDocument = getMatchingFormat(System.IO.Path.GetExtension(path)).ToString();
      string extensionBeforeSaving = System.IO.Path.GetExtension(path).Substring(1);
      if(!System.IO.Path.GetExtension(path).Substring(1).Equals(formatBasedOnTheDocument, StringComparison.CurrentCultureIgnoreCase))
      {
        warnings.LogExtensionChangeWarning(extensionBeforeSaving, formatBasedOnTheDocument.ToLowerInvariant());
      }
    }

    private void processImport()
    {
      readablePages = new List<ReadablePage>();
      dReadablePages = new Dictionary<long, ReadablePage>();
      foreach (Page page in diagram.Pages)
      {
        var rPage = new ReadablePage(page, fHandler);
        readablePages.Add(rPage);
        dReadablePages.Add(rPage.ID, rPage);
      }
    }

    internal IEnumerable<TranslatableSection> ExtractTranslatableSections(VisioConfiguration config)
    {
      return SectionCollector.CollectSections(readablePages, config, fHandler);
    }

    internal void SaveExportRelatedData(string skeletonStorageDir)
    {
      // Writes FormatHandlerFormats.xml first, then PagesExportInformation.xml with every page in
      // document order; the two-argument constructor reads both from this same folder.
      fHandler.WriteExistentNonInterpretedFormatsInXML(skeletonStorageDir);
      using Stream stream = fileSystem.File.Create(System.IO.Path.Combine(skeletonStorageDir, PagesExportInformationFileName));
      using XmlWriter writer = XmlWriter.Create(stream);
      {
        writer.WriteStartDocument();
        writer.WriteStartElement(Tag_ReadablePages);
        foreach (ReadablePage page in readablePages)
        {
          page.WriteToXml(writer);
        }
        writer.WriteEndElement();
        writer.WriteEndDocument();
      }
    }

    internal void SaveDiagram(string targetPath, IWarningSet warnings = null)
    {
      // Example: "out.vsd" maps to VSDX, and "vsd" differs from "VSDX", so the file is saved as
      // "out.vsdx" and vsd→vsdx is logged when warnings is given. The comparison ignores case, so
      // a ".VSDX" target keeps its name.
      string extension = System.IO.Path.GetExtension(targetPath);
      SaveFileFormat format = getMatchingFormat(extension);
      if(!extension.Substring(1).Equals(format.ToString(), StringComparison.CurrentCultureIgnoreCase))
      {
        targetPath = System.IO.Path.ChangeExtension(targetPath, format.ToString().ToLowerInvariant());
        warnings?.LogExtensionChangeWarning(extension.Substring(1), format.ToString().ToLowerInvariant());
      }
      using var stream = fileSystem.File.Create(targetPath);
      diagram.Save(stream, format);
    }

    public static SaveFileFormat getMatchingFormat(string extension)
    {
      // Accepts only extensions with a leading dot and matches them case-insensitively. ".vsd",
      // ".vss" and ".vst" map to VSDX, VSSX and VSTX, and any unknown extension falls back to
      // VSDX.
      if (!extension.StartsWith(".")) throw new Exception("The parameter does not seem to be a valid extension.");
      switch (extension.ToLowerInvariant())
      {
        case ".vsd": return SaveFileFormat.VSDX;
        case ".vsdx": return SaveFileFormat.VSDX;
        case ".vdx": return SaveFileFormat.VDX;
        case ".vsdm": return SaveFileFormat.VSDM;
        case ".vssm": return SaveFileFormat.VSSM;
        case ".vss": return SaveFileFormat.VSSX;
        case ".vssx": return SaveFileFormat.VSSX;
        case ".vstm": return SaveFileFormat.VSTM;
        case ".vst": return SaveFileFormat.VSTX;
        case ".vstx": return SaveFileFormat.VSTX;
        case ".vsx": return SaveFileFormat.VSX;
        case ".vtx": return SaveFileFormat.VTX;
        default:
          // fallback to vsdx in case of an invalid extension
          return SaveFileFormat.VSDX;
      }
    }

    internal ExportWarningSet ProcessExport(List<TranslatableSection> sections, ExportWarningSet warnings)
    {
      return SectionCollector.UpdateBasedOnCollectedSections(sections, readablePages, fHandler, warnings);
    }
  }
}

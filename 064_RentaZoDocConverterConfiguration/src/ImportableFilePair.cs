/*
 * Pairs an optional source-side file with an optional target-side file and exposes the values a
 * row shows for them: file names, import settings, a sorting key, a link type and its image. The
 * link type is worked out again on each read from which sides are present, so the stored value
 * matters only when both files exist. Name and setting properties return an empty string for a
 * missing side.
 */
namespace RentaZo.DocConverterConfiguration
{
  using System.Drawing;
  using RentaZo.Common;
  using RentaZo.Controls;
  using ImageProvider = RentaZo.Controls.ImageProviderProxy;

  public class ImportableFilePair
  {
    public const int SourceFileNameColumnIdx = 1;
    public const int LinkTypeColumnIdx = 2;
    public const int TargetFileNameColumnIdx = 3;

    /// <summary>
    /// Either side may be null: one null side makes the pair one-sided, and two make it Invalid.
    /// These are public fields, so reassigning them changes LinkType on its next read.
    /// </summary>
    public ImportableFile SourceSideFile;
    public ImportableFile TargetSideFile;

    /// <summary>
    /// Raw value from the setter, read back only through LinkType, which filters it.
    /// </summary>
    private AlignmLinkType linkType;

    public ImportableFilePair(ImportableFile sFile, ImportableFile tFile)
    {
      this.SourceSideFile = sFile;
      this.TargetSideFile = tFile;
    }

    public AlignmLinkType LinkType
    {
      // Presence is checked first: no files gives Invalid, and one file gives SourceOnly or
      // TargetOnly whatever is stored. With both files, only ManualLink or AutomaticLink pass
      // through, so storing SourceOnly while both sides are set reads back as Invalid.
      get
      {
        if (this.SourceSideFile == null)
        {
          if (this.TargetSideFile == null)
          {
            return AlignmLinkType.Invalid;
          }
          return AlignmLinkType.TargetOnly;
        }

        if (this.TargetSideFile == null)
        {
          return AlignmLinkType.SourceOnly;
        }
        if (this.linkType == AlignmLinkType.ManualLink ||
          this.linkType == AlignmLinkType.AutomaticLink)
        {
          return this.linkType;
        }
        return AlignmLinkType.Invalid;
      }

      set 
      { 
        // Any value is stored unchecked; the getter decides whether it is used.
        this.linkType = value; 
      }
    }

    public string SourceFileName
    {
      get
      {
        if (this.SourceSideFile == null)
        {
          return string.Empty;
        }
        return this.SourceSideFile.FileNameWithRelativePath;
      }
    }

    public string TargetFileName
    {
      get
      {
        if (this.TargetSideFile == null)
        {
          return string.Empty;
        }
        return this.TargetSideFile.FileNameWithRelativePath;
      }
    }

    public string SortingField
    {
      get
      {
        // Each branch reads only a side that LinkType has shown to be non-null, and a linked pair
        // sorts by its source file.
        if (this.LinkType == AlignmLinkType.Invalid)
        {
          return string.Empty;
        }
        else if (this.LinkType == AlignmLinkType.SourceOnly)
        {
          return this.SourceSideFile.SortingField;
        }
        else if (this.LinkType == AlignmLinkType.TargetOnly)
        {
          return this.TargetSideFile.SortingField;
        }
        else
        {
          return this.SourceSideFile.SortingField;
        }
      }
    }

    public string SourceImportSetting
    {
      get
      {
        if (this.SourceSideFile == null)
        {
          return string.Empty;
        }
        // Gives the source's import setting followed by its file type in parentheses.
        return this.SourceSideFile.ImportSetting + " (" + this.SourceSideFile.FileType + ")" ;
      }
    }

    public string TargetImportSetting
    {
      get
      {
        if (this.TargetSideFile == null)
        {
          return string.Empty;
        }
        return this.TargetSideFile.ImportSetting + " (" + this.TargetSideFile.FileType + ")";
      }
    }

    public Image LinkImage
    {
      get
      {
        switch (this.LinkType)
        {
          case AlignmLinkType.Invalid:
            return ImageProvider.GetImage(ImageName.invalid);
          case AlignmLinkType.SourceOnly:
            return ImageProvider.GetImage(ImageName.sourceOnly);
          case AlignmLinkType.TargetOnly:
            return ImageProvider.GetImage(ImageName.targetOnly);
          case AlignmLinkType.AutomaticLink:
            return ImageProvider.GetImage(ImageName.automaticLink);
          case AlignmLinkType.ManualLink:
            return ImageProvider.GetImage(ImageName.manualLink);
          // Any value outside the five named cases shows the invalid image.
          default:
            return ImageProvider.GetImage(ImageName.invalid);
        }
      }
    }
  }

}

using System;
using System.Xml.Schema;
using RentaZo.CoreStructures;
using System.IO;
using System.Runtime.Serialization;
using RentaZo.Common;
using System.IO.Abstractions;

namespace RentaZo.DocConverterFramework.Sdk
{
  /// <summary>
  /// Represents a converter base from which we can derive all the major converters (char based, binary based...).
  /// </summary>
  public abstract class ConverterBase : IDocumentConverter
  {
    /// <summary>
    /// Retrieve the default configuration of this converter. Whenever no configuration exists already in rentaZo
    /// and a new file is imported with this converter, this will be the configuration offered to the user.
    /// </summary>
    /// <returns></returns>
    public abstract DocumentConverterConfigurationBase GetDefaultConfiguration(string fileName = null, string[] fileNames = null);

    /// <summary>
    /// This needs to hold all of the configuration options that can be edited about the converter. (e.g. ones that are
    /// exposed to the user)
    /// </summary>
    public abstract DocumentConverterConfigurationBase Configuration { get; set; }

    #region IDocumentConverter Members
    public bool CanEmitBreakingWS { get; set; }

    public virtual bool IsMyConfiguration(TextReader xmlConfigReader)
    {
        // by default this is the LCD for all the Filters
        try
        {
            System.Xml.XmlTextReader xtr = new System.Xml.XmlTextReader(xmlConfigReader);
            xtr.XmlResolver = null;

            bool hasCorrectRoot = false;

            while (xtr.Read())
            {
                if (xtr.NodeType == System.Xml.XmlNodeType.Element)
                {
                    if (xtr.Name == "RentaZoChainedFilterConfiguration" || xtr.Name == "RentaZoFilterConfiguration")
                    {
                        hasCorrectRoot = true;
                        break;
                    }
                }
            }

            if (!hasCorrectRoot)
            {
                return false;
            }

            // test the name of the filter
            bool nameAttrExists = xtr.MoveToAttribute("filtername");
            if (!nameAttrExists)
            {
                return false;
            }

            return (xtr.Value == this.ToString());
        }
        catch
        {
            return false;
        }
    }

    protected bool createPreview = false;
    public bool CreatePreview
    {
      get
      {
        return this.createPreview;
      }
      set
      {
        this.createPreview = value;
      }
    }

    protected Exception previewCreationFailed = null;
    public Exception PreviewCreationFailed
    {
      get
      {
        return this.previewCreationFailed;
      }
    }

    abstract public bool IsMyConfiguration(DocumentConverterConfigurationBase configuration);
    #endregion

    private string filterName;
    public string FilterName
    {
      get
      {
          return this.filterName;
      }
      set
      {
          this.filterName = value;
      }
    }

    private ISegmentMatcherProvider segmentMatcherProvider;
    public ISegmentMatcherProvider SegmentMatcherProvider
    {
      get
      {
        return this.segmentMatcherProvider;
      }
      set
      {
        this.segmentMatcherProvider = value;
      }
    }

    public abstract bool AvailableForNewFilterConfigResourceCreation { get; }

    #region Configuration interogatories
    /// <summary>
    /// Attribute IsBilingual for bilingual (e.g. XLIFF) converters
    /// </summary>
    public virtual bool IsBilingual { get { return false; } }
    public virtual bool HasSpetialConfigForEmbeddedDocs { get { return false; } }

    public virtual bool IsMultilingual
    {
        get { return false; }
    }
    /// <summary>
    /// The raw filetypes and filter type description. Filter type description will be appended after the file extensions
    /// in parenthesis.
    /// </summary>
    public virtual string ExtensionDescriptionRaw
    {
        get { return null; }
    }

    /// <summary>
    /// Relies on ExtensionDescriptionRaw.
    /// </summary>
    public string ExtensionDescriptionLocalizable
    {
      get
      {
          string raw = this.ExtensionDescriptionRaw;
          if (raw == null)
          {
            return null;
          }
          string loc, fix;
          ConverterAttribute.SplitExtensionDescription(raw, out loc, out fix);
          return loc;
      }
    }
    #endregion

    /// <summary>
    /// Retrieve the default configuration of this converter when the converter is used
    /// for embedded documents.
    /// </summary>
    /// <returns></returns>
    public virtual DocumentConverterConfigurationBase GetDefaultConfigurationForEmbeddedDocs()
    {
      return this.GetDefaultConfiguration();  
    }

    [IgnoreDataMember]
    public IFileSystem FileSystem { get; set; } = DocConverterFileSystem.Default;
  }
}

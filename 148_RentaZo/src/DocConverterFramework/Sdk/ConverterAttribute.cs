using System;

namespace RentaZo.DocConverterFramework.Sdk
{
	/// <summary>
	/// Custom assembly attribute to expose information regarding the converter 
	/// to the Tomcat server.
	/// </summary>
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple=false, Inherited=false)]
	public class ConverterAttribute : System.Attribute
	{
 	    #region Constructors
         
		public ConverterAttribute(string extDesc_in)
		{
      SplitExtensionDescription(extDesc_in, out extensionDescriptionLocalizable, out extensionDescriptionFix);
    }

    /// <summary>
    /// Splits the file extensions part from the extension description.
    /// </summary>
    internal static void SplitExtensionDescription(string extDesc, out string localizable, out string fix)
    {
      int dummyIndex = extDesc.LastIndexOf('(');
      if (dummyIndex == -1)
      {
        localizable = extDesc;
        fix = "";
      }
      else
      {
        dummyIndex--;
        localizable = extDesc.Substring(0, dummyIndex);
        fix = extDesc.Substring(dummyIndex);
      }
    }

    protected string extensionDescriptionLocalizable;
    protected string extensionDescriptionFix;

    public string ExtensionDescriptionLocalizable
    {
        get
        {
          return this.extensionDescriptionLocalizable;
        }
    }

    /// <summary>
    /// Fix part is what needs to be concatenated to the filter name in the filter editor.
    /// </summary>
    public string ExtensionDescriptionFix
    {
      get
      {
          return this.extensionDescriptionFix;
      }
    }

    protected string supportedFiles;

    /// <summary>
    /// The list of supported files which is meant to be given to the user. The
    /// system can make no promises how the managed process will interpret this.
    /// </summary>
    public string SupportedFiles
    {
      get
      {
          return this.supportedFiles;
      }
      set
      {
          this.supportedFiles = value;
      }
    }

    protected string className;

    /// <summary>
    /// The instance class the service will instance. Must implement the IDocmuentConverterBase class
    /// that sits in the RentaZo.ConsoleProcessHandlers namesoacte.
    /// We could have indicated this via a const write into the file, but this way
    /// it will be visible in the UI as attribute.
    /// </summary>
    public string ClassName
    {
      get
      {
        return this.className;
      }
      set
      {
        this.className = value;
      }
    }

    protected bool noListing;
    
    /// <summary>
    /// When indicated, the filter will not be listed within the available filters.
    /// </summary>
    public bool NoListing
    {
      get { return this.noListing; }
      set { this.noListing = value; }
    }

    protected bool isBilingual;

    public bool IsBilingual
    {
      get { return this.isBilingual; }
      set { this.isBilingual = value; }
    }

    protected bool hasSpetialConfigForEmbeddedDocs;

    public bool HasSpetialConfigForEmbeddedDocs
    {
      get { return this.hasSpetialConfigForEmbeddedDocs; }
      set { this.hasSpetialConfigForEmbeddedDocs = value; }
    }

    protected bool isMultilingual;

    public bool IsMultilingual
    {
      get { return this.isMultilingual; }
      set { this.isMultilingual = value; }
    }

    protected bool isImage;

    public bool IsImage
    {
      get { return this.isImage; }
      set { this.isImage = value; }
    }

    protected bool isTrackChangesCapable;
    
    /// <summary>
    /// For editing integration: it means that the converter can able to display changes made since import.
    /// </summary>
    public bool IsTrackChangesCapable
    {
      get { return this.isTrackChangesCapable; }
      set { this.isTrackChangesCapable = value; }
    }

    protected Type filterConfigType;

    /// <summary>
    /// Type of the ConverterConfiguration class
    /// </summary>
    public Type FilterConfigType
    {
      set { this.filterConfigType = value; }
      get { return this.filterConfigType; }
    }

    protected bool embeddedObjectExtractor;

    /// <summary>
    /// Used for embedded converter-assemblies. Determines if this converter can handle embedded data.
    /// </summary>
    public bool EmbeddedObjectExtractor
    {
      set { embeddedObjectExtractor = value; }
      get { return embeddedObjectExtractor; }
    }
 	#endregion
  }
}

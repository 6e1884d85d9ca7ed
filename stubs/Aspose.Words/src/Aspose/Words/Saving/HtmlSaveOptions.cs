// Stand-in for Aspose.Words (not used: its package needs a paid licence key): only the members the program's files call.
namespace Aspose.Words.Saving
{
    /// <summary>Options for saving as HTML.</summary>
    public class HtmlSaveOptions : SaveOptions
    {
        private readonly SaveFormat format;

        public HtmlSaveOptions(SaveFormat saveFormat)
        {
            format = saveFormat;
        }

        internal override SaveFormat Format => format;

        /// <summary>The folder name written before image file names in the HTML.</summary>
        public string ImagesFolderAlias { get; set; }

        /// <summary>Asked where to write each image; without it images are left out.</summary>
        public IImageSavingCallback ImageSavingCallback { get; set; }

        public ExportHeadersFootersMode ExportHeadersFootersMode { get; set; }
    }
}

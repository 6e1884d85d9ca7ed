// Stand-in for Aspose.Words (not used: its package needs a paid licence key): only the members the program's files call.
namespace Aspose.Words.Saving
{
    /// <summary>Called for each image while a document is saved as HTML.</summary>
    public interface IImageSavingCallback
    {
        void ImageSaving(ImageSavingArgs args);
    }
}

// Stand-in for Aspose.Words (not used: its package needs a paid licence key): only the members the program's files call.
using System.IO;

namespace Aspose.Words.Saving
{
    public class ImageSavingArgs
    {
        internal ImageSavingArgs(string imageFileName)
        {
            ImageFileName = imageFileName;
        }

        /// <summary>The image's file name as the HTML refers to it; the callback may change it.</summary>
        public string ImageFileName { get; set; }

        /// <summary>Where the image bytes are written; set by the callback.</summary>
        public Stream ImageStream { get; set; }

        /// <summary>False closes ImageStream once the image is written.</summary>
        public bool KeepImageStreamOpen { get; set; }
    }
}

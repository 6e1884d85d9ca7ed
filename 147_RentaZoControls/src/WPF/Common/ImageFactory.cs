/*
 * Loads PNG images embedded as manifest resources in the RentaZo.Controls assembly and returns
 * them as WPF bitmap frames. A caller passes a short base name and an active flag; the private
 * helper adds a fixed prefix and an active or base suffix, and CreateImage prepends the resource
 * folder path before opening the stream. The shared instance is built when the type initializes,
 * and the assembly is loaded at that point.
 */
using System.IO;
using System.Reflection;
using System.Windows.Media.Imaging;

namespace RentaZo.Controls.WPF.Common
{
    public class ImageFactory
    {
        public static ImageFactory Instance
        {
            get { return instance; }
        }
        const string iconNamePrefix = "Cats-";
        const string fancyControlsPath = "RentaZo.Controls.Resources.FancyControls.";
        const string imgActive = "-active.png";
        const string imgInactive = "-base.png";
        private static readonly ImageFactory instance = new ImageFactory();
        private Assembly resourceAssembly;
        private string[] resourceNames;

        public ImageFactory()
        {
            resourceAssembly = Assembly.Load("RentaZo.Controls");
            resourceNames = resourceAssembly.GetManifestResourceNames();
        }
        public BitmapFrame CreateImage(string imgNameBase, bool isActive)
        {
           // For "tm" with isActive true this loads
           // "RentaZo.Controls.Resources.FancyControls.Cats-tm-active.png", and with false it
           // loads "...Cats-tm-base.png".
           string realImageName = fancyControlsPath + getActiveOrInactiveFileNameAccordingToImageNameBase(imgNameBase, isActive);
            
           Stream imgStream = resourceAssembly.GetManifestResourceStream(realImageName);
           // A missing resource gives null rather than an exception, so callers can get null
           // images.
           if (imgStream == null)
            {
                return null;
            }

           BitmapFrame bf = BitmapFrame.Create(imgStream);
            return bf;
        }

        private string getActiveOrInactiveFileNameAccordingToImageNameBase(string imageBaseName,bool isActive)
        {
            if (isActive)
            {
                return iconNamePrefix + imageBaseName + imgActive;
            }
            else
            {
                return iconNamePrefix + imageBaseName + imgInactive;
            }
        }   
      
    }
}

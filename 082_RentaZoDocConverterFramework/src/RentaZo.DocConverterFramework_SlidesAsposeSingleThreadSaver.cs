using RentaZo.DocConverterFramework.Sdk; // the framework's types this older class names are 148's (Sdk) now
namespace RentaZo.DocConverterFramework.Legacy.Older
{
  using System;
  using Aspose.Slides.Export;

  /// <summary>
  /// Single thread Aspose slides saver to avoid issues of saving presentations with Aspose.Slides in parallel.
  /// </summary>
  public class SlidesAsposeSingleThreadSaver
  {
    private static object locker = new object();

    /// <summary>
    /// Save a Pptx based on input pptx file path and output file path with save format and save options.
    /// </summary>
    /// <param name="inputFilePath">input pptx file path</param>
    /// <param name="outputFilePath">output file path</param>
    /// <param name="saveFormat">save format</param>
    /// <param name="saveOptions">save options</param>
    public static void Save(string inputFilePath, string outputFilePath, SaveFormat saveFormat, SaveOptions saveOptions =  null)
    {
      // A single static lock serialises every save through this class, including license setup, so
      // slide saves never run at the same time.
      lock (locker)
      {
        AsposeLicenseInit.AssureSlidesLicenseSet();

        using (Aspose.Slides.Presentation presentation = new Aspose.Slides.Presentation(inputFilePath))
        {
          // Null options fall back to the Save overload without options.
          if (saveOptions == null)
          {
            presentation.Save(outputFilePath, saveFormat);
          }
          else
          {
            presentation.Save(outputFilePath, saveFormat, saveOptions);
          }
        }
      }
    }
  }
}

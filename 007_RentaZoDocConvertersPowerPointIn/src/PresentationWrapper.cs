/*
 * Wraps one open presentation, reaching its slide master, slides and saved state, and can save,
 * close and release it. SaveAs converts the wrapper enums by numeric cast before calling the
 * interop method. Close and ReleaseComObject are separate steps; PowerPointComAppHolder calls
 * Close first and releases afterwards even if Close threw.
 */
namespace RentaZo.DocConverters.PowerPointInteropWrappers
{
    public class PresentationWrapper
    {
        private readonly MsPPT9.Interop.Presentation presentation;

        public PresentationWrapper(MsPPT9.Interop.Presentation presentation)
        {
            this.presentation = presentation;
        }

        public MasterWrapper SlideMaster
        {
            get { return new MasterWrapper(presentation.SlideMaster); }
        }

        /// <summary>
        /// Each read fetches the collection again and wraps it in a new SlidesWrapper.
        /// </summary>
        public SlidesWrapper Slides
        {
            get { return new SlidesWrapper(presentation.Slides); }
        }

        public MsoTriStateWrapper Saved
        {
            get
            {
                return presentation.Saved.ToWrapper();
            }
        }

        public void SaveAs(string fileName, PpSaveAsFileTypeWrapper fileFormat, MsoTriStateWrapper embedTrueTypeFonts)
        {
            presentation.SaveAs(fileName, fileFormat.ToOriginal(), embedTrueTypeFonts.ToOriginal());
        }

        public void Close()
        {
            presentation.Close();
        }

        public void ReleaseComObject()
        {
            System.Runtime.InteropServices.Marshal.ReleaseComObject(presentation);
        }
    }
}

/*
 * Wraps one slide and exposes only its shape collection, fetched and wrapped anew on each read.
 */
namespace RentaZo.DocConverters.PowerPointInteropWrappers
{
    public class SlideWrapper
    {
        private MsPPT9.Interop.Slide slide;
        public SlideWrapper(MsPPT9.Interop.Slide slide)
        {
            this.slide = slide;
        }

        public ShapesWrapper Shapes
        {
            get { return new ShapesWrapper(slide.Shapes); }
        }
    }
}

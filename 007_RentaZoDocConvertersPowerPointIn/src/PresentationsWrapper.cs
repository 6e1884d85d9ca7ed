/*
 * Wraps an application's collection of open presentations: its count, indexed access, opening a
 * file, and releasing the collection's COM reference. Open casts the three tri-state flags to
 * interop values and wraps the presentation it gets back.
 */
namespace RentaZo.DocConverters.PowerPointInteropWrappers
{
    public class PresentationsWrapper
    {
        private readonly MsPPT9.Interop.Presentations presentations;

        public PresentationsWrapper(MsPPT9.Interop.Presentations presentations)
        {
            this.presentations = presentations;
        }

        public int Count
        {
            get { return presentations.Count; }
        }

        /// <summary>
        /// The index passes to the interop collection unchanged, and Office collections start at 1.
        /// </summary>
        public PresentationWrapper Item(int index)
        {
            return new PresentationWrapper(presentations.Item(index));
        }

        public PresentationWrapper Open(
            string fileName, MsoTriStateWrapper readOnly, MsoTriStateWrapper untitled, MsoTriStateWrapper withWindow)
        {
            return new PresentationWrapper(
                presentations.Open(fileName, readOnly.ToOriginal(), untitled.ToOriginal(), withWindow.ToOriginal())
            );
        }

        /// <summary>
        /// PowerPointComAppHolder calls this right after use, both after Open and after reading
        /// Count.
        /// </summary>
        public void ReleaseComObject()
        {
            System.Runtime.InteropServices.Marshal.ReleaseComObject(presentations);
        }
    }
}

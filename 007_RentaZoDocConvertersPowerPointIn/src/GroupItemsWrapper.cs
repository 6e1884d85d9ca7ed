/*
 * Wraps the shapes inside a group shape, with a count and indexed access that wraps each item as a
 * ShapeWrapper.
 */
namespace RentaZo.DocConverters.PowerPointInteropWrappers
{
    public class GroupItemsWrapper
    {
        private readonly MsPPT9.Interop.GroupShapes groupItems;

        public GroupItemsWrapper(MsPPT9.Interop.GroupShapes groupItems)
        {
            this.groupItems = groupItems;
        }

        public int Count
        {
            get { return groupItems.Count; }
        }

        /// <summary>
        /// The index goes to the interop collection unchanged, and Office collections start at 1.
        /// </summary>
        public ShapeWrapper Item(int index)
        {
            return new ShapeWrapper(groupItems.Item(index));
        }
    }
}

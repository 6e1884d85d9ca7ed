/*
 * Wraps a slide master and reaches its shapes, its name and its header-footer set. Shapes and
 * HeadersFooters each fetch the COM child and wrap it anew on every read, while Name is read and
 * written straight through.
 */
namespace RentaZo.DocConverters.PowerPointInteropWrappers
{
    public class MasterWrapper
    {
        private readonly MsPPT9.Interop.Master master;

        public MasterWrapper(MsPPT9.Interop.Master master)
        {
            this.master = master;
        }

        public ShapesWrapper Shapes
        {
            get { return new ShapesWrapper(master.Shapes); }
        }

        public string Name
        {
            get
            {
                return master.Name;
            }
            set
            {
                master.Name = value;
            }
        }

        public HeadersFootersWrapper HeadersFooters
        {
            get
            {
                return new HeadersFootersWrapper(master.HeadersFooters);
            }
        }
    }
}

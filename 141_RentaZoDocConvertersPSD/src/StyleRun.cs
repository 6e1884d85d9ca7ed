/*
 * Base for a run that pairs a text length with one Style; Length and Style are virtual so
 * subclasses can mirror changes into their backing data, as Txt2StyleRun does.
 */
namespace RentaZo.DocConverters.PSD
{
    public abstract class StyleRun
    {
        protected int length;
        protected Style style;

        public abstract StyleRun Clone();

        public virtual int Length
        {
            get
            {
                return length;
            }
            set
            {
                length = value;
            }
        }

        public virtual Style Style
        {
            get
            {
                return style;
            }
            set
            {
                style = value;
            }
        }
    }
}

using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.MuLiDelimited
{
    /// <summary>
    /// A source cell's text and its translation cell's text (null when the row has none), as one section is made of them.
    /// </summary>
    internal class SectionTextPair
    {
        public SectionText Source { get; set; }
        public SectionText Target { get; set; }

        public SectionTextPair(SectionText source, SectionText target)
        {
            Source = source;
            Target = target;
        }
    }
}

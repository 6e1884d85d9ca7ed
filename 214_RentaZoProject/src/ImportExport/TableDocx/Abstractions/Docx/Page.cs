/*
 * Exposes the builder's current page setup, reading and writing paper size, orientation and
 * margins directly on it.
 */
using Aspose.Words;

namespace RentaZo.Project.ImportExport.TableDocx.Abstractions.Docx
{
    using AsposeDocument = global::Aspose.Words.Document;

    internal class Page : IPage
    {
        private readonly global::Aspose.Words.DocumentBuilder _builder;

        public Page(global::Aspose.Words.DocumentBuilder builder)
        {
            _builder = builder;
        }

        public PaperSize PaperSize
        {
            get => _builder.PageSetup.PaperSize;
            set => _builder.PageSetup.PaperSize = value;
        }

        public Orientation Orientation
        {
            get => _builder.PageSetup.Orientation;
            set => _builder.PageSetup.Orientation = value;
        }

        public Margins Margins
        {
            get => _builder.PageSetup.Margins;
            set => _builder.PageSetup.Margins = value;
        }

        /// <summary>
        /// Width left for content between the side margins, in the units PageSetup uses; e.g. a
        /// page 595 wide with 72 on each side gives 451.
        /// </summary>
        public double AvailableWidth
            => _builder.PageSetup.PageWidth - _builder.PageSetup.LeftMargin - _builder.PageSetup.RightMargin;
    }
}

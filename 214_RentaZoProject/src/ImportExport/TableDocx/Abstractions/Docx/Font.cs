/*
 * Adapts an Aspose.Words Font to IFont, passing most properties straight through and translating
 * text styles to and from the Formatting record. Bold and italic are read and written on the bidi
 * variants when the font is marked bidi, so the same Formatting value lands on whichever pair the
 * run uses.
 */
using Aspose.Words;
using System;

namespace RentaZo.Project.ImportExport.TableDocx.Abstractions.Docx
{
    internal class Font : IFont
    {
        private readonly global::Aspose.Words.Font _font;

        public Font(global::Aspose.Words.Font font)
        {
            _font = font;
        }

        public string Name
        {
            get => _font.Name;
            set => _font.Name = value;
        }

        public string NameBi
        {
            get => _font.NameBi;
            set => _font.NameBi = value;
        }

        public double Size
        {
            get => _font.Size;
            set => _font.Size = value;
        }

        public double SizeBi
        {
            get => _font.SizeBi;
            set => _font.SizeBi = value;
        }

        public Formatting Formatting
        {
            // Underline reads true only for a single underline; double or other underline kinds
            // report false.
            get =>
                new Formatting
                {
                    Bold = _font.Bidi ? _font.BoldBi : _font.Bold,
                    Italic = _font.Bidi ? _font.ItalicBi : _font.Italic,
                    SubScript = _font.Subscript,
                    SuperScript = _font.Superscript,
                    Underline = _font.Underline == Underline.Single,
                };

            set
            {
                // Only the bold and italic pair matching the current Bidi flag is touched, so BiDi
                // must be set before Formatting for right-to-left text; the other pair keeps its
                // old value.
                if (_font.Bidi)
                {
                    _font.BoldBi = value.Bold;
                    _font.ItalicBi = value.Italic;
                }
                else
                {
                    _font.Bold = value.Bold;
                    _font.Italic = value.Italic;
                }

                _font.Subscript = value.SubScript;
                _font.Superscript = value.SuperScript;
                // Writing false clears any underline kind, not just a single one.
                _font.Underline = value.Underline ? Underline.Single : Underline.None;
            }
        }

        public bool NoProofing
        {
            get => _font.NoProofing;
            set => _font.NoProofing = value;
        }

        public string StyleName
        {
            get => _font.StyleName;
            set => _font.StyleName = value;
        }

        public bool BiDi
        {
            get => _font.Bidi;
            set => _font.Bidi = value;
        }
    }
}

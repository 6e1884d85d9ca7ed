/*
 * Holds per-export state for formatting markers. Four flags record whether bold, italic,
 * superscript and subscript markers have been written, and two marker strings with their indexes
 * record where the current bold and italic runs began. Every property setter throws when given the
 * value the field already has, so callers must alternate states. For example, WasBoldWritten can
 * be set to true and later back to false, but never to true twice in a row.
 */
using System;

namespace RentaZo.DocConverters.Markdown.Handlers
{
    internal class FormattingExportData
    {
        private bool wasBoldWritten;
        private bool wasItalicWritten;
        private bool wasSuperWritten;
        private bool wasSubWritten;
        private string startingBold;
        private int startingBoldIndex;
        private string startingItalic;
        private int startingItalicIndex;

        /// <summary>
        /// The -1 indexes and empty strings mark that no bold or italic run has started; the four
        /// flags start false.
        /// </summary>
        public FormattingExportData()
        {
            startingBold = string.Empty;
            startingBoldIndex = -1;
            startingItalic = string.Empty;
            startingItalicIndex = -1;
        }

        public bool WasBoldWritten
        {
            get => wasBoldWritten;
            set
            {
                // Assigning false to a fresh instance throws, because the field already defaults
                // to false.
                if (wasBoldWritten == value)
                {
                    throw new Exception("wasBoldWritten was already set with the same value.");
                }

                wasBoldWritten = value;
            }
        }

        public bool WasItalicWritten
        {
            get => wasItalicWritten;
            set
            {
                if (wasItalicWritten == value)
                {
                    throw new Exception("wasItalicWritten was already set with the same value.");
                }

                wasItalicWritten = value;
            }
        }

        public bool WasSuperWritten
        {
            get => wasSuperWritten;
            set
            {
                if (wasSuperWritten == value)
                {
                    throw new Exception("wasSuperWritten was already set with the same value.");
                }

                wasSuperWritten = value;
            }
        }

        public bool WasSubWritten
        {
            get => wasSubWritten;
            set
            {
                if (wasSubWritten == value)
                {
                    throw new Exception("wasSubWritten was already set with the same value.");
                }

                wasSubWritten = value;
            }
        }

        public string StartingBold
        {
            get => startingBold;
            set
            {
                // The comparison is by string value, so assigning an equal but separately built
                // string also throws.
                if (startingBold == value)
                {
                    throw new Exception("startingBold was already set with the same value.");
                }

                startingBold = value;
            }
        }

        public int StartingBoldIndex
        {
            get => startingBoldIndex;
            set
            {
                // Resetting to -1 while the index is still -1 throws, so a reset must follow a
                // real start index.
                if (startingBoldIndex == value)
                {
                    throw new Exception("startingBoldIndex was already set with the same value.");
                }

                startingBoldIndex = value;
            }
        }

        public string StartingItalic
        {
            get => startingItalic;
            set
            {
                if (startingItalic == value)
                {
                    throw new Exception("startingItalic was already set with the same value.");
                }

                startingItalic = value;
            }
        }

        public int StartingItalicIndex
        {
            get => startingItalicIndex;
            set
            {
                // The same change rule applies here: moving from 4 to 4 throws, while moving from
                // 4 to -1 does not.
                if (startingItalicIndex == value)
                {
                    throw new Exception("startingItalicIndex was already set with the same value.");
                }

                startingItalicIndex = value;
            }
        }
    }
}

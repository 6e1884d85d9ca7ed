/*
 * Tri-state bold, italic and underline flags in which Undetermined means unset.
 * UpdateUndeterminedProperties fills only the unset values from another instance and keeps values
 * already On or Off; it does not touch Updated.
 */
using System;

namespace RentaZo.DocConverters.IDML
{
    [Serializable]
    class InterpretedFormating
    {
        internal FormatingType InterpretedBold;
        internal FormatingType InterpretedItalic;
        internal FormatingType InterpretedUnderline { get; set; }

        internal bool Updated { get; set; }

        

        protected void UpdateUndeterminedProperties(InterpretedFormating ps)
        {
            if (InterpretedBold == FormatingType.Undetermined)
                InterpretedBold = ps.InterpretedBold;

            if (InterpretedItalic == FormatingType.Undetermined)
                InterpretedItalic = ps.InterpretedItalic;

            if (InterpretedUnderline == FormatingType.Undetermined)
                InterpretedUnderline = ps.InterpretedUnderline;
        }

        public InterpretedFormating()
        {
        }

        /// <summary>
        /// Undetermined comes first, so new instances start with all three flags unset.
        /// </summary>
        internal enum FormatingType
        {
            Undetermined,
            Off,
            On
        }
    }
}

/*
 * Wraps recognition hint strings. A null array throws ArgumentNullException, while an empty array
 * or null entries are accepted.
 */
using System;

namespace RentaZo.Controls.Dictation.Messages
{
    public class RentaZoRecognitionHintsParams
    {
        public readonly string[] Hints;
        public RentaZoRecognitionHintsParams(string[] hints)
        {
            if (hints == null)
            {
                throw new ArgumentNullException(nameof(hints));
            }
            Hints = hints;
        }
    }
}

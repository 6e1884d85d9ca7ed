/*
 * Serializable legacy character formats, numbered 0 to 2 by declaration order.
 */
using System;

namespace RentaZo.Migration.Document
{
    [Serializable]
    internal enum LegacyCharFormatType
    {
        Bold,
        Italics,
        Underline
    }
}

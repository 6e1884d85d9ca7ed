/*
 * Records an inline tag together with an integer position and a byte of flags; the class is
 * internal to its assembly.
 */
using System;
using RentaZo.CoreStructures;

namespace RentaZo.DocConverterFramework.Export
{
    class InlineTagInfoInRow
    {
        public InlineTag InlineTag { get; set; }
        public Int32 Position { get; set; }
        public byte Flags { get; set; }

        public InlineTagInfoInRow(InlineTag inlineTag, Int32 position, byte flags)
        {
            InlineTag = inlineTag;
            Position = position;
            Flags = flags;
        }
    }
}

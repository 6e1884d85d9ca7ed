/*
 * Turns a segment into plain text. Every marker becomes a space, runs of spaces collapse to one,
 * and the ends are trimmed. The builder and the segment are fields that each Serialize call
 * resets, so one instance handles one segment at a time.
 */
using RentaZo.AGTPlugin.ApiEntities;
using RentaZo.Addins.Common.DataStructures;
using System.Text;

namespace RentaZo.AGTPlugin.Logic.Serializers
{
    internal class PlainTextSerializer : ISegmentSerializer
    {
        private readonly StringBuilder builder = new StringBuilder();
        private Segment segment;

        public TextType SupportedTextType => TextType.Plain;

        public string Serialize(Segment segment)
        {
            this.segment = segment;
            builder.Clear();

            return GetTaglessText();
        }

        private string GetTaglessText()
        {
            for (var i = 0; i < segment.Length; i++)
            {
                var fChar = segment[i];

                // Writing a space for each marker keeps the words on either side of a tag from
                // being joined together.
                if (fChar.IsMarker)
                {
                    builder.Append(' ');
                }
                else
                {
                    builder.Append(fChar.CharValue);
                }
            }

            ReplaceMultipleConsecutiveSpacesWithOne();
            return builder.ToString().Trim();
        }

        /// <summary>
        /// One Replace pass only roughly halves a run of spaces, so it repeats until the length
        /// stops changing. For example, five spaces become 3, then 2, then 1, and the unchanged
        /// length ends the loop. Only ' ' is collapsed; other whitespace is left as it is.
        /// </summary>
        private void ReplaceMultipleConsecutiveSpacesWithOne()
        {
            var initialLength = 0;

            while (initialLength != builder.Length)
            {
                initialLength = builder.Length;
                builder.Replace("  ", " ");
            }
        }
    }
}

using System;
using System.Linq;
using System.Text;
using RentaZo.CoreStructures;
using RentaZo.Common.Framework;
using RentaZo.CoreStructures.RowDecorations;

namespace RentaZo.TranslationEnvironment.Common
{
    #region FragmentAssemblerHit

    /// <summary>
    /// Represents the situation when a part of the assembled match would be derived from fragment assembly.
    /// </summary>
    [Serializable]
    public class FragmentAssemblerHit : ITextPairProvider
    {
        #region fields

        /// <summary>
        /// Gets the assembled segment.
        /// </summary>
        public Segment AssembledSegment;

        /// <summary>
        /// Gets the coverage.
        /// </summary>
        public double Coverage;

        /// <summary>
        /// Gets the fragmentinfos.
        /// </summary>
        public UnitedHit[] FragmentInfos;

        /// <summary>
        /// Gets the source of the translatable.
        /// </summary>
        public string S1;

        /// <summary>
        /// Gets the translation of the translatable.
        /// </summary>
        public string S2;

        /// <summary>
        /// Gets the name of the source.
        /// </summary>
        public string sourceName = "FragmentAssembler";

        #endregion

        #region methods

        /// <summary>
        /// Gives the representation of this instance.
        /// </summary>
        /// <returns>The string representation of the hit.</returns>
        public override string ToString()
        {
            // Only the source name goes into the text; coverage and fragments are not shown in
            // Description.
            var builder = new StringBuilder();

            builder.Append("Source: ");
            builder.Append(sourceName);
            builder.Append("\r\n");

            return builder.ToString();
        }

        #endregion

        #region ITextPairProvider Members

        /// <summary>
        /// Gets the source translatable as segment.
        /// </summary>
        /// <value>The source text.</value>
        public Segment GetText1 => SegmentBuilder.CreateFromString(S1);

        /// <summary>
        /// Gets the target translatable as segment.
        /// </summary>
        /// <value>The target text.</value>
        public Segment GetText2 => SegmentBuilder.CreateFromString(S2);

        /// <summary>
        /// Longer plain text version.
        /// </summary>
        /// <value>The description.</value>
        public string Description => ToString();

        /// <summary>
        /// The tooltip is the raw target string S2.
        /// </summary>
        public string GetTooltip()
        {
            return S2;
        }

        public ITextPairProvider GetCreatorObject()
        {
            return this;
        }

        #endregion
    }

    #endregion
}

namespace RentaZo.TranslationEnvironment
{
	using System.Collections.Generic;
    using System.Text;

	/// <summary>
	/// Interface to be implemented by the actual SegmentMatcher
	/// </summary>
	public interface ISegmentMatcher
	{
        /// <summary>
        /// The source flag selects source or target segmentation rules; the result lists split
        /// offsets in plainText.
        /// </summary>
        IList<int> GetSplitPositions(string plainText, bool source);

        /// <summary>
        /// Is the input just white spaces
        /// </summary>
        bool IsOnlyWhiteSpace(string input);

        /// <summary>
        /// Count white spaces at start and end
        /// </summary>
        /// also add to the buffer to construct suggested text
        void WhiteSpaceCount(ref int startCount, ref int endCount, StringBuilder buffer);
    }
}

using System;

namespace RentaZo.DocConverters.Markdown
{
    /// <summary>
    /// Represents a parameter for skeleton.
    /// </summary>
    class SkeletonParameters
    {
        /// <summary>
        /// Gets the StreamWriter.
        /// </summary>
        public System.IO.StreamWriter SkeletonStreamWriter
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the currect start index of skeleton.
        /// </summary>
        public int StartIndexForSkeleton
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the markdown string.
        /// </summary>
        public string MarkdownString
        {
            get;
            private set;
        }

        /// <summary>
        /// The start index begins at zero, the start of the Markdown string.
        /// </summary>
        public SkeletonParameters(System.IO.StreamWriter writer, string markdownString)
        {
            SkeletonStreamWriter = writer;
            MarkdownString = markdownString;
        }

        /// <summary>
        /// The index may only stay the same or move forward, so source text already copied to the
        /// skeleton is never copied again.
        /// </summary>
        public void SetStartIndexForSkeleton(int value)
        {
            // A value equal to the current one is allowed; a smaller one throws.
            if (value < StartIndexForSkeleton)
            {
                throw new Exception("The value to be set to StartIndexForSkeleton is less then the actual value.");
            }

            StartIndexForSkeleton = value;
        }
    }
}

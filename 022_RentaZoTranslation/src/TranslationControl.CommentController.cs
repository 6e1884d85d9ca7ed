/*
 * Holds one comment together with the text range it covers and whether that range is
 * right-to-left, as read-only fields set once by a constructor. The parameterless constructor
 * builds a placeholder instead.
 */
using RentaZo.CoreStructures;
using Segment = RentaZo.CoreStructures.Segment;
using RentaZo.QA;
using Bridarix.Utils;
using RentaZo.Controls;
using Bridarix.Utils.Application;
using RentaZo.Security;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.Resources;
using RentaZo.Common.Application;

namespace RentaZo.Translation {
    /// <summary>
    /// helper class for the comment interface
    /// </summary>
    internal class CommentDisplayInfo {
        private const byte AnonymousUserId = 0;

        public readonly Comment Comment;
        public readonly Segment TextRange;
        public readonly bool TextRangeRTL;

        /// <summary>
        /// sample comment for scaling
        /// </summary>
        public CommentDisplayInfo() {
            // The placeholder uses fixed text and author, the current UTC time, AnonymousUserId
            // and row scope, with no range and left-to-right direction.
            this.Comment = new Comment( "Comment text", "user", TimeStamp.UtcNow, AnonymousUserId, CommentOrigin.ExtendedTranslationControl, CommentAppliesTo.Row );
            this.TextRange = null;
            this.TextRangeRTL = false;
        }

        public CommentDisplayInfo( Comment comment, Segment textRange, bool textRangeRTL ) {
            this.Comment = comment;
            this.TextRange = textRange;
            this.TextRangeRTL = textRangeRTL;
        }
    }
}

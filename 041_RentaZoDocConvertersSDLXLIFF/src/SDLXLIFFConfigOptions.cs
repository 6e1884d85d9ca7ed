/*
 * Holds four on/off switches, each paired with a text, for the comments added to reviewed SDLXLIFF
 * segments, and moves them to and from XML. SaveDataContent writes all eight values as attributes
 * of a single element, and LoadDataContent reads that element back into the same fields. The
 * attribute-name constants are shared by both methods, so one setting keeps the same name in both
 * directions. CopyData takes all eight values from another instance, for example to work on a
 * copy.
 */
using System;
using System.Xml;

namespace RentaZo.DocConverters.SDLXLIFF
{
    /// <summary>
    /// Contains options to control the review comments generated for SDLXLIFF segments
    /// </summary>
    [Serializable]
    internal class SDLXLIFFConfigOptions
    {
        /// <summary>
        /// Each flag pairs with the text on the line below it, and all flags start on. These
        /// starting values stay in effect for any attribute that LoadDataContent does not find.
        /// </summary>
        private bool addCommentRejected = true;
        private string commentRejected = "Rejected by reviewer";
        private bool addCommentApproved = true;
        private string commentApproved = "Approved by reviewer";
        private bool addCommentRejectedSignOff = true;
        private string commentRejectedSignOff = "Rejected Sign-off";
        private bool addCommentApprovedSignOff = true;
        private string commentApprovedSignOff = "Approved Sign-off";

        /// <summary>
        /// These values are the element and attribute names in stored XML, with their spelling as
        /// it stands. Changing any one means data saved earlier no longer loads into that setting,
        /// because the load silently keeps the current value instead.
        /// </summary>
        private const string Tag_SDLConfigOptions = "SDLCOnfigOptions";
        private const string Att_AddCommentRejectted = "addcommentrejected";
        private const string Att_CommentRejectted = "commentrejected";
        private const string Att_AddCommentApproved = "addcommentaproved";
        private const string Att_CommentApproved = "commentaproved";
        private const string Att_AddCommentRejecttedSignOff = "addcommentrejectedsignoff";
        private const string Att_CommentRejecttedSignOff = "commentrejectedsignoff";
        private const string Att_AddCommentApprovedSignOff = "addcommentaprovedsignoff";
        private const string Att_CommentApprovedSignOff = "commentaprovedsignoff";
        private const string Val_Yes = "yes";
        private const string Val_No = "no";

        internal bool AddCommentRejected
        {
            get { return this.addCommentRejected; }
            set { this.addCommentRejected = value; }
        }
        internal string CommentRejected
        {
            get { return this.commentRejected; }
            set { this.commentRejected = value; }
        }
        internal bool AddCommentApproved
        {
            get { return this.addCommentApproved; }
            set { this.addCommentApproved = value; }
        }
        internal string CommentApproved
        {
            get { return this.commentApproved; }
            set { this.commentApproved = value; }
        }
        internal bool AddCommentRejectedSignOff
        {
            get { return this.addCommentRejectedSignOff; }
            set { this.addCommentRejectedSignOff = value; }
        }
        internal string CommentRejectedSignOff
        {
            get { return this.commentRejectedSignOff; }
            set { this.commentRejectedSignOff = value; }
        }
        internal bool AddCommentApprovedSignOff
        {
            get { return this.addCommentApprovedSignOff; }
            set { this.addCommentApprovedSignOff = value; }
        }
        internal string CommentApprovedSignOff
        {
            get { return this.commentApprovedSignOff; }
            set { this.commentApprovedSignOff = value; }
        }

        /// <summary>
        /// Writes one element with eight attributes, and flags become "yes" or "no".
        /// WriteFullEndElement forces an explicit closing tag even though the element has no
        /// content.
        /// </summary>
        internal void SaveDataContent(XmlTextWriter writer)
        {
            writer.WriteStartElement(Tag_SDLConfigOptions);
            writer.WriteAttributeString(Att_AddCommentRejectted, this.AddCommentRejected ? Val_Yes : Val_No);
            writer.WriteAttributeString(Att_CommentRejectted, this.CommentRejected);
            writer.WriteAttributeString(Att_AddCommentApproved, this.AddCommentApproved ? Val_Yes : Val_No);
            writer.WriteAttributeString(Att_CommentApproved, this.CommentApproved);
            writer.WriteAttributeString(Att_AddCommentRejecttedSignOff, this.AddCommentRejectedSignOff ? Val_Yes : Val_No);
            writer.WriteAttributeString(Att_CommentRejecttedSignOff, this.CommentRejectedSignOff);
            writer.WriteAttributeString(Att_AddCommentApprovedSignOff, this.AddCommentApprovedSignOff ? Val_Yes : Val_No);
            writer.WriteAttributeString(Att_CommentApprovedSignOff, this.CommentApprovedSignOff);
            writer.WriteFullEndElement();
        }

        /// <summary>
        /// Advances the reader forward to the next element with the options tag, skipping anything
        /// before it. If no such element follows, the method returns and every current value is
        /// kept.
        /// </summary>
        internal void LoadDataContent(XmlTextReader reader)
        {
            if (!reader.ReadToFollowing(Tag_SDLConfigOptions)) return;
            // Every attribute is optional, and a missing one leaves its field unchanged. A flag is
            // true only for the exact text "yes", so for example "Yes" or "true" turns it off.
            // After loading, the reader stays on the last attribute it found rather than on the
            // element.
            if (reader.MoveToAttribute(Att_AddCommentRejectted)) addCommentRejected = reader.Value == Val_Yes;
            if (reader.MoveToAttribute(Att_CommentRejectted)) commentRejected = reader.Value;
            if (reader.MoveToAttribute(Att_AddCommentApproved)) addCommentApproved = reader.Value == Val_Yes;
            if (reader.MoveToAttribute(Att_CommentApproved)) commentApproved = reader.Value;
            if (reader.MoveToAttribute(Att_AddCommentRejecttedSignOff)) addCommentRejectedSignOff = reader.Value == Val_Yes;
            if (reader.MoveToAttribute(Att_CommentRejecttedSignOff)) commentRejectedSignOff = reader.Value;
            if (reader.MoveToAttribute(Att_AddCommentApprovedSignOff)) addCommentApprovedSignOff = reader.Value == Val_Yes;
            if (reader.MoveToAttribute(Att_CommentApprovedSignOff)) commentApprovedSignOff = reader.Value;
        }

        /// <summary>
        /// Copies all eight values field by field. Strings are immutable, so sharing them between
        /// the two instances is harmless, and a null orig throws.
        /// </summary>
        internal void CopyData(SDLXLIFFConfigOptions orig)
        {
            this.addCommentApproved = orig.addCommentApproved;
            this.addCommentApprovedSignOff = orig.addCommentApprovedSignOff;
            this.addCommentRejected = orig.addCommentRejected;
            this.addCommentRejectedSignOff = orig.addCommentRejectedSignOff;
            this.commentApproved = orig.commentApproved;
            this.commentApprovedSignOff =orig.commentApprovedSignOff;
            this.commentRejected = orig.commentRejected;
            this.commentRejectedSignOff = orig.commentRejectedSignOff;
        }
    }
}

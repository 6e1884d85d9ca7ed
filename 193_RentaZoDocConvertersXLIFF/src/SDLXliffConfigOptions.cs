/*
 * Holds the import settings for SDLXLIFF files: how segments with a tm origin are classified and,
 * for each of four review states, whether to add a comment and what its text is. SaveDataContent
 * writes all nine values as attributes of one element, and LoadDataContent reads them back. Any
 * attribute that is absent leaves its default in place. CopyData copies every setting from another
 * instance, field by field.
 */
using RentaZo.CoreStructures;
using System;

namespace RentaZo.DocConverters.XLIFF
{
    /// <summary>
    /// [Serializable] lets the runtime's binary serialization include every field, independently of
    /// the XML save and load below.
    /// </summary>
    [Serializable]
    class SDLXliffConfigOptions
    {
        /// <summary>
        /// This specifies how origin values referring to segments that matched automatically (i.e. pretranslated) should be interpreted.
        /// Confirmed     => Should be handled as confirmed to rentaZo.
        /// Pretranslated => Should be handled as pretranslated to rentaZo.
        /// </summary>
        internal enum ImportTmOriginSegmentsStatus
        {
            Confirmed,
            Pretranslated
        }

        /// <summary>
        /// Defaults to Confirmed, the first enum member, unless it is loaded or copied.
        /// </summary>
        ImportTmOriginSegmentsStatus importTmSegments;

        #region Internal property wrappers
        internal ImportTmOriginSegmentsStatus ImportTmSegments
        {
            get { return importTmSegments; }
            set { importTmSegments = value; }
        }

        internal bool AddCommentRejected
        {
            get { return addCommentRejected; }
            set { addCommentRejected = value; }
        }        

        internal string CommentRejected
        {
            get { return commentRejected; }
            set { commentRejected = value; }
        }
        
        internal bool AddCommentApproved
        {
            get { return addCommentApproved; }
            set { addCommentApproved = value; }
        }        

        internal string CommentApproved
        {
            get { return commentApproved; }
            set { commentApproved = value; }
        }
        
        internal bool AddCommentRejectedSignOff
        {
            get { return addCommentRejectedSignOff; }
            set { addCommentRejectedSignOff = value; }
        }

        internal string CommentRejectedSignOff
        {
            get { return commentRejectedSignOff; }
            set { commentRejectedSignOff = value; }
        }
        
        internal bool AddCommentApprovedSignOff
        {
            get { return addCommentApprovedSignOff; }
            set { addCommentApprovedSignOff = value; }
        }

        internal string CommentApprovedSignOff
        {
            get { return commentApprovedSignOff; }
            set { commentApprovedSignOff = value; }
        }
        #endregion

        #region XML SAVE and LOAD

        #region XML tags and attributes
        /// <summary>
        /// These element and attribute names are the persisted format. LoadDataContent looks them
        /// up by exact spelling, so changing a name here makes previously saved settings
        /// unreadable.
        /// </summary>
        const string Tag_SDLConfigOptions = @"SDLCOnfigOptions"; //in this tag we store the settings

        const string Att_ImportTmSegments = @"importtmsegments";
        const string Att_AddCommentRejectted = @"addcommentrejected";
        const string Att_CommentRejectted = @"commentrejected";
        const string Att_AddCommentApproved = @"addcommentaproved";
        const string Att_CommentApproved = @"commentaproved";
        const string Att_AddCommentRejecttedSignOff = @"addcommentrejectedsignoff";
        const string Att_CommentRejecttedSignOff = @"commentrejectedsignoff";
        const string Att_AddCommentApprovedSignOff = @"addcommentaprovedsignoff";
        const string Att_CommentApprovedSignOff = @"commentaprovedsignoff";
        #endregion

        /// <summary>
        /// Booleans are stored as these two words. On load, only "yes" means true, so any other
        /// value, including "no" or a misspelling, reads as false.
        /// </summary>
        const string Val_Yes = @"yes";
        const string Val_No = @"no";

        internal void SaveDataContent(System.Xml.XmlTextWriter writer)
        {
            writer.WriteStartElement(Tag_SDLConfigOptions);

            // The enum is written by its member name, such as "Pretranslated", which Enum.Parse
            // turns back into the value on load.
            writer.WriteAttributeString(Att_ImportTmSegments, importTmSegments.ToString());
            writer.WriteAttributeString(Att_AddCommentRejectted, AddCommentRejected ? Val_Yes : Val_No);
            // Comment texts are written as-is, and WriteAttributeString escapes any XML-special
            // characters in them.
            writer.WriteAttributeString(Att_CommentRejectted, CommentRejected);
            writer.WriteAttributeString(Att_AddCommentApproved, AddCommentApproved ? Val_Yes : Val_No) ;
            writer.WriteAttributeString(Att_CommentApproved, CommentApproved);
            writer.WriteAttributeString(Att_AddCommentRejecttedSignOff, AddCommentRejectedSignOff ? Val_Yes : Val_No);
            writer.WriteAttributeString(Att_CommentRejecttedSignOff, CommentRejectedSignOff);
            writer.WriteAttributeString(Att_AddCommentApprovedSignOff, AddCommentApprovedSignOff ? Val_Yes : Val_No);
            writer.WriteAttributeString(Att_CommentApprovedSignOff, CommentApprovedSignOff);

            // WriteFullEndElement emits an explicit closing tag rather than a self-closing one.
            writer.WriteFullEndElement();
        }

        internal void LoadDataContent(System.Xml.XmlTextReader reader)
        {
            //err if settings are not stored
            if (!reader.ReadToFollowing(Tag_SDLConfigOptions)) return;

            // MoveToAttribute positions the reader on the attribute so that reader.Value is that
            // attribute's value. Each attribute is optional and is read independently.
            if (reader.MoveToAttribute(Att_ImportTmSegments))
            {
                // Enum.Parse throws on a name that is not an ImportTmOriginSegmentsStatus member,
                // which stops the load before any later attribute is read.
                importTmSegments = (ImportTmOriginSegmentsStatus) Enum.Parse(importTmSegments.GetType(), reader.Value);
            }

            if (reader.MoveToAttribute(Att_AddCommentRejectted))
            {
                addCommentRejected = reader.Value == Val_Yes ? true : false;
            }

            if (reader.MoveToAttribute(Att_CommentRejectted))
            {
                commentRejected = reader.Value;
            }

            if (reader.MoveToAttribute(Att_AddCommentApproved))
            {
                addCommentApproved = reader.Value == Val_Yes ? true : false;
            }

            if (reader.MoveToAttribute(Att_CommentApproved))
            {
                commentApproved = reader.Value;
            }

            if (reader.MoveToAttribute(Att_AddCommentRejecttedSignOff))
            {
                addCommentRejectedSignOff = reader.Value == Val_Yes ? true : false;
            }

            if (reader.MoveToAttribute(Att_CommentRejecttedSignOff))
            {
                commentRejectedSignOff = reader.Value;
            }

            if (reader.MoveToAttribute(Att_AddCommentApprovedSignOff))
            {
                addCommentApprovedSignOff = reader.Value == Val_Yes;
            }

            if (reader.MoveToAttribute(Att_CommentApprovedSignOff))
            {
                commentApprovedSignOff = reader.Value;
            }
        }
        #endregion

        //init values for settings
        #region Members
        bool addCommentRejected = true;
        /// <summary>
        /// When no saved settings exist, all four comment flags default to true, with these texts.
        /// </summary>
        string commentRejected = "Rejected by reviewer";

        bool addCommentApproved = true;       
        string commentApproved = "Approved by reviewer";

        bool addCommentRejectedSignOff = true;
        string commentRejectedSignOff = "Rejected Sign-off";

        bool addCommentApprovedSignOff = true;
        string commentApprovedSignOff = "Approved Sign-off";
        #endregion Members
        
        /// <summary>
        /// Copies all nine settings, including the enum. The strings are shared by reference, which
        /// needs no copy because strings are immutable.
        /// </summary>
        internal void CopyData(SDLXliffConfigOptions orig)
        {
            this.addCommentApproved = orig.addCommentApproved;
            this.addCommentApprovedSignOff = orig.addCommentApprovedSignOff;
            this.addCommentRejected = orig.addCommentRejected;
            this.addCommentRejectedSignOff = orig.addCommentRejectedSignOff;
            this.commentApproved = orig.commentApproved;
            this.commentApprovedSignOff = orig.commentApprovedSignOff;
            this.commentRejected = orig.commentRejected;
            this.commentRejectedSignOff = orig.commentRejectedSignOff;
            this.importTmSegments = orig.importTmSegments;
        }
    }
}

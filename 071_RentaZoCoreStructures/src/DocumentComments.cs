using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;

namespace RentaZo.CoreStructures
{
    /// <summary>
	/// Stores and serializes document annotations.
	/// </summary>
    public class DocumentComments : IDocumentCommentsStorage, ICompactSerializable
    {
        #region IDocumentCommentsStorage Members

        private bool localCopyChanged;
        private TimeStamp serverTimeStamp;

        public bool Dirty { get; private set; }
        void IDocumentCommentsStorage.ResetDirty()
        {
            Dirty = false;
        }
        bool IDocumentCommentsStorage.LocalCopyChanged
        {
            get { return localCopyChanged; }
        }
        TimeStamp IDocumentCommentsStorage.ServerTimeStamp
        {
            get
            {
                return this.serverTimeStamp;
            }
            set
            {
                // The |= keeps earlier dirtiness, and assigning an equal timestamp marks nothing.
                Dirty |= this.serverTimeStamp != value;
                this.serverTimeStamp = value;
            }
        }

        void IDocumentCommentsStorage.MergeComments(IEnumerable<Comment> updaterComments)
        {
            // Merging with the server copy is not a local edit, so localCopyChanged is left as it
            // is.
            this.comments = Comment.MergeLists(this.comments, updaterComments, false);
            // List.Sort is not stable, so comments with equal CreationTime may swap places.
            this.comments.Sort((x, y) => x.CreationTime.CompareTo(y.CreationTime));
            this.Dirty = true;
        }

        void IDocumentCommentsStorage.SetDocumentSyncOnClient(IEnumerable<Comment> comments, TimeStamp serverTimeStamp)
        {
            // With null comments the current list is kept, but the timestamp is still taken and
            // localCopyChanged is still cleared.
            if (comments != null)
            {
                this.comments = new List<Comment>(comments);
            }

            this.serverTimeStamp = serverTimeStamp;
            this.Dirty = true;
            this.localCopyChanged = false;
        }

        #endregion

        /// <summary>
        /// Creates a new empty <see cref="DocumentComments"/> instance.
        /// </summary>
        public DocumentComments()
        {
        }

        /// <summary>
        /// Creates a new DocumentComments instance containing the given comments.
        /// </summary>
        /// <param name="comments">The comments to store.</param>
        public DocumentComments(IEnumerable<Comment> comments)
        {
            if (comments == null)
                throw new ArgumentNullException("comments");

            // These comments keep the given order and are not sorted, and the instance starts
            // neither dirty nor locally changed.
            this.comments.AddRange(comments);
        }

        /// <summary>
        /// Adds a new comment to the container.
        /// </summary>
        /// <param name="comment">The comment to add.</param>
        public void AddComment(Comment comment)
        {
            if (comments == null)
                throw new ArgumentNullException("comment");

            comments.Add(comment);
            // Re-sorting after every add keeps the list in creation order for Comments.
            comments.Sort((x, y) => x.CreationTime.CompareTo(y.CreationTime));
            Dirty = true;
            localCopyChanged = true;
        }

        /// <summary>
        /// Deletes the given comment.
        /// </summary>
        /// <param name="comment">The comment to delete.</param>
        public void DeleteComment(Comment comment)
        {
            if (comments == null)
                throw new ArgumentNullException("comment");
            if (comments.IndexOf(comment) == -1)
                throw new ArgumentException("The comment is not present in this collection.");

            // The comment is replaced by its deleted copy at the same index rather than removed,
            // so it stays in the list, in the saves and in merges.
            comments[comments.IndexOf(comment)] = comments[comments.IndexOf(comment)].AsDeleted();
            Dirty = true;
            localCopyChanged = true;
        }

        private List<Comment> comments = new List<Comment>();

        /// <summary>
        /// Gets a read-only list of the comments in the order they were created.
        /// </summary>
        public ReadOnlyCollection<Comment> Comments
        {
            // The wrapper is read-only, but it reflects later changes to the list.
            get { return comments.AsReadOnly(); }
        }

        #region ICompactSerializable Members

        /// <summary>
        /// Serializes the instance to the given buffer.
        /// </summary>
        /// <param name="buf">The buffer to save to.</param>
        public void CompactSave(ByteBuffer buf)
        {
            CompactSerializationHelper hlpr = new CompactSerializationHelper(buf, false, false);
            if (localCopyChanged) hlpr.SetFlag(1);
            if (serverTimeStamp != null) hlpr.SetFlag(2);
            // The flags go first because the loading constructor reads them before the comments.
            // Flag 1 stands for localCopyChanged and flag 2 for a timestamp being present. Keep
            // the numbers and the order in step with that constructor.
            hlpr.SaveFlags();

            buf.CompactSaveArray(comments, false);
            // The timestamp is written only when flag 2 is set, and it comes after the comment
            // array, matching the read order on load.
            if (serverTimeStamp != null) serverTimeStamp.CompactSave(buf);
        }

        /// <summary>
        /// Deserializes the comment container.
        /// </summary>
        /// <param name="buf">The buffer to load the object from.</param>
        public DocumentComments(ByteBuffer buf)
        {
            CompactSerializationHelper hlpr = new CompactSerializationHelper(buf);
            this.localCopyChanged = hlpr.IsFlagSet(1);

            comments.AddRange(buf.CreateAndCompactLoadArray<Comment>(false, b => new Comment(b)));
            if (hlpr.IsFlagSet(2))
            {
                this.serverTimeStamp = new TimeStamp(buf);
            }
            else
            {
                this.serverTimeStamp = null;
            }
            // Any skip region is jumped over, so data appended after the known fields does not
            // break loading.
            if (hlpr.GetSkipBytes())
            {
                hlpr.SkipToEndOfSkipRegion();
            }
            // A freshly loaded instance matches its stored form, so it starts clean.
            this.Dirty = false;
        }

        #endregion
    }
}

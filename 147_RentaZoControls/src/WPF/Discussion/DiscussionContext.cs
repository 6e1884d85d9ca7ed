/*
 * Bundles what a discussion view needs to know about its target. Every context carries the project
 * context and a relation type, and each subclass adds the identifiers for one kind of target.
 * Topic view models read these values to query and create topics. The document-row variant also
 * holds a mutable topic list and a change flag, which its view model updates in place.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.CommandWpf;
using RentaZo.Networking.Common.Discussion;
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common.Interfaces;

namespace RentaZo.Controls.WPF.Discussion
{
    public class DiscussionContext
    {
        public IProjectDiscussionContext ProjectContext { get; private set; }
        public RelationType RelationType { get; private set; }

        public DiscussionContext(IProjectDiscussionContext projectContext, RelationType relationType)
        {
            this.ProjectContext = projectContext;
            this.RelationType = relationType;
        }
    }

    /// <summary>
    /// Adds the related document identifier and two settable flags, TopicAdded and
    /// AllTopicsRemoved. Nothing in this class sets either flag, so both stay false until a caller
    /// assigns them.
    /// </summary>
    public class DocumentDiscussionContext : DiscussionContext
    {
        public Guid RelatedDocumentGuid { get; private set; }

        public bool TopicAdded { get; set; }

        public bool AllTopicsRemoved { get; set; }

        public DocumentDiscussionContext(IProjectDiscussionContext projectContext, RelationType relationType, Guid relatedDocumentGuid) :
            base(projectContext, relationType)
        {
            this.RelatedDocumentGuid = relatedDocumentGuid;
        }
    }

    public class DocumentRowDiscussionContext : DiscussionContext
    {
        public Guid RelatedDocumentGuid { get; private set; }
        public Guid RelatedRowGuid { get; private set; }
        public string RelatedSegmentContent { get; private set; }

        // We will preload this from ctor, then use on load new entries
        // since this should display the entries at document loading time.
        public List <TopicEntryWithNotes> PreLoadedTopicsWithNotes { get; set; }
        /// <summary>
        /// Starts false in the constructor. DocumentRowTopicsViewModel sets it to true whenever it
        /// reloads, edits or removes entries in PreLoadedTopicsWithNotes, so a reader can tell the
        /// list no longer matches what was passed in.
        /// </summary>
        public bool PreLoadedTopicsWithNotesChanged { get; set; }

        public DocumentRowDiscussionContext(IProjectDiscussionContext projectContext, RelationType relationType, Guid relatedDocumentGuid, Guid relatedRowGuid, string relatedSegmentContent, List <TopicEntryWithNotes> preLoadedTopicsWithNotes) :
            base(projectContext, relationType)
        {
            this.RelatedDocumentGuid = relatedDocumentGuid;
            this.RelatedRowGuid = relatedRowGuid;
            this.RelatedSegmentContent = relatedSegmentContent;
            // Only the reference to the list is stored. Changes made through this context are
            // therefore visible to whoever passed the list in, and the reverse is also true.
            this.PreLoadedTopicsWithNotes = preLoadedTopicsWithNotes;
            this.PreLoadedTopicsWithNotesChanged = false;
        }
    }

    public class SingleTopicDiscussionContext : DiscussionContext
    {
        public Guid RelatedTBGuid { get; private set; }
        public Guid TopicGuid { get; private set; }

        public SingleTopicDiscussionContext(IProjectDiscussionContext projectContext, RelationType relationType, Guid relatedTBGuid, Guid topicGuid) :
            base(projectContext, relationType)
        {
            this.RelatedTBGuid = relatedTBGuid;
            this.TopicGuid = topicGuid;
        }
    }

    /// <summary>
    /// Identifies its target by a Guid plus an integer entry id, where the other subclasses use
    /// only Guids.
    /// </summary>
    public class EntryOrTermDiscussionContext : DiscussionContext
    {
        public Guid RelatedTBGuid { get; private set; }
        public int RelatedTBEntryId { get; private set; }

        public EntryOrTermDiscussionContext(IProjectDiscussionContext projectContext, RelationType relationType, Guid relatedTBGuid, int relatedTBEntryId) :
            base(projectContext, relationType)
        {
            this.RelatedTBGuid = relatedTBGuid;
            this.RelatedTBEntryId = relatedTBEntryId;
        }
    }
}

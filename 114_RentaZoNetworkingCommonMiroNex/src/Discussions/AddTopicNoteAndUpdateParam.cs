/*
 * Bundles a new note for a topic with optional changes to its status and assigned user, so that
 * one message can add the note and update the topic.
 */
using System;
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.Discussions.Enums;

namespace RentaZo.Networking.Common.MiroNex.Discussions
{
    [DataContract]
    public class AddTopicNoteAndUpdateParam
    {
        [DataMember]
        public NewTopicNote NewNote { get; private set; }

        /// <summary>
        /// Each change field is nullable, so a message can leave the status, the assigned user or
        /// both without a new value.
        /// </summary>
        [DataMember]
        public TopicStatus? TopicStatusChange { get; private set; }

        [DataMember]
        public Guid? AssignedToUserChange { get; private set; }

        public AddTopicNoteAndUpdateParam(NewTopicNote newNote, TopicStatus? topicStatusChange, Guid? assignedToUserChange)
        {
            this.NewNote = newNote;
            this.TopicStatusChange = topicStatusChange;
            this.AssignedToUserChange = assignedToUserChange;
        }
    }
}

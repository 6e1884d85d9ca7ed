using System;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>History entry: a note was added to the topic.</summary>
    [Serializable]
    public class TopicNoteHistoryEntry : HistoryEntry
    {
        public Guid NoteGuid { get; set; }
    }
}

using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>
    /// A discussion topic with its notes, as the server's ListDocRowTopicsWithNotes and
    /// ListDocumentTopicsWithNotes return them; the document keeps them per row. Its Topic
    /// (TopicEntry) and Notes (List&lt;NoteEntry&gt;) members wait for the discussion data classes,
    /// which no part holds (their enums stand in Discussion.cs, still left out).
    /// </summary>
    [DataContract]
    public class TopicEntryWithNotes
    {
    }
}

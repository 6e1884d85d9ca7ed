using System;
using System.Collections.Generic;

namespace RentaZo.Networking.Common.Discussion
{
    /// <summary>
    /// A discussion topic with its notes, as the server's ListDocRowTopicsWithNotes and
    /// ListDocumentTopicsWithNotes return them; the document keeps them per row.
    /// </summary>
    [Serializable]
    public class TopicEntryWithNotes
    {
        public TopicEntry Topic { get; set; }
        public List<NoteEntry> Notes { get; set; }
    }
}

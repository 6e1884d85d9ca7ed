// Stand-in for Aspose.Email (not used: its package needs a paid licence key): only the members the program's files call.
using System.IO;

namespace Aspose.Email
{
    /// <summary>A file attached to a message; its content is read from ContentStream.</summary>
    public class Attachment
    {
        internal Attachment(string name, Stream content, string contentId, bool isInline)
        {
            Name = name;
            ContentStream = content;
            ContentId = contentId;
            IsInline = isInline;
        }

        public string Name { get; set; }

        public Stream ContentStream { get; set; }

        internal string ContentId { get; }

        internal bool IsInline { get; }

        internal byte[] GetBytes()
        {
            var data = new MemoryStream();
            if (ContentStream.CanSeek)
                ContentStream.Position = 0;
            ContentStream.CopyTo(data);
            return data.ToArray();
        }

        public void Save(Stream stream)
        {
            var bytes = GetBytes();
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}

/*
 * Lets a line reader look ahead. Each PeekLine call reads one more line from the StreamReader and
 * queues it, so repeated peeks look further ahead. ReadLine returns queued lines in order before
 * reading new ones. At end of stream PeekLine returns null and queues nothing.
 */
using System.Collections.Generic;
using System.IO;

namespace RentaZo.DocConverters.POFilter
{
    public class PeekableStreamReaderAdapter
    {
        StreamReader Underlying;
        Queue<string> BufferedLines;

        public PeekableStreamReaderAdapter(StreamReader underlying)
        {
            this.Underlying = underlying;
            this.BufferedLines = new Queue<string>();
        }

        public string PeekLine()
        {
            string module_address = Underlying.ReadLine();
            if (module_address == null)
                return null;
            BufferedLines.Enqueue(module_address);
            return module_address;
        }

        public string ReadLine()
        {
            if (BufferedLines.Count > 0)
                return BufferedLines.Dequeue();
            return Underlying.ReadLine();
        }
    }
}

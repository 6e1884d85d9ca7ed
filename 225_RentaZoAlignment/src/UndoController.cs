using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace RentaZo.Alignment
{
    /// <summary>
    /// Whole-document undo copies of the alignment document (AlignmentDocument.MakeCopy/UseLastCopy), in no part:
    /// written from its calls. Each copy is a binary snapshot, so later edits of the document do not change it;
    /// the last copy made is the first one given back.
    /// </summary>
    public class UndoController
    {
        private readonly Stack<byte[]> copies = new Stack<byte[]>();

        public int QueueSize
        {
            get { return copies.Count; }
        }

        public bool CreateCopy(object data)
        {
            if (data == null)
                return false;
            try
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    new BinaryFormatter().Serialize(stream, data);
                    copies.Push(stream.ToArray());
                }
                return true;
            }
            catch (System.Runtime.Serialization.SerializationException)
            {
                return false;
            }
        }

        /// <summary>Takes the last copy off the queue; null when there is none.</summary>
        public object GetLastCopy()
        {
            if (copies.Count == 0)
                return null;
            using (MemoryStream stream = new MemoryStream(copies.Pop()))
                return new BinaryFormatter().Deserialize(stream);
        }
    }
}

using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace RentaZo.Project.ImportExport
{
    /// <summary>
    /// A shallow copy is enough for Clone, since the only state is one bool.
    /// </summary>
    public class KeepUserAssignmentsAspect : ICloneable
    {
        /// <summary>
        /// Set to true when update of a document.
        /// The update of a document is present in the job monitor in case of adding new multilingual files to a project.
        /// If a file with the same path is present in the project,
        /// the conversion will convert the document and give user assignment to the 'project lead'.
        /// If user assignment should be kept, this aspect is required for the update.
        /// </summary>
        public bool KeepUserAssignments;

        public KeepUserAssignmentsAspect(bool keepUserAssignments)
        {
            KeepUserAssignments = keepUserAssignments;
        }

        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }

    /// <summary>
    /// The custom serialization writes and reads the same two named entries. Renaming either key
    /// breaks round-tripping of data that is already stored.
    /// </summary>
    [Serializable]
    public class OriginalDocumentNameAspect : ICloneable, ISerializable
    {
        public string OriginalName;
        public string OriginalExtension;

        public OriginalDocumentNameAspect(string originalName, string originalExtension)
        {
            this.OriginalName = originalName;
            this.OriginalExtension = originalExtension;
        }

        /// <summary>
        /// MemberwiseClone shares the two string references, which is harmless because strings are
        /// immutable.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }


        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("OriginalName", OriginalName);
            info.AddValue("OriginalExtension", OriginalExtension);
        }

        /// <summary>
        /// Deserialization constructor paired with GetObjectData. A missing entry makes GetValue
        /// throw instead of leaving the field null.
        /// </summary>
        public OriginalDocumentNameAspect(SerializationInfo info, StreamingContext context)
        {
            OriginalName = (string)info.GetValue("OriginalName", typeof(string));
            OriginalExtension = (string)info.GetValue("OriginalExtension", typeof(string));
        }

    }
}

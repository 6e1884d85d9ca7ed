/*
 * Data contracts for a filesystem listing. FileSystemContents wraps an array of FilesystemEntry
 * records, and each record holds a string id, a directory flag, a name, a size in bytes and a
 * creation time.
 */
namespace RentaZo.Networking.Common.MiroNex.Files {
    using System;

    using System.Runtime.Serialization;

    [DataContract]
    public class FileSystemContents {
        [DataMember]
        public FilesystemEntry[] Contents { get; set; }
    }

    [DataContract]
    public class FilesystemEntry {
        [DataMember]
        public string FileSystemEntryId { get; set; }
        [DataMember]
        public bool IsDirectory { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public long FileSizeBytes { get; set; }
        [DataMember]
        public DateTime Created { get; set; }
    }
}

/*
 * Lists a package's document tasks in two arrays, those still in the package with their document
 * type and those deleted from it, each stored as given.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.WebTrans.PackageTasks
{
    [DataContract]
    public class PackageContent
    {
        [DataMember]
        public PackageDocumentTaskInfo[] Tasks { get; private set; }
        [DataMember]
        public DeletedDocumentTaskInfo[] DeletedTasks { get; private set; }

        public PackageContent(PackageDocumentTaskInfo[] tasks, DeletedDocumentTaskInfo[] deletedTasks)
        {
            Tasks = tasks;
            DeletedTasks = deletedTasks;
        }
    }
}

/*
 * A data holder for one document's group ID, ID, name and target language code; the constructor
 * sets all four, and they stay publicly settable afterwards, without change notification.
 */
using System;

namespace RentaZo.Project.ServerProject.Finances.TasksAndCosts
{
    internal class TasksAndCostsDocumentDetailsViewModel
    {
        public Guid DocumentGroupId { get; set; }
        public Guid DocumentId { get; set; }
        public string DocumentName { get; set; }
        public string TargetLangCode { get; set; }

        public TasksAndCostsDocumentDetailsViewModel(Guid documentGroupId, Guid documentId, string documentName, string targetLangCode)
        {
            DocumentGroupId = documentGroupId;
            DocumentId = documentId;
            DocumentName = documentName;
            TargetLangCode = targetLangCode;
        }
    }
}

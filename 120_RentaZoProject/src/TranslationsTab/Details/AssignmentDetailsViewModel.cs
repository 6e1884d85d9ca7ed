using RentaZo.Controls.WPF.Common;
using RentaZo.Networking.Common.ServerProject;

namespace RentaZo.Project.TranslationsTab.Details
{
    /// <summary>
    /// The assignment part of the document and image details panels, made for the one document the panel shows
    /// (an online project's document or a local one).
    /// (In no part of the first commit; written from its callers, DocumentDetailsViewModel and ImageDetailsViewModel,
    /// which only create it. The markup that would show its fields is in no part either, so it keeps the document
    /// and adds nothing else.)
    /// </summary>
    internal class AssignmentDetailsViewModel : ViewModelBase
    {
        private readonly ServerProjectTranslationDocInfo2 serverDocument;
        private readonly ProjectTranslationDocumentInfo localDocument;

        public AssignmentDetailsViewModel(ServerProjectTranslationDocInfo2 model)
        {
            serverDocument = model;
        }

        public AssignmentDetailsViewModel(ProjectTranslationDocumentInfo model)
        {
            localDocument = model;
        }
    }
}

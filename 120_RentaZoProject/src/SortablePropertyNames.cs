namespace RentaZo.Project
{
	/// <summary>
	/// The names of the row properties the local Translations list sorts by (SortPropertyName; the list reads
	/// the property of that name from each row by reflection). Each is the name of the property of
	/// LocalTranslationDocViewModel (SortableName: of every row).
	/// (In no part of the first commit; written from LocalTranslationDocumentsViewModel, its caller.)
	/// </summary>
	internal static class SortablePropertyNames
	{
		public const string SortableName = nameof(LocalTranslationItemViewModelBase.SortableName);
		public const string SortableDocumentStatus = nameof(LocalTranslationDocViewModel.SortableDocumentStatus);
		public const string SortableWorkflowStatus = nameof(LocalTranslationDocViewModel.SortableWorkflowStatus);
		public const string SortableVersion = nameof(LocalTranslationDocViewModel.SortableVersion);
		public const string SortableDocumentSize = nameof(LocalTranslationDocViewModel.SortableDocumentSize);
		public const string SortableSegmentNumber = nameof(LocalTranslationDocViewModel.SortableSegmentNumber);
		public const string SortableWordNumber = nameof(LocalTranslationDocViewModel.SortableWordNumber);
		public const string SortableCharacterNumber = nameof(LocalTranslationDocViewModel.SortableCharacterNumber);
		public const string SortableProgress = nameof(LocalTranslationDocViewModel.SortableProgress);
		public const string SortableTRProgress = nameof(LocalTranslationDocViewModel.SortableTRProgress);
		public const string SortableR1Progress = nameof(LocalTranslationDocViewModel.SortableR1Progress);
		public const string SortableR2Progress = nameof(LocalTranslationDocViewModel.SortableR2Progress);
		public const string SortableUserRole = nameof(LocalTranslationDocViewModel.SortableUserRole);
		public const string SortableTranslatorHandoffStatus = nameof(LocalTranslationDocViewModel.SortableTranslatorHandoffStatus);
		public const string SortableReviewer1HandoffStatus = nameof(LocalTranslationDocViewModel.SortableReviewer1HandoffStatus);
		public const string SortableReviewer2HandoffStatus = nameof(LocalTranslationDocViewModel.SortableReviewer2HandoffStatus);
		public const string SortableLastChanged = nameof(LocalTranslationDocViewModel.SortableLastChanged);
		public const string Deadline = nameof(LocalTranslationDocViewModel.Deadline);
		public const string TranslatorDeadline = nameof(LocalTranslationDocViewModel.TranslatorDeadline);
		public const string Reviewer1Deadline = nameof(LocalTranslationDocViewModel.Reviewer1Deadline);
		public const string Reviewer2Deadline = nameof(LocalTranslationDocViewModel.Reviewer2Deadline);
		public const string Users = nameof(LocalTranslationDocViewModel.Users);
		public const string SortableHandoffRole = nameof(LocalTranslationDocViewModel.SortableHandoffRole);
		public const string DeliveryDeadline = nameof(LocalTranslationDocViewModel.DeliveryDeadline);
		public const string FullPath = nameof(LocalTranslationDocViewModel.FullPath);
		public const string SortableHasEmbeddedObjects = nameof(LocalTranslationDocViewModel.SortableHasEmbeddedObjects);
		public const string SortableHasComments = nameof(LocalTranslationDocViewModel.SortableHasComments);
	}
}

/*
 * Turns a package document from the server into display strings: the long language name, the role
 * as text, and the deadline in local time. The second constructor is for documents known only by
 * name and language, and it marks them as Removed.
 */
using RentaZo.Common;
using RentaZo.Controls.WPF.Common;
using RentaZo.Controls.WPF;
using RentaZo.Languages;
using RentaZo.Networking.Common.PackageHub;
using RentaZo.Networking.Common.ServerProject;


namespace RentaZo.Project.ServerProject.PackageHub
{
	internal class PackageDocumentViewModel : ViewModelBase
	{
		public string Name { get; private set; }

		public string Language { get; private set; }

		public string Role { get; private set; }

		public string Deadline { get; private set; }

		public PackageDocumentType DocumentType { get; private set; }

		public PackageDocumentViewModel(ServerPackageContentDocument document, PackageDocumentType documentType)
		{
			Name = document.DocumentName;
			Language = RentaZo.Languages.Language.GetLongName(document.TargetLanguage);
			Role = DocumentUserRoles.RoleToString(document.Role);
			// The g format gives the current culture's short date followed by its short time.
			Deadline = $"{document.Deadline.AsLocalDateTime():g}";
			DocumentType = documentType;
		}

		public PackageDocumentViewModel(string documentName, string targetLanguage)
		{
			Name = documentName;
			Language = RentaZo.Languages.Language.GetLongName(targetLanguage);
			DocumentType = PackageDocumentType.Removed;
		}
	}
}

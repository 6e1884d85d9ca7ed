/*
 * Groups import documents by lower-cased extension and builds one file-type group row per
 * extension, holding that extension's documents as children. Group rows come from the shared
 * factory, get a colored background and are filled inside the view model's update scope. LINQ
 * GroupBy keeps groups in the order each extension first appears.
 */
using RentaZo.Common;
using RentaZo.Controls.WPF;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace RentaZo.DocConverterConfiguration
{
	public class ImportDocumentListTypeCreationStrategy : IHierarchyCreationStrategy
	{
		private IEnumerable<ImportDocumentListItemViewModel> importDocuments;
		private DocumentListItemCreationFactory documentListItemCreationFactory;

		public ImportDocumentListTypeCreationStrategy(IEnumerable<ImportDocumentListItemViewModel> importDocuments, DocumentListItemCreationFactory documentListItemCreationFactory)
		{
			this.importDocuments = importDocuments;
			this.documentListItemCreationFactory = documentListItemCreationFactory;
		}

		public IEnumerable<HierarchicalListViewItemViewModelBase> CreateTree()
		{
			List<HierarchicalListViewItemViewModelBase> result = new List<HierarchicalListViewItemViewModelBase>();

			// Lower-casing puts ".DOCX" and ".docx" in the same group.
			var groups = importDocuments.GroupBy(item => item.Extension.ToLower());
			foreach (var group in groups)
			{
				// The group key, already lower-cased, is stored as the group row's extension.
				var groupModel = documentListItemCreationFactory.CreateViewModel(documentListItemCreationFactory.CreateModel(getGroupName(group), group.Key, ImportDocumentListItemModel.ImportDocumentListItemType.FileType));

				groupModel.IsColoredBackground = true;
				result.Add(groupModel);

				using (var groupUpdateScope = (groupModel as ImportDocumentListItemViewModel).GetUpdateScope())
				{
					foreach (var item in group)
					{
						groupModel.AddItem(item);
					}
				}
			}

			return result;
		}

		private string getGroupName(IGrouping<string, ImportDocumentListItemViewModel> group)
		{
			// A ".pdf" group with 2 documents is named "2 PDF " plus the localized word for files.
			StringBuilder groupName = new StringBuilder();
			groupName.Append(group.Count().ToString());
			groupName.Append(" ");

			// A key without a dot adds no type text, which leaves two spaces between the count and
			// the localized word.
			if (group.Key.Contains("."))
			{
				//Remove in first posisiton is stand for Dot (.)
				groupName.Append(group.Key.Remove(0,1).ToUpperInvariant());
			}
			groupName.Append(" " + RentaZoResourceManager.Instance.GetString("ConfigurationDialog.ImportDocumentListTypeCreationStrategy.Files"));

			return groupName.ToString();
		}
	}
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using RentaZo.Common;
using RentaZo.Controls.WPF;

namespace RentaZo.TranslationMemory.GUI.Import {
	/// <summary>
	/// Creates a hierarchical structure of ImportTMFilesListItemViewModel, grouping them by file type.
	/// </summary>
	public class ImportTMFilesListTypeCreationStrategy : IHierarchyCreationStrategy {
		/// <summary>
		/// The files to add to the HierarchicalListControl.
		/// </summary>
		private IEnumerable<ImportTMFilesListItemViewModel> tmFiles;

		/// <summary>
		/// Initializes a new instance of the <see cref="ImportTMFilesListTypeCreationStrategy"/> class.
		/// </summary>
		/// <param name="tmFiles">The files to add to the HierarchicalListControl.</param>
		public ImportTMFilesListTypeCreationStrategy(IEnumerable<ImportTMFilesListItemViewModel> tmFiles) {
			this.tmFiles = tmFiles;
		}

		/// <summary>
		/// Creates the group headers and adds the tmFiles items to the group they match.
		/// </summary>
		/// <returns>Returns the hierarchy of HierarchicalListViewItemViewModelBase.</returns>
		public IEnumerable<HierarchicalListViewItemViewModelBase> CreateTree() {
			List<HierarchicalListViewItemViewModelBase> result = new List<HierarchicalListViewItemViewModelBase>();
			// Grouping ignores case through ToLower, so ".TMX" and ".tmx" share a group. Groups
			// appear in order of each extension's first occurrence.
			var grouping = this.tmFiles.GroupBy(item => item.Extension.ToLower());
			foreach (var group in grouping) {
				ImportTMFilesListItemViewModel groupItem = new ImportTMFilesListItemViewModel(ImportTMFilesListItemModelBase.CreateModel(getGroupName(group), new BatchImportWizardTmHelper(), false));
				groupItem.IsColoredBackground = true;
				// Group headers are added before their children, so each header precedes its files
				// in the result.
				result.Add(groupItem);
				foreach (var childItem in group) {
					groupItem.AddItem(childItem);
				}
			}
			return result;
		}

		/// <summary>
		/// Gets the name of the file type group.
		/// </summary>
		/// <param name="group">The group to get name from.</param>
		/// <returns>Returns the name of the file type group.</returns>
		private string getGroupName(IGrouping<string, ImportTMFilesListItemViewModel> group) {
			StringBuilder sb = new StringBuilder();
			sb.Append(group.Count().ToString());
			sb.Append(" ");
			// Drops the first character, which assumes the key starts with a dot: three ".tmx"
			// files give "3 TMX" plus the resource suffix. An empty extension makes Remove throw
			// ArgumentOutOfRangeException.
			sb.Append(group.Key.Remove(0, 1).ToUpperInvariant());
			sb.Append(RentaZoResourceManager.Instance.GetString("TM.Import.BatchImportWizardViewModel.ImportTMFilesListTypeCreationStrategy.GroupNameAddition"));
			return sb.ToString();
		}
	}
}

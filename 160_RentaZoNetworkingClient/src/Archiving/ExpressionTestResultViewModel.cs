/*
 * Turns the flat list of matched files into a tree of directory and file nodes for the
 * hierarchical list view. createDirectories makes one node per distinct ancestor directory of any
 * file. getHierachicalList then attaches each file and each directory node either to its parent
 * node or to the top-level list when it has no parent. The constructor loads that tree, collapses
 * every node and sorts by name.
 */
using RentaZo.Controls.WPF;
using System;
using System.Collections.Generic;
using System.IO;

namespace RentaZo.Networking.Client.Archiving
{
	public class ExpressionTestResultViewModel : HierarchicalListViewViewModel
	{
		Dictionary<string, ExpressionTestResultItemViewModel> createDirectories(IEnumerable<ExpressionTestResultItemModel> matchingFiles)
		{
			var directories = new Dictionary<string, ExpressionTestResultItemViewModel>();

			foreach (var matchingFile in matchingFiles)
			{
				// Climbs from the file's folder until Path.GetDirectoryName returns an empty
				// string, so "a\b\c.txt" adds "a\b" and then "a"; this relies on the names being
				// relative.
				for (var directoryName = Path.GetDirectoryName(matchingFile.FileName); directoryName != string.Empty; directoryName = Path.GetDirectoryName(directoryName))
				{
					if (!directories.ContainsKey(directoryName))
					{
						directories.Add(directoryName, new ExpressionTestResultItemViewModel(directoryName));
					}
				}
			}

			return directories;
		}

		void addItemsToDirectory<T>(List<ExpressionTestResultItemViewModel> top, Dictionary<string, ExpressionTestResultItemViewModel> directoryDictionary, IEnumerable<T> items, Func<T, string> getItemName, Func<T, ExpressionTestResultItemViewModel> getItemViewModel)
		{
			foreach (var item in items)
			{
				var itemViewModel = getItemViewModel(item);

				var dirName = Path.GetDirectoryName(getItemName(item));
				if (dirName == string.Empty)
				{
					top.Add(itemViewModel);
				}
				else
				{
					// This lookup cannot miss, because createDirectories added every ancestor of
					// every file name as a key.
					var directory = directoryDictionary[dirName];
					directory.AddItem(itemViewModel);
				}
			}
		}

		List<ExpressionTestResultItemViewModel> getHierachicalList(IEnumerable<ExpressionTestResultItemModel> matchingFiles)
		{
			var directoryDictionary = createDirectories(matchingFiles);

			var result = new List<ExpressionTestResultItemViewModel>();

			addItemsToDirectory(result, directoryDictionary, matchingFiles, file => file.FileName, file => new ExpressionTestResultItemViewModel(file));
			// Directory entries are passed as key/value pairs: the key is the path used to find
			// the parent, and the value is the node attached, so "a\b" goes under "a" and "a" goes
			// to the top list.
			addItemsToDirectory(result, directoryDictionary, directoryDictionary, dirKeyValue => dirKeyValue.Key, dirKeyValue => dirKeyValue.Value);

			return result;
		}

		public ExpressionTestResultViewModel(string basePath, IEnumerable<ExpressionTestResultItemModel> matchingFiles) : base(true)
		{
			BasePath = basePath;

			BorderVisible = false;

			AddItemRangeRecursively(getHierachicalList(matchingFiles));
			SetItemsExpandedState(false);

			// The sort runs after the whole tree is loaded, and SortableName puts directories
			// ahead of files at each level.
			Sort("SortableName", SortDirection);
		}

		public string BasePath { get; private set; }

		public override double NameColumnInitialWidth => 400.0;

		public override object NameColumnTooltip
		{
			get
			{
				return null;
			}
		}
	}
}

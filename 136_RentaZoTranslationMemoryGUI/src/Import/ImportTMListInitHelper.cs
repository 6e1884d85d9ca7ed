using System;
using System.Collections.Generic;

namespace RentaZo.TranslationMemory.GUI.Import
{
    /// <summary>
    /// Stores information about list items by their qualified name
    /// </summary>
    public class ImportTMListInitHelper
    {
        /// <summary>
        /// The key is the item's QualifiedName, which reInit looks up by file name.
        /// </summary>
        private Dictionary<string, ViewModelInfo> itemModelInformationList;

        public ImportTMListInitHelper()
        {
            itemModelInformationList = new Dictionary<string, ViewModelInfo>();
        }

        /// <summary>
        /// Finds and item by full name and adds or update an existing one
        /// </summary>
        /// <param name="viewModel">ImportTMListItemViewModel</param>
        public void AddOrUpdateItemModelInformation(ImportTMFilesListItemViewModel viewModel)
        {
            if (!itemModelInformationList.ContainsKey(viewModel.QualifiedName))
            {
                itemModelInformationList.Add(viewModel.QualifiedName, new ViewModelInfo(viewModel));
            }
            else
            {
                itemModelInformationList[viewModel.QualifiedName] = new ViewModelInfo(viewModel);
            }
        }

        /// <summary>
        /// Checks if an item was selected in the model list
        /// </summary>
        /// <param name="viewModel">ImportTMListItemViewModel</param>
        public bool WasViewModelSelected(ImportTMFilesListItemViewModel viewModel)
        {
            // A missing entry means "not selected", which is what a freshly added file should
            // show.
            if (!itemModelInformationList.ContainsKey(viewModel.QualifiedName)) return false;

            return itemModelInformationList[viewModel.QualifiedName].Selected;
        }

        /// <summary>
        /// Checks if an item was manually selected in the model list
        /// </summary>
        /// <param name="viewModel">ImportTMListItemViewModel</param>
        public bool WasViewModelManuallySelected(ImportTMFilesListItemViewModel viewModel)
        {
            if (!itemModelInformationList.ContainsKey(viewModel.QualifiedName)) return false;

            return itemModelInformationList[viewModel.QualifiedName].ManuallySelected;
        }

        /// <summary>
        /// Checks if information is stored for a file
        /// </summary>
        /// <param name="fileName">File name</param>
        public bool ContainsInfoForFile(string fileName)
        {
            return itemModelInformationList.ContainsKey(fileName);
        }

        /// <summary>
        /// Returns an item by file name
        /// </summary>
        /// <param name="fileName">File name</param>
        public ImportTMFilesListItemModelBase GetModel(string fileName)
        {
            // Callers are expected to check ContainsInfoForFile first; reInit does this and throws
            // its own error otherwise.
            if (!itemModelInformationList.ContainsKey(fileName)) throw new Exception("Info not found");

            return itemModelInformationList[fileName].Model;
        }
    }

    /// <summary>
    /// Class for providing info about an item
    /// </summary>
    public class ViewModelInfo
    {
        /// <summary>
        /// Manually selected
        /// </summary>
        public bool ManuallySelected;

        /// <summary>
        /// Selected
        /// </summary>
        public bool Selected;

        /// <summary>
        /// Item model
        /// </summary>
        public ImportTMFilesListItemModelBase Model;

        /// <summary>
        /// Container class for ImportTMListitemViewModel
        /// </summary>
        /// <param name="viewModel">ImportTMListItemViewModel</param>
        public ViewModelInfo(ImportTMFilesListItemViewModel viewModel)
        {
            Selected = viewModel.IsSelected;
            if (viewModel.IsManuallySelected.HasValue)
            {
                if (viewModel.IsManuallySelected.Value)
                {
                    ManuallySelected = true;
                }
                else
                {
                    ManuallySelected = false;
                }
            }
            else
            {
                ManuallySelected = false;
            }

            Model = viewModel.ItemModel;
        }
    }
}

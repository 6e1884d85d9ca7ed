/*
 * Holds the options for exporting to translation memories; they are set once in the constructor
 * and exposed through read-only properties.
 */
using System.Collections.Generic;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.ReferenceDocuments.Common
{
	public class ExportToTMOptions
	{
		/// <summary>
		/// The list is stored and returned by reference, so changes the caller makes to it
		/// afterwards show up here.
		/// </summary>
		List<TMProjectInfo> selectedTMProjectInfos;

		bool exportOnlyConfirmedLinks;

		bool storeDocName;

		string keywordField;

		UserNameStorageModeEnum userNameStorageMode;

		string userName;

		bool useActualTimeForCreationAndModifTime;

		public List<TMProjectInfo> SelectedTMProjectInfos => selectedTMProjectInfos;

		public bool ExportOnlyConfirmedLinks => exportOnlyConfirmedLinks;

		public bool StoreDocName => storeDocName;

		public string KeywordField => keywordField;

		public UserNameStorageModeEnum UserNameStorageMode => userNameStorageMode;

		public string UserName => userName;

		public bool UseActualTimeForCreationAndModifTime => useActualTimeForCreationAndModifTime;

		/// <summary>
		/// No argument is checked; null values are stored as given.
		/// </summary>
		public ExportToTMOptions(List<TMProjectInfo> selectedTMProjectInfos, bool exportOnlyConfirmedLinks, bool storeDocName, string keywordField, UserNameStorageModeEnum userNameStorageMode, string userName, bool useActualTimeForCreationAndModifTime)
		{
			this.selectedTMProjectInfos = selectedTMProjectInfos;
			this.exportOnlyConfirmedLinks = exportOnlyConfirmedLinks;
			this.storeDocName = storeDocName;
			this.keywordField = keywordField;
			this.userNameStorageMode = userNameStorageMode;
			this.userName = userName;
			this.useActualTimeForCreationAndModifTime = useActualTimeForCreationAndModifTime;
		}
	}
}

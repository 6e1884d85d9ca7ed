/*
 * Defines the backup wizard's user preferences and a singleton store that persists them as XML in
 * the user data folder. Load supplies default preferences when nothing was read.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Security.AccessControl;

using RentaZo.Controls;

using RentaZo.Common;

using RentaZo.ClientBackup.Logic.Common.Registries;

namespace RentaZo.ClientBackup.Configuration
{
	public class BackupWizardPreferences
	{
		/// <summary>
		/// XmlAnyElement collects unknown elements, so they survive a load followed by a save.
		/// </summary>
		[XmlAnyElement]
		public XmlElement[] __forwardCompatibleElements;
		public string BackupFolderPath { get; set; }

		public WindowPreferences WindowPreferences { get; set; }

		/// <summary>
		/// The initializer means a file without this element reads as true.
		/// </summary>
		public bool BackUpReferenceTMs { get; set; } = true;

		public bool BackUpReferenceTBs { get; set; } = true;
	}

	internal class BackupWizardPreferencesStore : XmlStore<BackupWizardPreferences>
	{
		private static readonly string persistedPreferencesPath
			= Path.Combine(PathHelper.UserDataDir, "Preferences-BackupWizard.xml");

		public static BackupWizardPreferencesStore Instance { get; } = new BackupWizardPreferencesStore();

		private BackupWizardPreferencesStore() : base(persistedPreferencesPath)
		{
		}

		/// <summary>
		/// This method hides the base Load rather than overriding it, so the null fallback runs
		/// only when Load is called through this type.
		/// </summary>
		public new void Load()
		{
			base.Load();

			if (Data == null)
			{
				Data = new BackupWizardPreferences();
			}
		}
	}
}

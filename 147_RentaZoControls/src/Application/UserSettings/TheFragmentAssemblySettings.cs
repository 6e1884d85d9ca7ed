using System;
using System.Text;
using RentaZo.Common;
using System.IO;
using RentaZo.Common.Application;
using Bridarix.Utils.Application;
using Bridarix.Utils;
using RentaZo.TranslationEnvironment.Common;
using DesignHelper = RentaZo.Common.DesignHelper;


namespace RentaZo.Controls.Application.UserSettings
{
	/// <summary>
	/// This class contains static methods for accessing the TheFragmentAssembly settings.
	/// The settings are stored in an xml file in the client's application data folder.
	/// </summary>
	public class TheFragmentAssemblySettings
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TheFragmentAssemblySettings"/> class.
		/// </summary>
		public TheFragmentAssemblySettings()
		{
		}


        /// <summary>
        /// Gets a copy of settings.
        /// </summary>
        public static FragAssSettings GetSettings()
        {
			//twostep singleton
            if (TheFragmentAssemblySettings.instance == null)
			{
				// Only the first caller to find no instance builds it; the lock keeps two threads
				// from loading the file twice.
				lock (TheFragmentAssemblySettings.syncRoot)
				{
					// Checked again inside the lock because another thread may have created the
					// instance while this one waited.
					if (TheFragmentAssemblySettings.instance == null)
					{
						instance = createInstance();
					}
				}
			}

			// Callers get a clone, so editing the returned object never changes the shared copy
			// until SetSettings is called.
			return instance.Clone();

        }

		/// <summary>
		/// Sets the settings.
		/// </summary>
		/// <param name="settings">The settings to save.</param>
		public static void SetSettings(FragAssSettings settings)
		{
            //avoid NRE, if called before GetSettings
            instance = settings.Clone();
            // The shared copy is replaced before saving, so a failed write still leaves the new
            // values in memory for this session.
            save();
		}

		/// <summary>
		/// Creates the instance.
		/// </summary>
		/// <returns>The settings loaded or created.</returns>
		private static FragAssSettings createInstance()
        {
			FragAssSettings newInstance = null;

			try
			{
				newInstance = load();
			}
			catch (Exception ex)
			{
                // A failed load is only logged; the caller then falls back to default settings
                // instead of failing.
                Log.WriteError("TheFragmentAssrmblySettings load failed .", ex);
			}

			if (newInstance == null)
			{
				newInstance = new FragAssSettings();
			}

			return newInstance;
		}

		/// <summary>
		/// Loads the settings.
		/// </summary>
		/// <returns>Loaded fragmentassembly settings</returns>
		private static FragAssSettings load()
		{
			// In the designer no file is read and defaults are returned.
			if (DesignHelper.IsDesigning())
				return new FragAssSettings();

			FragAssSettings loadedSettings = null;

			if (File.Exists(configPath))
			{
				string xmlLoadData;

				using (TextReader reader = new StreamReader(configPath))
				{
					xmlLoadData = reader.ReadToEnd();
				}

				// An existing file is parsed as is; a parse error goes up to createInstance, which
				// falls back to defaults.
				loadedSettings = FragAssSettings.FromXmlString(xmlLoadData);
			}
			else
			{
				loadedSettings = new FragAssSettings();
			}

			return loadedSettings;
		}

		/// <summary>
		/// Saves the settings.
		/// </summary>
		private static void save()
		{
			if (DesignHelper.IsDesigning())
				return;

			// Never reached via SetSettings, which assigns the instance first.
			if (instance == null)
			{
				throw new Exception("Settings instance is null. Don't call save.");
			}

			try
			{
				string xmlConfigData = instance.ToXmlString();

				using (TextWriter writer = new StreamWriter(configPath))
				{
					writer.Write(xmlConfigData);
				}

			}
			catch (Exception webException)
			{
				// A write failure is passed to the exception handler rather than thrown, so
				// SetSettings returns normally.
				string errorMessage = RentaZoResourceManager
									.Instance
									.GetString("Common.UserApplicationData.Save");

                RentazoAppException exception = new RentazoAppException(errorMessage, webException);

                ExceptionHandler.Instance.ProcessException(exception, true);
			}
		}

		/// <summary>
		/// Gets the config path. Used in this class only.
		/// </summary>
		private static string configPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + AppDefines.ClientAppDirName + "\\" + "Preferences-fragmentassembly.xml";

		/// <summary>
		/// Thread-safe singleton instance.
		/// </summary>
		private static FragAssSettings instance = null;
		private static readonly object syncRoot = new Object();

	}

}

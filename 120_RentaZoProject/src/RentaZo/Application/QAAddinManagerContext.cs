using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Common.Framework.Modules;
using RentaZo.Controls;
using RentaZo.QA.QAAddins;
using RentaZo.QAInterfaces;
using Log = Bridarix.Utils.Log;

namespace RentaZo.Application
{
	/// <summary>
	/// The program's context for the QA add-in manager (QAAddinManager.Init at start-up): the add-ins are the loaded
	/// modules that are QA plugin directors; the user's add-in settings are kept in the user's data folder.
	/// </summary>
	public class QAAddinManagerContext : IQAAddinManagerContext
	{
		private const string SettingsFileName = "Preferences-QAAddins.xml";

		private readonly string uiLanguage;
		private QAAddinSettings settings;

		public QAAddinManagerContext(string uiLanguage)
		{
			this.uiLanguage = uiLanguage;
		}

		private static string settingsPath => Path.Combine(PathHelper.UserDataDir, SettingsFileName);

		public QAAddinSettings Settings
		{
			get
			{
				if (settings == null)
				{
					// A missing or corrupt file gives the defaults; the next save overwrites it.
					try
					{
						if (File.Exists(settingsPath))
							settings = SerializationHelper.DeserializeXML<QAAddinSettings>(settingsPath);
					}
					catch (Exception exception)
					{
						Log.WriteError("There was an error during deserializing the QA add-in settings.", exception);
					}
					settings = settings ?? new QAAddinSettings();
				}
				return settings;
			}
		}

		public IEnumerable<PluginDirector> Plugins => ModuleManager.Instance.Modules.OfType<PluginDirector>();

		public void SaveSettings()
		{
			try
			{
				SerializationHelper.SerializeXML(Settings, settingsPath);
			}
			catch (Exception exception)
			{
				Log.WriteError("There was an error during serializing the QA add-in settings.", exception);
			}
		}

		/// <summary>
		/// No part holds an exporter to the add-in formats (RentaZo-Xliff, xliff:doc): the export fails, and the manager
		/// logs it and skips the add-ins that need that format.
		/// </summary>
		public DocumentExporter CreateExporter(string inputFormatName, string filePath, DocumentToExport documentToExport,
			MqXliffRequestVersion requiredRequestVersion, IProgressContext progress)
		{
			throw new NotSupportedException("No exporter for the QA add-in format " + inputFormatName + " (UI language " + uiLanguage + ").");
		}

		public void LogError(string error, Exception e = null)
		{
			Log.WriteError(error, e);
		}

		public void LogWarning(string warning)
		{
			Log.WriteWarning(warning);
		}
	}
}

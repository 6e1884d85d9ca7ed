using Bridarix.Utils;
using RentaZo.Common;
using Bridarix.Utils.Application;
using System;
using System.Collections.Generic;
using System.Xml;
using System.Windows.Forms;
using System.Xml.Serialization;
using DesignHelper = RentaZo.Common.DesignHelper;

namespace RentaZo.Controls.Application.UserSettings
{
	public class PreferredLanguagesSettings
	{
		/// <summary>
		/// Singleton
		/// </summary>
		private static PreferredLanguagesSettings instance = null;
		/// <summary>
		/// Guards the one-time creation of the instance; the inner null check keeps a second thread
		/// from loading again.
		/// </summary>
		private static readonly object syncRoot = new object();

		/// <summary>
		/// Singleton
		/// </summary>
		public static PreferredLanguagesSettings Instance
		{
			get
			{
				if( instance == null )
				{
					lock( syncRoot )
					{
						if( instance == null )
							instance = createInstance();
					}
				}

				return instance;
			}
		}

		/// <summary>
		/// Singleton, do not use
		/// </summary>
		private static PreferredLanguagesSettings createInstance()
		{
			PreferredLanguagesSettings settings = load();

			// Fresh defaults are held in memory only and are not saved until Save is called.
			if( settings == null )
				settings = new PreferredLanguagesSettings { EnablePreferredLanguages = true };

			return settings;
		}

		/// <summary>
		/// Default ctor
		/// </summary>
		public PreferredLanguagesSettings()
		{
			EnablePreferredLanguages = true;
			UserDefinedLanguages = new List<string>();
			Mode = PreferredLanguagesMode.RecentlyUsed;
			NumberOfLangsToShow = 5;
			RecentLanguages = new List<string>();
		}

		/// <summary>
		/// Load preferred languages settings
		/// </summary>
		private static PreferredLanguagesSettings load()
		{
			if( DesignHelper.IsDesigning() )
			{
				return new PreferredLanguagesSettings();
			}

			// There is no file-exists check here, so a missing file depends on the helper's
			// fallback; null leads createInstance to build defaults.
			return SerializationHelper.DeserializeXMLFallbackToDefaultOnError<PreferredLanguagesSettings>( ConfigPath, true );
		}

		/// <summary>
		/// Save preferred languages settings. You must call this after each modification.
		/// </summary>
		public void Save()
		{
			if( DesignHelper.IsDesigning() )
				return;

			string configPath = ConfigPath;
			try
			{
				// Setters here never save, so changes are kept only when this is called.
				SerializationHelper.SerializeXML( this, ConfigPath );
			}
			catch( Exception ex )
			{
				ExceptionHandler.Instance.ProcessExceptionWithResId( ex, "Common.UserApplicationData.saveUserAppData", true );
			}
		}

		/// <summary>
		/// Path of the config file.
		/// </summary>
		public static string ConfigPath
		{
			get
			{
				return System.Environment.GetFolderPath( System.Environment.SpecialFolder.ApplicationData ) +
					@"\" + AppDefines.ClientAppDirName + @"\Preferences-languages.xml";
			}
		}

		/// <summary>
		/// Are preferred languages used at all?
		/// </summary>
		public bool EnablePreferredLanguages { get; set; }

		/// <summary>
		/// List of user defined languages, if they are to be used.
		/// </summary>
		public List<string> UserDefinedLanguages { get; set; }

		/// <summary>
		/// UserDefined or RecentlyUsed
		/// </summary>
		public PreferredLanguagesMode Mode { get; set; }

		/// <summary>
		/// NumberOfLangsToShow
		/// </summary>
		public int NumberOfLangsToShow { get; set; }

		/// <summary>
		/// List of recently used languages, most recent first
		/// </summary>
		public List<string> RecentLanguages { get; set; }

		/// <summary>
		/// Add langs to the top of the recent list
		/// </summary>
		public void UseLanguagesAndSave( params string[] langShortNames )
		{
			if( EnablePreferredLanguages && Mode == PreferredLanguagesMode.RecentlyUsed )
			{
				// Each name is moved to the front in turn, so the last argument ends up first;
				// e.g. ("deu","fra") on [fra, eng] gives [fra, deu, eng]. A name appears only
				// once.
				foreach( string n in langShortNames )
				{
					RecentLanguages.Remove( n );
					RecentLanguages.Insert( 0, n );
				}
				// The list is never trimmed here; NumberOfLangsToShow is not applied to it.
				Save();
			}
		}

		/// <summary>
		/// Get the preferred languages according to current settings.
		/// </summary>
		/// <returns></returns>
		public List<string> GetPreferredLanguages()
		{
			if( EnablePreferredLanguages )
			{
				if( Mode == PreferredLanguagesMode.RecentlyUsed )
				{
					// Returns the live list, so a caller's edits change the settings directly.
					return RecentLanguages;
				}
				else
				{
					return UserDefinedLanguages;
				}
			}
			else
				return new List<string>();
		}
		
		/// <summary>
		/// Sets the user default source/target pair for "full project" contexts.
		/// </summary>
		/// <param name="source">Source RentaZo language symbol</param>
		/// <param name="target">Target RentaZo language symbol</param>
		public void SetDefaultLanguages( string source, string target )
		{
			recentSourceLangOfLocalProject = source;
			recentTargetLangOfLocalProject = target;

			Save();
		}

		/// <summary>
		/// Gets the default source/target language pair as a suggestion for the user for new forms.
		/// </summary>
		/// <param name="sourceLang">Recent source or empty string</param>
		/// <param name="targetLang">Recent target or current inputlanguage</param>
		
		public void GetDefaultLanguages( out string sourceLang, out string targetLang )
		{
			sourceLang = string.Empty;
			targetLang = string.Empty;

			if( !string.IsNullOrEmpty( recentSourceLangOfLocalProject ) )
				sourceLang = recentSourceLangOfLocalProject;
			if( !string.IsNullOrEmpty( recentTargetLangOfLocalProject ) )
				targetLang = recentTargetLangOfLocalProject;
			else
			{
				// The suggested target is the keyboard culture's three-letter ISO code, and only
				// when it differs from the source; otherwise it stays empty.
				if( InputLanguage.CurrentInputLanguage.Culture.ThreeLetterISOLanguageName != sourceLang )
					targetLang = InputLanguage.CurrentInputLanguage.Culture.ThreeLetterISOLanguageName;
			}
		}

		[XmlAnyElement]
		public XmlElement[] __forwardCompatibleElements;

		private string recentSourceLangOfLocalProject;

		public string RecentSourceLangOfLocalProject
		{
			get { return recentSourceLangOfLocalProject; }
			set { recentSourceLangOfLocalProject = value; }
		}

		private string recentTargetLangOfLocalProject;

		public string RecentTargetLangOfLocalProject
		{
			get { return recentTargetLangOfLocalProject; }
			set { recentTargetLangOfLocalProject = value; }
		}

	}
}

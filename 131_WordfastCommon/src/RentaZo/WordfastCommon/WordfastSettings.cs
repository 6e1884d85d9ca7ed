using System.Collections.Generic;
using System;
using RentaZo.Addins.Common.Utils;
using System.Xml.Serialization;
using System.IO;
using System.Linq;
using System.Xml;

namespace RentaZo.WordfastCommon
{
	/// <summary>
	/// Represents settings for the Wordfast plugins.
	/// </summary>
	public class WordfastSettings
	{
		private static WordfastSettings instance;
		private static string settingsFilePath;

		// Event, fires whenever SaveSettings() is called.
		public event EventHandler SettingsChanged;

		/// <summary>
		/// Represents a settings profile, that stores account info etc.
		/// </summary>
		public class Profile
		{
			private string passwordEncrypted;

			public Profile()
			{
			}

			public Guid Id { get; set; }

			public string Name { get; set; }

			public string RelayServerUri { get; set; }

			public string WordfastServerUri { get; set; }

			public string Username { get; set; }

			[XmlElement("Password")]
			public string EncryptedPassword
			{
				get
				{
					return passwordEncrypted;
				}
				set
				{
					passwordEncrypted = value;
				}
			}

			[XmlIgnore]
			public string Password
			{
				get
				{
					if (passwordEncrypted == null) return null;
					// Decryption is bound to the current Windows user, so a settings file copied
					// to another account cannot give back the password.
					return DPAPIHelper.Decrypt(passwordEncrypted, DPAPIHelper.Store.User);
				}
				set
				{
					if (value == null)
					{
						passwordEncrypted = null;
						return;
					}
					// Only the encrypted form is stored; EncryptedPassword is what gets written to
					// the "Password" element.
					passwordEncrypted = DPAPIHelper.Encrypt(value, DPAPIHelper.Store.User);
				}
			}

			/// <summary>
			/// Gets or sets whether the concordance query should use the OR operator instead of AND.
			/// </summary>
			public bool ConcordanceUsesOR { get; set; }

			/// <summary>
			/// Unknown XML elements are kept here and written back on save, so newer settings
			/// survive a round trip through this version.
			/// </summary>
			[XmlAnyElement]
			public System.Xml.XmlElement[] __forwardCompatibleElements;

			/// <summary>
			/// Creates a copy of this profile that can be edited separately.
			/// </summary>
			/// <returns></returns>
			public Profile CreateCopy()
			{
				// Copying through Password decrypts and then encrypts again, so the copy holds new
				// ciphertext for the same password.
				return new Profile
				{
					ConcordanceUsesOR = this.ConcordanceUsesOR,
					Password = this.Password,
					Id = this.Id,
					Name = this.Name,
					RelayServerUri = this.RelayServerUri,
					Username = this.Username,
					WordfastServerUri = this.WordfastServerUri,
					__forwardCompatibleElements = this.__forwardCompatibleElements
				};
			}

			public bool LoginInfoEquals(Profile obj)
			{
				if (obj == null)
				{
					return false;
				}

				// Passwords are compared decrypted because each encryption gives different
				// ciphertext for the same text.
				return Object.Equals(this.Password, obj.Password) &&
					   Object.Equals(this.Name, obj.Name) &&
					   Object.Equals(this.RelayServerUri, obj.RelayServerUri) &&
					   Object.Equals(this.Username, obj.Username) &&
					   Object.Equals(this.WordfastServerUri, obj.WordfastServerUri);
			}

			public bool Equals(Profile obj)
			{
				if (obj == null)
				{
					return false;
				}

				if (this.Id.Equals(obj.Id))
				{
					if (this.ConcordanceUsesOR.Equals(obj.ConcordanceUsesOR) && this.LoginInfoEquals(obj))
					{
						// This compares the arrays by reference, so two profiles that were loaded
						// separately differ whenever either one holds unknown elements.
						return Object.Equals(this.__forwardCompatibleElements, obj.__forwardCompatibleElements);
					}
				}

				return false;
			}

			public override bool Equals(object obj)
			{
				return this.Equals(obj as Profile);
			}

			public override int GetHashCode()
			{
				// Hashing uses only Id, which Equals also requires to match, so equal profiles
				// always hash alike.
				return this.Id.GetHashCode();
			}

			public override string ToString()
			{
				return this.Name;
			}
		}

		/// <summary>
		/// Protected onSettingsChanged method.
		/// </summary>
		protected void onSettingsChanged()
		{
			SettingsChanged?.Invoke(this, new EventArgs());
		}
		/// <summary>
		/// List of profiles.
		/// </summary>
		public List<Profile> Profiles = new List<Profile>();


		[XmlAnyElement]
		public System.Xml.XmlElement[] __forwardCompatibleElements;


		/// <summary>
		/// Instance of the settings.
		/// </summary>
		public static WordfastSettings Instance
		{
			get
			{
				// The instance is loaded on first access, so Initialize must run first or the load
				// uses a null path.
				if (instance == null)
				{
					instance = load();
				}
				return WordfastSettings.instance;
			}
		}

		/// <summary>
		/// Gets whether the TM plugin has been configured.
		/// </summary>
		public bool TMPluginIsConfigured
		{
			get
			{
				// An empty Guid means no profile has been chosen.
				return this.ActiveTMProfileId != Guid.Empty;
			}
		}

		/// <summary>
		/// Gets whether the TM plugin is enabled.
		/// </summary>
		public bool TMPluginEnabled;

		/// <summary>
		/// Gets whether the TB plugin is configured.
		/// </summary>
		public bool TBPluginIsConfigured
		{
			get
			{
				return this.ActiveTBProfileId != Guid.Empty;
			}
		}

		public bool TBPluginEnabled;

		/// <summary>
		/// Get the currently active translation memory profile.
		/// </summary>
		public Profile ActiveTMProfile
		{
			get
			{
				// SingleOrDefault throws if two profiles share the active id, and returns null if
				// none has it.
				return Profiles.SingleOrDefault(x => x.Id == this.ActiveTMProfileId);
			}
		}

		/// <summary>
		/// Get the currently active term base profile.
		/// </summary>
		public Profile ActiveTBProfile
		{
			get
			{
				return Profiles.SingleOrDefault(x => x.Id == this.ActiveTBProfileId);
			}
		}

		/// <summary>
		/// Id of the profile that should be used by the TM plugin.
		/// </summary>
		public Guid ActiveTMProfileId;

		/// <summary>
		/// Id of the profile that should be used by the TB plugin.
		/// </summary>
		public Guid ActiveTBProfileId;

		/// <summary>
		/// Private constructor.
		/// </summary>
		private WordfastSettings()
		{
		}

		/// <summary>
		/// Initializes the Wordfast settings save location.
		/// </summary>
		/// <param name="settingsFileDirectory">Directory in which Wordfast settings should be saved to.</param>
		public static void Initialize(string settingsFileDirectory)
		{
			settingsFilePath = Path.Combine(settingsFileDirectory, "WordfastSettings.xml");
		}

		/// <summary>
		/// Loads settings from disk.
		/// </summary>
		/// <returns></returns>
		private static WordfastSettings load()
		{
			WordfastSettings loadedSettings = null;
			try
			{
				// Any load failure, whether thrown or returned as null, falls back in the finally
				// block to fresh default settings and never throws.
				loadedSettings = RentaZo.Addins.Common.Utils.SerializationHelper.DeserializeXMLFallbackToNullOnError<WordfastSettings>(settingsFilePath);
			}
			catch
			{
				loadedSettings = null;
			}
			finally
			{
				if (loadedSettings == null)
				{
					loadedSettings = new WordfastSettings();
				}
			}
			return loadedSettings;
		}

		/// <summary>
		/// Saves the settings to disk.
		/// </summary>
		public void SaveSettings()
		{
			// The directory is created on demand so the first save works on a new installation.
			if (!Directory.Exists(Path.GetDirectoryName(settingsFilePath)))
			{
				Directory.CreateDirectory(Path.GetDirectoryName(settingsFilePath));
			}

			SerializationHelper.SerializeXML(this, settingsFilePath);
			// Listeners are notified only after the file has been written; if serialization
			// throws, the event never fires.
			this.onSettingsChanged();
		}
	}
}

/*
 * Holds the EuroTermBank plugin settings. Static properties give the service credentials and
 * endpoint. The one persisted value, MinimumRank, is stored as invariant-culture integer text in a
 * per-user application-data file. Load falls back to defaults (rank 80) when the file is missing,
 * cannot be opened or does not parse. Save overwrites the file and wraps any failure in
 * TBAddinException.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Globalization;
using RentaZo.TBInterfaces;
using RentaZo.Common;
using RentaZo.Common.Activation;
using RentaZo.Activator.Common;

namespace RentaZo.EuroTermBank
{
    public class ResultItem
    {
        public int ID 
        {
            get;
            set;
        }
        public int Rank
        {
            get;
            set;
        }
        public string SourceTerm
        {
            get;
            set;
        }
        public List<string> SubjectIDs
        {
            get;
            set;
        }
    }

	[Serializable()]
	public class Settings
	{
		/// <summary>
		/// Empty when no serial is stored. Otherwise the fixed prefix is followed by the serial's
		/// combined parts.
		/// </summary>
		public static string UserName
		{
			get
			{
				if (ActivationHandler.IsSerialStored())
				{
					SerialNumber serialNum = new SerialNumber();
					ActivationHandler.GetSerialInfo( serialNum );
					return "rentaZo42-" + serialNum.GetPartsInOne();
				}
				else
					return "";
			}
		}
		public static string PasswordHash
		{
			get
			{
				return "<PASSWORD_HASH_PLACEHOLDER>";
			}
		}

		public static string Url
		{
			get
			{
				return "http://api.eurotermbank.com/Service.asmx";
			}
		}

		/// <summary>
		/// Private, so instances come only from Load; 80 is the default rank.
		/// </summary>
		private Settings()
		{
            MinimumRank = 80;
		}

		/// <summary>
		/// FileMode.Create truncates an existing file, so a rank of 75 leaves exactly "75".
		/// </summary>
		public void Save()
		{
			FileStream stream = null;
			try
			{
				stream = new FileStream( Settings.ConfigPath, FileMode.Create );
			}
			catch (Exception ex)
			{
				throw new TBAddinException( RentaZoResourceManager.Instance.GetString("EuroTermBank.ErrorSaveConfigFile"), "Failed to save EuroTermBank plugin configuration.", ex );
			}
			StreamWriter writer = new StreamWriter( stream );
			try
			{
				writer.Write( this.MinimumRank.ToString( CultureInfo.InvariantCulture ) );
				writer.Flush();
			}
			catch (Exception ex)
			{
				throw new TBAddinException( RentaZoResourceManager.Instance.GetString("EuroTermBank.ErrorSaveConfigFile"), "Failed to save EuroTermBank plugin configuration.", ex );
			}
			finally
			{
				stream.Close();
			}
		}

		public static Settings Load()
		{
			FileStream stream;
			try
			{
				if (File.Exists( Settings.ConfigPath ))
				{
					stream = File.OpenRead( Settings.ConfigPath );
				}
				else
					//load with the default settings
					return new Settings();
			}
			catch (Exception)
			{
				//load with the default settings
				return new Settings();
			}

			try
			{
				StreamReader reader = new StreamReader( stream );
				Settings settings = new Settings();
				// Trim accepts surrounding whitespace, so "  90\n" gives 90. Text such as "abc"
				// throws, and the catch returns the defaults.
				settings.MinimumRank = int.Parse( reader.ReadToEnd().Trim(), CultureInfo.InvariantCulture );
				return settings;
			}
			catch (Exception)
			{
				//load with the default settings
				return new Settings();
			}
			finally
			{
				stream.Close();
			}
		}

		public int MinimumRank { get; set; }

		/// <summary>
		/// Computed once when the type is initialized.
		/// </summary>
		private static string ConfigPath = Environment.GetFolderPath( Environment.SpecialFolder.ApplicationData )
			+ @"\" + AppDefines.ClientAppDirName + @"\ETBConfig.bin";
	}
}

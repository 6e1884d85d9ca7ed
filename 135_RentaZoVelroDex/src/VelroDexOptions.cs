/*
 * Plugin settings are split into a general part and a secure part that holds the password, and
 * VelroDexOptions wraps both through its PluginSettingsObject base. The flat public fields of
 * VelroDexOptions are what an XML settings file is deserialized into. The director then copies
 * them into the general and secure parts.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using RentaZo.Addins.Common.Utils;
using RentaZo.MTInterfaces;
using RentaZo.VelroDex.LorvalorAPI;

namespace RentaZo.VelroDex
{
	public class VelroDexOptionsGeneral
	{
		public string Username;
		public string ServerUrl;
		public string DomainName;
		public string DomainDescription;
		public string SourceLanguage;
		public string TargetLanguage;
		public List<Domain> AvailableDomains = new List<Domain>();
		public bool SendPlainTextOnly;
	}

	public class VelroDexOptionsSecure
	{
		public String Password;
	}

	public class VelroDexOptions:PluginSettingsObject<VelroDexOptionsGeneral, VelroDexOptionsSecure>
	{
		public string Username;
		public string Password;
		public string ServerUrl;
		public string DomainName;
		public string DomainDescription;
		public string SourceLanguage;
		public string TargetLanguage;
		public List<Domain> AvailableDomains;
		public bool SendPlainTextOnly;

		public VelroDexOptions(PluginSettings serializedSettings) : base(serializedSettings)
		{
		}

		public VelroDexOptions(VelroDexOptionsGeneral generalSettings, VelroDexOptionsSecure secureSettings) : base(generalSettings, secureSettings)
		{
		}

		private VelroDexOptions() : base()
		{

		}

		/// <summary>
		/// True only when all seven values are non-empty: username, password, domain name and
		/// description, server URL and both languages. It reads GeneralSettings and SecureSettings,
		/// not the flat fields.
		/// </summary>
		public bool PluginIsConfigured
		{
			get
			{
				return !(string.IsNullOrEmpty(GeneralSettings.Username) ||
				string.IsNullOrEmpty(SecureSettings.Password) ||
				string.IsNullOrEmpty(GeneralSettings.DomainName) ||
				string.IsNullOrEmpty(GeneralSettings.DomainDescription) ||
				string.IsNullOrEmpty(GeneralSettings.ServerUrl) ||
				string.IsNullOrEmpty(GeneralSettings.SourceLanguage) ||
				string.IsNullOrEmpty(GeneralSettings.TargetLanguage));
			}
		}

		/// <summary>
		/// Password holds DPAPI-encrypted text, and this property decrypts or encrypts it with the
		/// default Store value. It is excluded from XML, so only the encrypted form is serialized.
		/// </summary>
		[XmlIgnore]
		public string DecryptedPassword
		{
			get
			{
				// A null Password returns null without calling Decrypt.
				if (Password == null)
				{
					return null;
				}

				return DPAPIHelper.Decrypt(Password, default(DPAPIHelper.Store));
			}
			set { Password = DPAPIHelper.Encrypt(value, default(DPAPIHelper.Store)); }
		}
	}
}

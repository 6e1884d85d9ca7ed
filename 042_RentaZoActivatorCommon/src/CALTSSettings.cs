using System;
using System.IO;
using System.Xml.Serialization;
using Bridarix.Utils;
using Bridarix.Utils.Security;

namespace RentaZo.Activator.Common
{
	/// <summary>
	/// Access-server settings kept in one shared file under CommonApplicationData. The URL may be
	/// stored both in plain text and encrypted, while the password is stored only encrypted.
	/// </summary>
	public class CALTSSettings
	{
		public string CALServerURLEncrypted = "";
		[XmlElement(ElementName="CALServerURL")]
		public string CALServerURLPlainText = "";

		[XmlIgnore]
		public string CALServerURL
		{
			get
			{
				// The plain-text element wins over the encrypted copy. A file edited by hand with
				// only CALServerURL filled in still works.
				if (!string.IsNullOrEmpty(CALServerURLPlainText))
					return CALServerURLPlainText;
				if (!string.IsNullOrEmpty(CALServerURLEncrypted))
					return DPAPIHelper.Decrypt(CALServerURLEncrypted);
				return "";
			}
			set
			{
				CALServerURLPlainText = value;
				CALServerURLEncrypted = DPAPIHelper.Encrypt(value);
			}
		}

		public string CALServerPasswordEncrypted = "";

		[XmlIgnore]
		public string CALServerPassword
		{
			get
			{
				if (!string.IsNullOrEmpty(CALServerPasswordEncrypted))
					return DPAPIHelper.Decrypt(CALServerPasswordEncrypted, DPAPIHelper.Store.User);
				return "";
			}
			set
			{
				CALServerPasswordEncrypted = DPAPIHelper.Encrypt(value, DPAPIHelper.Store.User);
			}
		}

		private static readonly CALTSSettings _instance;

		public static string Path
		{
			get
			{
				return System.IO.Path.Combine(System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "RentaZo"), FileName);
			}
		}

		public const string FileName = "CALTSSettings.xml";

		public static CALTSSettings Instance
		{
			get
			{
				return _instance;
			}
		}

		static CALTSSettings()
		{
			// A missing or unreadable file falls back to defaults, so Instance is never null. The
			// file is read once per process.
			_instance = SerializationHelper.DeserializeXMLFallbackToNullOnError<CALTSSettings>(Path);
			if (_instance == null)
				_instance = new CALTSSettings();
		}

		public void Save()
		{
			SerializationHelper.SerializeXML(this, Path);
		}
	}
}

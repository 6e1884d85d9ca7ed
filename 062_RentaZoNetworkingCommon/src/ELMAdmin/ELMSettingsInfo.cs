/*
 * Serializable snapshot that merges an ELMConfig with the mail-server EmailConfig into one flat
 * object, plus send timestamps and a credential-validity flag. The constructor copies fields from
 * both sources, and ToELMConfig and ToEmailConfig split them back out. Neither conversion carries
 * NotifyDBHash, the LastSend times or WasLastCredentialValid, so those values exist only here.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.ELMAdmin
{
	[Serializable]
	public class ELMSettingsInfo
	{
		public string Email;
		
		public string ServerURL;
		
		public bool Authentication;
		
		public string UserName;
		
		public string Password;
		
		public bool SSL;
		
		public int ServerUpdateCredentialInterval = 12;
		
		public int ServerUpdateCredentialFailedInterval = 2;
		
		public bool NotifyLicenseNum = true;
		
		/// <summary>
		/// Streams written before this field existed still deserialize. The field is then false,
		/// because formatter deserialization does not run the initializer.
		/// </summary>
		[OptionalField( VersionAdded = 8 )]
		public bool NotifyIfOneLicenseRemains = true;
		
		public bool NotifyCredential = true;
		
		public bool NotifyDBHash = true;

		public DateTime LastSendLicense;
		
		public DateTime LastSendCredential;
		
		public DateTime LastSendHash;
		
		public bool WasLastCredentialValid;

		public string SenderName;

		public string SenderAddress;

		public int Percent = 90;

		public int Port = 25;

		/// <summary>
		/// Both arguments must be non-null. A null sender name or address becomes an empty string,
		/// and the other strings are copied as given.
		/// </summary>
		public ELMSettingsInfo( ELMConfig elmConfig, ServerConfig.EmailConfig emailConfig )
		{
			this.ServerUpdateCredentialInterval = elmConfig.ServerUpdateCredentialInterval;
			this.ServerUpdateCredentialFailedInterval = elmConfig.ServerUpdateCredentialFailedInterval;
			this.NotifyLicenseNum = elmConfig.NotifyLicenseNum;
			this.NotifyIfOneLicenseRemains = elmConfig.NotifyIfOneLicenseRemains;
			this.NotifyCredential = elmConfig.NotifyCredential;
			this.Email = elmConfig.Email;
			this.Percent = elmConfig.Percent;

			this.ServerURL = emailConfig.ServerURL;
			this.Authentication = emailConfig.Authentication;
			this.UserName = emailConfig.UserName;
			this.Password = emailConfig.Password;
			this.Port = emailConfig.Port;
			this.SSL = emailConfig.SSL;
			this.SenderName = emailConfig.SenderName ?? "";
			this.SenderAddress = emailConfig.SenderAddress ?? "";
		}

		public bool IsDefaultPortSet()
		{
			// True for SSL on port 465 or for plain mail on port 25. For example, SSL with port 25
			// gives false.
			return ( this.SSL && this.Port == 465 ) || ( !this.SSL && this.Port == 25 );
		}

		public ELMConfig ToELMConfig()
		{
			return new ELMConfig( ServerUpdateCredentialInterval, ServerUpdateCredentialFailedInterval, 
				NotifyLicenseNum, NotifyIfOneLicenseRemains, NotifyCredential, Email, Percent );
		}

		public ServerConfig.EmailConfig ToEmailConfig()
		{
			return new ServerConfig.EmailConfig( SenderName, SenderAddress, ServerURL, Authentication, UserName, Password, Port, SSL );
		}
	}
}

/*
 * Holds the ELM notification and credential-update settings as plain public fields, with defaults
 * set by the field initializers. CreateDefault returns those defaults, the seven-argument
 * constructor replaces all of them, and Clone builds a copy through that constructor.
 */
namespace RentaZo.Networking.Common.ELMAdmin
{
	public class ELMConfig
	{
		public string Email;
		
		public int ServerUpdateCredentialInterval = 12;
		
		public int ServerUpdateCredentialFailedInterval = 2;
		
		public bool NotifyLicenseNum = true;
				
		public bool NotifyIfOneLicenseRemains = true;
		
		public bool NotifyCredential = true;	
		
		public int Percent = 90;

		public ELMConfig()
		{
		}
		
		/// <summary>
		/// Assigns every field, so none of the initializer defaults survive on this path.
		/// </summary>
		public ELMConfig(int serverUpdateCredentialInterval, int serverUpdateCredentialFailedInterval, bool notifyLicenseNum, bool notifyIfOneLicenseRemains, bool notifyCredential, string email, int percent) : this()
		{
			this.ServerUpdateCredentialInterval = serverUpdateCredentialInterval;
			this.ServerUpdateCredentialFailedInterval = serverUpdateCredentialFailedInterval;	
			this.NotifyLicenseNum = notifyLicenseNum;
			this.NotifyIfOneLicenseRemains = notifyIfOneLicenseRemains;
			this.NotifyCredential = notifyCredential;
			this.Email = email;	
			this.Percent = percent;
		}
		
		/// <summary>
		/// A field added later must also pass through the constructor, or the copy keeps that
		/// field's default.
		/// </summary>
		public ELMConfig Clone()
		{
			return new ELMConfig(this.ServerUpdateCredentialInterval, this.ServerUpdateCredentialFailedInterval, this.NotifyLicenseNum, this.NotifyIfOneLicenseRemains,
				this.NotifyCredential, this.Email, this.Percent);
		}
		
		public static ELMConfig CreateDefault()
		{
			return new ELMConfig();
		}
	}
}

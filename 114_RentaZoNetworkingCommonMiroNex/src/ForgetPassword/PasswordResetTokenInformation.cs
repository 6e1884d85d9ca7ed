namespace RentaZo.Networking.Common.MiroNex.ForgetPassword {
#if WINDOWS_PHONE
#endif
	using System.Runtime.Serialization;

	[DataContract]
	public class PasswordResetTokenInformation {
		[DataMember]
		public bool IsValid { get; private set; }
		[DataMember]
		public string AssociatedUsername { get; private set; }
		[DataMember]
		public bool IsAdmin { get; private set; }
		public PasswordResetTokenInformation(bool isValid, string associatedUsername, bool isAdmin) {
			IsValid = isValid;
			AssociatedUsername = associatedUsername;
			IsAdmin = isAdmin;
		}
	}
}

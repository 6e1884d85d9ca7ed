using RentaZo.Networking.Common.MiroNex.Profile.Languages;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Profile.Settings
{
	/// <summary>
	/// The user's settings and languages in one answer, so the client needs one call.
	/// </summary>
	[DataContract]
	public class ProfileSettingsAndLanguages
	{
		[DataMember]
		public ProfileSettings Settings { get; private set; }

		[DataMember]
		public ProfileLanguages Languages { get; private set; }

		public ProfileSettingsAndLanguages(ProfileSettings settings, ProfileLanguages languages)
		{
			Settings = settings;
			Languages = languages;
		}
	}
}

using System.Collections.Generic;
using System.Xml.Serialization;

namespace RentaZo.SystranMT
{
	/// <summary>
	/// Non-secret settings; passwords and keys live in OptionsSecure.
	/// </summary>
	public class OptionsGeneral
	{
		/// <summary>
		/// Available language pairs
		/// </summary>
		public List<LanguagePair> LanguagePairs { get; set; } = new();

		/// <summary>
		/// Available profiles
		/// </summary>
		public List<Profile> Profiles { get; set; } = new();

		/// <summary>
		/// Index of profile that is selected in the Options dialog.
		/// </summary>
		public int ActiveProfile { get; set; } = -1;

		public List<Profile> AssignedProfils = new();

		/// <summary>
		/// IP address, port + path
		/// </summary>
		public string Url { get; set; } = "";

		/// <summary>
		/// Username needed to connect API v7
		/// </summary>
		public string User { get; set; } = "";

		/// <summary>
		/// Selects the interface version. The older one connects with User and Password, the newer
		/// one with ApiKey.
		/// </summary>
		public ApiVersion Version { get; set; }
	}

	/// <summary>
	/// Credentials kept apart from the general settings.
	/// </summary>
	public class OptionsSecure
	{
		/// <summary>
		/// Password needed to connect
		/// </summary>
		public string Password { get; set; } = "";

		/// <summary>
		/// Api key needed to connect
		/// </summary>
		public string ApiKey { get; set; } = "";
	}
}

using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions.Enums
{
	/// <summary>
	/// Represents the TMAcceptance values of plugin command resource
	/// </summary>
	[DataContract]
	public enum PreTranslateAcceptance
	{
		/// <summary>
		/// ExactMatchWithContext is 3 although it is stricter than ExactMatch, so order does not
		/// follow strictness.
		/// </summary>
		[EnumMember]
		ExactMatch = 0,
		[EnumMember]
		GoodMatch = 1,
		[EnumMember]
		AnyMatch = 2,
		[EnumMember]
		ExactMatchWithContext = 3,
	}
}

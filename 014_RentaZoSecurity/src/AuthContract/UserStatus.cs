using System;

namespace RentaZo.Security.AuthContract
{
	/// <summary>
	/// Each status is its own bit, so values can be combined; the value zero has no name.
	/// </summary>
	[Serializable]
	[Flags]
	public enum UserStatus
	{
	    /// <summary>Has been created and fully authorized.</summary>
		Active = 0x01,

	    /// <summary>Has become unusable because the administrator disabled it.</summary>
	    Disabled = 0x02,

	    /// <summary>The user has been created but is not yet authorized.</summary>
	    Pending = 0x04,

	    /// <summary>This user will never again be used.</summary>
	    Deleted = 0x08,

		/// <summary>Was not vetted, so cannot be activated.</summary>
		Rejected = 0x10,
	}
}

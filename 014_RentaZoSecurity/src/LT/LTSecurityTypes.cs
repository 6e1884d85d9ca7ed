namespace RentaZo.Security.LT
{
	/// <summary>
	/// Roles for users in customer workflow.
	/// </summary>
	public enum LTRole
	{
		/// <summary>
		/// Can do everything.
		/// </summary>
		Admin,
		/// <summary>
		/// Can do anything except for administration.
		/// </summary>
		ProjectManager,
		/// <summary>
		/// The user is not a real vendor, but can still perform LT operations.
		/// </summary>
		InHouseVendor
	}

	/// <summary>
	/// Defines what kind of Users exist in an LT security context.
	/// </summary>
	public enum LTUserType
	{
		/// <summary>
		/// The user's type cannot be determined.
		/// </summary>
		None,

		/// <summary>
		/// To log in, user needs a password.
		/// </summary>
		Login,

		/// <summary>
		/// To log in as a vendor, user needs an email address and a code.
		/// </summary>
		Vendor,

		/// <summary>
		/// The user logs in as a standard user, but is identified as a vendor in the LT security context.
		/// </summary>
		ImplicitVendor,

		// The vendor kinds below were written from their callers (062's PricingStrategyFitnessHelper matches them
		// against a pricing strategy's vendor type: AnyInHouse, AnyExternal); no part holds them.

		/// <summary>An in-house vendor.</summary>
		InHouse,

		/// <summary>An external vendor.</summary>
		External,

		/// <summary>A contractor (counted as external).</summary>
		Contractor
	}
}

namespace RentaZo.TranslationMemory
{
	/// <summary>What TMCreateForm is opened for (held by no part; written from its callers).</summary>
	public enum TMCreateFormType
	{
		/// <summary>A new, empty translation memory.</summary>
		NewBlank,
		/// <summary>A new translation memory made as a copy of another; the form starts from that one's settings.</summary>
		NewCloned,
		/// <summary>The properties of an existing translation memory.</summary>
		Properties,
		/// <summary>120's package import's name for NewBlank.</summary>
		eNew = NewBlank
	}
}

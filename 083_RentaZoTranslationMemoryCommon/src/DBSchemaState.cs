namespace RentaZo.TranslationMemory.Common
{
	/// <summary>
	/// Code enumeration for schema state of a TM.
	/// </summary>
	public enum DBSchemaState : int
	{
		/// <summary>
		/// Compatible schema.
		/// </summary>
		Compatible,

		/// <summary>
		/// Schema check error.
		/// </summary>
		Error,

		/// <summary>
		/// Not compatible.
		/// </summary>
		Incompatible,

		/// <summary>
		/// Migratable backwards.
		/// </summary>
		BackwardMigratable,

		/// <summary>
		/// Migratable forward.
		/// </summary>
		ForwardMigratable,

		/// <summary>
		/// Has unsaved changes, must be saved before continue.
		/// </summary>
		Dirty,

		/// <summary>
		/// The schema has a higher version.
		/// </summary>
		HigherVersion,

		/// <summary>
		/// The states the NGTM engine reports for a memory.
		/// </summary>
		Unknown,
		NewInMemory,
		NewConnecting,
		NewWaitingForUserInput,
		UpgradeStarted,
		UpgradeInProgress,
		UpgradeCompleted,
		NgtmReady,

		/// <summary>
		/// Names the NGTM migration jobs (136) use.
		/// </summary>
		Upgraded,
		Outdated,
		UnSupported,

		/// <summary>
		/// 147's HeavyResourceControl: a demo schema (Downgrade offered instead of Convert), a changed
		/// configuration (blocks Downgrade), and both.
		/// </summary>
		DEMO,
		CONFIG_CHANGED,
		DEMO_AND_CONFIG_CHANGED,
		Current = Compatible,
		Future = HigherVersion,
		NotCompatible = Incompatible,
		// A memory just created with the current schema: 120's Worldserver package import and 214's SDL package import.
		Ready = Compatible,
		UpToDate = Compatible,
		// 136's BatchImportWizardTmHelper: the schema of a new memory.
		Latest = Compatible,
	}
}

using System;

namespace RentaZo.TranslationMemory.Common
{
	/// <summary>
	/// Class for encapsulating possible TM values init behaviors.
	/// </summary>
	[Serializable]
	public class TMStorageBehavior
	{
        /// <summary>
        /// The storage mode.
        /// </summary>
		public readonly TMStorageModes StorageMode;
        /// <summary>
        /// The new property behavior.
        /// </summary>
		public readonly TMNewPropertyBehavior NewPropertyBehavior;
        /// <summary>
        /// The new pick list value behavior.
        /// </summary>
		public readonly TMNewPickListValueBehavior NewPickListValueBehavior;
        /// <summary>
        /// The bad property type behavior.
        /// </summary>
		public readonly TMBadPropertyTypeBehavior BadPropertyTypeBehavior;

		/// <summary>
		/// Create a confirm operation TMStorageBehavior.
		/// </summary>
		/// <returns>Storage behavior by confirm.</returns>
		public static TMStorageBehavior CreateConfirm()
		{
			// The default confirm behavior ignores new properties, new pick list values and
			// property type mismatches.
			return new TMStorageBehavior(
				TMStorageModes.Confirm,
				TMNewPropertyBehavior.Ignore,
				TMNewPickListValueBehavior.Ignore,
				TMBadPropertyTypeBehavior.Ignore);
		}

		/// <summary>
		/// Create a confirm operation TMStorageBehavior with the specified behaviors.
		/// </summary>
		/// <param name="newPropertyBehavior">What to do with new properties.</param>
		/// <param name="newPickListValueBehavior">What to do with new pick list values.</param>
		/// <param name="badPropertyBehavior">What to do with properties whose type are different from metascheme.</param>
		/// <returns></returns>
		public static TMStorageBehavior CreateConfirm(TMNewPropertyBehavior newPropertyBehavior,
							 TMNewPickListValueBehavior newPickListValueBehavior,
							 TMBadPropertyTypeBehavior badPropertyBehavior)
		{
			return new TMStorageBehavior(
				TMStorageModes.Confirm,
				newPropertyBehavior,
				newPickListValueBehavior,
				badPropertyBehavior);
		}

		/// <summary>
		/// Create an import operation TMStorageBehavior (169's TMImporterFromZip when given no settings): as CreateConfirm(),
		/// new properties, new pick list values and type mismatches are ignored.
		/// </summary>
		public static TMStorageBehavior CreateImport()
		{
			return CreateImport(TMNewPropertyBehavior.Ignore, TMNewPickListValueBehavior.Ignore, TMBadPropertyTypeBehavior.Ignore);
		}

		/// <summary>
		/// Create an import operation TMStorageBehavior with the specified behaviors.
		/// </summary>
		/// <param name="newPropertyBehavior">What to do with new properties.</param>
		/// <param name="newPickListValueBehavior">What to do with new pick list values.</param>
		/// <param name="badPropertyBehavior">What to do with properties whose type are different from metascheme.</param>
		/// <returns></returns>
		public static TMStorageBehavior CreateImport(TMNewPropertyBehavior newPropertyBehavior,
			 TMNewPickListValueBehavior newPickListValueBehavior,
			 TMBadPropertyTypeBehavior badPropertyBehavior)
		{
			return new TMStorageBehavior(
				TMStorageModes.Import,
				newPropertyBehavior,
				newPickListValueBehavior,
				badPropertyBehavior);
		}

		//constructors
		private TMStorageBehavior(TMStorageModes storageMode,
			TMNewPropertyBehavior newPropertyBehavior,
			TMNewPickListValueBehavior newPickListValueBehavior,
			TMBadPropertyTypeBehavior badPropertyBehavior)
		{
			// Fields are readonly and the constructor is private, so instances come only from the
			// factories and never change afterwards.
			StorageMode = storageMode;
			NewPropertyBehavior = newPropertyBehavior;
			NewPickListValueBehavior = newPickListValueBehavior;
			BadPropertyTypeBehavior = badPropertyBehavior;
		}
	}

	/// <summary>
	/// Remoting class for sending TM operation results.
	/// </summary>
	public class TMStorageResult
	{
        /// <summary>
        /// The storage change.
        /// </summary>
		public TMStorageChanges StorageChange;
        /// <summary>
        /// The new meta scheme.
        /// </summary>
		public TMMetaScheme NewMetaScheme;
	}
}

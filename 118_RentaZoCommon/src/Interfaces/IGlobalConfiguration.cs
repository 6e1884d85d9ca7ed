namespace RentaZo.Common.Interfaces
	{
	using System.Collections.Generic;

	/// <summary>
	/// A global configuration.
	/// </summary>
	public interface IGlobalConfiguration
		{
		/// <summary>
		/// Returns a collection which contains all <see cref="ConfigPageInfo"/>s.
		/// </summary>
		List<ConfigPageInfo> ConfigPageInfos { get; }

		/// <summary>
		/// Adds a configuration page into the collection.
		/// </summary>
		/// <param name="configPageInfo">Model of the informations of the configuration page.</param>
		void AddConfigPageInfo ( ConfigPageInfo configPageInfo );
		}
	}

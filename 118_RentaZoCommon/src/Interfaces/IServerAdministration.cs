namespace RentaZo.Common.Interfaces
	{
	using System.Collections.Generic;

	/// <summary>
	/// A server administration.
	/// </summary>
	public interface IServerAdministration
		{
		/// <summary>
		/// Returns a collection, which contains all configuration pages.
		/// </summary>
		List<ConfigPageInfo> ConfigPageInfos { get; }

		/// <summary>
		/// Adds a configuration page into the collection.
		/// </summary>
		/// <param name="configPageInfo">Model of the informations of the configuration pages.</param>
		void AddConfigPageInfo ( ConfigPageInfo configPageInfo );
		}
	}

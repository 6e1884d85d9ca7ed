/*
 * Base for term base import settings: a required source of a type the subclass chooses, and an
 * optional destination. TSource is constrained to the nested SourceInfo, whose constructor is
 * protected, so only derived classes can create one.
 */
using System;

namespace RentaZo.Project.PackageImport.Models.ImportSettings
{
	public abstract class TermBaseImportSettings<TSource> where TSource : TermBaseImportSettings<TSource>.SourceInfo
	{
		public abstract class SourceInfo
		{
			protected SourceInfo() { }
		}

		public TSource Source { get; }
		public DestinationInfo Destination { get; }

		protected TermBaseImportSettings(TSource source)
		{
			if (source == null) throw new ArgumentNullException(nameof(source));
			this.Source = source;
		}

		/// <summary>
		/// Destination stays null when the one-argument constructor is used. Passing null here
		/// throws instead.
		/// </summary>
		protected TermBaseImportSettings(
			TSource source,
			DestinationInfo destination
		) : this(source)
		{
			this.Destination = destination ?? throw new ArgumentNullException(nameof(destination));
		}

		/// <summary>
		/// Destination describes the termbase to import into. If it's omitted, a new termbase whill be created.
		/// </summary>
		public class DestinationInfo
		{
			public System.Guid Guid { get; }
			public bool AddMissingLanguages { get; }

			public DestinationInfo(System.Guid guid, bool addMissingLanguages)
			{
				this.Guid = guid;
				this.AddMissingLanguages = addMissingLanguages;
			}
		}
	}
}

using System;
using RentaZo.Utils;

namespace RentaZo.Project.PackageImport.Models.ImportSettings
{
	public abstract class TranslationMemory<TSource> where TSource : TranslationMemory<TSource>.SourceInfo
	{
		public abstract class SourceInfo
		{
			protected SourceInfo() { }
		}

		public TSource Source { get; }
		public DestinationInfo Destination { get; }

		protected TranslationMemory(TSource source)
		{
			if (source == null) throw new ArgumentNullException(nameof(source));
			this.Source = source;
		}

		protected TranslationMemory(
			TSource source,
			DestinationInfo destination
		) : this(source)
		{
			this.Destination = destination ?? throw new ArgumentNullException(nameof(destination));
		}

		/// <summary>
		/// Destination describes the TM to import into. Only Guid is specifiable, if it's omitted, a new TM will be created.
		/// </summary>
		public class DestinationInfo
		{
			public Guid Guid { get; }

			public DestinationInfo(Guid guid)
			{
				this.Guid = guid;
			}
		}
	}
}

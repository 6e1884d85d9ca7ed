using System;
using System.IO;

using Bridarix.Utils;
using RentaZo.Termbase.Common.Converters;

namespace RentaZo.Termbase.Common
{
	/// <summary>
	/// Proxy for object that are not part of a TB entry proper.
	/// They are just obliquely referenced by it.
	/// An example of this is an image embedded in an entry.
	/// Another example is a converted image, which allows us
	/// to not re-convert images on each TB query.
	/// The TB manager manages the loading and unloading of these
	/// satellite objects.
	/// </summary>
	[Serializable( )]
	public class TBSatelliteProxy<TData>
		where TData : class, ITBSatelliteResource
	{
		private readonly Guid id;
		private TData data;
		private bool missingResource;

		/// <summary>
		/// Creates an empty one.
		/// </summary>
		public TBSatelliteProxy( )
		{
			this.id = Guid.Empty;
			this.data = null;
		}

		/// <summary>
		/// Creates an unloaded one with a specific guid.
		/// </summary>
		public TBSatelliteProxy( Guid guid )
		{
			this.id = guid;
			this.data = null;
		}

		/// <summary>
		/// Creates a new loaded one.
		/// </summary>
		public TBSatelliteProxy( Guid guid, TData data )
		{
			this.id = guid;
			this.data = data;
		}

		/// <summary>
		/// Creates a new one, contains data.
		/// </summary>
		public TBSatelliteProxy( TData data )
		{
			this.id = Guid.Empty;
			this.data = data;
		}

		/// <summary>
		/// Clones either just ID (loadResource = false) or ID and data. Generic version.
		/// </summary>
		public TBSatelliteProxy<TData> Clone( bool loadResource )
		{
			Guid guid = this.id;
			TData data = ( loadResource && this.data != null ) ? (TData)this.data.Clone( )
				: default( TData );
			return new TBSatelliteProxy<TData>( guid, data );
		}

		/// <summary>
		/// Returns the ID of the satellite resource referenced in the proxy. Note that a blank proxy does not have an ID.
		/// </summary>
		public Guid ID
		{
			get { return id; }
		}

		/// <summary>
		/// The data object loaded in the proxy. Null if the object was not
		/// loaded with the reference.
		/// </summary>
		public TData Data
		{
			get { return this.data; }
		}

		/// <summary>
		/// Determines whether the proxy is actually loaded.
		/// </summary>
		public bool IsLoaded
		{
			get
			{
				return ( this.data != null );
			}
		}

		/// <summary>
		/// Determines whether the proxy was unable to load its object.
		/// Initially false, in case of satellite objects, the TB access layer
		/// must set this flag if it cannot obtain the object.
		/// <para>
		/// IsMissing = False can also mean that the satellite resource has never been loaded, it is not the same as (IsLoaded == true)
		/// </para>
		/// </summary>
		public bool IsMissing
		{
			get
			{
				return this.missingResource;
			}
		}

		/// <summary>
		/// Returns the recommended filename of the contained object. If this proxy
		/// is empty, null is returned.
		/// </summary>
		public string RecommendedFilename
		{
			// Null when no data is loaded.
			get { return data?.RecommendFilename( id ); }
		}

		public void LoadResource(ITBSatelliteResource data)
		{
			if (data == null)
			{
				// A null resource marks the proxy as missing but leaves any data already loaded in
				// place.
				missingResource = true;
			}
			else
			{
				if (data is TData castResource)
				{
					this.data = castResource;
					missingResource = false;
				}
				else
				{
					throw new Exception($"Invalid satellite resource type to load: {data.GetType()} to {typeof(TData)}.");
				}
			}
		}

		public void UnloadResource( )
		{
			// Throws NullReferenceException if nothing is loaded; callers must check IsLoaded
			// first.
			data.Dispose( );
			this.data = null;
		}

		public string ExportResource( string path )
		{
			string resourceFileName = RecommendedFilename;
			// Needs loaded data; RecommendedFilename is null otherwise and Path.Combine would
			// throw.
			this.data.Export( Path.Combine( path, resourceFileName ) );

			return resourceFileName; ;
		}

		public void ExportResourceTo( string filename )
		{
			// Create the containing folder in case it doesn't exist yet
			Directory.CreateDirectory( Path.GetDirectoryName( filename ) );

			// Export
			this.data.Export( filename );
		}
	}
}

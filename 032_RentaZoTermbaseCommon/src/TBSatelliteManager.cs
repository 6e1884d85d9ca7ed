using System;
using System.IO;
using System.Collections.Generic;

using Bridarix.Utils;
using ProtoBuf;
using RentaZo.Termbase.Common.Converters;
using Models = RentaZo.Termbase.Common.Models;

namespace RentaZo.Termbase.Common
{
	/// <summary>
	/// Encapsulates calls to store and retrieve TBImage satellite objects.
	/// They are stored in files in directory ResourcesV2 in a per-TB data directory.
	/// Each satellite object is stored in its own file.
	/// The file name part of the path is a string of the satellite object's ID.
	/// Deleting unused satellite objects is currently not implemented.
	/// </summary>
	public class TBSatelliteManager
	{
		/// <summary>
		/// Files are named from the Guid's string form with this extension.
		/// </summary>
		const string SATELLITE_EXTENSION = ".mtr";
		const string SATELLITE_FOLDER	 = "ResourcesV2";

		private string resourceDirectory;

		/// <summary>
		/// Resources stored while no base directory is set wait here until SetBaseDirectory
		/// supplies one.
		/// </summary>
		private Queue<KeyValuePair<Guid, ITBSatelliteResource>> resourceQueue
			= new Queue<KeyValuePair<Guid,ITBSatelliteResource>>( );

		public TBSatelliteManager( string baseDirectory )
		{
			SetBaseDirectory( baseDirectory );
		}

		/// <summary>
		/// Determine whether the satellite manager is in limited mode. This mode is required for background
		/// operation when correspondent project file path is not known now.
		/// </summary>
		public bool IsInLimitedMode
		{
			get { return resourceDirectory == null; }
		}

		/// <summary>
		/// Returns path to the file storing the satellite object.
		/// The object may or may not exist.
		/// </summary>
		/// <param name="guid">ID of the object</param>
		/// <returns>Absolute path to the object's file</returns>
		public string GetResourcePath( Guid guid )
		{
			// No path exists without a base directory, so this throws instead of returning null.
			if ( IsInLimitedMode )
			{
				throw new InvalidOperationException( "Invalid operation for a SatelliteManager that is in limited mode." );
			}

			return Path.Combine( resourceDirectory, Path.ChangeExtension( guid.ToString( ), SATELLITE_EXTENSION ) );
		}

		/// <summary>
		/// Loads into the given proxy the satellite resource referenced by the proxy's GUID.
		/// </summary>
		/// <typeparam name="TData">Type of data in the proxy. It must match the actual resource.</typeparam>
		/// <param name="proxy">Proxy for loading.</param>
		public void LoadResource<TData>( TBSatelliteProxy<TData> proxy )
			where TData : class, ITBSatelliteResource
		{
			try
			{
				TData resource = (TData)LoadResource( proxy.ID );

				proxy.LoadResource( resource );
			}
			catch ( System.InvalidCastException exc )
			{
				throw new Exception( string.Format( "Object stored with guid {0} is not of expected type {1}.",
					proxy.ID.ToString( ), typeof( TData ).ToString( ) ), exc );
			}
		}

		/// <summary>
		/// Loads the satellite resource specified by guid.
		/// </summary>
		/// <param name="guid">GUID of the requested resource.</param>
		/// <returns>Loaded resource, or null if it wasn't found.</returns>
		public ITBSatelliteResource LoadResource( Guid guid )
		{
			// GetResourcePath throws in limited mode, and that exception is caught below and
			// turned into a null result.
			string filename = GetResourcePath( guid );
			try
			{
				using ( FileStream inStream = new FileStream( filename, FileMode.Open, FileAccess.Read ) )
				{
					try
					{
						// Files are read as protobuf TbImageDto, so only image resources can be
						// loaded.
						return Serializer.Deserialize<Models.TbImageDto>( inStream ).ToModel( );
					}
					catch ( InvalidCastException exc )
					{
						throw new Exception( string.Format( "Object stored in file '{0}' is not a satellite resource.",
							filename ), exc );
					}
				}
			}
			catch ( Exception exception )
			{
				// Any failure, including a missing file or a wrong format, is logged and returns
				// null rather than throwing.
				Log.WriteWarning( string.Format( "Could not load satellite resource {0} from file {1}.", guid, filename ), exception );
				return null;
			}
		}

		/// <summary>
		/// Stores a resource that was newly created.
		/// If it was assigned a guid from a previous load, it is not stored.
		/// </summary>
		/// <param name="proxy">Resource descriptor to store</param>
		public void StoreResource<TData>( ref TBSatelliteProxy<TData> proxy )
			where TData : class, ITBSatelliteResource
		{
			// Already there :-)
			if ( !proxy.IsLoaded || proxy.ID != Guid.Empty )
				return;

			// new item, store it:
			Guid result = Guid.NewGuid( );
			// In limited mode this only queues the data, and unloading the proxy below disposes
			// that queued object before it is written.
			StoreResource( result, proxy.Data );

			// There must only be one straggling copy of data in memory...
			proxy.UnloadResource( );
			// The proxy is replaced through ref so the caller holds an unloaded proxy that carries
			// the new Guid.
			proxy = new TBSatelliteProxy<TData>( result );
		}

		public void StoreResource( Guid guid, ITBSatelliteResource resource )
		{
			if ( IsInLimitedMode )
			{
				resourceQueue.Enqueue( new KeyValuePair<Guid, ITBSatelliteResource>( guid, resource ) );
			}
			else
			{
				string filename = GetResourcePath( guid );

				// The ResourcesV2 folder is created on demand before the first write.
				Directory.CreateDirectory( Path.GetDirectoryName( filename ) );

				if ( File.Exists( filename ) )
				{
					Log.WriteWarning( "Satellite resource already there, overwriting: " + filename );
				}

				// serialize and store:
				using ( FileStream outStream = new FileStream( filename, FileMode.Create,
					FileAccess.Write ) )
				{
					// The cast means any resource that is not a TBImage throws
					// InvalidCastException here.
					Serializer.Serialize( outStream, ( (TBImage)resource ).ToDto( ) );
				}
			}
		}

		public void SetBaseDirectory( string baseDirectory )
		{
			if ( baseDirectory == null )
			{
				resourceDirectory = null;
				return;
			}

			// Queued resources are flushed in the order they were queued once a directory is
			// known.
			resourceDirectory = Path.Combine( baseDirectory, SATELLITE_FOLDER );

			while ( resourceQueue.Count > 0 )
			{
				var queuedPair = resourceQueue.Dequeue( );
				StoreResource( queuedPair.Key, queuedPair.Value );
			}
		}
	}
}

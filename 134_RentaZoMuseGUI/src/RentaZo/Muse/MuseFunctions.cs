using System;
using System.IO;

using Bridarix.Utils.Serialization;

using RentaZo.Controls;
using RentaZo.Common;
using RentaZo.Muse.Common;
using RentaZo.Muse.Common.Server;
using RentaZo.Muse.Lifecycle;
using RentaZo.Networking.Common.Security;
using RentaZo.Security;
using Bridarix.Utils;
using RentaZo.Common.ResFx.Heavy;
using RentaZo.Networking.Common.HeavyResources.Muse.Mappers;
using RentaZo.Networking.Common.HeavyResources.Muse.Models;
using ProtoBuf;
using RentaZo.Common.ResFx;
using RentaZo.Common.Remoting;
using System.Diagnostics.CodeAnalysis;

namespace RentaZo.Muse
{
    /// <summary>
    /// Provides utility functions for Muse managemenet.
    /// </summary>
    public static class MuseFunctions
    {
        /// <summary>
        /// One cached remote proxy per server url is shared by every method in this class.
        /// </summary>
        private static readonly RemoteCachedObject<IServerMuseManager> serverMuseManager = new RemoteCachedObject<IServerMuseManager>( "ServerMuseManager" );

        /// <summary>
        /// On the local machine, createInfo goes straight to MuseManager. Otherwise it is wrapped
        /// with the optional permissions and sent to the server.
        /// </summary>
        public static MuseInfo CreateAndRegisterMuse( string url, MuseCreateInfo createInfo, ObjectPermissionDetailsCollection? permissionsToRestore = null )
        {
            if ( Defines.IsMyComputerUrl( url ) )
            {
                // Permissions are only meaningful on a server, so passing them for a local create
                // is rejected instead of being silently ignored.
                if ( permissionsToRestore != null )
                {
                    throw new ArgumentException( "Muse is to be created on local machine; permissions are not applicable." );
                }
                return MuseManager.Instance.Create( createInfo );
            }

            ServerMuseCreateInfo info = new ServerMuseCreateInfo( createInfo, permissionsToRestore );    // client -> server RMI

            byte[] buffer;
            // The request format depends on the server version. Servers at or above
            // EliminateBinaryFormatterPart11_3 get a protobuf-serialized DTO, and older servers
            // get the ByteBuffer compact format.
            if ( ClientSessionManager.Instance.IsServerVersionMinimum( ServerMinVersions.EliminateBinaryFormatterPart11_3, url ) )
            {
                using ( MemoryStream ms = new MemoryStream() )
                {
                    Serializer.Serialize( ms, info.ToDto() );
                    buffer = ms.ToArray();
                }
            }
            else
            {
#pragma warning disable SYSLIB0011
                buffer = ByteBuffer.CompactSaveAndGetBytes( info );
#pragma warning restore SYSLIB0011
            }

            byte[] remoteMuseInfoDataArray = GetServerManager( url ).CreateRemoteAndPublish( buffer );
            // Only the request format varies with server version. The reply is always decoded with
            // ByteBuffer and bound to url.
            return ByteBuffer.CreateAndCompactLoad( remoteMuseInfoDataArray, ( b ) => MuseInfo.CreateForRemote( b, url ) );
        }

        public static void DeleteMuse( Guid museGuid, string serverUrl )
        {
            if ( Defines.IsMyComputerUrl( serverUrl ) )
            {
                MuseManager.Instance.Delete( museGuid );
            }
            else
            {
                GetServerManager( serverUrl ).DeleteMuse( museGuid );
            }
        }

        /// <summary>
        /// Only remote urls are accepted. Callers must check IsMyComputerUrl first, or this throws
        /// InvalidOperationException.
        /// </summary>
        public static IServerMuseManager GetServerManager( string? url )
        {
            if ( Defines.IsMyComputerUrl( url ) )
            {
                throw new InvalidOperationException( "url is local machine" );
            }

            return serverMuseManager.GetObject( url );
        }

        public static void UpdateProperties( Guid museGuid, string serverUrl, MuseUpdateInfo museUpdateInfo )
        {
            if ( Defines.IsMyComputerUrl( serverUrl ) )
            {
                MuseManager.Instance.UpdateProperties( museGuid, museUpdateInfo );
            }
            else
            {
                ServerMuseUpdateInfo info = new ServerMuseUpdateInfo( museUpdateInfo );
                // The update request is always encoded with ByteBuffer, whatever the server
                // version.
                byte[] museUpdateInfoDataArray = ByteBuffer.CompactSaveAndGetBytes( info );
                GetServerManager( serverUrl ).UpdateProperties( museGuid, museUpdateInfoDataArray );
            }
        }

        public static MuseInfo RefreshInfo( Guid museGuid, string serverUrl )
        {
            if ( Defines.IsMyComputerUrl( serverUrl ) )
            {
                // The local path passes true to GetInfoUpdateFromEngine, while the remote path
                // reuses GetInfo.
                return MuseManager.Instance.GetInfoUpdateFromEngine( museGuid, true );
            }
            else
            {
                return GetInfo( serverUrl, museGuid );
            }
        }

        public static MuseInfo[] GetInfoList( string serverUrl, Guid[] museGuids )
        {
            if ( Defines.IsMyComputerUrl( serverUrl ) )
            {
                return MuseManager.Instance.GetInfoList( museGuids );
            }
            else
            {
                byte[] museInfoDataArray = GetServerManager( serverUrl ).GetMuseInfos( museGuids );
                // Each decoded entry is tied to serverUrl, so later calls on a MuseInfo reach the
                // same server.
                return ByteBuffer.CreateAndCompactLoadArray( museInfoDataArray, false, ( b ) => MuseInfo.CreateForRemote( b, serverUrl ) );
            }
        }

        /// <summary>
        /// Returns the em1 instances that are tied to the project model server project guid or
        /// are loaded directly from the server's em1 file repository. The instances returned
        /// may or may not be in 'use' on server.  'In use' here means:
        ///  - has file attached to ProjectModel or
        ///  - it is being translated out of an em1 directly, server side
        ///  - it is being edited, inline, client side.
        /// Use MuseInfo.IsPersisted and MuseInfo.IsInitializedFromProject to see if this is true.
        /// </summary>
        public static MuseInfo[] ListRemoteMuses( string serverUrl, MuseListFilter? filter = null )
        {
            // A null filter is passed on to the server unchanged; the null-forgiving operator only
            // silences the compiler.
            var remoteMuseInfoDataArray = GetServerManager( serverUrl ).ListMuses( filter! );
            return ByteBuffer.CreateAndCompactLoadArray( remoteMuseInfoDataArray, false, ( b ) => MuseInfo.CreateForRemote( b, serverUrl ) );
        }

        /// <summary>
        /// Returns the em1 instances that are tied to the supplied project model server project guid.
        /// The project guid must already have a project that was created through the usual project model
        /// import steps (aka, ConnectToProjectAndSource).
        /// </summary>
        public static MuseInfo[] ListRemoteMusesForConnectedServerProject( string serverUrl, Guid serverProjectGuid, MuseListFilter? filter = null )
        {
            var remoteMuseInfoDataArray = GetServerManager( serverUrl ).ListMusesForProject( serverProjectGuid, filter! );
            return ByteBuffer.CreateAndCompactLoadArray( remoteMuseInfoDataArray, false, ( b ) => MuseInfo.CreateForRemote( b, serverUrl ) );
        }

        /// <summary>
        /// Warning: this shouldn't be used to check the validitiy of MUSE guids!!!
        /// Does internal lazy load, which means MUSE loading (heavy) and analysis in case of missing data!
        /// </summary>
        public static MuseInfo GetInfo( string serverUrl, Guid museGuid )
        {
            if ( Defines.IsMyComputerUrl( serverUrl ) )
            {
                return MuseManager.Instance.GetInfo( museGuid, true );
            }
            else
            {
                byte[] museInfoDataArray = GetServerManager( serverUrl ).GetMuseInfo( museGuid );
                return ByteBuffer.CreateAndCompactLoad( museInfoDataArray, ( b ) => MuseInfo.CreateForRemote( b, serverUrl ) );
            }
        }

        /// <summary>
        /// Even if this function returns false, the muse could still be in use if it is tied to something
        /// like a ProjectModel file repository attached file (instances are initialized and kept alive in
        /// GlobalHrLifecycleManager via a strong reference held by the file repo).  Not consumers should
        /// have a strong reference to the em1 file/instance.
        /// </summary>
        public static bool TryToUnloadMuse( Guid museGuid )
        {
            // The out value reports whether the resource was actually disposed and unregistered.
            // It is returned as the result rather than discarded.
            GlobalHrLifecycleManagerService.TryDisposeUnregisterResourceSafe( museGuid, HeavyResourceTypes.Muse, out bool dummy );
            return dummy; // false is very interesting, it tells the caller that it is all rooted somehow and cannot be disposed (and removed, which it couldn't do anyway without being disposed)
        }
    }
}

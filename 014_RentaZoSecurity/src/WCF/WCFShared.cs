/*
 * Holds WCF settings shared by both sides of the security services. It provides the permission
 * enum types the authorization manager must register as known types, and the custom SOAP header
 * names and namespace that the server inspector and clients read and write. It also provides one
 * global data contract surrogate that sends each type or object through a handler chain. The chain
 * starts with an exception handler, and more handlers can be added after it.
 */
using System;
using System.Collections.Concurrent;
using System.Reflection;
using System.Security.Authentication;

using RentaZo.Security.Model;
using System.Runtime.Serialization;
using RentaZo.Security.Model.DTO;
using System.Collections.ObjectModel;
using System.CodeDom;
using RentaZo.Telemetry;

namespace RentaZo.Security.WCF
{
	public static class SecurityKnownTypeProvider
	{
		private static readonly Type[] knownTypes = 
		{
			typeof(TranslationMemoryPCR.Permissions),
			typeof(TermbasePCR.Permissions),
			typeof(ServerProjectPCR.Permissions),
			typeof(ForumPCR.Permissions),
			typeof(LicensePCR.Permissions),
			typeof(ResourcePCR.Permissions),
			typeof(CorpusPCR.Permissions),
			typeof(DiscussionTopicPCR.Permissions),
			typeof(MusePCR.Permissions),
		};

		/// <summary>
		/// Returns the shared array itself, not a copy, so a change made by one caller is seen by
		/// every later caller.
		/// </summary>
		public static Type[] GetAuthorizationManagerKnownTypes()
		{
			return knownTypes;
		}
	}

    public static class SecuritySessionCustomHeader
    {
        /// <summary>
        /// The server inspector looks up the session, culture and project headers by these names
        /// under HeaderNamespace, and it adds the not-authenticated and broadcast headers to
        /// replies.
        /// </summary>
        public static readonly string SessionIdHeaderName = "SecuritySessionId";
        public static readonly string UICultureNameHeaderName = "UICultureName";
        public static readonly string NotAuthHeaderName = "NotAuth";
        public static readonly string HeaderNamespace = "http://bridarix.example/rentazo";

        /// <summary>
        /// On replies this header's value is the active broadcast message IDs joined with ";", for
        /// example "3;7".
        /// </summary>
        public static readonly string ActiveBroadcastMessagesHeaderName = "ActiveBroadcasts";

        public static readonly string ServerProjectGuidOnMasterName = "ServerProjectGuidOnMaster";
    }

	/// <summary>
	/// Contains a singleton <see cref="TheDataContractSurrogate.Instance">global surrogate handler</see>, and use
	/// the interface <see cref="TheDataContractSurrogate.AddHandler"/> to add more serializers.
	/// </summary>
	public class TheDataContractSurrogate : IDataContractSurrogate
	{
		private readonly RentaZo.Security.WCF.DataContractSurrogateExt.DataContractSurrogateChain chain = new RentaZo.Security.WCF.DataContractSurrogateExt.DataContractSurrogateChain();
		private TheDataContractSurrogate()
		{
			// The exception handler is added first, so it is asked before any handler added later
			// through AddHandler.
			chain.AddHandler( new ExceptionSerializationHandler() );
		}

		private static readonly TheDataContractSurrogate instance = new TheDataContractSurrogate();
		public static TheDataContractSurrogate Instance
		{
			get { return instance; }
		}

		/// <summary>
		/// Adds a new serialization handler.
		/// </summary>
		/// <param name="handler">the handler</param>
		public void AddHandler( RentaZo.Security.WCF.DataContractSurrogateExt.ISerializationHandler handler )
		{
			// Handlers are asked in the order they were added, and the first one that accepts a
			// type or object decides the result; a later handler only acts on what the earlier
			// ones decline.
			chain.AddHandler( handler );
		}

		Type IDataContractSurrogate.GetDataContractType( Type type )
		{
			// With no handler accepting the type, the type itself is returned unchanged.
			return chain.GetDataContractType( type );
		}
		object IDataContractSurrogate.GetObjectToSerialize( object obj, Type targetType )
		{
			return chain.GetObjectToSerialize( obj, targetType );
		}
		object IDataContractSurrogate.GetDeserializedObject( object obj, Type targetType )
		{
			return chain.GetDeserializedObject( obj, targetType );
		}
		void IDataContractSurrogate.GetKnownCustomDataTypes( Collection<Type> customDataTypes )
		{
			// Only the runtime conversion members are supported; any metadata export or import
			// through this surrogate throws NotSupportedException.
			throw new NotSupportedException( "unused" );
		}
		object IDataContractSurrogate.GetCustomDataToExport( Type clrType, Type dataContractType )
		{
			throw new NotSupportedException( "unused" );
		}
		object IDataContractSurrogate.GetCustomDataToExport( System.Reflection.MemberInfo memberInfo, Type dataContractType )
		{
			throw new NotSupportedException( "unused" );
		}
		Type IDataContractSurrogate.GetReferencedTypeOnImport( string typeName, string typeNamespace, object customData )
		{
			throw new NotSupportedException( "unused" );
		}
		CodeTypeDeclaration IDataContractSurrogate.ProcessImportedType( CodeTypeDeclaration typeDeclaration, CodeCompileUnit compileUnit )
		{
			throw new NotSupportedException( "unused" );
		}
	}
}

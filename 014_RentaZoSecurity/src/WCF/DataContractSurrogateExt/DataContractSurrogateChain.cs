using System;
using System.Collections.Generic;
using RentaZo.Security.Model.DTO;

namespace RentaZo.Security.WCF.DataContractSurrogateExt
{
	/// <summary>
	/// A chain of <see cref="ISerializationHandler">handlers</see> which can be used to convert
	/// any CLR object to a specific DataContract. Mapping:
	/// 	type, object, targetType -> bool type, object
	/// 			-> GetDataContractType
	/// 			-> GetObjectToSerialize
	/// 			-> GetDeserializedObject
	/// </summary>
	/// <remarks>by default the chain is empty, meaning the identity mapping</remarks>
	internal class DataContractSurrogateChain
	{
		private readonly List<ISerializationHandler> handlers = new List<ISerializationHandler>();

		public DataContractSurrogateChain()
		{
		}

		public void AddHandler( ISerializationHandler handler )
		{
			handlers.Add( handler );
		}

		public Type GetDataContractType( Type type )
		{
			foreach( ISerializationHandler handler in handlers )
			{
				Type result;
				if( handler.GetDataContractType( type, out result ) )
					return result;
			}

			return type;
		}
		public object GetDeserializedObject( object obj, Type targetType )
		{
			foreach( ISerializationHandler handler in handlers )
			{
				object result;
				if( handler.GetDeserializedObject( obj, targetType, out result ) )
					return result;
			}

			return obj;
		}

		public object GetObjectToSerialize( object obj, Type targetType )
		{
			foreach( ISerializationHandler handler in handlers )
			{
				object result;
				if( handler.GetObjectToSerialize( obj, targetType, out result ) )
					return result;
			}

			return obj;
		}
	}
}

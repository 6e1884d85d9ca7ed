/*
 * One process-wide data contract surrogate that passes type mapping, serialization and
 * deserialization to a handler chain starting with the exception handler. Handlers added later run
 * after it, so it always answers first for exceptions and their wrappers. The schema import and
 * export members of IDataContractSurrogate all throw NotSupportedException.
 */
using System;
using System.CodeDom;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Runtime.Serialization;
using RentaZo.Security.WCF.DataContractSurrogateExt;


namespace RentaZo.Security.WCF
{
	public class TheDataContractSurrogate : IDataContractSurrogate
	{
		private static readonly TheDataContractSurrogate instance = new TheDataContractSurrogate();
		private readonly DataContractSurrogateChain chain = new DataContractSurrogateChain();

		private TheDataContractSurrogate()
		{
			// Added in the private constructor, so this handler is first in the chain before any
			// AddHandler call.
			chain.AddHandler(new ExceptionSerializationHandler());
		}

		public static TheDataContractSurrogate Instance
		{
			get { return instance; }
		}

		public void AddHandler(ISerializationHandler handler)
		{
			this.chain.AddHandler(handler);
		}

		Type IDataContractSurrogate.GetDataContractType(Type type)
		{
			return chain.GetDataContractType(type);
		}

		object IDataContractSurrogate.GetObjectToSerialize(object obj, Type targetType)
		{
			return this.chain.GetObjectToSerialize(obj, targetType);
		}

		object IDataContractSurrogate.GetDeserializedObject(object obj, Type targetType)
		{
			return this.chain.GetDeserializedObject(obj, targetType);
		}

		/// <summary>
		/// Schema export and import code calls these members, so such tooling fails while this
		/// surrogate is attached.
		/// </summary>
		void IDataContractSurrogate.GetKnownCustomDataTypes(Collection<Type> customDataTypes)
		{
			throw new NotSupportedException("unused");
		}

		object IDataContractSurrogate.GetCustomDataToExport(Type clrType, Type dataContractType)
		{
			throw new NotSupportedException("unused");
		}

		object IDataContractSurrogate.GetCustomDataToExport(MemberInfo memberInfo, Type dataContractType)
		{
			throw new NotSupportedException("unused");
		}

		Type IDataContractSurrogate.GetReferencedTypeOnImport(string typeName, string typeNamespace, object customData)
		{
			throw new NotSupportedException("unused");
		}

		CodeTypeDeclaration IDataContractSurrogate.ProcessImportedType(CodeTypeDeclaration typeDeclaration, CodeCompileUnit compileUnit)
		{
			throw new NotSupportedException("unused");
		}
	}
}

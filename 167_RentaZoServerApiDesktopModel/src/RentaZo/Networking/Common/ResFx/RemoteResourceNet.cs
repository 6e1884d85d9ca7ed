using RentaZo.Common.ResFx;

namespace RentaZo.Networking.Common.ResFx
{
	/// <summary>
	/// A resource as the desktop plug-in API sends it: its info and the resource
	/// (RentaZo.Client.Api.RemoteResourceManager maps both to a RemoteQueryResult).
	/// </summary>
	public class RemoteResourceNet
	{
		public ResourceInfo Info { get; set; }

		public IResourceNet Resource { get; set; }
	}

	/// <summary>
	/// A resource on the wire: the full name of its type and its data contract serialized form.
	/// </summary>
	public interface IResourceNet
	{
		string TypeName { get; }

		byte[] Data { get; }
	}

	/// <summary>
	/// A remote manager interface, named by its type (RemoteResourceManager.GetSyncableResourceTypes
	/// resolves TypeName.Value).
	/// </summary>
	public class RemoteManagerInterfaceNet
	{
		public TypeNameNet TypeName { get; set; }

		public override string ToString()
		{
			return TypeName == null ? string.Empty : TypeName.ToString();
		}
	}

	public class TypeNameNet
	{
		public string Value { get; set; }

		public override string ToString()
		{
			return Value ?? string.Empty;
		}
	}
}

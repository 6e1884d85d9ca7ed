using System.Security.Cryptography.X509Certificates;

namespace RentaZo.Desktop.Client.QuaroRex.ServerToServerConnection
{
	/// <summary>
	/// Contains certificates for migrating a project with server-to-server credentials authentication.
	/// </summary>
	public interface IServerToServerClientContext
	{
		#region Properties

		/// <summary>
		/// Gets the path of the certificate file.
		/// </summary>
		string CertificatePath { get; }

		/// <summary>
		/// Gets the password of the certificate file.
		/// </summary>
		string CertificatePassword { get; }

		#region Exactly one of the following

		/// <summary>
		/// Gets the lookup value of the certificate in the certificate store.
		/// </summary>
		string CertificateThumbprint { get; }

		/// <summary>
		/// Gets the <see cref="StoreLocation"/> of the certificate in the certificate store.
		/// </summary>
		StoreLocation StoreLocation { get; }

		/// <summary>
		/// Gets the <see cref="StoreName"/> of the certificate in the certificate store.
		/// </summary>
		StoreName StoreName { get; }

		#endregion

		#endregion
	}
}

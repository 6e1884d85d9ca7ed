using System.IO;
using System.Text;

namespace Bridarix.Utils.Security
{
	/// <summary>
	/// A password sent together with a random id, so an encrypted password is bound to one login
	/// ticket. ToBinary and the byte[] constructor are inverses.
	/// </summary>
	public class PasswordWithRndId
	{
		public readonly string Password;
		public readonly byte[] RndId;

		public PasswordWithRndId(string password, byte[] rndId)
		{
			Password = password;
			RndId = rndId;
		}

		public PasswordWithRndId(byte[] binary)
		{
			using (var reader = new BinaryReader(new MemoryStream(binary), Encoding.UTF8))
			{
				RndId = reader.ReadBytes(reader.ReadInt32());
				Password = reader.ReadString();
			}
		}

		public byte[] ToBinary()
		{
			var stream = new MemoryStream();
			using (var writer = new BinaryWriter(stream, Encoding.UTF8))
			{
				writer.Write(RndId.Length);
				writer.Write(RndId);
				writer.Write(Password);
			}
			return stream.ToArray();
		}
	}
}

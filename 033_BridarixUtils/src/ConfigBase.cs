using System.IO;
using System.Xml.Serialization;

namespace Bridarix.Utils
{
	/// <summary>
	/// A settings singleton kept in an XML file. Until Init is called, Instance holds the defaults
	/// of T.
	/// </summary>
	public abstract class ConfigBase<T> where T : ConfigBase<T>, new()
	{
		protected static T instance;

		public static T Instance => instance ?? (instance = new T());

		/// <summary>
		/// Loads fileName from directory (the program's folder when null). A missing file gives the
		/// defaults, which are written there when createIfMissing is set.
		/// </summary>
		public static void Init(string fileName, bool createIfMissing, string directory)
		{
			string path = Path.Combine(directory ?? System.AppDomain.CurrentDomain.BaseDirectory, fileName);
			var serializer = new XmlSerializer(typeof(T));
			if (File.Exists(path))
			{
				using (var stream = File.OpenRead(path))
					instance = (T)serializer.Deserialize(stream);
				return;
			}
			instance = new T();
			if (createIfMissing)
			{
				using (var stream = File.Create(path))
					serializer.Serialize(stream, instance);
			}
		}
	}
}

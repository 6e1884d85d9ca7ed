/*
 * Holds one object of type T that is read from and written to an XML file. Load fills Data only
 * while it is null and the file exists. Both methods share one static lock for each T.
 */
using Bridarix.Utils;

namespace RentaZo.Common
{
	public class XmlStore<T> where T : class
	{
		private static readonly object syncRoot = new object();

		public T Data { get; set; }

		private string filename;

		public XmlStore(string filename)
		{
			this.filename = filename;
		}

		public void Load()
		{
			if (Data == null)
			{
				lock (syncRoot)
				{
					if (Data == null && SafeSaveLoadFileStream.FileExists(filename))
					{
						Data = SerializationHelper.DeserializeXMLFallbackToNullOnError<T>(filename);
					}
				}
			}
		}

		public void Save()
		{
			lock (syncRoot)
			{
				SerializationHelper.SerializeXML(Data, filename);
			}
		}
	}
}

using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using Bridarix.Utils;

namespace RentaZo.Addins.Common.Utils
{
	public class SerializationHelper
	{
		public static void SerializeXML(object o, string settingsFilePath) =>
			Bridarix.Utils.SerializationHelper.SerializeXML(o, settingsFilePath);
		
		public static T DeserializeXMLFallbackToNullOnError<T>(string settingsFilePath) where T : class =>
			Bridarix.Utils.SerializationHelper.DeserializeXMLFallbackToNullOnError<T>(settingsFilePath);

		#region Object serialization to XML string and deserialization from XML string

		/// <summary>
		/// Serializes the specified object into a string containing valid XML
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public static String SerializeAsXmlString(object obj)
		{
			// A null object yields an empty string rather than XML.
			if (obj == null) return string.Empty;

			using (StringWriter s = new StringWriter())
			{
				XmlSerializer ser = new XmlSerializer(obj.GetType());
				ser.Serialize(s, obj);
				return s.ToString();
			}
		}


		/// <summary>
		/// Attempts to deserialize the specified XML string and return the object it represents.
		/// If the processing fails, an instance of the referenced object type is created and returned.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="str"></param>
		/// <returns></returns>
		public static T DeserializeFromXmlString_FallbackToDefault<T>(string str) where T : new()
		{
			// A null or empty string is treated like a failed parse and returns a freshly
			// constructed T.
			if (String.IsNullOrEmpty(str)) return new T();
			try
			{
				using (StringReader reader = new StringReader(str))
				{
					XmlSerializer serializer = new XmlSerializer(typeof(T));
					return (T)serializer.Deserialize(reader);
				}
			}
			catch (Exception e)
			{
				// Silently fall back to default config
				Bridarix.Utils.Log.WriteWarning("Xml deserialization for Addin failed.", e);
				return new T();
			}
		}

		#endregion
	}
}

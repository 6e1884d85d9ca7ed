using System;
using System.IO;
using System.Xml.Serialization;

namespace Bridarix.Utils
{
  /// <summary>
  /// Saves objects to XML files and loads them back.
  /// </summary>
  public static class SerializationHelper
  {
    public static void SerializeXML(object o, string filePath)
    {
      using (var stream = new FileStream(filePath, FileMode.Create, FileAccess.Write))
        new XmlSerializer(o.GetType()).Serialize(stream, o);
    }

    /// <summary>
    /// Loads the file; a missing or unreadable file gives null.
    /// </summary>
    public static T DeserializeXMLFallbackToNullOnError<T>(string filePath) where T : class
    {
      if (!File.Exists(filePath))
        return null;
      try
      {
        using (var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
          return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
      }
      catch (Exception e)
      {
        Log.WriteWarning("Xml deserialization of " + filePath + " failed.", e);
        return null;
      }
    }
  }
}

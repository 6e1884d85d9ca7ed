using System;
using System.IO;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Bridarix.Utils.Serialization;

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

    public static T DeserializeXML<T>(string filePath)
    {
      using (var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
        return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
    }

    public static object DeserializeXML(Type type, string filePath)
    {
      using (var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
        return new XmlSerializer(type).Deserialize(stream);
    }

    /// <summary>
    /// Loads the compact bytes stored under the name, when there are any; false when the name is
    /// not in the info, and target is left as it was.
    /// </summary>
    public static bool TryDeserializeByName<T>(SerializationInfo info, string name, Func<ByteBuffer, T> creator, ref T target)
    {
      foreach (SerializationEntry entry in info)
      {
        if (entry.Name == name)
        {
          target = creator(new ByteBuffer((byte[])entry.Value));
          return true;
        }
      }
      return false;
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

    /// <summary>
    /// The object in the binary (BinaryFormatter) form that old clients and files hold.
    /// </summary>
    public static MemoryStream SerializeToMemory(object o)
    {
      var stream = new MemoryStream();
      new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(stream, o);
      stream.Position = 0;
      return stream;
    }

    public static object DeserializeFromMemory(Stream stream)
    {
      return new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Deserialize(stream);
    }
  }
}

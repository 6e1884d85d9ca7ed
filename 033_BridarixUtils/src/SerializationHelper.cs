using System;
using System.IO;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Bridarix.Utils.Serialization;
using Bridarix.Utils.Utils;

namespace Bridarix.Utils
{
  /// <summary>
  /// Saves objects to XML files and loads them back.
  /// </summary>
  public static class SerializationHelper
  {
    // binary files of the older document format (177's Migrater reads one with its type binder and writes it back)
    public static object DeserializeBinary(Type type, string filePath, SerializationBinder binder)
    {
      var formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
      formatter.Binder = new KnownTypesSerializationBinder(binder);
      using (var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
      {
        object o = formatter.Deserialize(stream);
        if (o != null && !type.IsInstanceOfType(o))
          throw new SerializationException("The file holds a " + o.GetType() + ", not a " + type + ".");
        return o;
      }
    }

    public static void SerializeBinary(object o, string filePath)
    {
      var formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
      using (var stream = new FileStream(filePath, FileMode.Create, FileAccess.Write))
        formatter.Serialize(stream, o);
    }

    public static void SerializeXML(object o, string filePath)
    {
      var serializer = new XmlSerializer(o.GetType());
      using (var stream = new FileStream(filePath, FileMode.Create, FileAccess.Write))
        serializer.Serialize(stream, o);
    }

    public static T DeserializeXML<T>(string filePath)
    {
      return (T)DeserializeXML(typeof(T), filePath);
    }

    public static object DeserializeXML(Type type, string filePath)
    {
      using (var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
        return new XmlSerializer(type).Deserialize(stream);
    }

    /// <summary>
    /// Writes the object's compact bytes to the file.
    /// </summary>
    public static void SerializeCompact(string path, ICompactSerializable o)
    {
      ByteBuffer buff = new ByteBuffer(1024);
      o.CompactSave(buff);
      File.WriteAllBytes(path, buff.GetRawBufferCopy());
    }

    /// <summary>
    /// Reads the file written by SerializeCompact; the creator builds the object from its bytes.
    /// </summary>
    public static T DeserializeCompact<T>(string path, Func<ByteBuffer, T> creator)
    {
      return creator(new ByteBuffer(File.ReadAllBytes(path)));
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
        return DeserializeXML<T>(filePath);
      }
      catch (Exception e)
      {
        Log.WriteWarning("Xml deserialization of " + filePath + " failed.", e);
        return null;
      }
    }

    /// <summary>
    /// Loads the file; an unreadable file gives a new default object (logged when logError is set).
    /// </summary>
    public static T DeserializeXMLFallbackToDefaultOnError<T>(string filePath, bool logError) where T : class
    {
      try
      {
        return DeserializeXML<T>(filePath);
      }
      catch (Exception e)
      {
        if (logError)
          Log.WriteWarning("Xml deserialization of " + filePath + " failed; defaults are used.", e);
        return (T)Activator.CreateInstance(typeof(T), true);
      }
    }

    /// <summary>
    /// The object in the binary (BinaryFormatter) form that old clients and files hold.
    /// </summary>
    public static MemoryStream SerializeToMemory(object o)
    {
      return SerializeToMemory(o, null);
    }

    /// <summary>
    /// As SerializeToMemory(object), with the formatter (a new BinaryFormatter when null) and, when given, the binder.
    /// </summary>
    public static MemoryStream SerializeToMemory(this object o, SerializationBinder binder, IFormatter formatter = null)
    {
      formatter = formatter ?? new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
      if (binder != null)
        formatter.Binder = binder;
      var stream = new MemoryStream();
      formatter.Serialize(stream, o);
      stream.Position = 0;
      return stream;
    }

    /// <summary>
    /// The object in XML form in a memory stream (at its end; callers rewind it).
    /// </summary>
    public static MemoryStream SerializeXMLToMemory(object o)
    {
      var stream = new MemoryStream();
      new XmlSerializer(o.GetType()).Serialize(stream, o);
      return stream;
    }

    public static object DeserializeXMLFromMemory(Type type, Stream stream)
    {
      return new XmlSerializer(type).Deserialize(stream);
    }

    /// <summary>
    /// Writes the object in binary form to the file with the formatter (a new BinaryFormatter when null)
    /// and, when given, the binder.
    /// </summary>
    public static void SerializeBinary(object o, string filePath, SerializationBinder binder = null, IFormatter formatter = null)
    {
      formatter = formatter ?? new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
      if (binder != null)
        formatter.Binder = binder;
      using (Stream stream = BridarixUtilsFileSystem.Default.File.Create(filePath))
        formatter.Serialize(stream, o);
    }

    /// <summary>
    /// Reads back an object SerializeBinary wrote to the file (type: the type expected there).
    /// </summary>
    public static object DeserializeBinary(Type type, string filePath, SerializationBinder binder = null, IFormatter formatter = null)
    {
      using (Stream stream = BridarixUtilsFileSystem.Default.File.OpenRead(filePath))
        return DeserializeFromStream(stream, binder, formatter);
    }

    public static object DeserializeFromStream(Stream stream, SerializationBinder binder = null, IFormatter formatter = null)
    {
      formatter = formatter ?? new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
      formatter.Binder = new KnownTypesSerializationBinder(binder ?? formatter.Binder);
      return formatter.Deserialize(stream);
    }

    public static object DeserializeFromMemory(Stream stream)
    {
      return DeserializeFromStream(stream);
    }

    public static object DeserializeFromMemory(this Stream stream, SerializationBinder binder, IFormatter formatter = null)
    {
      return DeserializeFromStream(stream, binder, formatter);
    }
  }
}

/*
 * Keeps the local resource folder setting in an XML file shared by processes on the machine. The
 * static constructor makes sure the folder and file exist and starts watching the file. load reads
 * the file under a lock and a named mutex, and when reading fails it creates a default instance
 * and writes it out. Instance loads on first use, any change to the file reloads it, and Save
 * writes the current instance back.
 */
using System.IO;
using System.Threading;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using Bridarix.Utils;
using Bridarix.Utils.Threading;
using System.Xml.Serialization;
using System;

namespace RentaZo.Controls.ResFx
{
  public class LightResourcePath
  {
    private static readonly object syncRoot = new object();

    private static FileSystemWatcher fileWatcher;
    private static string localResourceFolderPath = Environment.GetFolderPath(
      Environment.SpecialFolder.CommonApplicationData) + @"\" + AppDefines.ClientAppDirName + @"\Resources\";
    /// <summary>
    /// The file lives in the Resources folder under the client application folder in common
    /// application data.
    /// </summary>
    private static string filePathLRP = localResourceFolderPath + "Cfg-LocalResourcePath.xml";
    public static string FilePathLRP
    {
      get { return filePathLRP; }
    }

    /// <summary>
    /// This named mutex guards reading and writing the XML file across processes, while syncRoot
    /// guards instance within this process.
    /// </summary>
    private static NamedMutex mutexToFile = new NamedMutex(false, @"Global\RentaZo_Cfg-LocalResourcePath");

    static LightResourcePath()
    {
      Directory.CreateDirectory(localResourceFolderPath);

      // An empty file is created here; deserializing it fails, so the first load falls back to a
      // default instance and Save fills the file.
      if (!File.Exists(filePathLRP))
      {
        FileStream fs = File.Create(filePathLRP);
        fs.Close();
      }

      fileWatcher = new FileSystemWatcher(Path.GetDirectoryName(filePathLRP), Path.GetFileName(filePathLRP));
      fileWatcher.NotifyFilter = NotifyFilters.FileName
        | NotifyFilters.Attributes
        | NotifyFilters.Size
        | NotifyFilters.LastWrite
        | NotifyFilters.Security;
      fileWatcher.EnableRaisingEvents = true;
      // Every write to the file, including those by Save in this process, raises Changed and
      // reloads. Instance then returns a new object, while references taken earlier keep the old
      // values.
      fileWatcher.Changed += new FileSystemEventHandler(fileWatcher_Changed);
    }

    private static void fileWatcher_Changed(object sender, FileSystemEventArgs e)
    {
      load();
    }

    public static void Reload()
    {
      load();
    }

    private static LightResourcePath instance;
    public static LightResourcePath Instance
    {
      get
      {
        lock (syncRoot)
        {
          if (instance == null)
          {
            load();
          }

          return instance;
        }
      }
    }  // instance

    private static void load()
    {
      lock (syncRoot)
      {
        try
        {
          try
          {
            // An abandoned mutex still counts as acquired, so the read goes on.
            mutexToFile.WaitOne();
          }
          catch (AbandonedMutexException)
          {
            //ignored
          }

          // Returns null on any read error instead of throwing.
          instance = SerializationHelper.DeserializeXMLFallbackToNullOnError<LightResourcePath>(filePathLRP);
          if (instance == null)
          {
            instance = new LightResourcePath();
            instance.setDefaults();

            Save();
          }
        }
        finally
        {
          mutexToFile.ReleaseMutex();
        }
      }
    }

    /// <summary>
    /// Writes the current instance under the mutex; change properties through Instance before
    /// calling it.
    /// </summary>
    public static void Save()
    {
      try
      {
        mutexToFile.WaitOne();
        SerializationHelper.SerializeXML(instance, filePathLRP);
      }
      finally
      {
        mutexToFile.ReleaseMutex();
      }
    }

    private void setDefaults()
    {
    }

    private string localResourcePath;
    private string pendingLocalResourcePath;

    public LightResourcePath()
    { }

    /// <summary>
    /// Returns this.localResourcePath (if not null or empty), otherwise ClientResourceManager.DefaultLocalResourcesRootFolder
    /// </summary>
    public string GetLocalResourcePathOrDefault()
    {
      if (string.IsNullOrEmpty(localResourcePath))
      {
        return ClientResourceManager.DefaultLocalResourcesRootFolder;
      }
      return localResourcePath;
    }

    public string LocalResourcePath
    {
      get { return this.localResourcePath; }
      set
      {
        value = IOHelper.RemoveEndPathSeparator(value);
        // The default folder is stored as null, so GetLocalResourcePathOrDefault keeps following
        // ClientResourceManager.DefaultLocalResourcesRootFolder.
        this.localResourcePath = value == ClientResourceManager.DefaultLocalResourcesRootFolder ? null : value;
      }
    }

    /// <summary>
    /// Target folder waiting for a move; LightResourcePathChanger reads it and clears it when the
    /// move finishes.
    /// </summary>
    public string PendingLocalResourcePath
    {
      get { return this.pendingLocalResourcePath; }
      set { this.pendingLocalResourcePath = value; }
    }
  }
}

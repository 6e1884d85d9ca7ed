using System;
using System.IO;
using System.Runtime.Serialization;
using Bridarix.Utils;
using RentaZo.CoreStructures;
using System.IO.Abstractions;

namespace RentaZo.DocConverterFramework.Sdk
{
  /// <summary>
  /// Common storage is a class which serves the purpose of keeping a folder that is shared
  /// among different view controls. If any of them modifies the contents of the folder, the
  /// modification is seen in each of the controls.
  /// 
  /// It is expected to be shared with serialization (multiple client/rentaZo servernare communicating with
  /// the generator), and the name of the folder is generated in the CreateFolder method.
  /// 
  /// The name of the folder will have the GUID as a part of its name so that no conflicts between overlapping 
  /// folder names are taking place.
  /// 
  /// It is realised as an IDisposable class which cleansup the directory when its Dispose method is called, however
  /// it was realised with reference counting as several controls are expected to retain it.
  /// </summary>
  public class CommonStorage : IDisposable
  {
    /// <summary>
    /// Physical path to the shared directory. You can store your files here.
    /// </summary>
    public string Folder;

    /// <summary>
    /// reference count.
    /// </summary>
    private int refCount;

    /// <summary>
    /// True if the directory has beed deleted.
    /// </summary>
    private bool deleted;
    public bool Created;

    /// <summary>
    /// Cleanup method should be called when done with this common storage.
    /// </summary>
    public void CleanUp()
    {
      if (refCount >= 1)
      {
        refCount--;
      }

      if (refCount == 0 && !deleted)
      {
        if (FileSystem.Directory.Exists(Folder))
        {
          IOHelper.DeleteDirectoryRetry(Folder, true);
        }
        deleted = true;
      }
    }

    /// <summary>
    /// Increases reference count and marks that this instance is used.
    /// </summary>
    public void IncRefCount()
    {
      refCount++;
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    public CommonStorage()
    {
      refCount = 0;
    }

    ~CommonStorage()
    {
      try
      {
        Dispose();
      }
      catch(Exception ex)
      {
      }
    }

    /// <summary>
    /// Cleans up the temporary directory which only this instance references when we implictly decide that no more controls
    /// are using it.
    /// </summary>
    public void Dispose()
    {
      refCount = 0;
      this.CleanUp();
    }

    public void CreateFolder()
    {
        string tempDir = TempPathHelper.GetTempPathC();
        Guid g = Guid.NewGuid();
        string partialDir = Path.Combine(tempDir,"icomm" + g.ToString());
        Folder = partialDir;
        FileSystem.Directory.CreateDirectory(Folder);
        Created = true;
    }
    [IgnoreDataMember]
    public IFileSystem FileSystem { get; set; } = DocConverterFileSystem.Default;
  }
}

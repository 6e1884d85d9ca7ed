using System;
using System.IO.Abstractions;
using RentaZo.Common;
using Microsoft.Extensions.DependencyInjection;

namespace RentaZo.DocConverterFramework.Sdk
{
  /// <summary>
  /// This class is NOT made for generic access to the file system. The test environment from the beginning expected
  /// clients to deliver different instances of the file system to the expected consumers. This makes it quite difficult
  /// to code a lot and at the same time keep compatibility with the test environements which inject various file systems
  /// along the way (Windows file system, linux file system, mocked file system in read-write mode, read-only mode and
  /// so on). That's why centrilizing some of the file operations in a static class seems to be more suitable.
  /// 
  /// The static oberty at hand has to be treated such that - in principle it's supplied by the unit tests. When rested
  /// on this, the code uses the test file system at all times. Only when the unit test does not supply one, we fetch
  /// one from the IServiceCollection object (static). This object is built up in all project at the very beggining once.
  /// Let's hope that assigning the file system is instantaneos (18-08-2020: 6 instances of the file system have been
  /// built along the way for extremely simple unit tests...). This could be trouble.
  /// </summary>
  public static class DocConverterFileSystem
  {
    public static IFileSystem Default
    {
      get
      {
        try
        {
          IFileSystem fileSystem = MSDependencyContainer.Instance.ServiceProvider?.GetService<IFileSystem>();
          if (fileSystem == null)
          {
            // Order of register and get dependency is important.
            // Linux case:
            //   - First (main)
            //   - at import (conv framework)
            // Windows case:
            //   - First (memoqserver)
            // So we need to return real for linux (when service is null).
            Logger.Write("DocConverterFileSystem: Dependency container not built yet or FileSystem not added yet.");
            fileSystem = new FileSystem();
          }

          return fileSystem;
        }
        catch (InvalidOperationException)
        {
          Logger.Write("DocConverterFileSystem: Dependency container not built yet (early start-up, plain unit tests): use the real file system.");
          return new FileSystem();
        }
      }
    }
  }
}

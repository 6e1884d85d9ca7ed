using RentaZo.Project.PackageImport.Importers.SDL;
using System;
using System.IO;

namespace RentaZo.Project.PackageImport.PackageParsers
{
    /// <summary>
    /// Represents a factory used to create a new instance of a class that implements the <see cref="IPackageParser"/> interface.
    /// </summary>
    class PackageParserFactory : IPackageParserFactory
    {
        /// <summary>
        /// Creates a new instance of the <see cref="PackageParserFactory"/> class.
        /// </summary>
        public PackageParserFactory() : base()
        {
        }

        /// <summary>
        /// Creates a new instance of a class that implements the <see cref="IPackageParser"/> interface.
        /// </summary>
        /// <param name="packagePath">The default path of the package that will be parsed.</param>
        /// <returns>A new instance of a class that implements the <see cref="IPackageParser"/> interface.</returns>
        /// <exception cref="NotSupportedException">The package type is not supported.</exception>
        public IPackageParser CreateParser(string packagePath)
        {
            // Path.GetExtension returns an empty string when there is no extension, which falls to
            // default; a null path throws NullReferenceException.
            switch (Path.GetExtension(packagePath).ToLowerInvariant())
            {
                case ".sdlppx":
                    return new SDLPackageParser();
                default:
                    throw new NotSupportedException("This package format is not supported.");
            }
        }
    }
}

/*
 * Turns an SDL package file into the import model. A helper reads the package metadata, document
 * list and TM and term base paths; then each TM and term base is found in a temporary extraction
 * of the package so its languages can be read. A TM that fails is logged and skipped, while a term
 * base failure throws out of Parse. The language readers are virtual so a subclass can replace
 * them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using Bridarix.Utils;
using RentaZo.Project.PackageImport.Models.Package.SDL;
using RentaZo.Project.ImportExport.SDLPackage;
using RentaZo.Utils.Zip;
using Log = Bridarix.Utils.Log;
using SDLPackageInfo = RentaZo.Project.PackageImport.Models.Package.SDL.SDLPackageInfo;

namespace RentaZo.Project.PackageImport.Importers.SDL
{
    internal class SDLPackageParser : RentaZo.Project.PackageImport.PackageParsers.IPackageParser
    {
        /// <summary>
        /// The explicit interface member forwards to the typed Parse, so callers through the
        /// interface get the SDL result as the base type.
        /// </summary>
        RentaZo.Project.PackageImport.Models.Package.PackageInfo RentaZo.Project.PackageImport.PackageParsers.IPackageParser.Parse( String packagePath ) => Parse( packagePath );

        public SDLPackageInfo Parse( String packagePath )
        {
            ImportExport.SDLPackage.SDLPackageInfo parsedPackageInfo = SDLPackageParseHelper.Parse( packagePath );

            SDLPackageInfo sdlPackageInfo = new SDLPackageInfo( packagePath, parsedPackageInfo.PackageGuid, parsedPackageInfo.SourceLangCode, parsedPackageInfo.TargetLangCodes )
                                            {
                                                ProjectName = parsedPackageInfo.ProjectName,
                                                Task = parsedPackageInfo.Task,
                                                Deadline = parsedPackageInfo.Deadline,
                                                AssignedBy = parsedPackageInfo.AssignedBy,
                                                AssignedTo = parsedPackageInfo.AssignedTo,
                                                Customer = parsedPackageInfo.Customer,
                                                Comment = parsedPackageInfo.Comment
                                            };
            // Each LanguageFiles key and value pair becomes one document.
            sdlPackageInfo.Documents.AddRange( parsedPackageInfo.LanguageFiles.Select( x => new SDLPackageDocument( x.Key, x.Value ) ) );
            sdlPackageInfo.TranslationMemories.AddRange( this.ParseTranslationMemories( packagePath, parsedPackageInfo.TranslationMemories ) );
            sdlPackageInfo.TermBases.AddRange( this.ParseTermBases( packagePath, parsedPackageInfo.TermBases ) );

            return sdlPackageInfo;
        }

        public IReadOnlyCollection<SDLPackageTranslationMemory> ParseTranslationMemories( String packagePath, IEnumerable<String> tmPaths )
        {
            List<SDLPackageTranslationMemory> translationMemories = new List<SDLPackageTranslationMemory>();

            // The temp folder is removed when the using block ends, so each extracted path is
            // valid only inside it; the stored record keeps the package-relative tmPath.
            using ( TempPathHelper.GetTempFolderForScope( out String tempFolder ) )
            {
                // ZipStrings.CodePage is static, so setting it to UTF-8 here also affects later
                // zip operations in the process.
                ZipStrings.CodePage = Encoding.UTF8.CodePage;
                ZipIOHelper.ExtractFile( packagePath, tempFolder );

                foreach ( String tmPath in tmPaths )
                {
                    String tmFilePath = Path.IsPathRooted( tmPath ) ? tmPath : Path.Combine( tempFolder, tmPath );

                    try
                    {
                        EnsureFileInFolder( tempFolder, tmFilePath );
                        var tmLanguages = this.GetTMLanguages( tmFilePath );
                        // The display name is the file name without extension, trimmed: "Legal
                        // EN-DE .sdltm" gives "Legal EN-DE".
                        translationMemories.Add( new SDLPackageTranslationMemory( Path.GetFileNameWithoutExtension( tmPath ).Trim(), tmLanguages.SourceLangCode, tmLanguages.TargetLangCode, tmPath ) );
                    }
                    catch ( Exception ex )
                    {
                        Log.WriteWarning( $"Failed to parse TM from SDL package: '{tmFilePath}'.", ex );
                    }
                }
            }

            return translationMemories;
        }

        public virtual LangCodePair GetTMLanguages( String tmFilePath )
        {
            return SDLPackageParseHelper.GetTMLanguages( tmFilePath );
        }

        public IReadOnlyCollection<SDLPackageTermBase> ParseTermBases( String packagePath, IEnumerable<String> tbPaths )
        {
            List<SDLPackageTermBase> termBases = new List<SDLPackageTermBase>();

            using ( TempPathHelper.GetTempFolderForScope( out String tempFolder ) )
            {
                ZipStrings.CodePage = Encoding.UTF8.CodePage;
                ZipIOHelper.ExtractFile( packagePath, tempFolder );

                foreach ( String tbPath in tbPaths )
                {
                    String tbFilePath = Path.IsPathRooted( tbPath ) ? tbPath : Path.Combine( tempFolder, tbPath );
                    // Unlike the TM loop there is no try here, so one bad term base path or
                    // unreadable file aborts the whole parse.
                    EnsureFileInFolder( tempFolder, tbFilePath );

                    IReadOnlyCollection<String> tbLanguages = this.GetTBLanguages( tbFilePath );
                    termBases.Add( new SDLPackageTermBase( Path.GetFileNameWithoutExtension( tbPath ).Trim(), tbLanguages, tbPath ) );
                }
            }

            return termBases;
        }

        public virtual IReadOnlyCollection<String> GetTBLanguages( String tbFilePath )
        {
            return SDLPackageParseHelper.GetTBLanguages( tbFilePath ).Select( x => x.LangCode ).ToArray();
        }

        private static void EnsureFileInFolder( String folder, String filePath )
        {
            // The full path of the folder gets exactly one trailing separator, so "C:\Temp\abc"
            // becomes "C:\Temp\abc\" and "C:\Temp\abcd\x.sdltb" fails the prefix test. GetFullPath
            // resolves "..", so a relative path climbing out of the folder also throws, and so
            // does a rooted path elsewhere.
            String basePath = Path.GetFullPath( folder ).TrimEnd( Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar ) + Path.DirectorySeparatorChar;
            if ( !Path.GetFullPath( filePath ).StartsWith( basePath, StringComparison.OrdinalIgnoreCase ) )
            {
                throw new InvalidDataException( $"Package file path is outside the extracted package: '{filePath}'." );
            }
        }
    }
}

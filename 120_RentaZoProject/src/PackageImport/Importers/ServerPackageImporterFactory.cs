/*
 * Picks the importer for a server-project package by file extension, giving each one the shared
 * import controller, the server project registry and the server URL.
 */
namespace RentaZo.Project.PackageImport.Importers;

using RentaZo.Common.Remoting;
using RentaZo.Controls;
using RentaZo.Project.PackageImport.Importers.Handoff;
using RentaZo.Project.PackageImport.Importers.SDL;
using System;
using System.Collections.Generic;

internal class ServerPackageImporterFactory : PackageImporterFactory<ServerProjectDocument>
{
    private readonly IServerProjectRegistry projectRegistry;
    /// <summary>
    /// The server address is passed to every importer and is also used to obtain the remote project
    /// manager for handoff packages.
    /// </summary>
    private readonly string serverUrl;

    /// <summary>
    /// importController goes to the base class; the registry must be non-null, while serverUrl is
    /// stored as given.
    /// </summary>
    public ServerPackageImporterFactory(IPackageImportController<ServerProjectDocument> importController, IServerProjectRegistry projectRegistry, string serverUrl)
        : base(importController)
    {
        this.projectRegistry = projectRegistry ?? throw new ArgumentNullException(nameof(projectRegistry));
        this.serverUrl = serverUrl;
    }

    /// <summary>
    /// Maps a package file extension, compared ignoring case, to the importer that handles it; a new
    /// dictionary is built on each access.
    /// </summary>
    protected override Dictionary<string, CreatePackageImporter> CreatorFunctions => new(StringComparer.OrdinalIgnoreCase)
    {
        { ".sdlppx", (packagePath) => new ServerSDLPackageImporter(this.importController, this.projectRegistry, packagePath, this.serverUrl) },
        { ".mqout", (packagePath) => new ServerHandoffPackageImporter(this.importController, this.projectRegistry, RemotingObjectFactory.GetServerProjectManager(this.serverUrl, RemotingGuiBehavior.RemotingGUIBehaviors_BlockingMessageBox), packagePath, this.serverUrl) }
    };
}

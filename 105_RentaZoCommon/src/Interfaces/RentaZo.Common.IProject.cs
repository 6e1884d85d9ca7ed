/*
 * Read view of a project: whether it has documents, its local-copy status, an optional server URL
 * and server project GUID, source and target languages, descriptive fields, the discussion
 * context, and a web search initializer.
 */
using System;
using System.Collections.Generic;

#nullable enable
namespace RentaZo.Common.Interfaces
{
  public interface IProject
  {
    bool HasAnyDocument { get; }

    bool IsLocalCopyProject { get; }

    string? ServerURLForServerProject { get; }

    string CreatedBy { get; }

    object? GetLocalCopyCreator();

    Guid ProjectGuid { get; }

    string SourceLangCode { get; }

    List<string> TargetLangCodes { get; }

    Guid? ServerProjectGuid { get; }

    IProjectDiscussionContext ProjectDiscussionContext { get; }

    string ProjectID { get; }

    string ClientID { get; }

    string Subject { get; }

    string Domain { get; }

    void InitializeWebSearch();
  }
}

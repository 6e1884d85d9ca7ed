/*
 * Discussion features of a server project: the server URL and a licence flag, project and user
 * GUIDs, document lookup by GUID, jumping to a row, and checks for disabled discussions and for
 * the right to delete comments.
 */
using System;

namespace RentaZo.Common.Interfaces
{
  public interface IProjectDiscussionContext
  {
    bool ServerHasWebTransLicence { get; }

    string ServerUrl { get; }

    Guid ServerProjectGuid { get; }

    Guid ActualUserGuid { get; }

    bool ProjectContainsDocument(Guid documentGuid);

    bool TryGetDocument(Guid documentGuid, out string documentName, out string targetLang);

    bool OpenDocumentAndJumpToRow(Guid documentGuid, Guid rowGuid);

    bool ProjectAndDocDiscussionsAreDisabled();

    bool QTermDiscussionsAreDisabled(string serverUrl);

    bool UserCanDeleteAnyComment();
  }
}

using System;

namespace RentaZo.Networking.Common.TMRepository
{
    /// <summary>
    /// Result of the server job that exports a server TM for the TM repository (written from its
    /// caller, 136's AddTMToRepoClientJob): the repository's import session, which the client
    /// hands to the repository website to finish the upload.
    /// </summary>
    [Serializable]
    public class AddTMToRepoJobResult
    {
        public Guid ImportSessionId;
    }
}

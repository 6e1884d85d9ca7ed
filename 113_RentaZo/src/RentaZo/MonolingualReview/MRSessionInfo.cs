using System;

namespace RentaZo.MonolingualReview
{
    /// <summary>
    /// One monolingual review session of a project, kept in the project's MR info file: the reviewed
    /// translation document (its guid also names the session) and its name and target language.
    /// </summary>
    public class MRSessionInfo
    {
        public Guid DocumentGuid;
        public string DocumentName;
        public string DocumentTargetLang;
    }
}

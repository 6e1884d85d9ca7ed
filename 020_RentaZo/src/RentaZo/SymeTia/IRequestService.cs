// The contract of the plug-in's service client (in no part; YMTService implements it): the calls the director, session
// and settings form make.
using System.Collections.Generic;

namespace RentaZo.SymeTia
{
    public interface IRequestService
    {
        string TranslatePost(string credential, string textInput, MiteRen.Models.RentaZoSegmentMeta meta, string langFrom, string langTo, string projectId, string username);

        List<string> TranslatesPost(string credential, List<string> textInputs, List<MiteRen.Models.RentaZoSegmentMeta> metas, string langFrom, string langTo, string projectId, string username);

        bool CheckCredential(string credential, string username);

        bool CheckUserQualification(string credential);
    }
}

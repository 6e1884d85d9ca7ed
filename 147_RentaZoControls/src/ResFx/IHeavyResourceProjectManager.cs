/*
 * Manages which heavy resources a project uses, per language code. It lists the project infos,
 * reads or sets the primary and master resource of a language, and adds or removes resources one
 * at a time or in batches. The batch forms take an optional list of project target language codes,
 * which is null by default. CanBecomePrimary tests whether a resource may be primary, and one
 * global info can be refreshed across all project infos.
 */
using System.Collections.Generic;
using RentaZo.Common.ResFx;

namespace RentaZo.Controls.ResFx
{
    public interface IHeavyResourceProjectManager
    {
        ProjectInfoCollection GetProjectinfos();
        ResourceProjectInfo GetPrimaryInfo(string lang);
        ResourceProjectInfo GetMasterInfo(string lang);
        void RemoveFromProject(GlobalInfo info, string langcode);

        void RemoveFromProject(IEnumerable<GlobalInfo> infos, string langcode,
            List<string> projectTargetLangCodes = null);

        void AddToProject(GlobalInfo info, string langcode);

        void AddToProject(IEnumerable<GlobalInfo> info, string langcode,
            List<string> projectTargetLangCodes = null);

        bool CanBecomePrimary(GlobalInfo gInfo);
        void SetPrimary(GlobalInfo globalInfo, string langCode);
        void SetMaster(GlobalInfo globalInfo, string langCode);
        void RefreshThisGlobalInfoInAllProjectInfos(GlobalInfo ginfo);
    }
}

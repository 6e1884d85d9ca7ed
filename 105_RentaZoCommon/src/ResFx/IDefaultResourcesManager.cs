/*
 * Loads and saves default resource registries by resource type name, either for all languages or
 * only for the listed objects, and inherits the supported-language queries.
 */
using RentaZo.Common.Models;
using System.Collections.Generic;
namespace RentaZo.Common.ResFx
{
    public interface IDefaultResourcesManager : ISupportedResourceLanguagesProvider
    {
        ProjectResourceRegistry LoadDefaultResourcesForAllLang(string resourceTypeName);

        ProjectResourceRegistry LoadDefaultResources(string resourceTypeName, List<string> objectsNeedSetting);

        void SaveDefaultResources(ProjectResourceRegistry resRegistry);
    }
}

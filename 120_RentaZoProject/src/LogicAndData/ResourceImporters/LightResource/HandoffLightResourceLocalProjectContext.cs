/*
 * Adapts a project document to the light-resource import context, exposing its basic info and
 * attaching each imported resource to the matching resource collection. The type name decides how
 * existing resources are handled. Types held per object (SegRules, QASettings, TMSettings,
 * CorpusSettings) first remove and close that object's current resource. LQA and FontSubstitution
 * replace every resource in their collection. VeldeVik and NonTrans are added without removing
 * anything. Any other type name throws ArgumentException, so callers must pass only these eight
 * names.
 */
using RentaZo.Common.ResFx;
using RentaZo.Project.HandoffDelivery.ResourceImporters;
using RentaZo.Project.HandoffDelivery.ResourceImporters.LightResource;
using RentaZo.Project.LogicAndData.HandoffDelivery.ResourceImporters;
using System;

namespace RentaZo.Project.LogicAndData.ResourceImporters.LightResource
{
    internal class HandoffLightResourceLocalProjectContext : IHandoffLightResourceProjectContext
    {
        private readonly ProjectDocument projectDocument;
        public HandoffLightResourceLocalProjectContext(ProjectDocument projectDocument)
        {
            this.projectDocument = projectDocument ?? throw new ArgumentNullException(nameof(projectDocument));
            // The second check also throws when the conversion returns null, so ProjectInfo is
            // never null after construction.
            this.ProjectInfo = projectDocument?.ToProjectBasicInfo() ?? throw new ArgumentNullException(nameof(projectDocument));
        }

        public ProjectBasicInfo ProjectInfo { get; }


        public void AddLightResourceToProject(string resourceTypeName, ResourceInfo resourceInfo, string objectId)
        {

            if (resourceTypeName == "VeldeVik")
            {
                this.projectDocument.VeldeViklationRuleResources.AddToProject(resourceInfo, objectId);
            }
            else if (resourceTypeName == "SegRules")
            {
                this.projectDocument.SegmentationRuleResources.RemoveAndCloseResourcesOfObject(objectId);
                this.projectDocument.SegmentationRuleResources.AddToProject(resourceInfo, objectId);
            }
            else if (resourceTypeName == "NonTrans")
            {
                // NonTrans resources are attached to the project as a whole, so the object ID is
                // ignored here.
                this.projectDocument.NonTranslatableRuleResources.AddToProject(resourceInfo);
            }
            else if (resourceTypeName == "QASettings")
            {
                this.projectDocument.QAConfigResources.RemoveAndCloseResourcesOfObject(objectId);
                this.projectDocument.QAConfigResources.AddToProject(resourceInfo, objectId);
            }
            else if (resourceTypeName == "LQA")
            {
                // The whole project holds a single LQA model, so the import clears all existing
                // ones rather than those of one object.
                this.projectDocument.LQAModelResources.RemoveAndCloseAllResources();
                this.projectDocument.LQAModelResources.AddToProject(resourceInfo);
            }
            else if (resourceTypeName == "TMSettings")
            {
                this.projectDocument.TMSettingsResources.RemoveAndCloseResourcesOfObject(objectId);
                this.projectDocument.TMSettingsResources.AddToProject(resourceInfo, objectId);
            }
            else if (resourceTypeName == "CorpusSettings")
            {
                this.projectDocument.CorpusSettingsResources.RemoveAndCloseResourcesOfObject(objectId);
                this.projectDocument.CorpusSettingsResources.AddToProject(resourceInfo, objectId);
            }
            else if (resourceTypeName == "FontSubstitution")
            {
                this.projectDocument.FontSubstitutionResources.RemoveAndCloseAllResources();
                this.projectDocument.FontSubstitutionResources.AddToProject(resourceInfo);
            }
            else
            {
                throw new ArgumentException($"Unexpected resource type ({resourceTypeName})", nameof(resourceTypeName));
            }
        }

    }
}

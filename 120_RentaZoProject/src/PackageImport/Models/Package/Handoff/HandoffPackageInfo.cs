/*
 * Wraps the delivery-side handoff package info for import. The source and target languages come
 * from the wrapped info through the base constructor, and the id and update flag are read through
 * it on each access. The five resource lists start empty and nothing here fills them, so code
 * holding this object must add the documents, memories, term bases, LiveDocs and light resources.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.Project.PackageImport.Models.Package.Handoff
{
    public class HandoffPackageInfo : PackageInfo
    {
        public HandoffPackageInfo(string packagePath, HandoffDelivery.HandoffPackageInfo originalInfo) : 
            base(packagePath, originalInfo.SourceLangCode, originalInfo.NewTargetLangCodes)
        {
            OriginalInfo = originalInfo ?? throw new ArgumentNullException(nameof(originalInfo));
        }

        public HandoffDelivery.HandoffPackageInfo OriginalInfo { get; }

        public Guid PackageGuid => OriginalInfo.Id;

        public bool IsUpdatePackage => OriginalInfo.UpdatePackage;

        public List<HandoffPackageDocument> Documents { get; } = new List<HandoffPackageDocument>();

        public List<HandoffPackageTranslationMemory> TranslationMemories { get; } = new List<HandoffPackageTranslationMemory>();
        
        public List<HandoffPackageTermBase> TermBases { get; } = new List<HandoffPackageTermBase>();

        public List<HandoffPackageLiveDocs> LiveDocs { get; } = new List<HandoffPackageLiveDocs>();
        public List<HandoffPackageLightResource> LightResources { get; } = new List<HandoffPackageLightResource>();
    }
}

/*
 * Collects the translatable sections made during import and gives each one a running part label.
 * Each AddSection call wraps the text in a TranslatableSection, stores the current label in its
 * first meta entry, and can insert the same label into the preview. It then advances the label, so
 * labels follow call order.
 */
using System.Collections.Generic;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.Markdown.Preview;

namespace RentaZo.DocConverters.Markdown
{
    internal class ImportContext
    {
        public ImportContext(SkeletonParameters skeletonParameters, PreviewCreator previewCreator = null)
        {
            this.Sections = new List<TranslatableSection>();
            // Labels start at 1 and only AddSection raises them, so the first section gets 1, the
            // second 2, and so on.
            this.PartLabel = 1;
            this.SkeletonParameters = skeletonParameters;
            this.PreviewCreator = previewCreator;
        }

        public List<TranslatableSection> Sections { get; private set; }

        public int PartLabel { get; private set; }

        public SkeletonParameters SkeletonParameters { get; private set; }

        public PreviewCreator PreviewCreator { get; private set; }

        public void AddSection(SectionText sectionText, List<SectionAttribute> sectionAttributes = null, bool writePreviewLabel = true)
        {
            var segmentationMode = SectionSegmentationMode.SegmentSource;
            TranslatableSection translatableSection = new TranslatableSection(
                sectionText, 
                null,
                segmentationMode, SectionSplitJoinMode.EverythingGoes);

            // The single meta entry spans the whole text, from offset 0 over sectionText.Length,
            // which is why MetaList[0] is where the part label goes.
            translatableSection.CreateNewMeta(
                false, 
                sectionText.Length,
                0,
                SectionSegmentationMode.Default,
                SectionSplitJoinMode.Default);
            translatableSection.MetaList[0].PartLabels.Add(this.PartLabel);
            this.Sections.Add(translatableSection);
            
            if (writePreviewLabel)
            {
                PreviewCreator?.InsertLabel(this.PartLabel);
            }
            // The label advances even when writePreviewLabel is false, so that label is skipped in
            // the preview while the sections keep consecutive numbers.
            this.PartLabel += 1;
            // A null or empty list leaves TransAttrMap unset; otherwise attributes are recorded
            // under indexes 0, 1, 2 in list order.
            if (sectionAttributes is { Count: > 0 })
            {
                translatableSection.TransAttrMap = new TranslatableAttributeMap();
                var index = 0;
                foreach(var sectionAttr in sectionAttributes)
                {
                    translatableSection.TransAttrMap.RecordIndex(index);
                    translatableSection.TransAttrMap.RecordSourceForIndex(index, sectionAttr);
                    ++index;
                }
            }
        }
    }
}

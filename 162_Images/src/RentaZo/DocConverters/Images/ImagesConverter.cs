/*
 * Treats an image file as a document whose only translatable text is a fixed, localized prompt. On
 * import, the image is copied into skeleton storage under the name "doc" plus its extension, an
 * HTML preview is written, and a single locked section holding the prompt is returned. On export,
 * the sections are ignored. Instead, a file from skeleton storage is copied to the target path:
 * the translated image if one is named, otherwise the copy made at import. Export therefore
 * depends on the file that import placed in the same skeleton directory.
 */
using RentaZo.DocConverterFramework.Sdk;
using System.Collections.Generic;
using Bridarix.Utils;
using System.IO;
using System.Text;
using RentaZo.CoreStructures;
using RentaZo.Common;

namespace RentaZo.DocConverters.Images
{
    public class ImagesConverter : ParagraphBasedConverterBase
    {
        /// <summary>
        /// These extensions are display text only, and nothing in this class checks the extension
        /// of an incoming file.
        /// </summary>
        public const string ExtensionDescriptionConst = "Images (*.bmp, *.dib, *.gif, *.jpg, *.jpeg, *.jpe, *.jif, *.jfif, *.jfi, *.png, *.tif, *.tiff)";

        public override string ExtensionDescriptionRaw => ExtensionDescriptionConst;

        public override ParagraphBasedImportResult ImportDocument(ParagraphBasedImportOptions options, ParagraphBasedConverterConfigBase config)
        {
            // The stored name is "doc" plus the source extension, so photo.JPG is stored as
            // doc.JPG. ExportDocument rebuilds the same name from SourceFilePath.
            FileSystem.File.Copy(options.FilePath, Path.Combine(options.SkeletonStorageDir, "doc" + Path.GetExtension(options.FilePath)));

            createHTMLPreview(options);

            options.ProgressListener.MaxProgress = 100;
            // The localized prompt is the whole section text, and nothing is read from the image
            // content itself.
            string separateWithSemicolons = RentaZoResourceManager.Instance.GetString("Project.ImageLocalization.TranscriptionNeeded");
            SectionText sectionText = new();
            sectionText.AppendString(separateWithSemicolons);
            // One locked section that must stay intact in the target, holding only the
            // transcription-needed prompt, is the whole translatable content (148's Sdk names these
            // modes NoSegmentation and NothingAllowed).
            TranslatableSection section = new TranslatableSection(sectionText, null, SectionSegmentationMode.NoSegmentation, SectionSplitJoinMode.NothingAllowed, true);
            // Meta spanning the full section text, from 0 to sectionText.Length; it takes the section's modes.
            SectionMeta metaOne = section.CreateNewMeta(false, sectionText.Length, -1,  SectionSegmentationMode.Default, SectionSplitJoinMode.Default);
            metaOne.PartLabels.Add(0);
            ParagraphBasedImportResult result = new ParagraphBasedImportResult();
            // The config is returned unchanged, because import sets nothing in it.
            result.ConfigAfterImport = config;
            result.PreviewSucceeded = PreviewState.Succeeded;
            // An empty tag definition is used because the prompt text carries no inline tags.
            result.TagDefinition = TagDefinition.CreateEmpty();

            result.Sections = new List<TranslatableSection>();
            result.Sections.Add(section);
            return result;
        }

        public override void ExportDocument(List<TranslatableSection> sections, ParagraphBasedDocumentExportInfo docExportInfo, ParagraphBasedConverterConfigBase config)
        {
            // With no TranslatedImageFileName and a source of scan.png, this gives doc.png, which
            // is the file ImportDocument stored. Otherwise the named file must already exist in
            // skeleton storage.
            string destinationFileName = string.IsNullOrEmpty(docExportInfo.TranslatedImageFileName) ? string.Format("doc{0}", Path.GetExtension(docExportInfo.SourceFilePath)) : docExportInfo.TranslatedImageFileName;
            // The overwrite flag lets this copy replace an existing target. The translated section
            // text plays no part in the output.
            FileSystem.File.Copy(Path.Combine(docExportInfo.SkeletonStorageDir, destinationFileName), docExportInfo.TargetPath, true);
            
        }

        public override DocumentConverterConfigurationBase GetDefaultConfiguration(string primaryFileName = null, string[] additionalFileNames = null)
        {
            return new ImagesConfig();
        }

        //This is the name of the converter, for example what will be displayed in the filter drop down in the import wizard.
        public override string ToString()
        {
            return "Image";
        }

        public override bool IsMyConfiguration(DocumentConverterConfigurationBase configuration)
        {
            // This is a type test, so subclasses of ImagesConfig also count as this converter's
            // configuration.
            return configuration is ImagesConfig;
        }

        private void createHTMLPreview(ParagraphBasedImportOptions options)
        {
            // The preview directory is created if it is missing, so the file write below has a
            // place to go.
            if (!FileSystem.Directory.Exists(options.PreviewStorageDir))
                FileSystem.Directory.CreateDirectory(options.PreviewStorageDir);

            // The file name is fixed, so each import into the same preview directory targets the
            // same preview file.
            string filePath = Path.Combine(options.PreviewStorageDir, "doc.htmlp");

            StringBuilder builder = new StringBuilder();
            builder.AppendLine("<!DOCTYPE html><html>");
            builder.AppendLine("<head><style>");
            builder.AppendLine("img { padding-top:4px;} </style></head>");
            builder.AppendLine("<body>");

            string fileNameLabel = RentaZoResourceManager.Instance.GetString("ImagesConverter.Preview.FileName");
            builder.Append(string.Format("<p><b>{0}</b> {1}<br/>", fileNameLabel, Path.GetFileName(options.FilePath)));
            // These spans are left empty, and this method writes no paths into them.
            builder.Append("<span data-mqTag=\"sourceImgPath\"></span>");
            builder.Append("<span data-mqTag=\"translatedImgPath\"></span>");
            builder.Append("</p>");

            string transcriptionLabel = RentaZoResourceManager.Instance.GetString("ImagesConverter.Preview.Transcription");
            builder.Append(string.Format("<p><b>{1}</b> {0}</p>", "", transcriptionLabel));
            builder.Append("<p>");
            // Two spans with data-labIdx 0 and 1 hold only the literal text LAB0 and LAB1.
            builder.Append("<span data-labIdx=\"0\">LAB0</span>");
            builder.Append("<span data-labIdx=\"1\">LAB1</span>");
            builder.AppendLine("</p>");

            string instructionLabel = RentaZoResourceManager.Instance.GetString("ImagesConverter.Preview.Instruction");
            // The label fills {1} and the instruction span fills {0}, so the bold label comes
            // first in the output even though it is the second argument.
            builder.Append(string.Format("<p><b>{1}<br/></b> {0}</p>", "<span data-mqTag=\"instruction\"></span>", instructionLabel));

            builder.AppendLine("</body></html>");

            using StreamWriter outStream = FileSystem.File.CreateText(filePath);
            // The using declaration disposes the writer when the method ends, after this write.
            outStream.Write(builder);
        }
    }
}

using System;
using System.IO;
using RentaZo.CoreStructures;
using RentaZo.Translation.Data;

namespace RentaZo.Translation
{
    public class ImageDocumentUpdater
    {
        public ImageDocumentUpdater(DocumentInfo documentInfo, ImageDocumentInfo imageInfo, string projectDirectory = "")
        {
            this.docInfo = documentInfo;
            this.imageInfo = imageInfo;

            this.projectDir = projectDirectory;
        }

        public ImageDocumentUpdater(DocumentInfo documentInfo, DocumentInfo documentInfoToReimport, string projectDirectory)
        {
            this.docInfo = documentInfo;
            this.docInfoToReimport = documentInfoToReimport;

            this.imageInfo = documentInfoToReimport.ImageInfo;

            this.projectDir = projectDirectory;
        }


        /// <summary>
        /// Update the document info metadata and localized image file (if present) from imageInfo and translatedImageFile (if present in their respective fields)
        /// </summary>
        /// <param name="translatedImageFile">Translated image file contents in a byte array. If null then the contents of the current local file will be kept</param>
        public void FullUpdate(Byte[] translatedImageFile = null)
        {
            if (this.imageInfo == null || this.docInfo == null)
                return;

            if (translatedImageFile != null && !String.IsNullOrEmpty(this.projectDir))
            {
                ImageDocumentImageWriter imageWriter = new ImageDocumentImageWriter(this.projectDir, this.docInfo, null);

                imageWriter.PutLocalizedImage(translatedImageFile);
            }
            else if (this.docInfoToReimport != null)
            {
                if (!String.IsNullOrEmpty(this.imageInfo.LocalizedImageFileName) && !String.IsNullOrEmpty(this.projectDir))
                {
                    ImageDocumentImageWriter imageWriter = new ImageDocumentImageWriter(this.projectDir, this.docInfo, null);

                    String sourceImageFile = Path.Combine(this.docInfoToReimport.GetDocumentStorageDirectoryPath(this.projectDir), this.imageInfo.LocalizedImageFileName);
                    if (File.Exists(sourceImageFile))
                    {
                        imageWriter.PutLocalizedImage(sourceImageFile);
                    }
                }
            }
            else
            {
                if (!String.IsNullOrEmpty(this.docInfo.ImageInfo.LocalizedImageFileName) && !String.IsNullOrEmpty(this.projectDir))
                {
                    ImageDocumentImageWriter imageWriter = new ImageDocumentImageWriter(this.projectDir, this.docInfo, null);

                    String sourceImageFile = Path.Combine(this.docInfo.GetDocumentStorageDirectoryPath(this.projectDir), this.docInfo.ImageInfo.LocalizedImageFileName);
                    if (File.Exists(sourceImageFile))
                    {
                        imageWriter.PutLocalizedImage(sourceImageFile);
                    }
                }
            }

            // Copy the metadata (the LocalizedImage file contents are always finally saved with this.imageWriter if needed)
            // (we know that there was a file or translatedImageFile is not null only if one or the other was not null)
            this.docInfo.ImageInfo.Instructions = imageInfo.Instructions;
            this.docInfo.ImageInfo.Locked = imageInfo.Locked;
            this.docInfo.ImageInfo.Status = imageInfo.Status;
            this.docInfo.ImageInfo.Transcript = imageInfo.Transcript;
        }


        /// <summary>
        /// Update the document info metadata (not the local image file) from imageInfo
        /// </summary>
        public void UpdateFromXliff()
        {
            if (this.imageInfo == null || this.docInfo == null)
                return;

            // Copy the metadata that is transfered by XLIFF
            this.docInfo.ImageInfo.Instructions = imageInfo.Instructions;
            this.docInfo.ImageInfo.Transcript = imageInfo.Transcript;
            // we don't have to take care of the locked status, this is only read from XLIFF.
            this.docInfo.ImageInfo.Locked = imageInfo.Locked;
        }


        private DocumentInfo docInfo;
        private DocumentInfo docInfoToReimport;

        private ImageDocumentInfo imageInfo;

        private String projectDir;
    }
}

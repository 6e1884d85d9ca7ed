/*
 * Stores a document's source image and a localized image as files in a skeleton folder. Path and
 * stream overloads read all the bytes and hand them to the byte-array overloads, which do the
 * writing. When a FileSystemTransaction is current, each new directory, new file, overwrite and
 * deletion is registered with it before the file system is changed. Writing a localized image
 * deletes the file named in the document's image info and records the new file name there.
 */
using System;
using System.IO;

using Bridarix.Utils;
using Bridarix.Utils.Serialization;

using RentaZo.Common.Interfaces;
using RentaZo.Common.Utils;
using RentaZo.CoreStructures;

namespace RentaZo.Translation.Data
{
    public class ImageDocumentImageWriter
    {
        readonly DocumentInfo DocumentInfo;
        readonly string skeletonFolder;

        /// <summary>
        /// Prerequisite: project dir, docInfo is correct. Skeleton folder is optionally specified.
        /// </summary>
        public ImageDocumentImageWriter(string projectDirectory, DocumentInfo docInfo, string skeletonFolder = null)
        {
            // A given skeleton folder takes precedence; otherwise the folder is derived from the
            // project directory through the document info.
            this.skeletonFolder = skeletonFolder ?? docInfo.GetDocumentStorageDirectoryPath(projectDirectory);
            this.DocumentInfo = docInfo;
        }

        public string PutSourceImage(string imageFilePath)
        {
            if (!File.Exists(imageFilePath))
                throw new FileNotFoundException("Image file not found.", imageFilePath);

            return PutSourceImage(File.ReadAllBytes(imageFilePath));
        }

        public string PutSourceImage(Stream imageFileStream)
        {
            if (imageFileStream == null)
                throw new ArgumentNullException(nameof(imageFileStream));
            if (!imageFileStream.CanRead)
                throw new Exception("Image file stream not readable.");

            // The stream is copied in 32768-byte chunks until Read returns 0, so it is consumed to
            // its end, and a copy of the collected bytes is passed on.
            ByteBuffer bb = new ByteBuffer(84975);
            byte[] tempBuffer = new byte[32768];
            int readSize = 0;

            while ((readSize = imageFileStream.Read(tempBuffer, 0, tempBuffer.Length)) > 0)
                bb.Write(tempBuffer, 0, readSize);

            return PutSourceImage(bb.GetRawBufferCopy());
        }

        public string PutSourceImage(byte[] imageFileBytes)
        {
            // The missing folder is registered with the transaction, when there is one, before it
            // is created.
            if (!Directory.Exists(skeletonFolder))
            {
                if (FileSystemTransaction.Current != null)
                    FileSystemTransaction.Current.NewDirectory(skeletonFolder);
                System.IO.Directory.CreateDirectory(skeletonFolder);
            }

            // The source image always gets the name doc plus the source file's extension, for
            // example doc.png for a source path ending in .png. Each call therefore writes to the
            // same file.
            var sourceImageFileName = "doc" + Path.GetExtension(DocumentInfo.SourceFilePath);
            var sourceImageFilePath = Path.Combine(skeletonFolder, sourceImageFileName);
            if (FileSystemTransaction.Current != null)
            {
                // An existing file is registered as an overwrite and a missing one as a new file.
                if (File.Exists(sourceImageFilePath))
                    FileSystemTransaction.Current.OverwriteFileMark(sourceImageFilePath);
                else
                    FileSystemTransaction.Current.NewFile(sourceImageFilePath);
            }

            File.WriteAllBytes(sourceImageFilePath, imageFileBytes);

            // Returns only the file name, while PutLocalizedImage returns the full path.
            return sourceImageFileName;
        }

        public string PutLocalizedImage(string imageFilePath)
        {
            if (string.IsNullOrEmpty(imageFilePath))
                throw new ArgumentNullException(nameof(imageFilePath));
            if (!File.Exists(imageFilePath))
                throw new FileNotFoundException("Image file not found.", imageFilePath);

            return PutLocalizedImage(File.ReadAllBytes(imageFilePath));
        }

        public string PutLocalizedImage(Stream imageFileStream)
        {
            if (imageFileStream == null)
                throw new ArgumentNullException(nameof(imageFileStream));
            if (!imageFileStream.CanRead)
                throw new Exception("Image file stream not readable.");

            ByteBuffer bb = new ByteBuffer(84975);
            byte[] tempBuffer = new byte[32768];
            int readSize = 0;

            while ((readSize = imageFileStream.Read(tempBuffer, 0, tempBuffer.Length)) > 0)
                bb.Write(tempBuffer, 0, readSize);

            return PutLocalizedImage(bb.GetRawBufferCopy());
        }

		/// <returns>Path to the saved file.</returns>
        public string PutLocalizedImage(byte[] imageFileBytes)
        {
            // Both null and zero-length arrays are rejected with ArgumentNullException.
            if (imageFileBytes == null || imageFileBytes.Length == 0)
                throw new ArgumentNullException(nameof(imageFileBytes));
            if (!Directory.Exists(skeletonFolder))
            {
                if (FileSystemTransaction.Current != null)
                    FileSystemTransaction.Current.NewDirectory(skeletonFolder);
                System.IO.Directory.CreateDirectory(skeletonFolder);
            }

            // The earlier localized image named in the image info is deleted if it still exists,
            // so it does not stay behind next to the new one.
            if (DocumentInfo.ImageInfo.LocalizedImageFileName != null)
            {
                var existingLocImgFile = Path.Combine(skeletonFolder, DocumentInfo.ImageInfo.LocalizedImageFileName);
                if (File.Exists(existingLocImgFile))
                {
                    if (FileSystemTransaction.Current != null)
                        FileSystemTransaction.Current.DeleteFile(existingLocImgFile);
                    IOHelper.DeleteFileRetry(existingLocImgFile);
                }
            }

            // find unused file name in skeleton folder
            var locImgFile = Path.Combine(
                 skeletonFolder,
                 string.Format("{0}-{1}{2}",
                     DocumentInfo.TargetLangCode,
                     Path.GetFileNameWithoutExtension(IOHelper.GetShortRandomFilePathInDir(skeletonFolder)),
                     Path.GetExtension(DocumentInfo.SourceFilePath)));

            // The new name is the target language code, a hyphen, the base name of a random path
            // in the folder and the source extension, for example de-<random>.png for target de
            // and a .png source. It is stored in the image info before the file is written.
            DocumentInfo.ImageInfo.LocalizedImageFileName = Path.GetFileName(locImgFile);
            if (FileSystemTransaction.Current != null)
                FileSystemTransaction.Current.NewFile(locImgFile);
            File.WriteAllBytes(locImgFile, imageFileBytes);

            // Returns the full path of the written file, unlike the source-image overload.
            return locImgFile;
        }
    }
}

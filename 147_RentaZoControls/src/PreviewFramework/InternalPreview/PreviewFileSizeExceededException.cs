/*
 * Guards preview preparation against large inputs: IsLimitExceeded returns true only for an
 * existing file strictly larger than MaxAllowedSizeMB mebibytes, 10 × 1024 × 1024 = 10,485,760
 * bytes, while a missing file counts as within the limit.
 */
using System;
using System.IO;
using System.Runtime.Serialization;

namespace RentaZo.Controls.PreviewFramework.InternalPreview
{
    [Serializable()]
    class PreviewFileSizeExceededException : Exception
    {
        public const long MaxAllowedSizeMB = 10;

        public PreviewFileSizeExceededException()
        { }

        protected PreviewFileSizeExceededException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }

        public static bool IsLimitExceeded(string fileName)
        {
            if (File.Exists(fileName))
            {
                FileInfo info = new FileInfo(fileName);
                if (info.Length > (MaxAllowedSizeMB * 1024 * 1024))
                {
                    return true;
                }
            }
            return false;
        }
    }
}

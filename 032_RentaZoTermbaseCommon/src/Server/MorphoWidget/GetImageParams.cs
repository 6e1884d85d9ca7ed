/*
 * Serializable request that pairs a termbase GUID with an image reference; both are set by the
 * constructor and stay writable.
 */
using System;

namespace RentaZo.Termbase.Common.Server.MorphoWidget
{
    [Serializable]
    public class GetImageParams
    {
        public GetImageParams(Guid tbGuid, string imgGuidOrFileName)
        {
            TbGuid = tbGuid;
            ImgGuidOrFileName = imgGuidOrFileName;
        }

        public Guid TbGuid { get; set; }
        public string ImgGuidOrFileName { get; set; }
    }
}

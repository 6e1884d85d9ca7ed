using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Networking.Common.ServerProject
{
    /// <summary>
    /// The translation documents of a server project.
    /// </summary>
    [Serializable]
    public class ServerProjectTranslationDocInfoCollection2 : List<ServerProjectTranslationDocInfo2>
    {
        public ServerProjectTranslationDocInfoCollection2()
        {
        }

        /// <summary>A null source gives an empty collection.</summary>
        public ServerProjectTranslationDocInfoCollection2(IEnumerable<ServerProjectTranslationDocInfo2> docInfos)
        {
            if (docInfos != null)
                AddRange(docInfos);
        }

        /// <summary>The deepest folder that holds every document's source (empty for no documents), as for local projects:
        /// a document inside a (not embedded) package counts as a file in the package's folder.</summary>
        public string GetLongestCommonSourcePath()
        {
            if (Count == 0)
                return string.Empty;
            return Bridarix.Utils.Utils.PathHelper.GetLongestCommonDirectory(this
                .Where(d => !string.IsNullOrEmpty(d.FullPath))
                .Select(d => Bridarix.Utils.IOHelper.GetDirectoryName(!d.DocumentInfo.IsInPackage || d.DocumentInfo.IsEmbedded ? d.FullPath : d.FullPath + @"\" + d.Name))
                .ToArray());
        }
    }
}

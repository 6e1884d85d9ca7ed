using System;
using System.Collections.Generic;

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
    }
}

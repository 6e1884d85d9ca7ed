/*
 * Serializable outcome of an XTranslate run, holding one record of counts per document.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Bridarix.Utils;

namespace RentaZo.Networking.Common.ServerProject
{
    [Serializable]
    public class XTranslateResult
	{
        /// <summary>
        /// Starts as an empty list, so a result with no documents is not null.
        /// </summary>
        public List<XTranslateDocumentResult> Documents = new List<XTranslateDocumentResult>();
        
        [Serializable]
        public class XTranslateDocumentResult
        {
            public Guid DocumentGuid;
            public int NumberOfCandidates;
            public int NumberOfTranslations;
            public int NumberOrRows;
        }        
	}
}

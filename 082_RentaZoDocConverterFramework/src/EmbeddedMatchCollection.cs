/*
 * Maps each row's GUID to the embedded segment matches registered for it. A row can be registered
 * once and a second registration throws. A lookup for an unregistered row yields a new empty list
 * rather than failing.
 */
using System;
using System.Collections.Generic;

using RentaZo.CoreStructures;

using RentaZo.DocConverterFramework.Sdk; // the framework's types this older class names are 148's (Sdk) now
namespace RentaZo.DocConverterFramework.Legacy.Older
{
    public class EmbeddedMatchCollection
    {
        Dictionary<Guid, List<EmbeddedSegmentMatch>> rowMatches = new Dictionary<Guid,List<EmbeddedSegmentMatch>>();

        internal EmbeddedMatchCollection()
        { }

        public void RegisterMatches(Guid rowID, List<EmbeddedSegmentMatch> embeddedMatchList)
        {
            if (rowMatches.ContainsKey(rowID))
                throw new Exception("Matches already registered to this row.");

            rowMatches.Add(rowID, embeddedMatchList);
        }

        /// <summary>
        /// For a registered row the stored list itself is returned, so changes to it show in later
        /// lookups.
        /// </summary>
        internal List<EmbeddedSegmentMatch> GetRegisteredMatches(Guid rowID)
        {
            if (!rowMatches.ContainsKey(rowID))
                return new List<EmbeddedSegmentMatch>();

            return rowMatches[rowID];
        }
    }
}

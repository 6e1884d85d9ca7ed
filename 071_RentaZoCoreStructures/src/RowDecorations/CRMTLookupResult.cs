/*
 * Holds machine translation results for a segment, at most one per plugin. MTLookupResult is a
 * read-only record of one plugin's output, and MTLookupResultCollection keys results by plugin ID,
 * so adding a second result from the same plugin replaces the first. A separate list keeps plugin
 * IDs in first-added order, while enumeration goes over the dictionary values. Add, Clear and the
 * remove methods keep the list and the dictionary in step.
 */
using System;
using System.Collections;
using System.Collections.Generic;


namespace RentaZo.CoreStructures.RowDecorations
{
    public class MTLookupResult
    {
        public Segment Source { get; private set; }
        public Segment Target { get; private set; }
        public String PluginID { get; private set; }
        public String PluginName { get; private set; }
        public DateTime Created { get; private set; }
        public String Info { get; private set; }
        public double Confidence { get; private set; }

        public MTLookupResult(Segment source, Segment target, String pluginID, String pluginName, String info, double confidence, String confidenceSource)
            : this(source, target, pluginID, pluginName, info, confidence)
        {
            ConfidenceSource = confidenceSource;
        }

        /// <summary>
        /// This stays empty when the six-argument constructor is used; the seven-argument one sets
        /// it after chaining.
        /// </summary>
        public string ConfidenceSource { get; private set; } = string.Empty;

        public MTLookupResult(Segment source, Segment target, String pluginID, String pluginName, String info, double confidence)
        {
            Source = source;
            Target = target;
            PluginID = pluginID;
            PluginName = pluginName;
            // Stamped with local time at construction, so two results built from the same
            // arguments still differ in Created.
            Created = DateTime.Now;
            Info = info;
            Confidence = confidence;
        }

        /// <summary>
        /// Compares plugin ID, name, info and both segments, and ignores Created, Confidence and
        /// ConfidenceSource; the argument must not be null.
        /// </summary>
        public Boolean Equals(MTLookupResult i)
        {
            if (PluginID != i.PluginID)
                return false;
            if (!object.Equals(Source, i.Source))
                return false;
            if (!object.Equals(Target, i.Target))
                return false;
            if (PluginName != i.PluginName || Info != i.Info)
                return false;

            return true;
        }
    }


    /// <summary>
    /// Class to store machine translation lookup results on a segment. Contains only those lookup results which were created last time. May contain results from multiple MT plugins.
    /// </summary>
    public class MTLookupResultCollection : ICollection<MTLookupResult>
    {
        public Segment Source { get; private set; }
        private Dictionary<String, MTLookupResult> lookupResults = new Dictionary<string, MTLookupResult>();
        private List<string> pluginIDs = new List<string>();


        public MTLookupResultCollection(Segment src)
        {
            Source = src;
        }

        public IList<string> PluginIDs => pluginIDs.AsReadOnly();


        public IEnumerator<MTLookupResult> GetEnumerator()
        {
            return lookupResults.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Add(MTLookupResult item)
        {
            // Indexer assignment overwrites an earlier result from the same plugin instead of
            // throwing.
            lookupResults[item.PluginID] = item;
            // Only new IDs are appended, so a replaced result keeps its plugin's original position
            // in PluginIDs.
            if (!pluginIDs.Contains(item.PluginID))
                pluginIDs.Add(item.PluginID);
        }

        public void Clear()
        {
            lookupResults.Clear();
            pluginIDs.Clear();
        }

        public bool Contains(MTLookupResult item)
        {
            // Membership is by plugin ID only, so a different result from the same plugin counts
            // as contained.
            return lookupResults.ContainsKey(item.PluginID);
        }

        public void CopyTo(MTLookupResult[] array, int arrayIndex)
        {
            lookupResults.Values.CopyTo(array, arrayIndex);
        }

        public bool Remove(MTLookupResult item)
        {

            // Removes whatever result the item's plugin holds, not necessarily this instance.
            return RemoveItemsOfPlugin(item.PluginID);
        }

        public bool RemoveItemsOfPlugin(string pluginId)
        {
            pluginIDs.Remove(pluginId);
            return lookupResults.Remove(pluginId);
        }

        public int Count
        {
            get { return lookupResults.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }
    }
}

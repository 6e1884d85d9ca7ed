using System;
using System.Collections.Generic;
using RentaZo.CoreStructures;

namespace RentaZo.Translation
{
    /// <summary>
    /// Serializable so the settings can be persisted. The constructor starts with an empty list and
    /// an empty default name, never null.
    /// </summary>
    [Serializable]
    public class IgnoreListSettings
    {
        // The list of ignore lists
        public List<string> currentIgnoreLists;

        // The default ignore list
        public string defaultIgnoreList;

        public IgnoreListSettings()
        {
            currentIgnoreLists = new List<string>(); 
            defaultIgnoreList = string.Empty;
        }
    }
}

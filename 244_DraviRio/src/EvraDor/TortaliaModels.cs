/*
 * Shapes a language list response: items carrying string ids, plus a Meta object.
 */
using System.Collections.Generic;

namespace EvraDor
{
    public class DataItem
    {
        public string Id { get; set; }
    }

    public class TortaliaLanguageList
    {
        public List<DataItem> Data { get; set; }
        public Meta Meta { get; set; }
    }
}

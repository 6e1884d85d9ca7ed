/*
 * Records a named type with its element, attribute and attribute-group names. Each list is kept
 * unique in insertion order and is exposed as an array copy. QualifyNames applies the same
 * prefix-to-URI rule as the other schema classes to the type name and to all three lists.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.DocConverters.MuLiXML.ConfigPopulation.Legacy
{
  class XsdType : IXsdToken
  {
    public string Name { get; set; }
    private List<string> elmnames = new List<string>();
    internal string[] Elmnames { get { return elmnames.ToArray(); } }
    public void AddElement(string elmname)
    {
      // Contains is a linear scan, so adding n names costs on the order of n squared comparisons;
      // a duplicate is ignored without any signal.
      if (elmnames.Contains(elmname)) return;
      elmnames.Add(elmname);
    }
    private List<string> attnames = new List<string>();
    internal string[] Attnames { get { return attnames.ToArray(); } }
    public void AddAttribute(string attname)
    {
      if (attnames.Contains(attname)) return;
      attnames.Add(attname);
    }

    private List<string> attgroupnames = new List<string>();
    internal string[] AttGroups { get { return attgroupnames.ToArray(); } }
    public void AddAttributeGroup(string attgroupname)
    {
      if (attgroupnames.Contains(attgroupname)) return;
      attgroupnames.Add(attgroupname);
    }

    /// <summary>
    /// Each name is split at its last colon by XsdElement.NsAbbrev. For example, with default
    /// namespace D, "row" becomes "D:row", while a prefix missing from abbrev2URI is discarded and
    /// only the local name is kept.
    /// </summary>
    internal void QualifyNames(Dictionary<string, string> abbrev2URI, string defaultNamespace)
    {
      string abbrev = XsdElement.NsAbbrev(Name);
      if (abbrev == "")
        Name = defaultNamespace + ":" + Name;
      else if (abbrev2URI.ContainsKey(abbrev))
        Name = abbrev2URI[abbrev] + ":" + XsdElement.LocalName(Name);
      else
        Name = XsdElement.LocalName(Name);
      for (int i = 0; i < elmnames.Count; i++)
      {
        abbrev = XsdElement.NsAbbrev(elmnames[i]);
        if (abbrev == "")
          elmnames[i] = defaultNamespace + ":" + elmnames[i];
        else if (abbrev2URI.ContainsKey(abbrev))
          elmnames[i] = abbrev2URI[abbrev] + ":" + XsdElement.LocalName(elmnames[i]);
        else
          elmnames[i] = XsdElement.LocalName(elmnames[i]);
      }
      for (int i = 0; i < attnames.Count; i++)
      {
        abbrev = XsdElement.NsAbbrev(attnames[i]);
        if (abbrev == "")
          attnames[i] = defaultNamespace + ":" + attnames[i];
        else if (abbrev2URI.ContainsKey(abbrev))
          attnames[i] = abbrev2URI[abbrev] + ":" + XsdElement.LocalName(attnames[i]);
        else
          attnames[i] = XsdElement.LocalName(attnames[i]);
      }
      for (int i = 0; i < attgroupnames.Count; i++)
      {
        abbrev = XsdElement.NsAbbrev(attgroupnames[i]);
        if (abbrev == "")
          attgroupnames[i] = defaultNamespace + ":" + attgroupnames[i];
        else if (abbrev2URI.ContainsKey(abbrev))
          attgroupnames[i] = abbrev2URI[abbrev] + ":" + XsdElement.LocalName(attgroupnames[i]);
        else
          attgroupnames[i] = XsdElement.LocalName(attgroupnames[i]);
      }

    }
  }
}

/*
 * Holds one named attribute group from a schema, keeping its attribute names and referenced group
 * names in insertion order without duplicates. QualifyNames later rewrites the group name and
 * every stored name from prefix form into URI form, using the XsdElement helpers that split a name
 * at its last colon.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.DocConverters.MuLiXML.ConfigPopulation
{
  class XsdAttributeGroup : IXsdToken
  {
    public string Name { get; set; }
    private List<string> attnames = new List<string>();
    /// <summary>
    /// Returns a new array, so callers cannot change the stored list through it.
    /// </summary>
    internal string[] Attnames { get { return attnames.ToArray(); } }
    private List<string> attgroupnames = new List<string>();
    public void AddAttribute(string attname)
    {
      if (attnames.Contains(attname)) return;
      attnames.Add(attname);
    }
    public void AddAttributeGroup(string attgroupname)
    {
      if (attgroupnames.Contains(attgroupname)) return;
      attgroupnames.Add(attgroupname);
    }
    /// <summary>
    /// A name with no prefix gets the default namespace, a known prefix is replaced by its URI, and
    /// an unknown prefix is dropped; for example, with p mapped to U, "p:x" becomes "U:x" and "q:x"
    /// becomes "x".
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

/*
 * Gives machine-translation plug-ins an IEnvironment view of the host: the UI language fixed at
 * construction, conversion between TMX segment text and add-in segments, a notice that plug-in
 * availability changed, and lookup of localized strings.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;

using RentaZo.CoreStructures;
using RentaZo.Common;
using RentaZo.MTInterfaces;
using RentaZo.TranslationMemory.Common;
using RentaZo.QA;
using RentaZo.ApplicationFramework;
using RentaZo.TranslationEnvironment.Common.AddinAdapters;
using Segment = RentaZo.Addins.Common.DataStructures.Segment; // IEnvironment's segment (the add-in one), converted as PluginEnvironmentBase does

namespace RentaZo.TranslationEnvironment.MT.Legacy
{
  public class MTEnvironment : IEnvironment
  {
    private string uiLang;

    public MTEnvironment(string lang)
    {
      uiLang = lang;
    }

    public string UILang
    {
      get { return uiLang; }
    }

    public Segment ParseTMXSeg(string str)
    {
      SegmentXml xml = new SegmentXml();
      return SegmentConverter.Convert(xml.Xml2Segment(str));
    }

    public string WriteTMXSeg(Segment seg)
    {
      SegmentXml xml = new SegmentXml();
      // The converted segment is cast to SegmentFinalView before serialization, so a conversion
      // result of any other type throws InvalidCastException.
      return xml.Segment2Xml((SegmentFinalView)SegmentConverter.Convert(seg));
    }

    public void PluginAvailabilityChanged()
    {
      // Only sets a flag on the shared MTManager instance rather than acting on the change here.
      MTManager.Instance.PluginAvailabilityChanged = true;
    }

    /// <summary>
    /// Keys are namespaced per plug-in: plug-in "X" with key "Title" looks up "MTPlugin.X.Title".
    /// </summary>
    public string GetResourceString(string pluginName, string key)
    { return RentaZoResourceManager.Instance.GetString(String.Format("MTPlugin.{0}.{1}",pluginName,key)); }
  }
}

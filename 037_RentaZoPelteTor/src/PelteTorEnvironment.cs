/*
 * Adapts the host environment for MT plugins: it keeps the UI language, converts segments to and
 * from TMX XML by pairing SegmentXml with SegmentConverter, and looks up plugin resource strings.
 */
using System;
using System.Text;
using RentaZo.MTInterfaces;
using RentaZo.CoreStructures;
using RentaZo.TranslationEnvironment.Common.AddinAdapters;
using Segment = RentaZo.Addins.Common.DataStructures.Segment;

namespace RentaZo.PelteTor
{
    class PelteTorEnvironment : IEnvironment
    {
        /// <summary>
        /// The constructor always replaces this initial value.
        /// </summary>
        private string uiLang = "eng";

        public PelteTorEnvironment(string uiLang)
        {
            this.uiLang = uiLang;
        }

        public string UILang
        {
            get
            {
                return uiLang;
            }
            set
            {
                uiLang = value;
            }
        }

        public Segment ParseTMXSeg(string str)
        {
            SegmentXml x = new SegmentXml();
            return SegmentConverter.Convert(x.Xml2Segment(str));
        }

        public string WriteTMXSeg(Segment seg)
        {
            SegmentXml x = new SegmentXml();
            // Segment2Xml takes a SegmentFinalView, so the converted segment is cast to it.
            return x.Segment2Xml((SegmentFinalView)SegmentConverter.Convert(seg));
        }

        public void PluginAvailabilityChanged()
        {
        }

        public string GetResourceString(string pluginName, string key)
        {
            // For example, plugin "Foo" and key "Title" give the resource name
            // "MTPlugin.Foo.Title".
            return Common.RentaZoResourceManager.Instance.GetString(String.Format("MTPlugin.{0}.{1}", pluginName, key));
        }
    }
}

using System;
using System.Xml;
using System.Xml.Schema;
using System.Collections;
using System.Text;
using System.IO;

namespace RentaZo.DocConverters.INX
{
	static class INXCreator
	{
		/// <summary>
		/// takes the raw xml and the ied files to produce the inx
		/// </summary>
		/// <param name="orig">opened original xml</param>
		/// <param name="ied">opened ied</param>
		/// <param name="inx">opened, but yet empty inx file</param>
		public static void CreateInxFromXmlAndIed(XmlTextReader orig, XmlTextReader ied, StreamWriter inx)
		{
			// Every cflo in orig is first buffered by its Self suffix. The ied is then copied
			// through, and each cflolabel is replaced with the buffered cflo that has the same
			// Self.
			Hashtable cflos=new Hashtable(); //self "Ud_1CA" as key, contents as value
			while(!orig.EOF)
			{
				while(orig.Name!="cflo" && !orig.EOF)
					orig.Read();
				if(orig.Name=="cflo")
					processCflo(orig, cflos);
			}
			while(!ied.EOF)
			{
				InxCommon.WriteContentBeforeTagToStream(ied, inx, "cflolabel", "", true, true);
				if(ied.Name=="cflolabel")
				{
					ied.MoveToAttribute("Self");
					// A label whose Self has no buffered cflo leads to a null dereference here.
					inx.Write(((CFlo)cflos[ied.Value]).Data.ToString());
					cflos.Remove(ied.Value);
					orig.Read();
				}
			}
		}

		private static void processCflo(XmlTextReader orig, Hashtable cflos)
		{
			int attCount=orig.AttributeCount;
			bool isEmptyEl=orig.IsEmptyElement;
			
			string self;
			if(orig.MoveToAttribute("Self"))
				self=orig.Value.Substring(orig.Value.IndexOf('_')+1);//the "Ud_" part would make the we not sufficiently unique
			else
				throw new AttributeMissingException();
			CFlo cflo=new CFlo(self);
			cflo.appendData("<cflo");
			for(int i=0; i<attCount; i++)
			{
				orig.MoveToAttribute(i);
				cflo.appendData(" "+orig.Name+"=\"");
				cflo.appendData(InxCommon.replaceXmlAttProhibitedChars(orig.Value));
				cflo.appendData("\"");
			}
			// An empty cflo is closed as "/>".
			if(isEmptyEl)
				cflo.appendData("/");//don't close with >
			cflo.appendData(">");

			StringBuilder sbWhitespaceDummy=new StringBuilder();
			InxCommon.WriteContentBeforeTagToStringBuilder(orig, sbWhitespaceDummy, "", "cflo", false, false);

			cflo.appendData(sbWhitespaceDummy.ToString());

			// A duplicate Self suffix makes Hashtable.Add throw ArgumentException.
			cflos.Add(self, cflo);
			orig.Read();
			InxCommon.WriteWhiteSpacesToStringBuilder(orig, new StringBuilder(), false);
		}

	}
}

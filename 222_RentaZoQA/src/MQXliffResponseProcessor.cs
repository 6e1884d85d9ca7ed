/*
 * Turns an add-in response in the RentaZo-Xliff format into errors and warnings on the check
 * result, reading the stream once with an XmlReader. ProcessResponse keeps per-trans-unit state:
 * row guid, hashes, concatenated text, marker map and a changed flag. That state is reset at each
 * trans-unit and filled from its source and target before its errors and warnings are read.
 * processMarkers turns x-ewloc markers in the target into character positions, and removeMarkers
 * rebuilds the text without them for the hash check. readErrorsWarnings turns each errorwarning
 * element into a SegmentCheckInfo whose start and length come from that marker map.
 */
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.QA.QAAddins;

using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace RentaZo.QA
{
  /// <summary>
  /// Reads an answer in the RentaZo-Xliff format, where each trans-unit carries the row guid,
  /// hashes and errors/warnings elements whose ranges point at x-ewloc markers in the target.
  /// </summary>
  internal sealed class MQXliffResponseProcessor : QAAddinResponseProcessor
  {
    #region Public interface

    /// <summary>
    /// Adds nothing and stops early when the file's document guid differs from the exported
    /// document. Otherwise each trans-unit is checked: if its source plus target text no longer
    /// hashes to its originalhash, its errors and warnings are left out.
    /// </summary>
    public override void ProcessResponse(Stream stream, DocumentToExport originalDoc, IProgressContext progress,
                                               IQAAddinManagerContext addinManagerContext, QAAddinCheckResult checkResult)
    {
      // look for data/translation/alt-trans
      stream.Seek(0, SeekOrigin.Begin);
      using (XmlReader xliff = XmlReader.Create(stream))
      {
        Guid guid = Guid.Empty;
        int segmentHash = 0;
        int originalHash = 0;
        string segmentText = "";
        Dictionary<int, int> markers = null;
        bool valuesChanged = false;

        // ReadOuterXml and readErrorsWarnings leave the reader on the node after the element they
        // consume, so the checks below are separate ifs rather than else-ifs. In the same pass, a
        // target right after a source, or errors right after a target, is still handled, which
        // makes the order of these checks matter.
        while (xliff.Read())
        {
          if (xliff.NodeType == XmlNodeType.Element && xliff.Name == "file")
          {
            // check guid
            string xmlGuid = xliff.GetAttribute("documentguid", AddinXliffExportPolicy.NamespaceURIStatic);
            // new Guid throws if the attribute is missing or is not a guid, which ends processing
            // of the whole response.
            Guid docGuid = new Guid(xmlGuid);
            if (docGuid != originalDoc.DocumentGuid)
            {
              addinManagerContext.LogWarning("Document guid in QA addin is different from original guid.");
              return;
            } 
          }

          if (xliff.NodeType == XmlNodeType.Element && xliff.Name == "trans-unit")
          {
            // reset all to zero
            guid = new Guid(xliff.GetAttribute("id"));
            // int.Parse throws when either hash attribute is missing or is not an integer.
            segmentHash = int.Parse(xliff.GetAttribute("segmenthash", AddinXliffExportPolicy.NamespaceURIStatic));
            originalHash = int.Parse(xliff.GetAttribute("originalhash", AddinXliffExportPolicy.NamespaceURIStatic));
            // Text and flag are cleared so the hash check of this unit does not include text from
            // the previous one.
            segmentText = "";
            valuesChanged = false;
          }

          if (xliff.NodeType == XmlNodeType.Element && xliff.Name == "source")
          {          
            string sourceXml = xliff.ReadOuterXml();
            // Source text is appended first, so the hashed string is the source followed by the
            // target, both with mrk tags stripped.
            segmentText += removeMarkers(sourceXml);
          }

          if (xliff.NodeType == XmlNodeType.Element && xliff.Name == "target")
          {
            // process markers
            string targetXml = xliff.ReadOuterXml();
            // Marker positions are taken from the raw target before removeMarkers strips the mrk
            // tags.
            markers = processMarkers(targetXml);

            string segmentTarget = removeMarkers(targetXml);
            segmentText += segmentTarget; 

            // Example: source "Hi" and target "Salut" give segmentText "HiSalut"; if its
            // GetHashCode differs from originalhash, the unit is flagged.
            if (originalHash != segmentText.GetHashCode())
            {
              valuesChanged = true;
            }
          }

          if (xliff.NodeType == XmlNodeType.Element && xliff.LocalName == "errors" && xliff.NamespaceURI == AddinXliffExportPolicy.NamespaceURIStatic)
          {
            // continue skips only this node; the reader then walks through the child errorwarning
            // elements, which match none of these checks, so nothing is recorded for a flagged
            // unit.
            if (valuesChanged) continue;
            List<SegmentCheckInfo> errors = new List<SegmentCheckInfo>();
            readErrorsWarnings(xliff, errors, true, segmentHash, markers);
            checkResult.AddErrors(guid, errors);
            errors = null;            
          }

          if (xliff.NodeType == XmlNodeType.Element && xliff.LocalName == "warnings" && xliff.NamespaceURI == AddinXliffExportPolicy.NamespaceURIStatic)
          {
            if (valuesChanged) continue;
            List<SegmentCheckInfo> warnings = new List<SegmentCheckInfo>();
            readErrorsWarnings(xliff, warnings, false, segmentHash, markers);
            checkResult.AddWarnings(guid, warnings);
            warnings = null;
          }
        }
      }
    }
    #endregion

    #region Helper methods

    /// <summary>
    /// Reads the children of an errors or warnings element until the reader is back on a node of
    /// that name, its end tag, and then consumes that tag. The errors flag chooses the element name
    /// and whether ignorable is read. Each entry is appended to sis, with positions resolved
    /// through markers.
    /// </summary>
    private void readErrorsWarnings(XmlReader xliff, List<SegmentCheckInfo> sis, bool errors, int segmentHash, Dictionary<int, int> markers)
    {
      //<errors xmlns="urn:rentazo.com.xliff-extensions:1.0">
      if (xliff.IsEmptyElement) return;
      xliff.Read();

      //<errorwarning code="MX11000" category="consistency" shorttext="..." problemname="..." longdesc="..." />
      while (xliff.LocalName != (errors ? "errors" : "warnings"))
      {
        readWhiteSpace(xliff);
        // Only errorwarning elements in the extension namespace become entries; any other node is
        // passed over with Skip.
        if (xliff.LocalName == "errorwarning" && xliff.NamespaceURI == AddinXliffExportPolicy.NamespaceURIStatic)
        {
          bool empty = xliff.IsEmptyElement;

          // The code must be exactly five characters; otherwise a localized message is thrown as a
          // plain Exception.
          if (!xliff.MoveToAttribute("code", AddinXliffExportPolicy.NamespaceURIStatic) || xliff.Value.Length != 5)              
          {
            string msg = RentaZoResourceManager.Instance.GetString("BiLingXliffImporter.ErrorWarningCodeMissing");
            throw new Exception(msg);
          }

          // The first two characters are parsed as the provider id and the remaining three as the
          // check id, so "11000" gives provider 11 and ID 0; non-digits make int.Parse throw.
          ErrorWarningProviderID provider = (ErrorWarningProviderID)int.Parse(xliff.Value.Substring(0, 2));
          int ID = int.Parse(xliff.Value.Substring(2));

          int category = 0;
          if (xliff.MoveToAttribute("category", AddinXliffExportPolicy.NamespaceURIStatic))
          {
            // A category string not listed here, or a missing category, leaves category at 0.
            switch (xliff.Value)
            {
              case "uncategorized": category = 0; break;
              case "code-page": category = 1; break;
              case "consistency": category = 2; break;
              case "formatting": category = 3; break;
              case "numbers": category = 4; break;
              case "punctuation-and-whitespace": category = 5; break;
              case "segment-level-problems": category = 6; break;
              case "spelling-and-grammar": category = 7; break;
              case "tags": category = 8; break;
              case "terminology": category = 9; break;
              case "nontranslatables": category = 10; break;
            }
          }

          string desc = null;
          if (xliff.MoveToAttribute("shorttext", AddinXliffExportPolicy.NamespaceURIStatic))          
          {
            desc = xliff.Value;                        
          }

          string problemName = null;
          if (xliff.MoveToAttribute("problemname", AddinXliffExportPolicy.NamespaceURIStatic))
          {
            problemName = xliff.Value;
          }

          string errorText = "";
          if (xliff.MoveToAttribute("longdesc", AddinXliffExportPolicy.NamespaceURIStatic))
          {
            errorText = xliff.Value;            
          }

          bool isDataSpecific = false;
          if (xliff.MoveToAttribute("dataspecific", AddinXliffExportPolicy.NamespaceURIStatic))
          {
            // ReadContentAsBoolean accepts the xs:boolean forms such as "true" or "1" and throws
            // on anything else.
            isDataSpecific = xliff.ReadContentAsBoolean();
          }

          bool ignorable = false;
          // Only warnings read ignorable; errors always keep false.
          if (!errors && xliff.MoveToAttribute("ignorable", AddinXliffExportPolicy.NamespaceURIStatic))
          {
            ignorable = xliff.ReadContentAsBoolean();
          }

          int start = 0;
          bool hasEnd = false;
          // With a start marker, the range runs by default to the end of the target, because
          // markers[-1] holds the last character index. Example: target "Ab", marker mid 1, "c",
          // x, "d" gives markers[1]=2 and markers[-1]=4, so start is 2 and len is 4-2+1=3.
          if (xliff.MoveToAttribute("range-start-mid", AddinXliffExportPolicy.NamespaceURIStatic))
          {
            hasEnd = true;
            int ewloc = int.Parse(xliff.Value);
            // The mid must exist in the target's marker map, or the indexer throws
            // KeyNotFoundException.
            start = markers[ewloc];
          }

          int len = hasEnd ? (markers[-1] - start) + 1 : 0;
          // An end marker overrides the length: with mid 2 placed after "d" at position 5, len is
          // 5-2+1=4. Without a start marker, start stays 0 and len becomes the end position plus
          // one.
          if (xliff.MoveToAttribute("range-end-mid", AddinXliffExportPolicy.NamespaceURIStatic))
          {
            int ewlocEnd = int.Parse(xliff.Value);
            len = (markers[ewlocEnd] - start) + 1;
          }
          
          SegmentCheckInfo si = new SegmentCheckInfo(provider, ID, category, problemName, desc, errorText, null, ignorable, false,
                                                     (CharIndex)start, len, segmentHash, null, isDataSpecific);
          // For a non-empty errorwarning, the reader is moved back from its last attribute to the
          // element and stepped inside. One child element, the mrk, is skipped, along with one
          // text or whitespace node, and then the end tag is consumed. An empty element is passed
          // with a single Read.
          if (!empty)
          {
            //<mrk mtype="x-error"
            xliff.MoveToElement();
            xliff.Read();
            readWhiteSpace(xliff);
            if (xliff.NodeType == XmlNodeType.Element)
              xliff.Skip();
            // FRWK-1607 whitespace handling             
            if (xliff.NodeType == XmlNodeType.Text || xliff.NodeType == XmlNodeType.Whitespace || xliff.NodeType == XmlNodeType.SignificantWhitespace)
              xliff.Read();
            //</errorwarning>
            xliff.ReadEndElement();
          }
          else
            xliff.Read();
                              
          sis.Add(si);
          // Whitespace after the entry is consumed so the loop test sees the next sibling or the
          // closing tag.
          readWhiteSpace(xliff);
        }
        else if (xliff.LocalName != (errors ? "errors" : "warnings"))
          xliff.Skip();
      }

      //</errors>
      xliff.ReadEndElement();
    }

    /// <summary>
    /// Rebuilds the inner markup of a source or target without mrk start tags. Text and whitespace
    /// are copied, and mrk content stays. ph, x, bpt and ept are written again with their
    /// attributes, and end tags other than the outer element's are written in full. The outer
    /// element itself is never written.
    /// </summary>
    private static string removeMarkers(string xml)
    {
      StringBuilder sb = new StringBuilder();

      using (XmlReader reader = XmlReader.Create(new StringReader(xml)))
      {
        XmlWriterSettings settings = new XmlWriterSettings();
        settings.OmitXmlDeclaration = true;
        settings.ConformanceLevel = System.Xml.ConformanceLevel.Fragment;
        settings.NewLineHandling = NewLineHandling.None;

        using (XmlWriter writer = XmlWriter.Create(sb, settings))
        {
          // xml comes from ReadOuterXml, so the first node read is the outer source or target
          // element.
          reader.Read(); // skip source or target
          string parentName = reader.LocalName;
          bool isInPh = false;
          while (reader.Read())
          { 
            switch (reader.NodeType)
            {              
              case XmlNodeType.Text:
                // Inside ph the text is escaped by hand, including quotes and apostrophes, and
                // written raw; elsewhere WriteString leaves escaping to the writer.
                if (isInPh)
                {
                  StringBuilder sbt = new StringBuilder(reader.Value);
                  sbt.Replace("&", "&amp;");
                  sbt.Replace("<", "&lt;");
                  sbt.Replace(">", "&gt;");
                  sbt.Replace("\"", "&quot;");
                  sbt.Replace("'", "&apos;");
                  writer.WriteRaw(sbt.ToString());
                }
                else
                  writer.WriteString(reader.Value);
                break;
              case XmlNodeType.Whitespace: writer.WriteWhitespace(reader.Value); break;

              case XmlNodeType.SignificantWhitespace: writer.WriteWhitespace(reader.Value); break;

              case XmlNodeType.Element:
                switch (reader.Name)
                {
                  // mrk start tags are dropped; their text children still reach the Text case.
                  case "mrk": break;                  
                  case "ph":
                    isInPh = true;
                    writer.WriteStartElement(reader.LocalName);
                    writer.WriteAttributes(reader, true);
                    // Empty elements produce no EndElement node, so they are closed at once.
                    if (reader.IsEmptyElement)
                      writer.WriteEndElement();
                    break;
                  case "x":
                  case "ept":
                  case "bpt":
                    writer.WriteStartElement(reader.LocalName);
                    writer.WriteAttributes(reader, true);
                    if (reader.IsEmptyElement)
                      writer.WriteEndElement();
                    break;                                    
                }
                break;
              case XmlNodeType.EndElement:
                // Comparing with parentName keeps the outer closing tag out of the output.
                if (reader.LocalName != parentName)
                  writer.WriteFullEndElement();
                if (reader.LocalName == "ph")
                  isInPh = false;
                break;
            }
          }
        }
      }

      return sb.ToString();
    }

    /// <summary>
    /// Maps each x-ewloc marker mid to the character offset where it sits in the target text. Text
    /// and whitespace add their length, ph and x add one each and are consumed whole, and bpt and
    /// ept add nothing. Entry -1 holds the index of the last counted character, or -1 for empty
    /// content.
    /// </summary>
    private static Dictionary<int, int> processMarkers(string xml)
    {
      Dictionary<int, int> markers = new Dictionary<int, int>();
      int pos = 0;

      using (XmlReader reader = XmlReader.Create(new StringReader(xml)))
      {
        reader.Read(); // skip source or target
        pos = 0;
        
        // Steps from the outer element into its content; that element's end tag later goes through
        // the EndElement case.
        reader.Read();
        while (!reader.EOF)
        {
          XmlNodeType n = reader.NodeType;
          switch (reader.NodeType)
          {
            case XmlNodeType.Text:
            case XmlNodeType.Whitespace:
            case XmlNodeType.SignificantWhitespace: 
              pos += reader.Value.Length; reader.Read(); break;

            case XmlNodeType.Element:
              switch (reader.Name)
              {
                case "ph": 
                case "x":
                  pos += 1;
                  reader.ReadOuterXml();
                  break;
                case "ept":
                case "bpt": 
                  reader.ReadOuterXml();
                  break;
                case "mrk": 
                  // A mrk needs both mtype and mid, and mtype must be x-ewloc, otherwise it
                  // throws. A duplicate mid makes Dictionary.Add throw.
                  if (!reader.MoveToAttribute("mtype") || !reader.MoveToAttribute("mid") || reader.GetAttribute("mtype") != "x-ewloc")
                    throw new Exception("Wrong marker");

                  int mid = int.Parse(reader.GetAttribute("mid"));
                  markers.Add(mid, pos);
                  // Just go next
                  reader.Read();
                  break;                  
              }
              break;

            case XmlNodeType.EndElement:
              reader.Read();
              break;
            default:
              // Other node kinds, such as comments, are skipped without changing the position.
              reader.Skip();
              break;
          }                  
        }
      }

      // add the length of the text to markers
      markers[-1] = pos - 1;
      return markers;
    }

    /// <summary>
    /// Advances past whitespace nodes only, stopping at the first other node or at end of input.
    /// </summary>
    private static void readWhiteSpace(XmlReader xliff)
    {
      while (!xliff.EOF && (xliff.NodeType == XmlNodeType.Whitespace || xliff.NodeType == XmlNodeType.SignificantWhitespace))
        xliff.Read();
    }
    #endregion
  }
}

/*
 * Writes one read-only translation document as an XLIFF stream that carries many extra mq:
 * attributes and elements. The public writers each append one part to the caller's XmlTextWriter:
 * the file start tag, the header, the rows, and the skeleton or preview folders encoded as Base64.
 * The caller must call them in document order, starting with OpenFileTag, which leaves the file
 * element open. WriteRows sends each row through a virtual hook to a static writer. When
 * minor-version history is exported, that writer calls itself again to emit the older versions of
 * the row as historical units. GetPolicyForMajorVersion builds a further policy of the same kind
 * over an older major version loaded from the project directory, so those versions can be exported
 * the same way.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;
using RentaZo.Activator.Common;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.RowDecorations;
using RentaZo.CoreStructures.Versioning;
using RentaZo.Common;
using RentaZo.Common.Activation;
using RentaZo.Languages;
using RentaZo.Translation.Versioning;
using RentaZo.TranslationEnvironment.LQA;


namespace RentaZo.Translation
{
  /// <summary>
  /// Builds the XLIFF file start tag, header and trans-units from the document wrapped in the
  /// policy. The three public flags decide whether skeleton data, preview data and minor-version
  /// history are written.
  /// </summary>
  public class XliffExportPolicy : XliffExportPolicyBase, IXliffExportPolicy
  {
    /// <summary>
    /// Document that every writer reads. The constructor rejects null, so the members can use it
    /// without a check.
    /// </summary>
    readonly ReadOnlyDocumentCore doc;
    /// <summary>
    /// Three-letter ISO code of the project source language. OpenFileTag calls ToLower on it, so it
    /// must not be null by the time that method runs.
    /// </summary>
    string projectSourceLangCode = null;
    
    /// <summary>
    /// When set, and the document has a skeleton, the file's original attribute names the original
    /// file, the header references an external skeleton.xml, and image documents leave out the
    /// embedded source file.
    /// </summary>
    public bool IncludeSkeleton { get; set; }

    public bool IncludePreview { get; set; }

    /// <summary>
    /// Together with a non-negative document version number, decides whether version history is
    /// written: the header's version infos, and the per-row minor-version ranges and historical
    /// units.
    /// </summary>
    public bool ExportMinorVersionStore { get; set; }


    /// <summary>
    /// Folder whose files WritePreview embeds. It may be null, and then nothing is written.
    /// </summary>
    string previewDirectory;
    /// <summary>
    /// Folder whose files WriteSkeleton embeds. For image documents it is also where the source and
    /// localized files are looked up, with the document storage directory used instead when this is
    /// empty.
    /// </summary>
    string skeletonDirectory;
    /// <summary>
    /// Product version written into the tool element. When it is null, WriteHeader fills it once
    /// from the activation handler, and later calls and derived policies reuse that value.
    /// </summary>
    RentaZoVersion currentVersion;
    /// <summary>
    /// Name and server URL of the filter configuration. WriteHeader writes them only for documents
    /// that have a skeleton.
    /// </summary>
    public class ConfigMetaDataForContextMenu
    {
      public string ConfigName;
      public string ConfigServerUrl;
    }

    /// <summary>
    /// May be null, and then the filter-config attributes are left out of the header.
    /// </summary>
    ConfigMetaDataForContextMenu configMetaData;

    /// <summary>
    /// Optional sink for progress, cancellation and localized warnings. Every use is guarded by a
    /// null check.
    /// </summary>
    IProgressContext progressContext;

    /// <summary>
    /// Stores the collaborators as given. Only doc is checked for null; the directories, config
    /// data, progress context and version may all be null.
    /// </summary>
    public XliffExportPolicy(ReadOnlyDocumentCore doc,
                              string projectSourceLangCode,
                              string previewDirectory,
                              string skeletonDirectory,
                              ConfigMetaDataForContextMenu configMetaData,
                              IProgressContext progressContext,
                              RentaZoVersion currentVersion = null)
    {
      if (doc == null)
        throw new ArgumentNullException("doc");
      this.doc = doc;
      this.projectSourceLangCode = projectSourceLangCode;
      this.previewDirectory = previewDirectory;
      this.skeletonDirectory = skeletonDirectory;
      this.progressContext = progressContext;
      this.configMetaData = configMetaData;
      this.currentVersion = currentVersion;
    }

    /// <summary>
    /// Project id written as mq:projectid. Guid.Empty, the value when the shorter constructor is
    /// used, means the attribute is left out.
    /// </summary>
    private Guid projectGuid = Guid.Empty;
    /// <summary>
    /// Same as the main constructor, and also records the project guid that OpenFileTag and derived
    /// major-version policies emit.
    /// </summary>
    public XliffExportPolicy(ReadOnlyDocumentCore doc,
                              string projectSourceLangCode,
                              string previewDirectory,
                              string skeletonDirectory,
                              ConfigMetaDataForContextMenu configMetaData,
                              IProgressContext progressContext,
                              Guid projectGuid,
                              RentaZoVersion currentVersion = null) : this(doc, projectSourceLangCode, previewDirectory, skeletonDirectory, configMetaData, progressContext, currentVersion)
    {
      this.projectGuid = projectGuid;
    }

    /// <summary>
    /// Opens the XLIFF file element and writes its attributes. The element is left open for the
    /// header and body written by the later calls.
    /// </summary>
    public void OpenFileTag(XmlTextWriter xliff)
    {
      xliff.WriteStartElement("file");

      // skeleton or simple, abstract filters
      if (!doc.DocumentInfo.HasSkeleton || !IncludeSkeleton)
      {
        // Abstract export: there is no skeleton, or it is not included, so the document's display
        // name stands in for the original file.
        xliff.WriteAttributeString("original", doc.DocumentInfo.Name);
      }
      else
      {
        xliff.WriteAttributeString("original", doc.DocumentInfo.StaticInfo.OriginalFile);
      }

      // The document's birth id goes into mq:id.
      xliff.WriteAttributeString("mq:id", doc.DocumentInfo.StaticInfo.BirthId.ToString());

      if (this.projectGuid != Guid.Empty)
        xliff.WriteAttributeString("mq:projectid", this.projectGuid.ToString());

      // Both language codes are turned from three-letter into two-letter ISO codes, as the XLIFF
      // language attributes expect.
      var sourceLang = LanguageData.GetIsoCode2LetterFromIsoCode3Letter(this.projectSourceLangCode.ToLower(CultureInfo.InvariantCulture));
      var targetLang = LanguageData.GetIsoCode2LetterFromIsoCode3Letter(doc.DocumentInfo.TargetLangCode).ToLower(CultureInfo.InvariantCulture);
      xliff.WriteAttributeString("source-language", sourceLang);
      xliff.WriteAttributeString("target-language", targetLang);
      // The datatype comes from the filter only for skeleton-based, non-transit documents with a
      // filter name. All others get a fixed value. Either way "x-" is prefixed, because these are
      // custom datatypes.
      string datatype = "";
      if (doc.DocumentInfo.HasSkeleton && !doc.DocumentInfo.StaticInfo.IsTransitDocument && !string.IsNullOrEmpty(doc.DocumentInfo.FilterName))
      {
        datatype = FilterNameDatatypeConverter.GetXliffDatatypeForFilter(doc.DocumentInfo.FilterName);
      }
      else
        datatype = "rentazo";
      xliff.WriteAttributeString("datatype", "x-" + datatype);
      xliff.WriteWhitespace("\r\n");
    }

    /// <summary>
    /// Writes the header element: optional skeleton reference, tool info, export path, the
    /// mq:docinformation block with optional version infos, tag customizations, document comments,
    /// the LQA model, image data and external preview info. The version is looked up lazily here,
    /// so it is only fetched when a header is written.
    /// </summary>
    public void WriteHeader(XmlTextWriter xliff)
    {
      if (null == currentVersion)
        currentVersion = ActivationHandler.GetMainProductVersion();
      xliff.WriteStartElement("header");
      xliff.WriteWhitespace("\r\n");

      // skeleton tag
      if (IncludeSkeleton)
      {
        // Only a reference is written here. The skeleton bytes themselves are emitted separately
        // by WriteSkeleton.
        xliff.WriteStartElement("skl");
        xliff.WriteWhitespace("\r\n");
        xliff.WriteStartElement("external-file");
        xliff.WriteAttributeString("href", "skeleton.xml");
        xliff.WriteEndElement();
        xliff.WriteWhitespace("\r\n");
        xliff.WriteFullEndElement();
        xliff.WriteWhitespace("\r\n");
      }

      // rentaZo version
      xliff.WriteStartElement("tool");
      xliff.WriteAttributeString("tool-id", "MQ");
      xliff.WriteAttributeString("tool-name", "RentaZo");
      xliff.WriteAttributeString("tool-version", currentVersion.ToString());
      xliff.WriteAttributeString("tool-company", "Bridarix");
      xliff.WriteEndElement();
      xliff.WriteWhitespace("\r\n");

      // Export path
      xliff.WriteStartElement("mq:export-path");
      xliff.WriteString(doc.DocumentInfo.ExportPath);
      xliff.WriteFullEndElement();
      xliff.WriteWhitespace("\r\n");

      // general info
      xliff.WriteStartElement("mq:docinformation");
      // Marks the document as abstract under the same condition OpenFileTag uses to write the
      // document name as the original attribute.
      if (!doc.DocumentInfo.HasSkeleton || !IncludeSkeleton)
        xliff.WriteAttributeString("mq:isabstract", "isabstract");
      // hashistory must agree with the condition that guards mq:versioninfos below, so a reader
      // can tell whether version history follows.
      xliff.WriteAttributeString("mq:hashistory", (doc.DocumentInfo.MajorVersion >= 0 && ExportMinorVersionStore) ? "true" : "false");
      xliff.WriteAttributeString("mq:docname", doc.DynamicInfo.DocumentName);
      xliff.WriteAttributeString("mq:majorversion", doc.DynamicInfo.MajorVersion.ToString());
      xliff.WriteAttributeString("mq:minorversion", doc.DynamicInfo.MinorVersion.ToString());
      // WriteValue of a bool gives XML-schema text, lowercase true or false.
      xliff.WriteStartAttribute("mq:nosplitjoin");
      xliff.WriteValue(doc.DynamicInfo.NoSplitJoin);
      xliff.WriteEndAttribute();
      xliff.WriteAttributeString("mq:langindepgroupid", doc.DocumentInfo.StaticInfo.LangIndependentGroupId.ToString());
      xliff.WriteAttributeString("mq:multidocgroupid", doc.DocumentInfo.StaticInfo.MultiDocGroupId.ToString());
      xliff.WriteAttributeString("mq:origfile", doc.DocumentInfo.StaticInfo.OriginalFile);
      // Parent document id and path are written only when the document has a parent, which is
      // recorded as a non-empty birth id.
      if (doc.DocumentInfo.StaticInfo.ParentDocumentBirthId != Guid.Empty)
      {
        xliff.WriteAttributeString("mq:parentdocid", doc.DocumentInfo.StaticInfo.ParentDocumentBirthId.ToString());
        xliff.WriteAttributeString("mq:parentdocpath", doc.DocumentInfo.StaticInfo.ParentDocumentImportPath);
      }
      xliff.WriteAttributeString("mq:numberofwords", doc.DocumentInfo.SegmentStatistics.WordsAll.ToString());
      if (doc.DocumentInfo.HasSkeleton && configMetaData != null)
      {
        xliff.WriteAttributeString("mq:filterconfigname", configMetaData.ConfigName);
        xliff.WriteAttributeString("mq:filterconfigserverurl", configMetaData.ConfigServerUrl);
      }
      xliff.WriteAttributeString("mq:changetrackingenabledstates", doc.DynamicInfo.GetChangeTrackingEnabledStatesAsString());

      // The minimum content version a reader needs is emitted only when at least one part of it is
      // set.
      RentaZo.Common.MinRequiredVersion minimumRequiredVersion = doc.GetMinimumRequiredContentVersion();
      if (minimumRequiredVersion.IsAnySpecified)
        xliff.WriteAttributeString("mq:minrequiredcontentversion", minimumRequiredVersion.GetAsSingleString());

      if (doc.DocumentInfo.MajorVersion >= 0 && ExportMinorVersionStore)
      {
        xliff.WriteWhitespace("\r\n");
        xliff.WriteStartElement("mq:versioninfos");
        xliff.WriteAttributeString("mq:majorversion", doc.DocumentInfo.MajorVersion.ToString());

        if (ExportMinorVersionStore)
        {
          // Walks every minor version from 0 up to and including the current one. For example,
          // MinorVersion 2 writes entries 0, 1 and 2.
          for (int i = 0; i <= doc.DocumentInfo.MinorVersion; i++)
          {
            // A minor version whose info cannot be read is skipped silently, so one broken entry
            // does not stop the export.
            try
            {
              MinorVersionInfo vi = doc.DocVersion.GetMinorVersionInfo(i);
              SaveMinorVersionInfo(xliff, vi, i);
            }
            catch
            {
            }
          }
        }
        xliff.WriteFullEndElement();
        xliff.WriteWhitespace("\r\n");
      }

      // write tag customizations
      this.WriteToXliff(doc.TagDefinition, xliff);
      xliff.WriteWhitespace("\r\n");

      // write document comments
      xliff.WriteStartElement("mq:doccomments");
      // The doccomments element is always written, even with no comments, so readers can expect
      // it. Deleted document comments are included, with their deleted flag.
      if (doc.DocumentInfo.DocumentComments.Comments.Count > 0)
      {
        xliff.WriteWhitespace("\r\n");
        foreach (Comment c in doc.DocumentInfo.DocumentComments.Comments)
        {
          SaveComment(xliff, c, true);
        }
      }
      xliff.WriteEndElement();
      xliff.WriteWhitespace("\r\n");

      // Always writes an mq:lqamodel element; it is empty when the document has no LQA model.
      this.SaveLQAModel(xliff);

      // saveImageDocumentInfo throws on non-image documents, so this guard is required.
      if (doc.DocumentInfo.IsImage)
        this.saveImageDocumentInfo(xliff);

      // external preview info
      base.SaveExternalPreviewInfo(xliff, doc.ExternalPreviewInfo);

        xliff.WriteEndElement();
      xliff.WriteWhitespace("\r\n");

      xliff.WriteFullEndElement();
      xliff.WriteWhitespace("\r\n");
    }

    /// <summary>
    /// Serializes the LQA model to XML in memory, then copies only the XMLSerializedLQAModel
    /// element, not the document prolog, into a CDATA section inside mq:lqamodel.
    /// </summary>
    private void SaveLQAModel(XmlTextWriter xliff)
    {
      if (doc.LQAModel == null)
      {
        xliff.WriteStartElement("mq:lqamodel");
        xliff.WriteEndElement();
        xliff.WriteWhitespace("\r\n");
        return;
      }

      // Passing null as the second argument leaves that part of the serialized model empty.
      XMLSerializedLQAModel serLqaModel = new XMLSerializedLQAModel(doc.LQAModel, null);
      using (MemoryStream ms = SerializationHelper.SerializeXMLToMemory(serLqaModel))
      {
        // Read only the last part which contains the actual LQA model
        ms.Position = 0;
        using (XmlTextReader reader = new XmlTextReader(ms))
        {
          // Whitespace nodes are dropped so ReadToFollowing and ReadOuterXml work on elements
          // only.
          reader.WhitespaceHandling = WhitespaceHandling.None;


          // Try to locate "&lt;XMLSerializedLQAModel&gt;"
          reader.ReadToFollowing("XMLSerializedLQAModel");

          xliff.WriteStartElement("mq:lqamodel");
          reader.MoveToElement();

          // CDATA keeps the serialized model's own markup from being parsed as XLIFF content.
          xliff.WriteCData(reader.ReadOuterXml());

          xliff.WriteEndElement();
          xliff.WriteWhitespace("\r\n");
        }
      }
    }

    /// <summary>
    /// Writes one comment element. Document comments use mq:doccomment and leave out appliesto.
    /// Segment comments use mq:comment and include it. The time attribute is written in UTC.
    /// </summary>
    private static void SaveComment(XmlTextWriter xliff, Comment c, bool docComment = false)
    {

      string commentTag = docComment ? "mq:doccomment" : "mq:comment";
      xliff.WriteStartElement(commentTag);
      xliff.WriteAttributeString("id", c.CommentID.ToString());
      xliff.WriteAttributeString("creatoruser", c.CreatorUser);
      xliff.WriteStartAttribute("time");
      xliff.WriteValue(c.CreationTime.AsUtcDateTime());
      xliff.WriteEndAttribute();
      xliff.WriteStartAttribute("deleted");
      xliff.WriteValue(c.IsDeleted);
      xliff.WriteEndAttribute();
      xliff.WriteAttributeString("category", c.Category.ToString());
      if (!docComment)
        xliff.WriteAttributeString("appliesto", c.AppliesTo.ToString());
      xliff.WriteAttributeString("origin", c.Origin.ToString());
      xliff.WriteString(c.Text);
      xliff.WriteEndElement();
      xliff.WriteWhitespace("\r\n");
    }

    /// <summary>
    /// Writes one mq:minorversioninfo element with the given version number and the stored
    /// metadata. Details go into a nested mq:details element.
    /// </summary>
    private static void SaveMinorVersionInfo(XmlTextWriter xliff, MinorVersionInfo mvi, int minVer)
    {
      xliff.WriteStartElement("mq:minorversioninfo");
      xliff.WriteStartAttribute("mq:minorversion");
      xliff.WriteValue(minVer);
      xliff.WriteEndAttribute();
      xliff.WriteAttributeString("mq:comment", mvi.Comment);
      xliff.WriteStartAttribute("mq:createdthroughview");
      xliff.WriteValue(mvi.CreatedThroughView);
      xliff.WriteEndAttribute();
      xliff.WriteAttributeString("mq:createreason", mvi.CreateReason.ToString());
      xliff.WriteAttributeString("mq:creationtime", mvi.CreationTime.Time.ToString());
      xliff.WriteAttributeString("mq:creatoruser", mvi.CreatorUser);
      xliff.WriteAttributeString("mq:tag", mvi.Tag);
      // mq:details is always emitted. A failure while serializing the details is logged as a
      // warning and leaves the element empty or partial rather than stopping the export.
      xliff.WriteStartElement("mq:details");
      if (mvi.Details != null)
        try
        {
          WriteMinorVersionDetails(xliff, mvi.Details);
        }
        catch (Exception e)
        {
          Log.WriteWarning("Failed to save the details of the current minor version info.", e);
        }
      xliff.WriteEndElement();

      xliff.WriteFullEndElement();
      xliff.WriteWhitespace("\r\n");
    }

    /// <summary>
    /// Records the concrete details type name as mq:type, then embeds the whole XML serialization
    /// of the details as CDATA, so a reader can pick the type to deserialize into.
    /// </summary>
    private static void WriteMinorVersionDetails(XmlTextWriter xliff, MinorVersionDetailsBase details)
    {
      xliff.WriteAttributeString("mq:type", details.GetType().Name);
      using (MemoryStream stream = SerializationHelper.SerializeXMLToMemory(details))
      {
        // The stream is rewound after serialization, otherwise ReadToEnd would start at the end
        // and return an empty string.
        stream.Position = 0;
        using (var reader = new StreamReader(stream))
        {
          string serDetails = reader.ReadToEnd();
          xliff.WriteCData(serDetails);
        }
      }
    }

    /// <summary>
    /// Namespace value used as the default xmlns on mq:commitinfos. The instance property returns
    /// the same string through the interface.
    /// </summary>
    public static string NamespaceURIStatic
    {
      get
      {
        return "MQXliff";
      }
    }


    public string NamespaceURI
    {
      get
      {
        return XliffExportPolicy.NamespaceURIStatic;
      }
    }

    /// <summary>
    /// Writes every row in document order. With a progress context, progress runs from 0 to
    /// doc.Length - 1. Cancellation is checked before each row and ends the export silently, with
    /// the later rows unwritten.
    /// </summary>
    public void WriteRows(XmlTextWriter xliff)
    {
      if (progressContext != null)
      {
        progressContext.MaxProgress = doc.Length;
        progressContext.CurrentProgress = 0;  // progress save start
      }

      for (int i = 0; i < doc.Length; i++)
      {
        if (progressContext != null)
        {
          progressContext.CurrentProgress = i;

          if (progressContext.IsCancelled)
            return;            
        }
          

        this.WriteRow(xliff, i);
      }
    }

    /// <summary>
    /// Embeds the skeleton folder as Base64. A null or missing folder writes nothing.
    /// </summary>
    public void WriteSkeleton(XmlTextWriter xml)
    {
      if (skeletonDirectory != null && Directory.Exists(skeletonDirectory))
        WriteDirectoryAsBase64(xml, skeletonDirectory);
    }

    /// <summary>
    /// Embeds the preview folder as Base64. A null or missing folder writes nothing.
    /// </summary>
    public void WritePreview(XmlTextWriter xml)
    {
      if (previewDirectory != null && Directory.Exists(previewDirectory))
        WriteDirectoryAsBase64(xml, previewDirectory);
    }

    #region Row handling
    /// <summary>
    /// Works out the minor-version range covered by the live row, then writes it as a trans-unit.
    /// Without history, the range stays at start 0 and end -1, and the range attributes are left
    /// out.
    /// </summary>
    private void WriteRow(XmlTextWriter xliff, int i)
    {
      // write versioning info...
      int minVer = 0;
      int curVersion = -1;
      if (doc.DocumentInfo.MinorVersion >= 0 && ExportMinorVersionStore)
      {
        List<TranslationRow> list = null;
        try
        {
          // The first history entry is taken as the live row. The version at which it was last
          // saved starts the range, and the document's current minor version ends it. For example,
          // saved at 3 with current 5 gives the range 3 to 5.
          list = doc.GetRowVersionHistory(doc.Rows[i].RowID);
          if (list.Count > 0)
          {
            minVer = ((IRowDecorationVersionEdit)list[0].Decoration).LastSavedMinorVersionNumber;
            curVersion = doc.DocVersion.CurrentMinorVersion >= 0 ? doc.DocVersion.CurrentMinorVersion : -1;
          }
        }
        catch
        {
          // If the history cannot be read, a localized warning with the one-based row number is
          // logged. The range then falls back to 0 up to the current version, or to -1 and -1 when
          // there is no current minor version.
          if (progressContext != null)
            progressContext.LogWarningLocalized(ExceptionMessageSources.MainProduct, "XliffExportPolicy.RowHistoryDemaged", i + 1);
        // must not fail! It has worked until now.
        curVersion = doc.DocVersion.CurrentMinorVersion >= 0 ? doc.DocVersion.CurrentMinorVersion : -1;
          minVer = curVersion >= 0 ? 0 : -1;
        }
      }

      // History is nested under this row only when the document has a non-negative minor version
      // and history export is on. The live row is always written as a trans-unit.
      doWriteRow(xliff, true, doc.DocumentInfo.MinorVersion >= 0 && ExportMinorVersionStore, doc.Rows[i], i, curVersion, minVer);
    }

    /// <summary>
    /// Overridable hook between the per-row setup and the static writer, so a subclass can change
    /// how a row is written.
    /// </summary>
    protected virtual void doWriteRow(XmlTextWriter xliff, bool isTransUnit, bool writeHistory, TranslationRow row, int segIdx, int endMinorVersion, int startMinorVersion)
    {
      WriteRow(this, xliff, isTransUnit, writeHistory, row, segIdx, endMinorVersion, startMinorVersion);
    }

    /// <summary>
    /// Maps TranslationStates constant values to their field names for mq:status. It is filled
    /// lazily by BuildTranslationStateNames.
    /// </summary>
    static Dictionary<ushort, string> TranslationStateNames = null;

    /// <summary>
    /// Maps AutoSplitJoinStates constant values to their field names. It is used for mq:status when
    /// a row is in the AutoSplitJoin state.
    /// </summary>
    static Dictionary<byte, string> AutoSplitJoinStateNames = null;

    /// <summary>
    /// Fills both name maps once, by reflecting over the public static constant fields of the
    /// ushort and byte types. The early return tests the map assigned last, so once it is non-null
    /// both maps are complete. A duplicate constant value in either type would make Add throw.
    /// </summary>
    static private void BuildTranslationStateNames()
    {
      if (AutoSplitJoinStateNames != null)
        return;

      var tsd = new Dictionary<ushort, string>();
      foreach (var fi in typeof(TranslationStates).GetFields())
      {
        if (fi.IsStatic && fi.FieldType == typeof(ushort))
          tsd.Add((ushort)fi.GetValue(null), fi.Name);
      }

      TranslationStateNames = tsd;

      var ajsd = new Dictionary<byte, string>();
      foreach (var fi in typeof(AutoSplitJoinStates).GetFields())
      {
        if (fi.IsStatic && fi.FieldType == typeof(byte))
          ajsd.Add((byte)fi.GetValue(null), fi.Name);
      }

      AutoSplitJoinStateNames = ajsd;
    }

    /// <summary>
    /// Writes one row as a trans-unit, or as an mq:historical-unit for an older version of a row.
    /// It writes the status and metadata attributes, then source, target, context, note, check
    /// results, nested history, whitespace, commit info, no-split-join reasons, original source,
    /// comments, inserted match, LQA errors, invalid ranges and read-only reasons. It is static and
    /// gets the policy passed in, so it can call itself for history entries.
    /// </summary>
    static private void WriteRow(XliffExportPolicy tthis, XmlTextWriter xliff, bool isTransUnit, bool writeHistory, TranslationRow row, int segIdx, int endMinorVersion, int startMinorVersion)
    {
      // tag header
      if (isTransUnit)
        xliff.WriteStartElement("trans-unit");
      else
        xliff.WriteStartElement("mq:historical-unit");

      // id
      if (segIdx >= 0)
      {
        // XLIFF ids are one-based: row index 0 becomes id "1". Historical units pass -1 and get no
        // id.
        xliff.WriteAttributeString("id", (segIdx + 1).ToString());
      }

      // parse boolean flags
      tthis.WriteRowTranslateAndLockedFlag(xliff, row);

      // The minor-version range is written only when its end is non-negative. With no version
      // store, a row has no range attributes.
      if (endMinorVersion >= 0)
      {
        xliff.WriteAttributeString("mq:minorversionend", endMinorVersion.ToString()); // for minor version history
        xliff.WriteAttributeString("mq:minorversionstart", startMinorVersion.ToString()); // for minor version history
      }

      string translationStateAsText;

      // The name maps are built on first use. A translation state with no matching constant makes
      // the dictionary lookup throw.
      BuildTranslationStateNames();
      if (row.Decoration.TranslationState == TranslationStates.AutoSplitJoin)
        translationStateAsText = AutoSplitJoinStateNames[row.Decoration.AutoSplitJoinState];
      else
        translationStateAsText = TranslationStateNames[row.Decoration.TranslationState];

      xliff.WriteAttributeString("mq:status", translationStateAsText);

      if (row.Decoration.Propagated)
        xliff.WriteAttributeString("mq:propagated", "propagated");

      if (row.Decoration.AutoPropagateDisabled)
        xliff.WriteAttributeString("mq:exclude-propagation", "true");

      if (row.Decoration.MatchRate != 0)
        xliff.WriteAttributeString("mq:percent", row.Decoration.MatchRate.ToString());

      // The three joined states all mark the unit as auto split or joined.
      switch (row.Decoration.TranslationState)
      {
        case TranslationStates.Joined:
        case TranslationStates.JoinedMT:
        case TranslationStates.JoinedTMLocked:
          xliff.WriteAttributeString("mq:auto-split-join", "auto-split-join");
          break;
      }

      xliff.WriteAttributeString("mq:segmentguid", row.RowID.ToString());
      if (row.Decoration.TranslationState == TranslationStates.ProofRead)
        xliff.WriteAttributeString("mq:segmentproofread", "segmentproofread");

      if (row.Decoration.TranslationState == TranslationStates.AutoSplitJoin)
        xliff.WriteAttributeString("mq:fragmentassembledmatch", "fragmentassembledmatch");

      if (row.Decoration.GetTranslatorCommitInfo() != null)
      {
        xliff.WriteAttributeString("mq:translatorcommitmatchrate", row.Decoration.GetTranslatorCommitInfo().MatchRate.ToString());
        xliff.WriteAttributeString("mq:translatorcommitusername", row.Decoration.GetTranslatorCommitInfo().UserName);

        xliff.WriteStartAttribute("mq:translatorcommittimestamp");
        xliff.WriteValue(row.Decoration.GetTranslatorCommitInfo().Timestamp.AsUtcDateTime());
        xliff.WriteEndAttribute();
      }

      if (row.Decoration.GetReviewer1CommitInfo() != null)
      {
        xliff.WriteAttributeString("mq:reviewer1commitusername", row.Decoration.GetReviewer1CommitInfo().UserName);

        xliff.WriteStartAttribute("mq:reviewer1committimestamp");
        xliff.WriteValue(row.Decoration.GetReviewer1CommitInfo().Timestamp.AsUtcDateTime());
        xliff.WriteEndAttribute();
      }

      if (row.Decoration.GetReviewer2CommitInfo() != null)
      {
        xliff.WriteAttributeString("mq:reviewer2commitusername", row.Decoration.GetReviewer2CommitInfo().UserName);

        xliff.WriteStartAttribute("mq:reviewer2committimestamp");
        xliff.WriteValue(row.Decoration.GetReviewer2CommitInfo().Timestamp.AsUtcDateTime());
        xliff.WriteEndAttribute();
      }

      // Attributes such as the last-change time, and the commit and review times above, go through
      // AsUtcDateTime, so they are written in UTC.
      if (row.Decoration.LastModified != null)
      {
        xliff.WriteStartAttribute("mq:lastchangedtimestamp");
        xliff.WriteValue(row.Decoration.LastModified.AsUtcDateTime());
        xliff.WriteEndAttribute();
      }

      if (!string.IsNullOrEmpty(row.Decoration.LastModifyingUser))
        xliff.WriteAttributeString("mq:lastchanginguser", row.Decoration.LastModifyingUser);

      xliff.WriteStartAttribute("mq:maxlengthchars");
      xliff.WriteValue(row.Decoration.MaxLengthChars.ToString());
      xliff.WriteEndAttribute();

      // mq:nosplitjoin is true when the row has at least one no-split-join reason. The individual
      // reasons are listed later in mq:nosplitjoins.
      xliff.WriteStartAttribute("mq:nosplitjoin");
      bool hasSplitJoinState = false;

      foreach (var primReason in row.Decoration.NoSplitJoinReasons)
      {
        if (!hasSplitJoinState)
          hasSplitJoinState = true;
      }

      xliff.WriteValue(hasSplitJoinState);
      xliff.WriteEndAttribute();

      xliff.WriteStartAttribute("mq:firstlabel");
      xliff.WriteValue(row.Meta.FirstStructuralTagLabel);
      xliff.WriteEndAttribute();

      xliff.WriteStartAttribute("mq:lastlabel");
      xliff.WriteValue(row.Meta.LastStructuralTagLabel);
      xliff.WriteEndAttribute();

      xliff.WriteStartAttribute("mq:autosplitjoinstate");
      xliff.WriteValue((int)row.Decoration.AutoSplitJoinState);
      xliff.WriteEndAttribute();

      xliff.WriteStartAttribute("mq:lastmodifrole");
      xliff.WriteValue((int)row.Decoration.LastModifiedRole);
      xliff.WriteEndAttribute();

      xliff.WriteStartAttribute("mq:multipleexactmatch");
      xliff.WriteValue(row.Decoration.MultipleExactMatches);
      xliff.WriteEndAttribute();

      xliff.WriteWhitespace("\r\n");

      /* write content */
      // source
      xliff.WriteStartElement("source");
      xliff.WriteAttributeString("xml:space", "preserve");
      xliff.WriteAttributeString("mq:segpart", row.Meta.LastStructuralTagLabel.ToString());
      // When history is not written, for example for historical units, the short-circuit always
      // adds the attribute and never indexes the document with segIdx -1. Otherwise it is added
      // when the row's last structural label differs from the first label of the document row at
      // segIdx.
      if (!writeHistory || tthis.HasFollowingObject(row, segIdx))
        xliff.WriteAttributeString("mq:hasfollowingobject", "hasfollowingobject");
      // One id holder is used for both source and target. It is switched to target mode before the
      // target is written, so inline-tag ids on both sides come from the same holder.
      XliffExportIdHolder exportIdHolder = new XliffExportIdHolder();
      // The inline tags are passed as a new list built from the text's tags, and the segment
      // ranges as an array, so the writer works on its own collections.
      XliffExportPolicyBase.WriteToXliff(row.Source, xliff, exportIdHolder, new List<InlineTag>(row.Source.ITags), row.Decoration.SourceSegmentRanges.ToArray());
      xliff.WriteFullEndElement();
      xliff.WriteWhitespace("\r\n");

      // target
      xliff.WriteStartElement("target");
      xliff.WriteAttributeString("xml:space", "preserve");
      exportIdHolder.TargetUnderProcessing();
      XliffExportPolicyBase.WriteToXliff(row.Target, xliff, exportIdHolder, new List<InlineTag>(row.Target.ITags), row.Decoration.TargetSegmentRanges.ToArray());
      xliff.WriteFullEndElement();
      xliff.WriteWhitespace("\r\n");

      // context
      if (row.Meta.ContextId != null || row.Meta.StructuralPosition != null)
      {
        xliff.WriteStartElement("context-group");
        xliff.WriteWhitespace("\r\n");

        if (row.Meta.ContextId != null)
        {
          xliff.WriteStartElement("context");
          xliff.WriteAttributeString("context-type", "x-mmq-context");
          xliff.WriteString(row.Meta.ContextId);
          xliff.WriteFullEndElement();
          xliff.WriteWhitespace("\r\n");
        }

        if (row.Meta.StructuralPosition != null)
        {
          xliff.WriteStartElement("context");
          xliff.WriteAttributeString("context-type", "x-mmq-structural-context");
          xliff.WriteString(row.Meta.StructuralPosition);
          xliff.WriteFullEndElement();
          xliff.WriteWhitespace("\r\n");
        }

        xliff.WriteFullEndElement();
        xliff.WriteWhitespace("\r\n");
      }


      /* write extra info */
      if (row.Decoration.Comments != null)
      {
        // Only comments that are not deleted and apply to this segment go into the standard XLIFF
        // note. They are joined with single spaces, so "a" and "b" become "a b".
        if (row.Decoration.Comments.Any(x => !x.IsDeleted && x.AppliesTo == CommentAppliesTo.LocalToSegment))
        {
          List<string> list = row.Decoration.Comments.Where(p => p.AppliesTo == CommentAppliesTo.LocalToSegment && !p.IsDeleted).Select(s => s.Text).ToList();
          BridarixStringBuilder builder = new BridarixStringBuilder();
          for (int m = 0; m < list.Count; m++)
          {
            if (m > 0)
              builder.Append(" ");
            builder.Append(list[m]);
          }

          xliff.WriteStartElement("note");
          xliff.WriteString(builder.ToString());
          xliff.WriteEndElement();
          xliff.WriteWhitespace("\r\n");
        }
      }

      // content error flags
      int errorCount = row.Decoration.Errors.Count;
      if (errorCount != 0)
      {
        xliff.WriteStartElement("mq:errors40");
        xliff.WriteWhitespace("\r\n");
        foreach (SegmentCheckInfo si in row.Decoration.Errors)
        {
          WriteSegmentCheckInfo(xliff, row, si);
          xliff.WriteWhitespace("\r\n");
        }

        xliff.WriteFullEndElement();
        xliff.WriteWhitespace("\r\n");
      }

      int warningCount = row.Decoration.Warnings.Count;
      if (warningCount != 0)
      {
        xliff.WriteStartElement("mq:warnings40");
        xliff.WriteWhitespace("\r\n");
        foreach (SegmentCheckInfo si in row.Decoration.Warnings)
        {
          WriteSegmentCheckInfo(xliff, row, si);
          xliff.WriteWhitespace("\r\n");
        }

        xliff.WriteFullEndElement();
        xliff.WriteWhitespace("\r\n");
      }

      // versioning info
      if (writeHistory)
      {
        // Entries after the first in the history list are the older versions, newest first. Entry
        // j covers the span from its own save number up to one before the save number of the newer
        // entry j-1. For example, saved numbers [7, 4] give start 4 and end 6.
        xliff.WriteStartElement("mq:minorversions");
        xliff.WriteWhitespace("\r\n");
        List<TranslationRow> hlist = null;
        // If the history cannot be read, a warning is logged and the mq:minorversions element is
        // still written, empty.
        try
        {
          hlist = tthis.doc.GetRowVersionHistory(row.RowID);
        }
        catch (Exception ex)
        {
          Log.WriteWarning(String.Format("Failed to get and export version history to xliff for row {0} in {1}", row.RowID, tthis.doc.DocumentName), ex);
        }

        if (hlist != null)
          for (int j = 1; j < hlist.Count; j++)
          {
            int max = ((IRowDecorationVersionEdit)hlist[j].Decoration).LastSavedMinorVersionNumber;
            int min = ((IRowDecorationVersionEdit)hlist[j - 1].Decoration).LastSavedMinorVersionNumber - 1;
            // Historical units are written with no id and no nested history, so the recursion goes
            // only one level deep.
            WriteRow(tthis, xliff, false, false, hlist[j], -1, min, max);
          }

        xliff.WriteFullEndElement();
        xliff.WriteString("\r\n");
      }

      // starting and ending whitespace
      xliff.WriteStartElement("mq:startingws");
      xliff.WriteAttributeString("xml:space", "preserve");
      XliffExportPolicyBase.WriteToXliff(row.Meta.StartingWhitespaces, xliff, new XliffExportIdHolder(), null, null);
      xliff.WriteEndElement();
      xliff.WriteString("\r\n");

      xliff.WriteStartElement("mq:endingws");
      xliff.WriteAttributeString("xml:space", "preserve");
      XliffExportPolicyBase.WriteToXliff(row.Meta.EndingWhitespaces, xliff, new XliffExportIdHolder(), null, null);
      xliff.WriteEndElement();
      xliff.WriteString("\r\n");

      // commit info
      xliff.WriteStartElement("mq:commitinfos");
      // Makes the commitinfo children belong to the namespace from NamespaceURIStatic.
      xliff.WriteAttributeString("xmlns", NamespaceURIStatic);

      foreach (UserConfirmInfo userConfirmInfo in row.Decoration.CommitInfo)
      {
        xliff.WriteStartElement("commitinfo");
        xliff.WriteStartAttribute("matchrate");
        xliff.WriteValue(userConfirmInfo.MatchRate);
        xliff.WriteEndAttribute();
        xliff.WriteStartAttribute("role");
        xliff.WriteValue((int)userConfirmInfo.Role);
        xliff.WriteEndAttribute();
        // A commit without a timestamp simply leaves out the timestamp attribute.
        if (userConfirmInfo.Timestamp != null)
        {
          xliff.WriteStartAttribute("timestamp");
          xliff.WriteValue(userConfirmInfo.Timestamp.AsUtcDateTime());
          xliff.WriteEndAttribute();
        }
        xliff.WriteStartAttribute("username");
        xliff.WriteValue(userConfirmInfo.UserName);
        xliff.WriteEndAttribute();
        xliff.WriteStartAttribute("editingtime");
        xliff.WriteValue(userConfirmInfo.EditingTime);
        xliff.WriteEndAttribute();
        xliff.WriteEndElement();
      }

      xliff.WriteEndElement();

      // Persisting individual split join reasons
      xliff.WriteStartElement("mq:nosplitjoins");
      foreach (var primReason in row.Decoration.NoSplitJoinReasons)
      {
        xliff.WriteStartElement("mq:nosplitjoin");

        xliff.WriteStartAttribute("type");
        xliff.WriteValue(primReason.Type.ToString());
        xliff.WriteEndAttribute();

        xliff.WriteStartAttribute("reason");
        // A null reason is written as an empty string, so the attribute is always there.
        xliff.WriteValue(primReason.Reason ?? "");
        xliff.WriteEndAttribute();

        xliff.WriteEndElement();
      }
      xliff.WriteEndElement();

      xliff.WriteString("\r\n");

      // mq:originalsource
      xliff.WriteStartElement("mq:originalsource");
      xliff.WriteStartAttribute("edited");
      // The edited flag records whether an original source is stored. Its text follows only when
      // edited is true.
      xliff.WriteValue(row.Decoration.OriginalSource != null);
      xliff.WriteEndAttribute();
      
      if (row.Decoration.OriginalSource != null)
        XliffExportPolicyBase.WriteToXliff(row.Decoration.OriginalSource.Text, xliff, new XliffExportIdHolder(), new List<InlineTag>(row.Decoration.OriginalSource.ITags), row.Decoration.OrigSourceSegmentRanges.ToArray());

      xliff.WriteEndElement();
      xliff.WriteString("\r\n");

      // comments for the row
      if (row.Decoration.Comments != null && row.Decoration.Comments.Count > 0)
      {
        xliff.WriteStartElement("mq:comments");
        xliff.WriteWhitespace("\r\n");
        foreach (Comment comment in row.Decoration.Comments)
        {
          SaveComment(xliff, comment);
        }
        xliff.WriteEndElement();
        xliff.WriteWhitespace("\r\n");
      }

      // Inserted match info (if applicable)
      if (row.Decoration.InsertedMatch != null)
      {
        xliff.WriteStartElement("mq:insertedmatch");
        xliff.WriteStartAttribute("matchtype");
        xliff.WriteValue((int)row.Decoration.InsertedMatch.MatchType);
        xliff.WriteEndAttribute();
        xliff.WriteStartAttribute("source");
        xliff.WriteValue(row.Decoration.InsertedMatch.MatchSource);
        xliff.WriteEndAttribute();
        xliff.WriteStartAttribute("matchrate");
        xliff.WriteValue(row.Decoration.InsertedMatch.MatchRate);
        xliff.WriteEndAttribute();
        xliff.WriteStartAttribute("originalmatchrate");
        xliff.WriteValue(row.Decoration.InsertedMatch.OriginalMatchRateIfPatched);
        xliff.WriteEndAttribute();
        xliff.WriteStartAttribute("ambiguousexact");
        xliff.WriteValue(row.Decoration.InsertedMatch.MultipleExactMatches);
        xliff.WriteEndAttribute();
        xliff.WriteStartAttribute("setsegmentswhensplittingintorows");
        xliff.WriteValue(row.Decoration.InsertedMatch.SetSegmentsWhenSplittingIntoRows);
        xliff.WriteEndAttribute();
        xliff.WriteStartAttribute("hitfororiginalsegementversion");
        xliff.WriteValue(row.Decoration.InsertedMatch.HitForOriginalSegementVersion);
        xliff.WriteEndAttribute();

        // The confidence pair is written only when there is a non-empty source and a positive
        // value. The invariant culture keeps the decimal separator independent of the machine's
        // locale.
        if (row.Decoration.InsertedMatch.ConfidenceSource != null &&
            row.Decoration.InsertedMatch.ConfidenceSource != string.Empty &&
            row.Decoration.InsertedMatch.ConfidenceValue != null &&
            row.Decoration.InsertedMatch.ConfidenceValue > 0)
        {
          xliff.WriteStartAttribute("confidencesource");
          xliff.WriteValue(row.Decoration.InsertedMatch.ConfidenceSource);
          xliff.WriteEndAttribute();
          xliff.WriteStartAttribute("confidencevalue");
          xliff.WriteValue(string.Format(CultureInfo.InvariantCulture, "{0}",row.Decoration.InsertedMatch.ConfidenceValue));
          xliff.WriteEndAttribute();
        }

        // Match source and target share their own id holder, separate from the row's, and it is
        // switched to target mode before the match target is written.
        XliffExportIdHolder matchIdHolder = new XliffExportIdHolder();

        if (row.Decoration.InsertedMatch.Source != null)
        {
          xliff.WriteStartElement("source");
          xliff.WriteAttributeString("xml:space", "preserve");
          XliffExportPolicyBase.WriteToXliff(row.Decoration.InsertedMatch.Source, xliff, matchIdHolder, new List<InlineTag>(row.Decoration.InsertedMatch.Source.ITags), null);
          xliff.WriteFullEndElement();
          xliff.WriteWhitespace("\r\n");
        }

        if (row.Decoration.InsertedMatch.Target != null)
        {
          xliff.WriteStartElement("target");
          xliff.WriteAttributeString("xml:space", "preserve");
          matchIdHolder.TargetUnderProcessing();
          XliffExportPolicyBase.WriteToXliff(row.Decoration.InsertedMatch.Target, xliff, matchIdHolder, new List<InlineTag>(row.Decoration.InsertedMatch.Target.ITags), null);
          xliff.WriteFullEndElement();
          xliff.WriteWhitespace("\r\n");
        }

        xliff.WriteEndElement();
        xliff.WriteString("\r\n");
      }

      // LQA errors
      if (row.Decoration.LQAErrors != null && row.Decoration.LQAErrors.Count > 0)
      {
        xliff.WriteStartElement("mq:lqaerrors");
        xliff.WriteWhitespace("\r\n");

        foreach (var e in row.Decoration.LQAErrors)
          SaveLQAError(xliff, e);

        xliff.WriteEndElement();
        xliff.WriteWhitespace("\r\n");
      }

      // save segment range info that is not valid
      Dictionary<SegmentRange, string> invalidRanges = new Dictionary<SegmentRange, string>();
      foreach (SegmentRange si in row.Decoration.SourceSegmentRanges.Where(p => p.SegmentHashAtCreation != row.Source.GetHashCode()))
      {
        if (!invalidRanges.ContainsKey(si))
          invalidRanges.Add(si, "source");
      }
      foreach (SegmentRange si in row.Decoration.TargetSegmentRanges.Where(p => p.SegmentHashAtCreation != row.Target.GetHashCode()))
      {
        if (!invalidRanges.ContainsKey(si))
          invalidRanges.Add(si, "target");
      }
      // Original-source ranges are checked only when an original source exists, because the hash
      // comparison reads that text.
      if (row.Decoration.OriginalSource != null)
        foreach (SegmentRange si in row.Decoration.OrigSourceSegmentRanges.Where(p => p.SegmentHashAtCreation != row.Decoration.OriginalSource.GetHashCode()))
        {
          if (!invalidRanges.ContainsKey(si))
            invalidRanges.Add(si, "originalsource");
        }

      if (invalidRanges.Count > 0)
      {
        xliff.WriteStartElement("mq:invalidranges");
        xliff.WriteWhitespace("\r\n");
        foreach (var p in invalidRanges)
        {
          SaveInvalidRange(p.Key, xliff, p.Value);
          xliff.WriteWhitespace("\r\n");
        }

        xliff.WriteEndElement();
        xliff.WriteWhitespace("\r\n");
      }

      // Each read-only reason is written as its numeric byte value.
      if (row.Decoration.ReadOnlyReasons.Count > 0)
      {
        xliff.WriteStartElement("mq:readonlyreasons");
        foreach (byte reason in row.Decoration.ReadOnlyReasons)
        {
          xliff.WriteStartElement("mq:readonlyreason");
          xliff.WriteAttributeString("type", reason.ToString());
          xliff.WriteEndElement();
        }
        xliff.WriteEndElement();
        xliff.WriteString("\r\n");
      }

      xliff.WriteFullEndElement();
      xliff.WriteWhitespace("\r\n");
    }

    /// <summary>
    /// Writes one LQA error: ids and category, subcategory and severity indexes as attributes, then
    /// comments, original text and corrected text. The three child elements are always written,
    /// even when empty.
    /// </summary>
    private static void SaveLQAError(XmlTextWriter xliff, LQAErrorInfo error)
    {
      xliff.WriteStartElement("mq:lqaerror");
      xliff.WriteAttributeString("id", error.ErrorID.ToString());
      xliff.WriteAttributeString("creatoruser", error.CreatorUser);
      xliff.WriteAttributeString("categoryidx", error.CategoryIdx.ToString());
      xliff.WriteAttributeString("subcategoryidx", error.SubCategoryIdx.ToString());
      xliff.WriteAttributeString("severityidx", error.SeverityIdx.ToString());
      xliff.WriteStartAttribute("isrepetition");
      xliff.WriteValue(error.IsRepetition);
      xliff.WriteEndAttribute();
      xliff.WriteStartAttribute("iscorrectedbyreviewer");
      xliff.WriteValue(error.IsCorrectedByReviewer);
      xliff.WriteEndAttribute();

      xliff.WriteWhitespace("\r\n");

      xliff.WriteStartElement("mq:commentsonerror");
      if (error.CommentCount != 0)
      {
        xliff.WriteWhitespace("\r\n");
        foreach (LQACommentItem com in error.Comments)
        {
          xliff.WriteStartElement("mq:commentonerror");
          xliff.WriteAttributeString("creator", com.Creator);
          xliff.WriteStartAttribute("creationtime");
          xliff.WriteValue(com.CreationTimeUTC.AsUtcDateTime());
          xliff.WriteEndAttribute();
          xliff.WriteString(com.CommentText);
          xliff.WriteEndElement();
          xliff.WriteWhitespace("\r\n");
        }
      }
      xliff.WriteEndElement();
      xliff.WriteWhitespace("\r\n");


      xliff.WriteStartElement("mq:originaltext");
      xliff.WriteAttributeString("xml:space", "preserve");
      if (error.OriginalText != null)
      {
        XliffExportPolicyBase.WriteToXliff(error.OriginalText, xliff, new XliffExportIdHolder(), new List<InlineTag>(error.OriginalText.ITags), null);
      }
      xliff.WriteEndElement();
      xliff.WriteWhitespace("\r\n");


      xliff.WriteStartElement("mq:correctedtext");
      xliff.WriteAttributeString("xml:space", "preserve");
      if (error.CorrectedText != null)
      {
        XliffExportPolicyBase.WriteToXliff(error.CorrectedText, xliff, new XliffExportIdHolder(), new List<InlineTag>(error.CorrectedText.ITags), null);
      }
      xliff.WriteEndElement();
      xliff.WriteWhitespace("\r\n");

      xliff.WriteEndElement();
      xliff.WriteWhitespace("\r\n");
    }

    /// <summary>
    /// Writes one invalid range with its owner, stored hash, start, length and the label of the
    /// text it came from, followed by the range content as last seen.
    /// </summary>
    private static void SaveInvalidRange(SegmentRange range, XmlTextWriter xliff, string from)
    {
      xliff.WriteStartElement("mq:invalidrange");
      xliff.WriteAttributeString("ownerid", range.OwnerGuid.ToString());
      xliff.WriteAttributeString("segmenthash", range.SegmentHashAtCreation.ToString());
      xliff.WriteAttributeString("start", range.Range.Start.ToString());
      xliff.WriteAttributeString("length", range.Range.Length.ToString());
      xliff.WriteAttributeString("from", from);
      XliffExportPolicyBase.WriteToXliff(range.LastSeenRangeContent, xliff, new XliffExportIdHolder(), new List<InlineTag>(range.LastSeenRangeContent.ITags), null);

      xliff.WriteEndElement();
    }

    /// <summary>
    /// Compares the given row's last structural tag label with the first label of the document row
    /// at segidx. segidx must be a valid row index.
    /// </summary>
    private bool HasFollowingObject(TranslationRow row, int segidx)
    {
      return row.Meta.LastStructuralTagLabel != doc.Rows[segidx].Meta.FirstStructuralTagLabel;
    }



    /// <summary>
    /// Writes one error or warning as an mq:errorwarning element. Flags are written as
    /// presence-only attributes. The ignore user and note appear only if the row marks this check
    /// as ignored.
    /// </summary>
    private static void WriteSegmentCheckInfo(XmlTextWriter xliff, TranslationRow row, SegmentCheckInfo si)
    {
      xliff.WriteStartElement("mq:errorwarning");
      xliff.WriteAttributeString("mq:errorwarning-code", si.GeneratorAndCode);
      xliff.WriteAttributeString("mq:errorwarning-categoryid", si.CategoryId.ToString());

      if (si.Ignorable)
        xliff.WriteAttributeString("mq:errorwarning-ignorable", "errorwarning-ignorable");

      IgnoreInfo ii;
      if (row.Decoration.IsSegmentCheckIgnored(si, out ii))
      {
        xliff.WriteAttributeString("mq:errorwarning-ignored", "errorwarning-ignored");
        xliff.WriteAttributeString("mq:ignore-user", ii.UserName);
        xliff.WriteAttributeString("mq:ignore-note", ii.Note);
      }
      xliff.WriteAttributeString("mq:errorwarning-shorttext", si.ShortText_NotLocalized);
      if (si.ProblemName_NotLocalized != null)
        xliff.WriteAttributeString("mq:errorwarning-problemname", si.ProblemName_NotLocalized);

      if (si.LongText_NotLocalized != null)
        xliff.WriteAttributeString("mq:errorwarning-longdesc", si.LongText_NotLocalized);
      if (si.TextLocalizedArgs != null)
      {
        // The localization arguments are joined with tab characters into one attribute, so a
        // reader has to split on tabs.
        string ss = String.Join("\t", si.TextLocalizedArgs.ToArray());
        xliff.WriteAttributeString("mq:errorwarning-localizationargs", ss);
      }

      if (si.DataSpecific)
        xliff.WriteAttributeString("mq:errorwarning-dataspecific", "errorwarning-dataspecific");

      xliff.WriteAttributeString("mq:errorwarning-segmenthash", si.SegmentHash.ToString());
      xliff.WriteAttributeString("mq:errorwarning-combinedposstart", si.StartPosition.ToString());
      xliff.WriteAttributeString("mq:errorwarning-combinedposlength", si.Length.ToString());
      // If the source-side check throws, the exception is swallowed and the posinsource attribute
      // is left out.
      try
      {
        // If the errorwarning happened on the target, don't try to look at the source
        if (si.IsSourceSideRelated)
          xliff.WriteAttributeString("mq:errorwarning-posinsource", "errorwarning-posinsource");
      }
      catch (Exception)
      {
        // OK, don't worry
      }

      if (si.Correction != null)
      {
        // The correction is written in its compact binary form and Base64-encoded. Only the first
        // bf.Position bytes are encoded, because the raw buffer can be larger than the data
        // written.
        var bf = new ByteBuffer(128);
        si.Correction.CompactSave(bf);
        byte[] bs = bf.GetRawBuffer();
        string base64data = Convert.ToBase64String(bs, 0, bf.Position);
        xliff.WriteAttributeString("mq:errorwarning-correction", base64data);
      }

      xliff.WriteEndElement();
    }

    /// <summary>
    /// Overridable. By default locked rows get translate="no", which is standard XLIFF, together
    /// with mq:locked. Unlocked rows get neither attribute.
    /// </summary>
    protected virtual void WriteRowTranslateAndLockedFlag(XmlTextWriter xliff, TranslationRow row)
    {
      if (row.Decoration.Locked)
      {
        xliff.WriteAttributeString("translate", "no");
        xliff.WriteAttributeString("mq:locked", "locked");
      }
    }

    #endregion

    #region IXliffExportPolicy Members

    /// <summary>
    /// Number of older major versions available to export: one less than the current major version,
    /// and never below zero. For example, MajorVersion 3 gives 2, and 0 or -1 gives 0.
    /// </summary>
    public int AvailableMajorVersions
    {
      get { return Math.Max(doc.DocumentInfo.MajorVersion - 1, 0); }
    }

    /// <summary>
    /// Loads the given major version from the project directory and wraps it in a new policy for
    /// export. It keeps the source language, project guid and product version, but has no preview
    /// or skeleton folder, config data or progress context, and its flags start as false. It
    /// returns null, after logging a warning, when loading fails, so callers must skip null
    /// results.
    /// </summary>
    public IXliffExportPolicy GetPolicyForMajorVersion(int vernum)
    {
      VersionedDocumentData vdoc;
      try
      {
        vdoc = LocalVersionHandler.LoadMinorVersion(doc.ProjectDirectory, doc.DocumentGuid, vernum, -1);
      }
      catch (Exception e)
      {
        Log.WriteWarning(
          String.Format("Failed to load major version {0} of {1} ({2}) for export; it will be skipped.", vernum,
                        doc.DocumentName, doc.DocumentGuid), e);
        return null;
      }
      return new XliffExportPolicy(
          vdoc.DocumentCore.AsReadOnly(
              doc.ProjectDirectory, vdoc.TagDefinition, doc.ExternalPreviewInfo,
              vdoc.DocumentCore.DocVersion, doc.LQAModel),
          projectSourceLangCode,
          null, null,
          null,
          null,
          projectGuid,
          currentVersion);
    }

    #endregion

    /// <summary>
    /// Writes the mq:imagedocument block: hash, localized name, lock and status, transcript,
    /// instructions, and, when the files exist, the source and localized image files as Base64. It
    /// may be called only for image documents and throws otherwise.
    /// </summary>
    private void saveImageDocumentInfo(XmlTextWriter xliff)
    {
      if (!doc.DocumentInfo.IsImage)
        throw new InvalidOperationException();

      xliff.WriteStartElement("mq:imagedocument");

      ImageDocumentInfo imd = doc.DocumentInfo.ImageInfo;

      xliff.WriteAttributeString("mq:sourcefilehash", Convert.ToBase64String(imd.SourceFileHash.ToArray()));
      xliff.WriteAttributeString("mq:localizedname", imd.LocalizedImageFileName);
      // The bool is lower-cased, so the attribute reads "true" or "false".
      xliff.WriteAttributeString("mq:locked", imd.Locked.ToString().ToLower());
      xliff.WriteAttributeString("mq:status", imd.Status.ToString());

      xliff.WriteWhitespace("\r\n");

      xliff.WriteStartElement("mq:transcript");
      xliff.WriteAttributeString("xml:space", "preserve");
      XliffExportPolicyBase.WriteToXliff(doc.DocumentInfo.ImageInfo.Transcript, xliff, new XliffExportIdHolder(), null, null);
      xliff.WriteFullEndElement();

      xliff.WriteWhitespace("\r\n");

      xliff.WriteStartElement("mq:instruction");
      xliff.WriteString(doc.DocumentInfo.ImageInfo.Instructions.Text.ToString());
      xliff.WriteFullEndElement();

      xliff.WriteWhitespace("\r\n");

      // Export the source file and the localized file, if they exist
      string skeletonPath = String.Empty;
      // Without a skeleton folder, the image files are looked up in the document storage
      // directory.
      if (String.IsNullOrEmpty(this.skeletonDirectory))
      {
        skeletonPath = doc.DocumentInfo.GetDocumentStorageDirectoryPath(doc.ProjectDirectory);
      }
      else
      {
        skeletonPath = this.skeletonDirectory;
      }

      // Source file
      if (!IncludeSkeleton)
      {
        string sourceFile = Path.Combine(skeletonPath, "doc" + Path.GetExtension(doc.DocumentInfo.SourceFilePath));
        if (File.Exists(sourceFile))
        {
          xliff.WriteStartElement("mq:sourcefile");
          using (var fs = File.OpenRead(sourceFile))
          {
            var buffer = new byte[fs.Length];
            fs.Read(buffer, 0, buffer.Length);
            string base64data = Convert.ToBase64String(buffer);
            xliff.WriteValue(base64data);
          }
          xliff.WriteFullEndElement();
          xliff.WriteWhitespace("\r\n");
        }
      }
      // The localized image is embedded whenever it has a name and the file exists, whatever
      // IncludeSkeleton is set to.
      if (!String.IsNullOrEmpty(doc.DocumentInfo.ImageInfo.LocalizedImageFileName))
      {
        var resExportFile = Path.Combine(skeletonPath, doc.DocumentInfo.ImageInfo.LocalizedImageFileName);
        if (File.Exists(resExportFile))
        {
          xliff.WriteStartElement("mq:localizedfile");
          using (var fs = File.OpenRead(resExportFile))
          {
            var buffer = new byte[fs.Length];
            fs.Read(buffer, 0, buffer.Length);
            string base64data = Convert.ToBase64String(buffer);
            xliff.WriteValue(base64data);
          }
          xliff.WriteFullEndElement();
          xliff.WriteWhitespace("\r\n");
        }
      }

      xliff.WriteEndElement();

      xliff.WriteWhitespace("\r\n");
    }

  }
}

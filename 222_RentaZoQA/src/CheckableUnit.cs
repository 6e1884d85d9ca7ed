/*
 * Wraps one translation row as a read-only bundle of what QA checks read: source and target
 * segments, comments, a maximum length, tag definition, neighbouring segments and context. Three
 * constructors fill it. One takes a row plus neighbours supplied by the caller. One takes a
 * document accessor and an index, reading the row there and asking the accessor for the
 * neighbours. One takes loose values and has no document. Only the first two keep the accessor,
 * and export and the embedded-hit lookups depend on it. Without it they return null or an empty
 * sequence.
 */
using RentaZo.CoreStructures;
using RowDecorations = RentaZo.CoreStructures.RowDecorations;
using RentaZo.Translation;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System;
using RentaZo.QA.QAAddins;
using RentaZo.Common;
using System.Linq;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.QA;

public class CheckableUnit
{
    public virtual Segment Source { get; }
    public virtual Segment Target { get; }
    public ReadOnlyCollection<Comment> Comments { get; }
    /// <summary>
    /// For document rows this is GetLooselyDefinedMaxCharLength of the row decoration; otherwise it
    /// is the maxLengthChars argument as given.
    /// </summary>
    public int MaxLength { get; }         
    public Guid RowId { get; }
    public RowDecorations.SubSegmentLookupInfo[] TargetSubSegmentLookupInfos { get; }
    public TagDefinition TagDefinition { get; }
    public Segment PrecedingSegment { get; }
    public Segment FollowingSegment { get; }
    public string ContextId { get; }
    public UnitSources UnitSource { get; }
    /// <summary>
    /// Can also be set in an object initializer; export and both hit lookups pass this index to the
    /// accessor, so it must address the same row the segments came from.
    /// </summary>
    public int RowIndex { get; init; }

    /// <summary>
    /// Null for units built with the parameterless or loose-value constructor; each method that
    /// needs the document checks this first.
    /// </summary>
    private readonly IDocumentAccessor? document;

    public CheckableUnit() {}

    /// <summary>
    /// Neighbours come from the caller here rather than from the accessor, so they need not be the
    /// accessor's preceding and following sources.
    /// </summary>
    public CheckableUnit(TranslationRow row, Segment precedingSegment, Segment followingSegment, TagDefinition tagDefinition, IDocumentAccessor document, int rowIndex)
    {
        Source = row.Source;
        Target = row.Target;
        Comments = row.Decoration.Comments;
        MaxLength = row.Decoration.GetLooselyDefinedMaxCharLength();
        RowId = row.RowID;
        TargetSubSegmentLookupInfos = row.Decoration.TargetSubSegmentLookupInfos;
        TagDefinition = tagDefinition;
        PrecedingSegment = precedingSegment;
        FollowingSegment = followingSegment;
        ContextId = row.Meta.ContextId;
        this.document = document;
        RowIndex = rowIndex;
        UnitSource = UnitSources.Document;
    }

    public CheckableUnit(IDocumentAccessor document, int rowIndex, TagDefinition tagDefinition)
    {
        this.document = document;
        RowIndex = rowIndex;
        TagDefinition = tagDefinition;

        // Every property re-reads document[rowIndex] instead of holding the row once.
        Source = document [rowIndex].Source;
        Target = document [rowIndex].Target;
        Comments = document [rowIndex].Decoration.Comments;
        MaxLength = document [rowIndex].Decoration.GetLooselyDefinedMaxCharLength();
        RowId = document [rowIndex].RowID;
        TargetSubSegmentLookupInfos = document [rowIndex].Decoration.TargetSubSegmentLookupInfos;
        // Neighbours are the source segments around rowIndex as the accessor reports them.
        PrecedingSegment = document.GetPrecedingSource(rowIndex);
        FollowingSegment = document.GetFollowingSource(rowIndex);
        ContextId = document [rowIndex].Meta.ContextId;

        UnitSource = UnitSources.Document;
    }

    // used for TM check
    public CheckableUnit(Segment source, Segment target, ReadOnlyCollection<Comment> comments, int maxLengthChars, Guid rowId, RowDecorations.SubSegmentLookupInfo[] TargetSubSegmentLookupInfos, 
        TagDefinition tagDefinition, int rowIndex, UnitSources unitSource, 
        Segment? precedingSegment = null, Segment? followingSegment = null, string? contextId = null)
    {           
        Source = source;
        Target = target;
        Comments = comments;
        MaxLength = maxLengthChars;
        RowId = rowId;
        this.TargetSubSegmentLookupInfos = TargetSubSegmentLookupInfos;
        TagDefinition = tagDefinition;
        PrecedingSegment = precedingSegment;
        FollowingSegment = followingSegment;
        ContextId = contextId;
        document = null;
        RowIndex = rowIndex;
        UnitSource = unitSource;
    }

    /// <summary>
    /// Builds a one-row export package for the owning document, pairing the caller's source
    /// language with the document's target code. The row is stored under the index GetOriginalIndex
    /// returns for RowIndex, together with the current row.
    /// </summary>
    public virtual DocumentToExport GetAsExportableDocument(string sourceLanguage)
    {
        if (document == null)
        {
            return null;
        }

        DocumentToExport documentToExport = new DocumentToExport(
            document.DocumentGuid, document.DocumentInfo.Name, 
            new LanguagePair(sourceLanguage, document.DocumentInfo.TargetLangCode), 
            document.DocumentInfo.FilterName, 
            document.DocumentInfo.GetDocumentStorageDirectoryPath(document.ProjectDirectory), 
            document.DocumentInfo.StaticInfo.BirthId);

        documentToExport.Rows.Add(new TranslationRowToExport(document.GetOriginalIndex(RowIndex), document[RowIndex]));
        return documentToExport;
    }

    public int FilterGetEntityCount(int id)
    {
        return TagDefinition.GetEntityCount(id);
    }

    public virtual ReadOnlyCollection<TagDefinitionElement> TagList
    {
        get
        {
            return TagDefinition.TagList;
        }
    }

    public IEnumerable<EmbeddedFuzzyHit> GetEmbeddedFuzzyHits()
    {
        if (document == null)
        {
            return Enumerable.Empty<EmbeddedFuzzyHit>();
        }

        return document.GetEmbeddedFuzzyHits(RowIndex);
    }

    public IEnumerable<EmbeddedTerminologyHit> GetEmbeddedTerminologyHits()
    {
        if (document == null)
        {
            return Enumerable.Empty<EmbeddedTerminologyHit>();
        }

        return document.GetEmbeddedTerminologyHits(RowIndex);
    }

    /// <summary>
    /// Linear scan of TagList that returns the first element whose Name equals tagName by
    /// case-sensitive string equality, or null when none matches; with duplicate names the earliest
    /// one wins.
    /// </summary>
    internal TagDefinitionElement GetDefinitionForTag(string tagName)
    {
        TagDefinitionElement def = null;

        foreach (TagDefinitionElement el in TagList)
        {
            if (el.Name == tagName)
            {
                def = el;
                break;
            }
        }

        return def;
    }

    /// <summary>
    /// The two document-backed constructors always set Document; the loose-value constructor stores
    /// whatever the caller passes.
    /// </summary>
    public enum UnitSources
    {
        Document,
        TM
    }
}

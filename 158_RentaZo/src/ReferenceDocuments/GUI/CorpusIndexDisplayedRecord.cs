/*
 * Holds one corpus index as a grid row: name, language, entry counts and index state. Every
 * property setter, and SetIndexStateEnum, raises InfoChanged after storing the value, so a
 * listener can refresh the row. The state is exposed twice, as an image for the grid's IndexState
 * column and as the raw enum for sorting and copying. IndexInstanceId, built from guid and
 * language, identifies the row across refreshes.
 */
using System;
using System.Drawing;
using RentaZo.Common;
using RentaZo.ReferenceDocuments.Common;
using Bridarix.Utils.Delegates;
using RentaZo.Controls;

namespace RentaZo.ReferenceDocuments.GUI;

public class CorpusIndexDisplayedRecord
{
    /// <summary>
    /// Has no setter, so it keeps the value passed to the constructor.
    /// </summary>
    private Guid guid;

    private string corpusName;

    private string language;

    private int indexedEntryCount;

    private int entriesPendingIndexing;

    private int entriesInExpressQueue;

    private CorpusIndexState indexState;

    public event SimpleDelegate InfoChanged;

    public CorpusIndexDisplayedRecord(Guid guid, string corpusName, string language, int indexedEntryCount, int entriesPendingIndexing, int entriesInExpressQueue, CorpusIndexState indexState)
    {
        this.guid = guid;
        this.corpusName = corpusName;
        this.language = language;
        this.indexedEntryCount = indexedEntryCount;
        this.entriesPendingIndexing = entriesPendingIndexing;
        this.entriesInExpressQueue = entriesInExpressQueue;
        this.indexState = indexState;
    }

    /// <summary>
    /// Hashes the guid text joined with the language, so the same corpus in two languages gives two
    /// ids. Equal guid and language always give equal ids, and assigning Language changes the id.
    /// </summary>
    public int IndexInstanceId => (guid.ToString() + language).GetHashCode();

    public string CorpusName
    {
        get
        {
            return corpusName;
        }
        set
        {
            corpusName = value;
            // The event is raised even when the new value equals the old one.
            onInfoChanged();
        }
    }

    public string Language
    {
        get
        {
            return language;
        }
        set
        {
            language = value;
            onInfoChanged();
        }
    }

    public int IndexedEntryCount
    {
        get
        {
            return indexedEntryCount;
        }
        set
        {
            indexedEntryCount = value;
            onInfoChanged();
        }
    }

    public int EntriesPendingIndexing
    {
        get
        {
            return entriesPendingIndexing;
        }
        set
        {
            entriesPendingIndexing = value;
            onInfoChanged();
        }
    }

    public int EntriesInExpressQueue
    {
        get
        {
            return entriesInExpressQueue;
        }
        set
        {
            entriesInExpressQueue = value;
            onInfoChanged();
        }
    }

    /// <summary>
    /// Maps each known state to an ellipse, link or circle image; any other enum value returns
    /// null, and the cell shows no image.
    /// </summary>
    public Image IndexState
    {
        get
        {
            switch (indexState)
            {
                case CorpusIndexState.UpToDate:
                    return ImageProviderProxy.GetImage(ImageName.GreenEllipse);

                case CorpusIndexState.BeingUpdated:
                    return ImageProviderProxy.GetImage(ImageName.RedEllipse);

                case CorpusIndexState.PendingUpdate:
                    return ImageProviderProxy.GetImage(ImageName.YellowEllipse);

                case CorpusIndexState.Corrupt:
                    return ImageProviderProxy.GetImage(ImageName.RedLink);

                case CorpusIndexState.Paused:
                    return ImageProviderProxy.GetImage(ImageName.BlackCircle);

                default:
                    return null;
            }
        }
    }

    /// <summary>
    /// The comparer sorts on this raw enum, and CorpusIndexesControl.SetData copies it from fresh
    /// records, because the property of the same name only yields an image.
    /// </summary>
    public CorpusIndexState GetIndexStateEnum()
    {
        return indexState;
    }

    public void SetIndexStateEnum(CorpusIndexState value)
    {
        indexState = value;
        onInfoChanged();
    }

    private void onInfoChanged()
    {
        // Without subscribers the change is only stored.
        if (InfoChanged != null)
        {
            InfoChanged();
        }
    }
}

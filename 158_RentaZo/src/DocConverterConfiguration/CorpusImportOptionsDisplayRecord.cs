/*
 * Adapts the shared import options record for corpus imports by adding one extra filter entry
 * whose selection switches the import to binary mode. The binary flag lives in the task's
 * LiveDocsImportOptions aspect, so every member reads and writes it there. When that aspect is
 * absent, the record acts as non-binary and ignores writes. While binary, the record skips the
 * base filter handling, empties its filter configuration and reports no warnings or errors.
 */
using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.ReferenceDocuments.Import;
using RentaZo.ReferenceDocuments.TasksData;

namespace RentaZo.DocConverterConfiguration;

public class CorpusImportOptionsDisplayRecord : ImportOptionsDisplayRecordBase
{
    public CorpusImportOptionsDisplayRecord(ImportTaskHost itask, ImportConfigRepository configrepo)
        : base(itask, configrepo, hasHtmlCleaner: true, false)
    {
    }

    /// <summary>
    /// The extra entry uses id 2147483646, one below int.MaxValue. It is added after the base has
    /// built its list, and it is preselected if the task is already binary.
    /// </summary>
    public override void OnInitFilterBinding(bool allowBilingualFilters, bool allowMultilingualFormats)
    {
        base.OnInitFilterBinding(allowBilingualFilters, allowMultilingualFormats);
        string liveDocText = RentaZoResourceManager.Instance.GetString("LiveDocImport.ReferenceFileFilter.Name");
        Filter.AddOption(2147483646, liveDocText);
        if (IsBinary)
        {
            Filter.Selection = 2147483646;
        }
    }

    public override void OnFilterChanged(int i, bool allowMuliFilters = true)
    {
        // A selection is ignored entirely, without calling the base, when nothing is selected or
        // the task has a bilingual format.
        if (Filter.SelectedString != null && base.ImportTaskConfigProvider.BilingualFormat == ImportOptions.BilingualFormats.NotBilingual)
        {
            if (Filter.Selection == 2147483646)
            {
                IsBinary = true;
                FilterConfig.ClearOptions();
                NotifyRecordChanged();
            }
            else
            {
                // Every other entry clears binary mode except int.MaxValue, which sets it. Both
                // cases then go to the base with multiple filters turned off, whatever the caller
                // passed.
                if (Filter.Selection != int.MaxValue)
                {
                    IsBinary = false;
                }
                else
                {
                    IsBinary = true;
                }
                base.OnFilterChanged(i, allowMuliFilters: false);
            }
        }
    }

    public bool IsBinary
    {
        get
        {
            if (base.ImportTaskHost.ImportTask.ImportOptions.GetAspect<LiveDocsImportOptions>() == null)
            {
                return false;
            }
            return base.ImportTaskHost.ImportTask.ImportOptions.GetAspect<LiveDocsImportOptions>().ImportAsBinary;
        }
        set
        {
            if (base.ImportTaskHost.ImportTask.ImportOptions.GetAspect<LiveDocsImportOptions>() != null)
            {
                base.ImportTaskHost.ImportTask.ImportOptions.GetAspect<LiveDocsImportOptions>().ImportAsBinary = value;
                NotifyRecordChanged();
            }
        }
    }

    public override bool HasWarning
    {
        get
        {
            // Reading this property empties the warning list as a side effect whenever the task is
            // binary.
            if (IsBinary)
            {
                warnings_.Clear();
                return false;
            }
            return base.HasWarning;
        }
    }

    public override bool HasError
    {
        get
        {
            // Like HasWarning, reading this empties the error list whenever the task is binary.
            if (IsBinary)
            {
                errors_.Clear();
                return false;
            }
            return base.HasError;
        }
    }
}

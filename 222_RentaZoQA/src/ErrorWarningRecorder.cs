/*
 * Collects QA findings into two lists owned by the caller, one for errors and one for warnings.
 * Add builds a SegmentCheckInfo from a code and localization arguments, taking the name, short
 * text and optional long text from the registry. The registry's default severity for the code,
 * combined with the severity configuration, gives the effective severity, and that severity picks
 * the list. An entry equal to one already in that list is dropped. Callers read the results from
 * the lists they passed in.
 */
using RentaZo.CoreStructures;
using System.Collections.Generic;
using System;

namespace RentaZo.QA;

internal class ErrorWarningRecorder
{
    private readonly List<SegmentCheckInfo> errors;
    private readonly List<SegmentCheckInfo> warnings;
    private readonly ProblemNameRegistry problemNameRegistry;
    private readonly QASeverityConfiguration severityConfig;

    public ErrorWarningRecorder()
    {}

    public ErrorWarningRecorder(List<SegmentCheckInfo> errors, List<SegmentCheckInfo> warnings, ProblemNameRegistry problemNameRegistry, QASeverityConfiguration severityConfig)
    {
        if (errors == null)
        {
            throw new ArgumentNullException(nameof(errors));
        }
        if (warnings == null)
        {
            throw new ArgumentNullException(nameof(warnings));
        }

        this.errors = errors;
        this.warnings = warnings;
        this.problemNameRegistry = problemNameRegistry;
        this.severityConfig = severityConfig;
    }

    public virtual ErrorWarningProviderID ProviderId
    {
        get { return problemNameRegistry.ProviderId; }
    }

    /// <summary>
    /// An omitted positionStart becomes CharIndex.Invalid, meaning no position. Long text is
    /// localized only when hasLongText is set and is otherwise empty. A null argument array is
    /// stored as an empty array, but the null itself is still handed to the text lookups.
    /// </summary>
    public virtual void Add(int code, int categoryId, string[] textLocalizationArgs, bool ignorable, CharIndex? positionStart = null, int positionLength = 0, int segmentHash = 0, bool posInSource = false,
           Segment? correction = null, bool dataSpecific = false, bool hasLongText = false)
    {
        CharIndex startIfSpecified = positionStart ?? CharIndex.Invalid;

        SegmentCheckInfo si = new SegmentCheckInfo(ProviderId, code, categoryId,
           problemNameRegistry.GetProblemName(code),
           problemNameRegistry.GetShortText(code, textLocalizationArgs),
           hasLongText ? problemNameRegistry.GetLongText(code, textLocalizationArgs) : "",
           textLocalizationArgs ?? new string[0],
           ignorable, posInSource, startIfSpecified, positionLength, segmentHash,correction, dataSpecific);

        addInternal(si);
    }

    /// <summary>
    /// Same as Add with hasLongText forced true, except that position, length and hash must be
    /// given.
    /// </summary>
    public void AddWithLongText(int code, int categoryId, string[] textLocalizationArgs, bool ignorable, CharIndex positionStart, int positionLength, int segmentHash, bool posInSource = false,
           Segment? correction = null, bool dataSpecific = false)
    {
        this.Add(code, categoryId, textLocalizationArgs, ignorable, positionStart, positionLength, segmentHash, posInSource, correction, dataSpecific, true);
    }

    private void addInternal(SegmentCheckInfo si)
    {
        QASeverity severity = getSeverity(si);
        List<SegmentCheckInfo> listBasedOnSeverity = getErrorOrWarningListBasedOnSeverity(severity);

        // Contains uses SegmentCheckInfo equality, so that type defines what counts as a
        // duplicate; only the chosen list is searched, so an equal entry in the other list does
        // not block this one.
        if (listBasedOnSeverity.Contains(si))
        {
            return; // skip duplicates
        }
 
        listBasedOnSeverity.Add(si);
    }

    private QASeverity getSeverity(SegmentCheckInfo si)
    {
        // Throws KeyNotFoundException for a code never registered, so every code reported must
        // first be added to the registry.
        QADefaultSeverity defaultSeverity = problemNameRegistry.GetDefaultSeverity(si.Code);
        QASeverity severity = QAEffectiveSeverityCalculator.GetEffectiveSeverity(defaultSeverity, severityConfig, si.GeneratorAndCodeInt);
        return severity;
    }

    private List<SegmentCheckInfo> getErrorOrWarningListBasedOnSeverity(QASeverity severity)
    {
        switch (severity)
        {
            case QASeverity.Error:
                return errors;
            case QASeverity.Warning:
                return warnings;
            // Any effective severity other than Error or Warning makes Add throw here instead of
            // silently dropping the finding.
            default:
                throw new ArgumentOutOfRangeException(nameof(severity));
        }
    }
}

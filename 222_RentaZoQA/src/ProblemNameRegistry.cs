/*
 * Maps one provider's problem codes to default severities and fetches localized names and texts
 * from LocalizationHelper, keyed by provider and code. Each code must be registered once with Add
 * before the recorder asks for its severity; registering it twice throws.
 */
using RentaZo.CoreStructures;
using System;
using System.Collections.Generic;

namespace RentaZo.QA;

internal class ProblemNameRegistry
{
    public readonly ErrorWarningProviderID ProviderId;
    private readonly Dictionary<int, QADefaultSeverity> problemDictionary = new Dictionary<int, QADefaultSeverity>();

    public ProblemNameRegistry(ErrorWarningProviderID providerId)
    {
        ProviderId = providerId;
    }

    public void Add(int code, QADefaultSeverity severity)
    {
        if (problemDictionary.ContainsKey(code))
        {
            throw new InvalidOperationException("Code " + code + " is already in dictionary");
        }

        problemDictionary.Add(code, severity);
    }

    public string GetProblemName(int code)
    {
        return LocalizationHelper.GetLocalizedProblemName(ProviderId, code);
    }

    public string GetShortText(int code, string[] textLocalizationArgs)
    {
        return LocalizationHelper.GetLocalizedShortText(ProviderId, code, textLocalizationArgs);
    }

    public string GetLongText(int code, string[] textLocalizationArgs)
    {
        return LocalizationHelper.GetLocalizedLongText(ProviderId, code, textLocalizationArgs);
    }

    /// <summary>
    /// Returns the live key collection, so a code added later appears in any new enumeration, while
    /// adding during an enumeration makes it throw.
    /// </summary>
    public IEnumerable<int> GetProblemCodes()
    {
        return problemDictionary.Keys;
    }

    public QADefaultSeverity GetDefaultSeverity(int code)
    {
        return problemDictionary[code];
    }
}

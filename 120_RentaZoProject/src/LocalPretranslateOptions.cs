/*
 * Converts pre-translation options between a PreTranslateOptions object and the flat values kept
 * in UserApplicationData. LoadUserSettings builds a fresh options object from the stored values,
 * turning the acceptance code into an enum and the fragment flag into either current fragment
 * settings or nulls. SaveUserSettings first sends the options, along with a few stored values, as
 * a telemetry event when a logger is registered, then writes the storable subset back and saves
 * the user data. The telemetry dictionary is built before those writes, so it still sees the old
 * stored values.
 */
using RentaZo.Common;
using RentaZo.Common.Telemetry.AppInsights;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Project.Telemetry;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.TranslationEnvironment.Common.MT;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;

namespace RentaZo.Project
{
    public static class LocalPretranslateOptions
    {
        /// <summary>
        /// Loads options for pre-translate from UserApplicationData
        /// </summary>
        /// <returns>Options</returns>
        public static PreTranslateOptions LoadUserSettings()
        {
            UserApplicationData instance = UserApplicationData.Instance;
            PreTranslateOptions preTranslateOptions1 = new PreTranslateOptions();
            // Stored codes (as 160's SPPreTranslateForm reads the same setting): 0 exact match,
            // 1 good match, 2 any match; any other value falls back to exact match with context.
            if (instance.PreTransAcceptance == 0)
                preTranslateOptions1.Acceptance = PreTranslateAcceptance.ExactMatch;
            else if (instance.PreTransAcceptance == 1)
                preTranslateOptions1.Acceptance = PreTranslateAcceptance.GoodMatch;
            else if (instance.PreTransAcceptance == 2)
                preTranslateOptions1.Acceptance = PreTranslateAcceptance.AnyMatch;
            else
                preTranslateOptions1.Acceptance = PreTranslateAcceptance.ExactMatchWithContext;
            // Only a flag is stored for fragments, so when it is on, the current fragment assembly
            // settings are fetched fresh. In that case NumberRecognizerSettings is left as the new
            // options object has it.
            if (instance.PreTransFragments)
                preTranslateOptions1.FragmentAssemblySettings = TheFragmentAssemblySettings.GetSettings();
            else
            {
                // When fragments are off, the number recognizer settings are cleared along with
                // the fragment settings.
                preTranslateOptions1.FragmentAssemblySettings = (FragAssSettings)null;
                preTranslateOptions1.NumberRecognizerSettings = (List<ImmersiveNumberSettings>)null;
            }
            // Only the stored fields below are copied; MT plugin selection, AIQE options and
            // snapshot notes are not loaded by this method.
            preTranslateOptions1.UseMT = instance.PreTransMT;
            preTranslateOptions1.AutoSplitJoin = instance.AutoSplitJoin;
            preTranslateOptions1.MaxNumberOfSegmentsToJoin = instance.MaxNumberOfSegmentsToJoin;
            preTranslateOptions1.MinMatchImprovement = instance.MinMatchImprovement;
            preTranslateOptions1.MinSegmentLength = instance.MinSegmentLength;
            preTranslateOptions1.OnlyUnambiguousMatches = instance.PreTransOnlyUmambiguousMatches;
            preTranslateOptions1.ConfirmLockUnambiguousMatchesOnly = instance.PreTransConfirmUnambiguousMatchesOnly;
            preTranslateOptions1.LockPretranslated = instance.PreTransLockPretranslated;
            // The stored integers are cast straight to the enums with no range check.
            // SaveUserSettings writes them back with the matching casts, so the values round-trip
            // unchanged.
            preTranslateOptions1.ConfirmLockPretranslated = (StateToConfirmAndLock)instance.PreTransSegmentsToConfirm;
            preTranslateOptions1.FinalTranslationState = (ExpectedFinalTranslationState)instance.PreTransExpectedStateAfterPretranslation;
            preTranslateOptions1.CreateSnapShotBeforePretranslate = instance.PreTransCreateSnapShotBefore;
            preTranslateOptions1.CreateSnapShotAfterPretranslate = instance.PreTransCreateSnapShotAfter;
            preTranslateOptions1.PerformStatistics = instance.PerformStatistics;
            return preTranslateOptions1;
        }

        /// <summary>
        /// Stores options for pre-translate in UserApplicationData file (for next session)
        /// </summary>
        public static void SaveUserSettings(PreTranslateOptions o)
        {
            UserApplicationData instance = UserApplicationData.Instance;

            // Telemetry is optional; without a registered logger the settings are still saved
            // below.
            var rentazoTelemetryLogger = MSDependencyContainer.Instance.ServiceProvider.GetService<IRentazoTelemetryLogger>();

            if (rentazoTelemetryLogger != null)
            {
                // Every value is turned into a string, and nullable parts fall back to
                // "Undefined". For example, if MTInsertedMatchConfirmLockOptions is null, the
                // whole ?. chain is null and all four of its entries read "Undefined". The
                // DefaultsFirstTimeInit entry is true when the user data file did not exist before
                // the instance was created. The FragmentsEnabled.Prev entry reads
                // instance.PreTransFragments before the assignments below overwrite it.
                var optionalProperties = new Dictionary<string, string>()
                {
                    {"PTO.DefaultsFirstTimeInit", (!instance.UserApplicationDataFileExistedBeforeCreateInstance).ToString() },
                    {"PTO.Acceptance", o.Acceptance.ToString() },
                    {"PTO.PerformStatistics", o.PerformStatistics.ToString() },
                    {"PTO.OnlyUnambiguousMatches", o.OnlyUnambiguousMatches.ToString()},
                    {"PTO.FragmentsEnabled", (o.FragmentAssemblySettings != null).ToString() },
                    {"PTO.FragmentsEnabled.Prev", instance.PreTransFragments.ToString() },
                    {"PTO.FragmentsEnabled.Default", instance.PreTransFragmentsDefault.ToString() },
                    {"PTO.AutoSplitJoin", o.AutoSplitJoin.ToString()},
                    {"PTO.MaxNumberOfSegmentsToJoin", o.MaxNumberOfSegmentsToJoin.ToString()},
                    {"PTO.MinMatchImprovement", o.MinMatchImprovement.ToString()},
                    {"PTO.MinSegmentLength", o.MinSegmentLength.ToString()},
                    {"PTO.ConfirmLockPretranslated", o.ConfirmLockPretranslated.ToString()},
                    {"PTO.ConfirmLockUnambiguousMatchesOnly", o.ConfirmLockUnambiguousMatchesOnly.ToString()},
                    {"PTO.LockPretranslated", o.LockPretranslated.ToString()},
                    {"PTO.FinalTranslationState", o.FinalTranslationState.ToString()},
                    {"PTO.MTInsertedMatchConfirmLockOptions.IsMTScoreAvailable", o.MTInsertedMatchConfirmLockOptions?.IsMTScoreAvailable.ToString() ?? "Undefined" },
                    {"PTO.MTInsertedMatchConfirmLockOptions.MTScore", o.MTInsertedMatchConfirmLockOptions?.MTScore.ToString() ?? "Undefined" },
                    {"PTO.MTInsertedMatchConfirmLockOptions.FinalState", o.MTInsertedMatchConfirmLockOptions?.FinalState.ToString() ?? "Undefined" },
                    {"PTO.MTInsertedMatchConfirmLockOptions.LockPretranslated", o.MTInsertedMatchConfirmLockOptions?.LockPretranslated.ToString() ?? "Undefined" },
                    {"PTO.CreateSnapShotBeforePretranslate", o.CreateSnapShotBeforePretranslate.ToString()},
                    {"PTO.NoteToSnapShotBeforePretranslate", o.NoteToSnapShotBeforePretranslate ?? "Undefined"},
                    {"PTO.CreateSnapShotAfterPretranslate", o.CreateSnapShotAfterPretranslate.ToString()},
                    {"PTO.NoteToSnapShotAfterPretranslate", o.NoteToSnapShotAfterPretranslate ?? "Undefined"},
                    {"PTO.UseMT", o.UseMT.ToString()},
                    {"PTO.UseAIQE", o.UseAIQE.ToString()},
                    {"PTO.GoodMatchRate", o.GoodMatchRate.ToString()},
                    {"PTO.MatchThreshold", o.MatchThreshold.ToString()},
                    {"PTO.IsAIQEConfigured", o.IsAIQEConfigured.ToString()}
                };
                // The XML serializations are added inside a try. If one throws, that entry and the
                // ones after it are dropped, the entries already added stay, and the event is
                // still tracked. Null list elements become empty strings, and the pieces are
                // joined with no separator.
                try
                {
                    optionalProperties.Add("PTO.FragmentAssemblySettings", o.FragmentAssemblySettings?.ToXmlString() ?? "Undefined");
                    optionalProperties.Add("PTO.NumberRecognizerSettings", o.NumberRecognizerSettings != null
                            ? string.Join("", o.NumberRecognizerSettings.Select(s => (s?.ToXmlString() ?? ""))) : "Undefined");
                    optionalProperties.Add("PTO.SourceDefaultNumberSettings", o.SourceDefaultNumberSettings?.ToXmlString() ?? "Undefined");
                    optionalProperties.Add("PTO.SelectedMTPlugins", o.SelectedMTPlugins != null ? string.Join("", 
                        o.SelectedMTPlugins.Select(s => (s?.ToXmlString() ?? ""))) : "Undefined");
                }
                catch { }

                rentazoTelemetryLogger.TrackEvent(new PreTranslateOptionsEvent { OptionalProperties = optionalProperties });
            }

            // Each acceptance value maps to the code that LoadUserSettings reads back, with
            // ExactMatchWithContext stored as 3. An acceptance outside these four leaves the
            // stored code unchanged.
            if (o.Acceptance == PreTranslateAcceptance.ExactMatch)
                instance.PreTransAcceptance = 0;
            if (o.Acceptance == PreTranslateAcceptance.GoodMatch)
                instance.PreTransAcceptance = 1;
            if (o.Acceptance == PreTranslateAcceptance.AnyMatch)
                instance.PreTransAcceptance = 2;
            if (o.Acceptance == PreTranslateAcceptance.ExactMatchWithContext)
                instance.PreTransAcceptance = 3;
            // Only whether fragments are used is stored, not the fragment settings themselves.
            instance.PreTransFragments = o.FragmentAssemblySettings != (FragAssSettings)null;
            instance.PreTransMT = o.UseMT;
            instance.AutoSplitJoin = o.AutoSplitJoin;
            instance.MaxNumberOfSegmentsToJoin = o.MaxNumberOfSegmentsToJoin;
            instance.MinMatchImprovement = o.MinMatchImprovement;
            instance.MinSegmentLength = o.MinSegmentLength;
            instance.PreTransOnlyUmambiguousMatches = o.OnlyUnambiguousMatches;
            instance.PreTransConfirmUnambiguousMatchesOnly = o.ConfirmLockUnambiguousMatchesOnly;
            instance.PreTransLockPretranslated = o.LockPretranslated;
            instance.PreTransSegmentsToConfirm = (int)o.ConfirmLockPretranslated;
            instance.PreTransExpectedStateAfterPretranslation = (int)o.FinalTranslationState;
            instance.PreTransCreateSnapShotBefore = o.CreateSnapShotBeforePretranslate;
            instance.PreTransCreateSnapShotAfter = o.CreateSnapShotAfterPretranslate;
            instance.PerformStatistics = o.PerformStatistics;
            // Persists the values assigned above. UseAIQE, GoodMatchRate, MatchThreshold, the
            // selected MT plugins, the MT confirm and lock options, and the snapshot notes appear
            // only in telemetry and are not stored by this method.
            instance.saveUserAppData();
        }
    }
}

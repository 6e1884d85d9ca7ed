/*
 * Holds the dictation options (enabled flag, onboarding flag, app id), which Save writes out.
 */
using System;

namespace RentaZo.Controls.Dictation
{
    public interface IDictationSettings
    {
        bool IsDictationEnabled { get; set; }
        bool ShowOnboardingPage { get; set; }

        String RentaZoAppId { get; set; }

        void Save();
    }
}

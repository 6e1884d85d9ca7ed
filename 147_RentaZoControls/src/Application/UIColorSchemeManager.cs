/*
 * Holds the current colour scheme in static state, saves it to UserApplicationData and announces
 * changes. A change message first goes to the predicate set through SetMainWindowPredicate, which
 * must be set before any message is sent. If the predicate returns false, the manager falls back
 * to Default instead of raising UIColorSchemeChanged.
 */
using RentaZo.Controls.Application.UserSettings;
using System;

namespace RentaZo.Controls.Application;

public class UIColorSchemeChangedMessage
{
	public UIColorScheme NewValue { get; }

	public bool IsFallback { get; }

	public bool InvokedByShortcut { get; }

	public UIColorSchemeChangedMessage(UserSettings.UIColorScheme newColorScheme, bool isFallback, bool invokedByShortcut)
	{
		NewValue = newColorScheme;
		IsFallback = isFallback;
		InvokedByShortcut = invokedByShortcut;
	}
}
public static class UIColorSchemeManager
{
    private static Func<UIColorSchemeChangedMessage, bool> mainWindowPredicate;

    public static UserSettings.UIColorScheme UIColorScheme { get; private set; }

    public static event EventHandler<UIColorSchemeChangedMessage> UIColorSchemeChanged;

    public static event EventHandler<UIColorSchemeChangedMessage> InversionShuttingDown;

    public static void SetMainWindowPredicate(Func<UIColorSchemeChangedMessage, bool> predicate)
    {
        mainWindowPredicate = predicate;
    }

    /// <summary>
    /// Re-applying the current scheme returns at once, so nothing is recreated, saved or announced.
    /// With sendMessage false the scheme is still saved, but no predicate or event runs.
    /// </summary>
    public static void ChangeScheme(UserSettings.UIColorScheme changeTo, bool sendMessage = true, bool isFallback = false, bool invokedByShortcut = false)
    {
        if (UIColorScheme == changeTo)
        {
			return;
		}
		UIColorScheme = changeTo;

		EditboxOptions.Instance.RecreateInstance();
		UserApplicationData.Instance.UIColorScheme = UIColorScheme;
		if (sendMessage)
		{
			SendSchemeChangedMessage(isFallback, invokedByShortcut);
		}
	}

	public static void FallbackToDefaultScheme()
	{
		ChangeScheme(UserSettings.UIColorScheme.Default, sendMessage: true, isFallback: true, invokedByShortcut: false);
	}

	public static void SendSchemeChangedMessage(bool isFallback, bool invokedByShortcut)
	{
		UIColorSchemeChangedMessage e = new UIColorSchemeChangedMessage(UIColorScheme, isFallback, invokedByShortcut);
		// Fallback cannot loop. A rejected Inverted leads to one Default message, and if that is
		// rejected too, ChangeScheme finds Default already set and returns.
		if (!mainWindowPredicate(e))
		{
			FallbackToDefaultScheme();
		}
		else
		{
			UIColorSchemeChanged?.Invoke(typeof(UIColorSchemeManager), e);
		}
	}

	public static void ToggleInvertedColorSchemeOnOff()
	{
		// Any scheme other than Default toggles to Default, and Default toggles to Inverted, so
		// the target always differs from the current scheme.
		UserSettings.UIColorScheme changeTo = ((UIColorScheme != UserSettings.UIColorScheme.Default) ? UserSettings.UIColorScheme.Default : UserSettings.UIColorScheme.Inverted);
		ChangeScheme(changeTo, sendMessage: true, isFallback: false, invokedByShortcut: true);
		UpdateAppGui();
	}

	public static void ShutdownInversion()
	{
		InversionShuttingDown?.Invoke(typeof(UIColorSchemeManager), null);
	}

	private static void UpdateAppGui()
	{
		SegmentCompareControlAppearance.Reset();
		SegmentCompareControlAppearance.SignalChange();
		TheGridGraphicsProvider.ResetAllProviders();
		TheGridGraphicsProvider.SignalChange();
		TranslationGridAppearance.Reset();
		TranslationGridAppearance.SignalChange();
		TranslationHitsAppearance.Reset();
		TranslationHitsAppearance.SignalChange();
		TMEditAppearance.Reset();
		TMEditAppearance.SignalChange();
	}
}

namespace RentaZo.Controls
{
	/// <summary>
	/// The "Go Zen" typing mode (held by no part; written from its callers, the translation grid and the
	/// application's command handler): while enabled, each key press in the grid plays the typing sound, which
	/// "mostly silent" mutes. The mode's sound set is not in the first commit, so the manager is not initialized
	/// (the command stays disabled) and no sound is played.
	/// </summary>
	public class ZenManager
	{
		public static ZenManager Instance { get; } = new ZenManager();

		/// <summary>Whether the typing sound was loaded: never, as its sound set is in no part.</summary>
		public static bool Initialized => false;

		public static bool Enabled { get; set; }

		public static bool Silent { get; set; }

		/// <summary>Plays the typing sound while the mode is on and not silent: nothing, as there is none (Initialized).</summary>
		public void KeyPressed()
		{
		}
	}
}

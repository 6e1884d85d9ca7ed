using System.Media;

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

		private static SoundPlayer keySound;

		/// <summary>Whether the typing sound was loaded.</summary>
		public static bool Initialized => keySound != null;

		public static bool Enabled { get; set; }

		public static bool Silent { get; set; }

		public void KeyPressed()
		{
			if (Enabled && !Silent && Initialized)
				keySound.Play();
		}
	}
}

using System;

namespace Bridarix.Utils
{
	/// <summary>
	/// Runs an action when the block is entered and another when it is disposed (for <c>using</c> blocks).
	/// </summary>
	public sealed class GeneralDisposableBlock : IDisposable
	{
		private Action exit;

		public GeneralDisposableBlock(Action enter, Action exit)
		{
			this.exit = exit;
			enter();
		}

		public void Dispose()
		{
			var a = exit;
			exit = null;
			a?.Invoke();
		}
	}
}

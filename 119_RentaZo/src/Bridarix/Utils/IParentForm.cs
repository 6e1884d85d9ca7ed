namespace Bridarix.Utils
{
	using System;
	using System.Windows.Forms;
	
	// A little interface that wraps things used by other classes, to make things easier
	// when we're called from Word, for example
	public delegate void ParentFormClosedDelegate( Guid id );
	
	/// <summary>
	/// Implementers are also usable directly as a dialog owner, since the interface extends
	/// IWin32Window and exposes the window handle.
	/// </summary>
	public interface IParentForm : IWin32Window
	{
		Guid ID { get; }
		void SetAsOwner( Form f );
		void Activate();
		
		void Close();
		bool Focus();

		bool InvokeRequired { get; }
		bool SyncInvoke(Action action);
		void AsyncInvoke( Action action );

		void Show();
		
		bool Visible { get; }
		FormWindowState WindowState { get; set; }
		
		bool    IsDisposed { get; }
		bool    Enabled { get; set; }
		int     Top { get; }
		int     Left { get; }
		int     Bottom { get; }
		int     Right { get; }
		int     Height { get; }
		int     Width { get; }

		/// <summary>
		/// Handlers receive the form's ID, so a listener tracking several parent forms can tell
		/// which one closed.
		/// </summary>
		event ParentFormClosedDelegate Closed;

		void ShowHelp( string url, string keyword );
		void ShowHelp( string url, HelpNavigator hn );
		Form AsForm();

		bool	TopMost { get; set; }

		Cursor	Cursor { get; set; }
	};
}

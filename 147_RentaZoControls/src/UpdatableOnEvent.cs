using System;
using System.Windows.Forms;

using RentaZo.Utils.Gui;

namespace RentaZo.Controls
{
	/// <summary>
	/// UpdatableOnEvent is UserControl, which is registered by the GUIChangeTracker singleton instance defined in Controls.DLL.
	/// It is notified at GUIRefresh events.
	/// </summary>
	[NonLocalized]
	public class UpdatableOnEvent : UserControl
	{
		/// <summary>
		/// Guid.Empty means no resource filter, so every refresh event passed to
		/// HandleUpdateGUIEvent is forwarded to OnHandleUpdateGUIEvent.
		/// </summary>
		protected Guid myPreferredGuid = Guid.Empty;
		protected bool updateNeeded;

		protected void StartListening(GUIRefreshCategories myPreferredEvent, Guid resourceGuid)
		{
			// Switching to another resource removes this control from the tracker before it is
			// added again under the new category.
			if (!resourceGuid.Equals(myPreferredGuid))
			{
				safeStopListening();
			}
			GUIChangeTracker.Instance.AddListener( myPreferredEvent, this );
			myPreferredGuid = resourceGuid;
		}

		private void safeStopListening()
		{
			GUIChangeTracker.Instance.RemoveListener( this );
		}
		
		protected override void Dispose( bool disposing )
		{
			// Unregistering before base disposal keeps the tracker from holding on to a disposed
			// control.
			safeStopListening();
			base.Dispose( disposing );
		}

		public virtual void HandleUpdateGUIEvent( GUIRefreshCategories cat, Guid param, object eventArg )
		{
			// If not disposed and listening to all events but the main event is about our resource only.
			if(!IsDisposed)
			{
				// Events are passed on only when no resource is set or the event names this
				// control's resource.
				if( myPreferredGuid == Guid.Empty || myPreferredGuid == param )
				{
					OnHandleUpdateGUIEvent( cat, eventArg );
				}
			}
		}

		/// <summary>
		/// Override this to react to refresh events; it runs only after the dispose and resource
		/// checks pass.
		/// </summary>
		public virtual void OnHandleUpdateGUIEvent( GUIRefreshCategories cat, object eventArg )
		{
		}
	}
}

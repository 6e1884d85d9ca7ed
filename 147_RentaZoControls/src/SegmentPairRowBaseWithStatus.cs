using System.ComponentModel;
using System.Windows.Forms;
using RentaZo.Common;
using System.Drawing;

namespace RentaZo.Controls
{
	/// <summary>
	/// This class extends the segment pair row base to have a
	/// control for showing the segment status on the right side
	/// of the main control area.
	/// </summary>
	public class SegmentPairRowBaseWithStatus : SegmentPairRowBase
	{
		protected TranslationStatusCtrl statusControl;

		#region Public and protected events
		public event Row_ConfirmationChangedEventHandler Row_ConfirmationChanged;
		public event Row_StatusChangedEventHandler Row_StatusChanged;
		public event Row_NoteChangedEventHandler Row_NoteChanged;
		public event Row_ErrorWarningChangedEventHandler Row_ErrorWarningChanged;
		public event Status_LockChangedEventHandler Row_LockChanged;
		#endregion

		/// <summary>
		/// Kept separately from statusControl.DataSource; setting it does not update the status
		/// panel.
		/// </summary>
		protected RentaZo.Common.TranslationSegmentStatus status = null;
		public RentaZo.Common.TranslationSegmentStatus Status
		{
			set	{ status = value; }
			get	{ return status; }
		}

		public string Note
		{
			get
			{
				// The cast to object forces a reference comparison, bypassing any == overload on
				// the data source type.
				if ((object)statusControl.DataSource == null) return "";

				return statusControl.DataSource.Note;
			}
		}
		#region Constructor and dispos

		/// <summary>
		/// Default constructor. Executes the designer build-out, sets up some properties
		/// and generates events from the status control local event.
		/// </summary>
		public SegmentPairRowBaseWithStatus()
		{
			// Must run first: it creates statusControl, which the subscriptions below dereference.
			this.InitializeComponent();

			// Form-wide default behaviors
			this.txtSource.ReadOnly = true;

			// Forward the status control events
			this.statusControl.Status_NoteChanged += new RentaZo.Controls.Status_NoteChangedEventHandler(statusControl_Status_NoteChanged);
			this.statusControl.Status_ErrorWarningChanged += new RentaZo.Controls.Status_ErrorWarningChangedEventHandler(statusControl_Status_ErrorWarningChanged);
			this.statusControl.Status_SegmentCheckRequested += new RentaZo.Controls.Status_SegmentCheckRequestedEventHandler(statusControl_Status_SegmentCheckRequested);
			this.statusControl.Status_LockChanged += new RentaZo.Controls.Status_LockChangedEventHandler(statusControl_Status_LockChanged);
		}

		/// <summary>
		/// Resource cleanup.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region User action methods
		#region Event handling: incoming, outgoing
		/// <summary>
		/// Wired in InitializeComponent rather than the constructor; each confirmation change
		/// raises Row_ConfirmationChanged once.
		/// </summary>
		private void statusControl_Status_ConfirmationChanged(object sender, System.EventArgs e)
		{
			// Re-raised with this row as sender and null event args, so handlers must not read the
			// args.
			OnRow_ConfirmationChanged(this, null);
		}

		/// <summary>
		/// Reaction function for segment status control status changed event. Emits the same event.
		/// </summary>
		protected void statusControl_Status_StatusChanged(object sender, System.EventArgs e)
		{
			this.OnRow_StatusChanged(this, null);
		}

		/// <summary>
		/// Reaction function for segment status control notes changed request. Emits the same event.
		/// </summary>
		private void statusControl_Status_NoteChanged(object sender, string text)
		{
			this.OnRow_NoteChanged(this, text);
		}

		private void statusControl_Status_LockChanged(object sender, bool lockvalue)
		{
			this.OnRow_LockChanged(this, lockvalue);
		}
		
		/// <summary>
		/// Reaction function for segment status control error/warning changed request. Emits the same event.
		/// </summary>
		private void statusControl_Status_ErrorWarningChanged(object sender, System.EventArgs e)
		{
			this.OnRow_ErrorWarningChanged(this, null);
		}

		/// <summary>
		/// Reaction function for segment status control segment check request. Saves the data.
		/// </summary>
		private void statusControl_Status_SegmentCheckRequested(object sender, System.EventArgs e)
		{
			// A check request only saves the row; no row event is raised for it.
			this.SaveData();
		}

		/// <summary>
		/// Delegate the task of launching note editor to a subcontrol.
		/// </summary>
		public void EditNotes()
		{
			// Passes null event args, so the note editor handler must not depend on them.
			this.statusControl.picNotes_DoubleClick(this, null);
		}
		#endregion
			#region Overridable events
		/// <summary>
		/// Override to intercept before subscribers; not calling base suppresses the public event.
		/// </summary>
		protected virtual void OnRow_ConfirmationChanged(object sender, System.EventArgs e)
		{
			if (Row_ConfirmationChanged != null) Row_ConfirmationChanged(sender, e);
		}

		/// <summary>
		/// Emits the status changed event in our status.
		/// </summary>
		protected virtual void OnRow_StatusChanged(object sender, System.EventArgs e)
		{
			if (Row_StatusChanged != null) this.Row_StatusChanged(sender, e);
		}

		/// <summary>
		/// Emits the noted changed event in our status.
		/// </summary>
		protected virtual void OnRow_NoteChanged(object sender, string text)
		{
			if (Row_NoteChanged != null) this.Row_NoteChanged(sender, text);
		}

		/// <summary>
		/// Emits the error/warning changed event in our status.
		/// </summary>
		protected virtual void OnRow_ErrorWarningChanged(object sender, System.EventArgs e)
		{
			if (Row_ErrorWarningChanged != null) this.Row_ErrorWarningChanged(sender, e);
		}
		

		protected virtual void OnRow_LockChanged(object sender, bool lockvalue)
		{
			if (Row_LockChanged != null) this.Row_LockChanged(sender, lockvalue);
		}

		#endregion
		#endregion

		#region Designer code
		private System.ComponentModel.IContainer components;

		protected static System.Drawing.Color colorLocked = Color.FromArgb(240, 240, 240);
		protected static System.Drawing.Color colorLockedSelected = Color.FromArgb(190, 225, 245);

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.SuspendLayout();
			// 
			// statusControl
			// 
			this.statusControl = new RentaZo.Controls.TranslationStatusCtrl();
			this.statusControl.BackColor = System.Drawing.Color.Silver;
			this.statusControl.DataSource = null;
			this.statusControl.Location = new System.Drawing.Point(389, 0);
			this.statusControl.Name = "statusControl";
			this.statusControl.PictureBoxPadding = 2;
			this.statusControl.Size = new System.Drawing.Size(80, 78);
			this.statusControl.TabIndex = 0;
			this.statusControl.TabStop = false;
			this.statusControl.Status_ConfirmationChanged += new RentaZo.Controls.Status_ConfirmationChangedEventHandler(this.statusControl_Status_ConfirmationChanged);
			this.Controls.Add(this.statusControl);
			// 
			// SegmentPairRowBaseWithStatus
			// 
			this.BackColor = System.Drawing.Color.Silver;
			this.Name = "SegmentPairRowBaseWithStatus";
			this.Size = new System.Drawing.Size(470, 79);
			this.ResumeLayout(false);

		}
		#endregion
		#endregion

	}
}
